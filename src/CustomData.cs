using UnityEngine;

/// <summary>
/// Keeps which skins are owned and which one is equipped, in PlayerPrefs. Ownership is stored per
/// skin under its ID as text, and the equipped skin is stored under CustomPrefName.
/// </summary>
public class CustomData : MonoBehaviour
{
    public string CustomPrefName = "CustomPref";

    public int CustomIDused; //USE CUSTOMIZATION USEDD ID

    public CustomPlayer[] CustomP;

    public PlayerScript Player;

    public int NumberOfCustomInArray;

    [HideInInspector]
    public ShopScript Shop;

    void Start ()
    {
        // Needs objects tagged "Player" and "Shop" in the scene, or Start throws before anything
        // loads.
        Player = GameObject.FindGameObjectWithTag ("Player").GetComponent<PlayerScript> ();
        Shop = GameObject.FindGameObjectWithTag ("Shop").GetComponent<ShopScript> ();

        for (int i = 0; i < CustomP.Length; i++)
        {
            //Check For First time open app \\
            if (!PlayerPrefs.HasKey (CustomP [i].ID.ToString ()))
            {
                //deletee old pref custom id
                PlayerPrefs.DeleteKey (CustomPrefName);
                //Salve at zero, for store the system custom id that is already have
                SaveFirstTime (i);
                LoadAlreadyUseInformation (i);

            }
            //Already have file, if the customization was not destroyed will be no key
            else
            {
                LoadAlreadyUseInformation (i);
            }
        }

        //Check if the app are are being used for the first time, else load old PrefName becoume the app was opened before
        if (!PlayerPrefs.HasKey (CustomPrefName))
        {
            SaveData (CustomPrefName, CustomIDused);
            LoadData (CustomIDused);
        }
        else
            LoadData (PlayerPrefs.GetInt (CustomPrefName));
    }

    //For the custom Id system, will used for select custom mesh AND in the poor place i should not create this function, but like i dont make it right in the first time, yes...
    void SaveFirstTime (int x)
    {
        //First mesh will be called like default
        if (x == 0)
            PlayerPrefs.SetInt (CustomP [x].ID.ToString (), 1);
        else
        {
            PlayerPrefs.SetInt (CustomP [x].ID.ToString (), 0);
        }

        if (PlayerPrefs.GetInt (CustomP [x].ID.ToString ()) == 0)
            CustomP [x].AlreadyHave = false;
        else
            CustomP [x].AlreadyHave = true;

        PlayerPrefs.Save ();
    }

    //For the custom Id system, will used for select custom mesh 
    public void SaveAlreadyUseInformation (int x)
    {
        //First mesh will be called like default
        if (x == 0)
            PlayerPrefs.SetInt (CustomP [x].ID.ToString (), 1);
        else
        {
            int i = 1;
            if (CustomP [x].AlreadyHave)
                i = 0;

            PlayerPrefs.SetInt (CustomP [x].ID.ToString (), i);
        }

        if (PlayerPrefs.GetInt (CustomP [x].ID.ToString ()) == 0)
            CustomP [x].AlreadyHave = false;
        else
            CustomP [x].AlreadyHave = true;

        PlayerPrefs.Save ();
    }

    public void LoadAlreadyUseInformation (int x)
    {
        if (PlayerPrefs.GetInt (CustomP [x].ID.ToString ()) == 0)
            CustomP [x].AlreadyHave = false;
        else
            CustomP [x].AlreadyHave = true;
    }


    //CUSTOM
    public void SaveData (string PrefName, int PrefValue)
    {
        PlayerPrefs.SetInt (PrefName, PrefValue);
        PlayerPrefs.Save ();
    }

    //CUSTOM
    public void LoadData (int PrefValue)
    {
        // The value is a skin ID; UpdateEverything finds its position in CustomP.
        CustomIDused = PrefValue;
        UpdateEverything ();
    }

    public void UpdateEverything ()
    {
        UpdateArrayNumber ();
        Player.UpdatePlayerMesh (CustomP [NumberOfCustomInArray].CustomGameObject);
        Shop.ReceiveInfo (NumberOfCustomInArray);
    }

    public void ChangedMesh (int ID)
    {
        // An ID not found in CustomP leaves CustomIDused as it was, but it is still saved.
        for (int i = 0; i < CustomP.Length; i++)
        {
            if (CustomP [i].ID == ID)
                CustomIDused = ID;
        }

        SaveData (CustomPrefName, CustomIDused);
    }

    public void UpdateArrayNumber ()
    {
        // If several entries share an ID, the last one wins. With no match, NumberOfCustomInArray
        // keeps its old value.
        for (int i = 0; i < CustomP.Length; i++)
        {
            if (CustomP [i].ID == CustomIDused)
                NumberOfCustomInArray = i;
        }
    }
}
