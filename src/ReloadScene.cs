using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// The death screen's retry button, also clicked when the death countdown runs out: loads the
/// active scene again.
/// </summary>
public class ReloadScene : MonoBehaviour
{
    public void Click()
    {
        SceneManager.LoadScene(SceneManager.GetActiveScene().buildIndex);
    }
}
