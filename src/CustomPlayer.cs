/*
 * Asset-menu record for a player customization: name, ID, price, ownership flag, preview sprite
 * and prefab.
 */
using UnityEngine;

[CreateAssetMenuAttribute(fileName = "Custom", menuName = "Custom Player")]
public class CustomPlayer : ScriptableObject
{
    public string Name;
    public int ID;
    public int Price;
    public bool AlreadyHave;
    public Sprite ShowcaseImage;
    public GameObject CustomGameObject;
}
