using UnityEngine;

public class DamageAreBehaviour : MonoBehaviour
{
    public bool Desactived;

    // Start is called before the first frame update
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    /// <summary>
    /// Only colliders tagged HitBox under a PlayerScript are hit. A Desactived area or an
    /// invulnerable player takes no damage.
    /// </summary>
    void OnTriggerEnter(Collider other)
    {
        if (other.tag == "HitBox")
        {
            if (!Desactived && !other.GetComponentInParent<PlayerScript>().Invu)
            {
                other.GetComponentInParent<PlayerScript>().ReceiveDamage();
            }
        }
    }
}
