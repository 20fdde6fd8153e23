/*
 * At start, reads the materials of the style chosen by ControladorGeral.NumberOfStyle and gives
 * Color1 to direct children whose names contain "(S)" and Color2 to those with "(D)", skipping any
 * name with "Final". It then gives Color4 to this object's own renderer.
 */
using UnityEngine;

public class ChangeColor : MonoBehaviour
{
    private Material Color1;
    private Material Color2;
    private Material Color4;

    // Start is called before the first frame update
    void Start()
    {
        ControladorGeral ControladorG = GameObject.FindGameObjectWithTag("ControladorGeral").GetComponent<ControladorGeral>();

        int StyleIndex = ControladorG.NumberOfStyle;

        Color1 = ControladorG.Styles[StyleIndex].Color1;
        Color2 = ControladorG.Styles[StyleIndex].Color2;
        Color4 = ControladorG.Styles[StyleIndex].Color4;

        Transform[] Childs = new Transform[transform.childCount];

        for (int x = 0; x < transform.childCount; x++)
        {
            Childs[x] = transform.GetChild(x);

            // Only direct children are checked, and each matching child needs a Renderer. If a
            // name holds both markers, it ends up with Color2, because that check runs second.
            if (Childs[x].name.Contains("(S)") && !Childs[x].name.Contains("Final"))
            {
                Childs[x].GetComponent<Renderer>().material = Color1;
            }


            if (Childs[x].name.Contains("(D)") && !Childs[x].name.Contains("Final"))
            {
                Childs[x].GetComponent<Renderer>().material = Color2;
            }

        }

        //Barra
        GetComponent<Renderer>().material = Color4;

    }

}
