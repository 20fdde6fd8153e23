using UnityEngine;
using UnityEngine.UI;

[ExecuteInEditMode]
public class GameVersion : MonoBehaviour
{
    public string Prefix;
    public string Suffix;

    public Text Texto;

    // Use this for initialization
    void Start ()
    {
        if (!Application.isPlaying && Application.isEditor)
            Texto.GetComponent<Text> ();
    }

    // Update is called once per frame
    void Update ()
    {
        // Only writes the label in the editor outside Play mode. For example, Prefix "v", version
        // 1.2 and an empty Suffix give "v1.2".
        if (!Application.isPlaying && Application.isEditor)
            Texto.text = Prefix + Application.version + Suffix;
    }
}
