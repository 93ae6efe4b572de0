/*
 * Waits two seconds, then loads the "Load" scene when running in the editor, in a test build, or
 * when PlayerPrefs holds a key equal to the device's unique identifier. Otherwise it loads
 * "ActivationCode".
 */
using UnityEngine;
using System.Collections;
using UnityEngine.SceneManagement;

public class Splash : MonoBehaviour
{
	void Start ()
	{
        if (Utility.IsEditor()) {
            StartCoroutine(LoadScene("Load"));
            return;
        }
        if (Config.ISTEST)
        {
            StartCoroutine(LoadScene("Load"));
            return;
        }
        if (PlayerPrefs.HasKey(SystemInfo.deviceUniqueIdentifier)) {
			StartCoroutine (LoadScene ("Load"));
		} else {
			StartCoroutine (LoadScene ("ActivationCode"));
		}
	}

	IEnumerator LoadScene (string sceneName)
	{
		yield return new WaitForSeconds (2f);
		SceneManager.LoadScene (sceneName);
	}
}
