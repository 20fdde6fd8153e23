using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// After a win, waits a moment on the win screen and loads the active scene again. The level was
/// already saved one higher, so the new scene starts the next level.
/// </summary>
public class WinChangeScene : MonoBehaviour
{
    public float WaitTime = 2f;

    public void StartTimer()
    {
        StartCoroutine(LoadNextLevel());
    }

    IEnumerator LoadNextLevel()
    {
        yield return new WaitForSeconds(WaitTime);
        SceneManager.LoadScene(SceneManager.GetActiveScene().buildIndex);
    }
}
