/*
 * Plays the splash movie full screen on handheld devices, skippable by input, then loads the main
 * menu.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class SplashController : MonoBehaviour
{
    public SplashController()
    {

    }

    // Use this for initialization
    public void Start()
    {
        Handheld.PlayFullScreenMovie("splash_menu_final.mp4", Color.white, FullScreenMovieControlMode.CancelOnInput);

        SceneManager.LoadScene("menu");
    }
}
