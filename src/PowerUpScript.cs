/*
 * Gives the player a power-up on contact, then removes this pickup.
 */
using UnityEngine;

public class PowerUpScript : MonoBehaviour
{

    void OnTriggerEnter (Collider other)
    {
        if (other.tag == "Player")
        {
            other.GetComponent<PlayerScript> ().AddPowerUp ();
            Destroy (gameObject);
        }
    }
}
