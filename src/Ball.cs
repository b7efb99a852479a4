/*
 * Drives the ball: physics wakes it after a spawn delay. Leaving a pad breaks that pad and resets
 * the ball's speed from the game speed. Every contact it leaves emits a hit particle, and each
 * frame the ball is pushed back inside the top, left and right screen bounds.
 */
using UnityEngine;
using System.Collections;

public class Ball : MonoBehaviour
{
    /// <summary>
    /// Cached in Awake; these hide the inherited members of the same names.
    /// </summary>
    [System.NonSerialized]
    public Transform transform;
    [System.NonSerialized]
    public Rigidbody2D rigidbody;
    public SpriteRenderer visual;

    private void Awake()
    {
        transform = GetComponent<Transform>();
        rigidbody = GetComponent<Rigidbody2D>();
    }

    /// <summary>
    /// Turns on the collider and dynamic physics only after the delay, so a ball instantiated with
    /// them off stays still until then.
    /// </summary>
    public IEnumerator Spawn(float delay)
    {
        yield return new WaitForSeconds(delay);
        GetComponent<Collider2D>().enabled = true;
        rigidbody.isKinematic = false;
    }
    private void OnCollisionExit2D(Collision2D col)
    {
        // An exit carries no contact points, so the collider left and the ball's position are used.
        bool hitPad = col.collider.CompareTag("Pad");
        if (hitPad)
        {
            col.collider.GetComponent<PadCollision>().parent.Break();
            // Keeps the direction but sets the speed to 24 × (1 + (gameSpeed − 1) × 0.5). For
            // example, gameSpeed 1 gives 24 and gameSpeed 2 gives 36.
            rigidbody.velocity = rigidbody.velocity.normalized * (24 * (1 + ((GameLogic.i.gameSpeed - 1) * 0.5f)));
        }
        GameLogic.i.EmitHitParticle(transform.position, hitPad);        
    }
    /// <summary>
    /// Runs after physics. A ball past the right, top or left bound is moved 0.63 units back inside
    /// it; for example, boundsMax.x 5 and x 5.2 give x 4.37.
    /// </summary>
    private void LateUpdate()
    {
        bool isSet = false;
        Vector3 p = transform.position;
        Vector3 pos = p;
        if (p.x > GameLogic.i.boundsMax.x)
        {
            isSet = true;
            pos.x = GameLogic.i.boundsMax.x - 0.63f;
        }
        if (p.y > GameLogic.i.boundsMax.y)
        {
            isSet = true;
            pos.y = GameLogic.i.boundsMax.y - 0.63f;
        }
        if (p.x < GameLogic.i.boundsMin.x)
        {
            isSet = true;
            pos.x = GameLogic.i.boundsMin.x + 0.63f;
        }
        // Writes the position only when a bound was crossed.
        if (isSet)
        {
            transform.position = pos;
        }        
    }
}
