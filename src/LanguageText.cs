/*
 * Each label registers itself with the menu's language system on Awake. That system later calls
 * UpdateLanguage with the selected language index.
 */
using UnityEngine;
using UnityEngine.UI;

[System.Serializable]
public class Texto
{
    [TextArea]
    public string Tex;
}

public class LanguageText : MonoBehaviour
{
    public Texto[] Texts;

    LanguageSystemBehaviour LanguageSystem;

    private void Awake()
    {
        LanguageSystem = GameObject.FindGameObjectWithTag("MenuManager").GetComponent<LanguageSystemBehaviour>();
        LanguageSystem.LanguageTextScript.Add(this);

    }

    public void UpdateLanguage(int LanguageChoosed)
    {
        // LanguageChoosed indexes Texts, so Texts needs one entry per language, in order.
        GetComponent<Text>().text = Texts[LanguageChoosed].Tex;
    }
}
