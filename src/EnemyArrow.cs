using UnityEngine;

[System.Serializable]
public class EnemyArrow : MonoBehaviour
{
    public void OnCollisionEnter(Collision collision)
    {
        Player playerController = (Player)collision.gameObject.GetComponent("Player");

        if (playerController != null)
        {
            Player player = (Player)playerController.GetComponent(typeof(Player));
            player.AttackedByArrow();
            Destroy(this.gameObject);
        }
    }
}
