/*
 * Player arrow that damages an OrcArcher it hits while still flying, then removes itself.
 */
using UnityEngine;

[System.Serializable]
public class Arrow : MonoBehaviour
{
    internal bool isFlying;

    public void Start()
    {
        isFlying = true;
    }

    public void OnCollisionEnter(Collision collision)
    {
        OrcArcher orcArcher = (OrcArcher)collision.gameObject.GetComponent("OrcArcher");
        Player playerController = (Player)collision.gameObject.GetComponent("Player");

        if (orcArcher != null && isFlying)
        {
            orcArcher.AttackedByArrow();
            Destroy(this.gameObject);
        }

        // Touching anything other than the player ends flight, so a landed arrow can no longer
        // hurt orcs.
        if (playerController == null)
            isFlying = false;
    }
}
