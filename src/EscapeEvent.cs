/*
 * Reacts to the Escape key, or to OnClick called directly, by showing the exit confirmation dialog
 * or by loading the named scene asynchronously. leaveTheApplication takes priority over sceneName,
 * and with neither set nothing happens.
 */
using UnityEngine;
using System.Collections;

[DisallowMultipleComponent]
public class EscapeEvent : MonoBehaviour
{
    public string sceneName;
    public bool leaveTheApplication;
    AsyncOperation async;

    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            OnClick();
        }
    }

    public void OnClick()
    {
        if (leaveTheApplication)
        {
            GameObject.Find("ExitConfirmDialog").GetComponent<ConfirmDialog>().Show();
        }
        else if (!string.IsNullOrEmpty(sceneName))
        {
            StartCoroutine("LoadSceneAsync");
        }
    }

    IEnumerator LoadSceneAsync()
    {
        if (!string.IsNullOrEmpty(sceneName))
        {
            AsyncOperation async = Application.LoadLevelAsync(sceneName);
            while (!async.isDone)
            {
                // Waits one frame per pass until loading completes.
                yield return 0;
            }
        }
    }
}
