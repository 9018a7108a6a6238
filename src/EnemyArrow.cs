/*
 * Orc arrow that damages the player on contact and removes itself; hitting anything else leaves it
 * in place.
 */
using UnityEngine;

[System.Serializable]
public class EnemyArrow : MonoBehaviour
{
    public void OnCollisionEnter(Collision collision)
    {
        Player playerController = (Player)collision.gameObject.GetComponent("Player");

        if (playerController != null)
        {
            playerController.AttackedByArrow();
            Destroy(this.gameObject);
        }
    }
}
