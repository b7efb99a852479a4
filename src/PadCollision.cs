/*
 * Keeps a reference to a Pad on the object that carries it.
 */
using UnityEngine;

public class PadCollision : MonoBehaviour
{
	public Pad parent;
}
