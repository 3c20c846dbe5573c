/*
 * Covers scene changes with a full-screen colored overlay. A fade-in raises the overlay's alpha
 * while the next scene loads in the background, and the scene switches only after the overlay is
 * opaque. A fade-out lowers the alpha again and then removes the overlay. The static flag lets one
 * fade-in run per scene until a fade-out clears it.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class SceneTransitionManager : MonoBehaviour
{
    /// <summary>
    /// Cached panel image, assigned only when the overlay is built and returned whenever the named
    /// root object already exists.
    /// </summary>
    private static Image image = null;
    /// <summary>
    /// Set by a fade-in and cleared at the end of a fade-out; while it is set, later fade-in calls
    /// warn and return at once.
    /// </summary>
    public static bool alreadyCalled = false;

    public static Image getOverlayImage()
    {
        GameObject SceneTransition = GameObject.Find("~SceneTransition");

        // The overlay is built only when no object with this name is found.
        if (SceneTransition == null)
        {
            SceneTransition = new GameObject("~SceneTransition");
            GameObject canvasGO = new GameObject("Canvas");
            Canvas canvas = canvasGO.AddComponent<Canvas>();
            canvas.renderMode = RenderMode.ScreenSpaceOverlay;
            // Sorting order 99 draws the overlay above canvases with lower order; the panel starts
            // transparent and ignores raycasts, so it does not block input.
            canvas.sortingOrder = 99;
            canvasGO.AddComponent<CanvasScaler>();
            canvasGO.AddComponent<GraphicRaycaster>();

            GameObject panelGO = new GameObject("Panel");
            panelGO.AddComponent<CanvasRenderer>();
            image = panelGO.AddComponent<Image>();
            image.raycastTarget = false;
            image.color = new Color(1.0f, 1.0f, 1.0f, 0.0f);
            image.rectTransform.sizeDelta = new Vector2(1080f, 1920f);
            panelGO.transform.SetParent(canvasGO.transform, false);

            canvasGO.transform.SetParent(SceneTransition.transform);
        }

        return image;
    }

    public static IEnumerator fadeInAndLoad(string nextScene, float duration = 0.25f, float activationDelay = 0.25f)
    {
        yield return fadeInColorAndLoad(nextScene, Color.white, duration, activationDelay);
    }

    public static IEnumerator fadeInColorAndLoad(string nextScene, Color opaque, float duration = 0.25f, float activationDelay = 0.25f)
    {
        if (alreadyCalled)
        {
            Debug.LogWarning("fadeInColorAndLoad already called on this scene, don't do that!");
            yield break;
        }
        alreadyCalled = true;

        Image overlayImage = SceneTransitionManager.getOverlayImage();
        Color transparent = new Color(opaque.r, opaque.g, opaque.b, 0.0f);
        float start = 0.0f;
        // Loading starts before the fade with activation held back, so the switch waits until the
        // screen is covered.
        AsyncOperation async = SceneManager.LoadSceneAsync(nextScene);
        async.allowSceneActivation = false;

        while (start < duration)
        {
            // With duration 0.25, at start 0.125 the alpha is 0.5.
            overlayImage.color = Color.Lerp(transparent, opaque, start / duration);
            start += Time.deltaTime;
            yield return null;
        }

        // The loop can end below full opacity, so the color is set to opaque here.
        overlayImage.color = opaque;
        yield return new WaitForSeconds(activationDelay);
        async.allowSceneActivation = true;
    }

    public static IEnumerator fadeOut(float duration = 0.25f)
    {
        yield return fadeOutColor(Color.white, duration);
    }

    public static IEnumerator fadeOutColor(Color opaque, float duration = 0.25f)
    {
        Image overlayImage = SceneTransitionManager.getOverlayImage();
        Color transparent = new Color(opaque.r, opaque.g, opaque.b, 0.0f);
        float start = 0.0f;

        while (start < duration)
        {
            overlayImage.color = Color.Lerp(opaque, transparent, start / duration);
            start += Time.deltaTime;
            yield return null;
        }

        // Cleared here so that a later fade-in call can run.
        alreadyCalled = false;

        // Once a scene transition is faded away it is not used again
        GameObject sceneTransitionGO = GameObject.Find("~SceneTransition");
        if (sceneTransitionGO)
        {
            Destroy(sceneTransitionGO);
        }
    }
}
