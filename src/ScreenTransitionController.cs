/*
 * Shows the transition object, waits half a second of scaled time and then loads the credits or
 * stage selection scene.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class ScreenTransitionController : MonoBehaviour
{
    public GameObject transitionAnim;

    public void goToCredits()
    {
        StartCoroutine(waitAndLoadScene("credits"));
    }

    public void goToLevelMenu()
    {
        StartCoroutine(waitAndLoadScene("level_menu"));
    }

    IEnumerator waitAndLoadScene(string nextScene)
    {
        transitionAnim.SetActive(true);

        yield return new WaitForSeconds(0.5f);

        SceneManager.LoadScene(nextScene);
    }
}
