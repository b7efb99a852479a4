/*
 * Ends the game when any collider enters this trigger.
 */
using UnityEngine;

public class BottomZone : MonoBehaviour
{
    private void OnTriggerEnter2D(Collider2D col)
    {
        GameLogic.i.GameOver();
    }
}
