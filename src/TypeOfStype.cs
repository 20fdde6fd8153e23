/*
 * Serializable style entry holding four materials and two background colors; ChangeColor picks one
 * by index and reads Color1, Color2 and Color4.
 */
using UnityEngine;

[System.Serializable]
public class TypeOfStype
{
    public string StyleName;

    [Tooltip("Chão.")]
    public Material Color1;
    [Tooltip("Não seguro para encostar.")]
    public Material Color2;
    [Tooltip("Seguro para encostar.")]
    public Material Color3;
    [Tooltip("Cor do cilíndro do meio.")]
    public Material Color4;

    [Tooltip("Cor do fundo.")]
    public Color BackGroundColor;
    public Color BackGroundColor2;

}
