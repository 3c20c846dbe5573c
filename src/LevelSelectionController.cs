/*
 * Stores the chosen stage's number, move count and target count in PlayerPrefs, where the cover
 * and stage scenes read them, then opens the stage cover.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class LevelSelectionController : MonoBehaviour { 
    // Use this for initialization
    void Start()
    {

    }

    public void goToGame(int level)
    {
        switch (level)
        {
            case 1:
                {
                    PlayerPrefs.SetInt("currentLevel", 1);
                    // These values match what EndingController writes when advancing to stages 2
                    // and 3, and each targets count equals the number of notes that stage spawns.
                    PlayerPrefs.SetInt("moves", 4);
                    PlayerPrefs.SetInt("targets", 6);
                    SceneManager.LoadScene("level_cover");
                }
                break;
            case 2:
                {
                    PlayerPrefs.SetInt("currentLevel", 2);
                    PlayerPrefs.SetInt("moves", 4);
                    PlayerPrefs.SetInt("targets", 9);
                    SceneManager.LoadScene("level_cover");
                }
                break;
            case 3:
                {
                    PlayerPrefs.SetInt("currentLevel", 3);
                    PlayerPrefs.SetInt("moves", 6);
                    PlayerPrefs.SetInt("targets", 15);
                    SceneManager.LoadScene("level_cover");
                }
                break;
            // Stage 4 stores nothing and stays on this screen.
            case 4:
                break;
        }
    }

    public void goToMainMenu()
    {
        SceneManager.LoadScene("menu");
    }
}
