/*
 * Breaks an object apart into falling pieces. Start gives every child a kinematic Rigidbody.
 * DestroyC releases the children once: it unparents, pushes and spins each one and destroys it
 * after one second. Update keeps adding a downward push while the pieces still exist.
 */
using UnityEngine;

public class DestroyChildrens : MonoBehaviour
{
    public GameObject[] Childrens;

    public bool HasDestroyed;

    public bool GoldOne;
    public Material GoldMaterial;

    bool fallForce;

    Rigidbody Rb;

    void Start ()
    {
        Childrens = new GameObject[transform.childCount];

        for (int i = 0; i < transform.childCount; i++)
        {
            Childrens [i] = transform.GetChild (i).gameObject;

            // Kinematic so each piece stays put under its parent until DestroyC turns physics on.
            Rb = Childrens [i].AddComponent<Rigidbody> ();
            Rb.mass = 1;
            Rb.isKinematic = true;
        }
    }

    public void DestroyC ()
    {
        if (gameObject.GetComponent<Animator> () != null)
            gameObject.GetComponent<Animator> ().enabled = false;

        // HasDestroyed makes any later call do nothing beyond disabling the Animator.
        if (!HasDestroyed)
        {
            for (int i = 0; i < Childrens.Length; i++)
            {
                if (Childrens [i].GetComponent<DamageAreBehaviour> () != null)
                    Childrens [i].GetComponent<DamageAreBehaviour> ().Desactived = true;

                if (GoldOne)
                {
                    Childrens [i].GetComponent<Renderer> ().material = GoldMaterial;
                }

                Childrens [i].GetComponent<Collider> ().isTrigger = true;

                Childrens [i].GetComponent<Rigidbody> ().isKinematic = false;
                // Unparenting first lets each piece fly off on its own instead of moving with this
                // object.
                Childrens [i].transform.parent = null;
                Childrens [i].GetComponent<Rigidbody> ().AddForce (-Childrens [i].transform.up * 1100);
                Childrens [i].GetComponent<Rigidbody> ().AddTorque (-Childrens [i].transform.right * 70);

                Destroy (Childrens [i].gameObject, 1);

                fallForce = true;
            }

        }
        HasDestroyed = true;
    }

    void Update ()
    {
        // Destroyed objects compare equal to null in Unity, so checking the last child ends the
        // extra push once the one-second Destroy calls have run.
        if (Childrens [Childrens.Length - 1] != null && fallForce)
        {
            for (int i = 0; i < Childrens.Length; i++)
            {
                // The downward force scales with frame time: at 60 fps it is 5500 / 60 ≈ 91.7 per
                // frame.
                Childrens [i].GetComponent<Rigidbody> ().AddForce (0, -5500 * Time.deltaTime, 0);
            }
        }
    }
}
