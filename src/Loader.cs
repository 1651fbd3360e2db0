/*
 * Shows a loading screen that waits 2.5 seconds, then loads the "Main" scene asynchronously and
 * moves the slider from zero to full as loading advances.
 */
using UnityEngine;
using UnityEngine.UI;


public class Loader : MonoBehaviour {

    public Slider slider;

    private void Awake() {
        Debug.Log("Awake of Loader...");
    }

    private void Start() {
        slider.value = 0;
        StartCoroutine(LoadSceneAsynchronously());
    }

    private System.Collections.IEnumerator LoadSceneAsynchronously() {
        yield return new WaitForSeconds(2.5f);

        AsyncOperation op = UnityEngine.SceneManagement.SceneManager.LoadSceneAsync("Main");

        while(!op.isDone) {
            // Unity reports progress only up to 0.9 before scene activation, so dividing by 0.9
            // maps that to 0..1; for example, 0.45 becomes 0.5.
            float progres = Mathf.Clamp01(op.progress / .9f);

            slider.value = progres;

            yield return null;
        }
    }
}
