/*
 * Timed bomb: three seconds after spawning, it pushes every rigidbody within 30 units outward,
 * tells each OrcArcher in range that it was bombed, spawns the explosion effect and removes
 * itself.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class Bomb : MonoBehaviour
{
    public GameObject explosion;

    public IEnumerator Start()
    {
        // Start runs as a coroutine, so this delay holds off detonation without blocking the
        // frame.
        yield return new WaitForSeconds(3);

        int radius = 30;
        int force = 10000;

        Collider[] colliders = Physics.OverlapSphere(transform.position, radius);

        foreach (Collider hitCollider in colliders)
        {
            if (hitCollider.rigidbody != null)
                hitCollider.rigidbody.AddExplosionForce(force, transform.position, radius, 0.5f, ForceMode.Impulse);

            OrcArcher orc = (OrcArcher)hitCollider.gameObject.GetComponent(typeof(OrcArcher));
            if (orc != null)
                orc.AttackedByBomb();
        }

        // Create new instance of explosion prefab at position of bomb prefab, and delete bomb
        Instantiate(explosion, transform.position, Quaternion.identity);

        // Destroy the bomb
        Destroy(this.gameObject);
    }
}
