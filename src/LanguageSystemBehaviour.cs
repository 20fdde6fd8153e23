using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

[System.Serializable]
public class Language
{
    public string LanguageName;
    public int LanguageNumber;
}

/// <summary>
/// The language index must match both the Dropdown option order and each LanguageText's Texts
/// array.
/// </summary>
public class LanguageSystemBehaviour : MonoBehaviour
{
    public int LanguageSelected;

    //Dropdown for select language
    public Dropdown LanguageSelector;

    //Save and load when game start
    public string LanguagePrefName = "Language2";

    //All languages have been adition when the game start (idk if is have a very very powerfull solution for this, possible is with editor)
    public Language[] Languages;

    //Think as a script for refresh text only, and will memorize in language manager which text need to be refreshed when the button toch
    public List<LanguageText> LanguageTextScript;

    ControladorGeral ControladorG;

    private void Awake ()
    {
        ControladorG = GameObject.FindGameObjectWithTag ("ControladorGeral").GetComponent<ControladorGeral> ();

        //Update all languages number when the game start even when running on editor
        for (int i = 0; i < Languages.Length; i++)
        {
            // Numbers each language by its position and appends that number to its name, so
            // "English" at index 1 becomes "English 1".
            Languages [i].LanguageNumber = i;
            Languages [i].LanguageName += " " + i;
        }
    }

    void Start ()
    {
        //Check for PlayerPrefs if the femoryhave a language that was selected for the player, if not, check the original language of cellphone 
        if (PlayerPrefs.HasKey (LanguagePrefName))
            Load ();
        else
        {
            if (Application.systemLanguage == SystemLanguage.Portuguese)
                PlayerPrefs.SetInt (LanguagePrefName, 0);
            else if (Application.systemLanguage == SystemLanguage.Turkish)
                PlayerPrefs.SetInt (LanguagePrefName, 2);
            else
                PlayerPrefs.SetInt (LanguagePrefName, 1);

            Load ();
        }
    }

    void Save ()
    {
        PlayerPrefs.SetInt (LanguagePrefName, LanguageSelected);
        PlayerPrefs.Save ();
    }

    void Load ()
    {
        LanguageSelected = PlayerPrefs.GetInt (LanguagePrefName);
        // Moves the Dropdown to match the saved language.
        LanguageSelector.value = LanguageSelected;
        ControladorG.UpdateBestScore (LanguageSelected);
        UpdateTexts ();
    }

    /// <summary>
    /// Called when the player picks a language. The texts, best score and sensitivity title are
    /// refreshed first, then the choice is saved.
    /// </summary>
    public void UpdateLanguage ()
    {
        LanguageSelected = LanguageSelector.value;
        UpdateTexts ();
        ControladorG.UpdateBestScore (LanguageSelected);
        ControladorG.UpdateSensivityTitle ();

        Save ();
    }

    /// <summary>
    /// Every LanguageText adds itself in its own Awake, which runs before this object's Start, so
    /// the list is full when Load first runs.
    /// </summary>
    void UpdateTexts ()
    {
        for (int i = 0; i < LanguageTextScript.Count; i++)
        {
            LanguageTextScript [i].UpdateLanguage (LanguageSelected);
        }
    }
}
