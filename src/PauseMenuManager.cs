/*
 * Switches between menu panels. ChangeMenu turns on the Animator "On" flag and the CanvasGroup
 * input for the panel whose index matches, and turns them off for every other panel. Escape
 * returns to menu 0 from any menu other than 0, 1 or 2.
 */
using UnityEngine;

[System.Serializable]
public class Menu
{
    public string MenuName;

    public GameObject MenuGameObject;
}

public class PauseMenuManager : MonoBehaviour
{
    public int MenuSelected;
    public bool Paused;

    public Menu[] Menus;

    public Animator BackGround;

    ControladorGeral ControladorG;

    private void Start()
    {
        ControladorG = GameObject.FindGameObjectWithTag("ControladorGeral").GetComponent<ControladorGeral>();
        ChangeMenu(MenuSelected);
    }

    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape) && MenuSelected != 0 && MenuSelected != 2 && MenuSelected != 1)
        {
            ChangeMenu(0);
        }
    }

    public void ChangeMenu(int NewMenuSelection)
    {
        MenuSelected = NewMenuSelection;

        // The background shows for every index except 1, 2 and 3; for example, ChangeMenu(0) or
        // ChangeMenu(4) sets it on.
        if (MenuSelected != 3 && MenuSelected != 2 && MenuSelected != 1)
            BackGround.SetBool("On", true);
        else
            BackGround.SetBool("On", false);

        // Menu indices are positions in Menus, so an index outside the array leaves every panel
        // off.
        for (int i = 0; i < Menus.Length; i++)
        {
            if (NewMenuSelection == i)
            {
                Menus[i].MenuGameObject.GetComponent<Animator>().SetBool("On", true);
                Menus[i].MenuGameObject.GetComponent<CanvasGroup>().blocksRaycasts = true;
                Menus[i].MenuGameObject.GetComponent<CanvasGroup>().interactable = true;
            }
            else
            {
                Menus[i].MenuGameObject.GetComponent<Animator>().SetBool("On", false);
                Menus[i].MenuGameObject.GetComponent<CanvasGroup>().blocksRaycasts = false;
                Menus[i].MenuGameObject.GetComponent<CanvasGroup>().interactable = false;
            }
        }
    }
}
