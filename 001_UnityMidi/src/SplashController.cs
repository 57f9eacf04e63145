/*
 * Waits 1.5 seconds after start, fades a black cover in, loads the LoadingScreen scene
 * asynchronously and then fades the cover out. LoadingDots.sceneName is set to NoraMainMenu
 * beforehand, and Awake caps the frame rate at 60.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using System.Collections;

public class SplashController : MonoBehaviour
{
    [SerializeField]
    private FadeSprite m_blackScreenCover;

    void Awake()
    {
        Application.targetFrameRate = 60;
    }

    private void Start()
    {
        LoadingDots.sceneName = "NoraMainMenu";
        StartCoroutine(LaunchEntryScene());
        
    }

    private IEnumerator LaunchEntryScene()
    {
        
        yield return new WaitForSeconds(1.5f);
        yield return StartCoroutine(m_blackScreenCover.FadeIn());

        yield return SceneManager.LoadSceneAsync("LoadingScreen");


        yield return StartCoroutine(m_blackScreenCover.FadeOut());
    }
}
