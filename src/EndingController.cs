/*
 * Shows the end-of-stage screen: reads the stored stage number and win flag, stops the music and
 * picks a win or lose background. Its button then either stores the next stage's moves and targets
 * and opens its cover, returns to stage selection after stage 3, or retries after a loss.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class EndingController : MonoBehaviour
{

    public Sprite[] winBackgrounds;
    public Sprite[] loseBackgrounds;

    public Image background;

    // Use this for initialization
    void Start()
    {
        m_level = PlayerPrefs.HasKey("currentLevel") ? PlayerPrefs.GetInt("currentLevel") : 1;        
        
        Singleton<SoundController>.Instance.stopMusic();       
        
        win = PlayerPrefs.HasKey("gameWon") ? PlayerPrefs.GetInt("gameWon") : 1;
        
        if (win == 1)
        {
            // The arrays are indexed from zero while stages count from one, so stage 2 shows
            // element 1; each array needs one entry per stage.
            background.sprite = winBackgrounds[m_level-1];
        }
        else
        {
            background.sprite = loseBackgrounds[m_level - 1];
        }
    }

    public void mainMenuClicked()
    {
        SceneManager.LoadScene("menu");
    }

    public void tryAgainAndContinueButton()
    {
        if (win == 1)
        {
            if (m_level == 1)
            {
                PlayerPrefs.SetInt("currentLevel", 2);
                PlayerPrefs.SetInt("moves", 4);
                PlayerPrefs.SetInt("targets", 9);
                SceneManager.LoadScene("level_cover");
            }
            else if (m_level == 2)
            {
                PlayerPrefs.SetInt("currentLevel", 3);
                PlayerPrefs.SetInt("moves", 6);
                PlayerPrefs.SetInt("targets", 15);
                SceneManager.LoadScene("level_cover");
            }
            else
            {
                SceneManager.LoadScene("level_menu");
            }
        }
        else
        {
            // A retry reloads the stage with whatever moves and targets are still stored.
            SceneManager.LoadScene("level");
        }
    }

    public int win;
    private int m_level;
    
}
