/*
 * Starts the menu music on entry and switches to the stage selection, menu or credits scene
 * through its button methods.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;

public class MainMenuController : MonoBehaviour
{
    // Use this for initialization
    void Start()
    {
        Singleton<SoundController>.Instance.playMusic("ui_music_loop");
    }

    public void goToGame()
    {
        SceneManager.LoadScene("level_menu");
    }

    public void goToMenu()
    {
        SceneManager.LoadScene("menu");
    }

    public void goToCredits()
    {
        SceneManager.LoadScene("credits");
    }
}
