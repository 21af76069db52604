/*
 * Pulls a pickup toward Player1 at 2.5 units per second while the two are closer than 4 units, and
 * otherwise restores the velocity the pickup had at Start. The choice is made again every frame,
 * so moving out of range resumes the original drift.
 */
using UnityEngine;

public class PickupMagnet : MonoBehaviour
{
    [SerializeField] private GameObject player;
    private Rigidbody2D rb2D;
    private Vector3 oldVelocity;
    private Vector3 newPosition;
    private float speed = 2.5f;
    private float angle;
    private float distanceThreshold = 4f;

    private void Start() {
        player = GameObject.Find("Player1");
        rb2D = GetComponent<Rigidbody2D>();
        oldVelocity = rb2D.velocity;
    }

    private void Update() {
        if(Vector2.Distance(player.transform.position, transform.position) < distanceThreshold) {
            MoveTowardsPlayer();
        } else {
            UseOldDrift();
        }
    }

    private void MoveTowardsPlayer() {
        rb2D.velocity = Vector3.Normalize(player.transform.position - transform.position) * speed;
    }

    private void UseOldDrift() {
        rb2D.velocity = oldVelocity;
    }
}
