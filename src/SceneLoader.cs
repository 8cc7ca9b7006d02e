/*
 * Loads sceneToLoad additively once the first frame after Start has ended, and can first unload
 * every loaded scene except Initializer. While loading, it drives a loading-screen slider and
 * percentage label. If unloadSceneAfterLoad is set, it asks FadeControl to fade out when progress
 * reaches 0.9 and allows scene activation one second later.
 */
using System.Collections;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using TMPro;
using UnityEngine;

public class SceneLoader : MonoBehaviour
{
    public string sceneToLoad;
    public AsyncOperation titleLoad;
    public GameObject loadingScreen;
    public bool unloadSceneAfterLoad;
    public bool canProceed;
    public bool allowSceneActivation;
    public bool unloadAllScenes;

    void Start() 
    { 
        if (unloadAllScenes) 
        { 
            for (int i = 0; i < SceneManager.sceneCount; i++) 
            { 
                if (SceneManager.GetSceneAt(i).name != "Initializer") 
                { 
                    SceneManager.UnloadSceneAsync(SceneManager.GetSceneAt(i).buildIndex); 
                } 
            } 
        } 
        StartCoroutine(Wait()); 
    } 

    IEnumerator Wait() 
    { 
        // canProceed becomes true only at the end of the first frame, so the load starts on a
        // later Update.
        yield return new WaitForEndOfFrame(); 
        canProceed = true; 
    }

    // Update is called once per frame
    void Update()
    {
        if (canProceed) 
        {
            // The operation is created once; later frames keep reading the same titleLoad.
            if (titleLoad == null) {
            titleLoad = SceneManager.LoadSceneAsync(SceneUtility.GetBuildIndexByScenePath(sceneToLoad), LoadSceneMode.Additive);
            titleLoad.allowSceneActivation = allowSceneActivation;
        }

        if (loadingScreen != null) {
            // Raw progress 0.145 gives (0.045/0.9)=0.05, times 8/0.7 is about 0.57, shown as 57%.
            // Past about 0.179 the value clamps to 100%.
            float progressPercent = Mathf.Clamp01(Mathf.Clamp01((titleLoad.progress - 0.1f) / 0.9f) * 8f / 0.7f);
            // Lerping by 0.2 each frame eases the slider toward its target instead of jumping.
            loadingScreen.GetComponentInChildren<Slider>().value = Mathf.Lerp(loadingScreen.GetComponentInChildren<Slider>().value, progressPercent, 0.2f);
            loadingScreen.GetComponentInChildren<TextMeshProUGUI>().text = Mathf.Round(progressPercent * 100f) + "%";

            // Unity holds progress at 0.9 while scene activation is not allowed; this check runs
            // only when loadingScreen is set.
            if (titleLoad.progress == 0.9f && unloadSceneAfterLoad) {
                FindFirstObjectByType<FadeControl>().SetExitToSpecified(-2);
                FindFirstObjectByType<FadeControl>().FadeOut();
                StartCoroutine(WaitToAllowSceneActivation());

                
            }
        }
        }
    }

    IEnumerator WaitToAllowSceneActivation() {
        yield return new WaitForSeconds(1f);
        titleLoad.allowSceneActivation = true;
    }
}
