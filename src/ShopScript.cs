/*
 * Drives the skin shop. It steps CustomInt through CustomData's skin array and shows that skin's
 * image, name and price state. On the buy button it either pays for the skin or equips an owned
 * one. CustomData calls ReceiveInfo to jump to the equipped skin. CustomInt is a position in
 * CustomP, not a skin ID.
 */
using UnityEngine;
using UnityEngine.UI;

public class ShopScript : MonoBehaviour
{
    public Image DisplayImage;

    public Text CustomName;
    public Text PriceDisplay;

    CustomData CustomD;

    [HideInInspector]
    public int CustomInt;

    ControladorGeral ControladorG;

    private void Awake ()
    {
        CustomD = GameObject.FindGameObjectWithTag ("ControladorGeral").GetComponent<CustomData> ();
        ControladorG = CustomD.GetComponent<ControladorGeral> ();
    }

    public void ChangeInShopDisplay (int NextTarget)
    {
        ControladorG.PlayAudioClip (ControladorG.Select);

        // Wraps both ways: with 4 skins, stepping +1 from 3 gives 0 and stepping -1 from 0 gives
        // 3.
        CustomInt += NextTarget;
        if (CustomInt > CustomD.CustomP.Length - 1)
            CustomInt = 0;
        else if (CustomInt < 0)
            CustomInt = CustomD.CustomP.Length - 1;

        DisplayImage.GetComponent<Animator> ().SetTrigger ("Squick");
        UpdateDisplay ();
    }

    public void ReceiveInfo (int Value)
    {
        CustomInt = Value;
        UpdateDisplay ();
    }

    public void UpdateDisplay ()
    {
        DisplayImage.sprite = CustomD.CustomP [CustomInt].ShowcaseImage;

        CustomName.text = "  " + CustomD.CustomP [CustomInt].Name + "  ";

        string ColorPrice;
        // The price shows red when the player can't afford it and green otherwise.
        if (ControladorG.Money < CustomD.CustomP [CustomInt].Price)
            ColorPrice = "#F85151";
        else
            ColorPrice = "#00B30C";

        if (CustomD.CustomP [CustomInt].AlreadyHave)
        {
            if (CustomD.CustomP [CustomInt].ID == CustomD.CustomIDused)
                PriceDisplay.text = "EQUIPADO";
            else
                PriceDisplay.text = "EQUIPAR";
        }
        else
            PriceDisplay.text = "COMPRAR\n<size=44><color=" + ColorPrice + ">H$ " + CustomD.CustomP [CustomInt].Price + "</color></size>";

        // The fitter is enabled just long enough to resize the name label to its new text, then
        // disabled again.
        CustomName.GetComponent<ContentSizeFitter> ().enabled = true;
        CustomName.GetComponent<ContentSizeFitter> ().SetLayoutVertical ();
        LayoutRebuilder.ForceRebuildLayoutImmediate (CustomName.transform as RectTransform);

        CustomName.GetComponent<ContentSizeFitter> ().enabled = false;
    }

    public void BuyAction ()
    {
        if (!CustomD.CustomP [CustomInt].AlreadyHave)
        {
            if (ControladorG.Money >= CustomD.CustomP [CustomInt].Price)
            {
                ControladorG.PlayAudioClip (ControladorG.Purchased);
                ControladorG.Money -= CustomD.CustomP [CustomInt].Price;
                ControladorG.SaveCoins (ControladorG.Money);
                // For an unowned skin this stores the owned flag and reloads AlreadyHave as true;
                // index 0 is always stored as owned.
                CustomD.SaveAlreadyUseInformation (CustomInt);
                CustomD.CustomP [CustomInt].AlreadyHave = true;
            }
        }
        else if (CustomD.CustomP [CustomInt].ID != CustomD.CustomIDused)
        {
            // An owned skin that isn't equipped gets equipped: ChangedMesh stores its ID, and
            // UpdateEverything swaps the player mesh and calls ReceiveInfo.
            CustomD.ChangedMesh (CustomD.CustomP [CustomInt].ID);
            CustomD.UpdateEverything ();
        }

        UpdateDisplay ();
    }
}
