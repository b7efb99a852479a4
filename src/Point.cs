/*
 * A pickup: on its first trigger contact it adds a point, plays an animation, and after 0.17
 * seconds empties its spot and destroys itself.
 */
using System.Collections;
using UnityEngine;

public class Point : MonoBehaviour 
{
	public GameLogic.PointSpot spot;
	public Animator animator;
	public SpriteRenderer visual;
	public new Collider2D collider;
	
	public IEnumerator DestroyDelay(float t)
	{	
		yield return new WaitForSeconds(t);
		spot.Empty();
		Destroy(gameObject);
	}
	
	void OnTriggerEnter2D(Collider2D col)
	{
		// The collider is switched off before anything else, so a second contact cannot add
		// another point.
		collider.enabled = false;
		GameLogic.i.AddPoint();
		animator.Play("point_pickup");
		StartCoroutine(DestroyDelay(0.17f));
	}
}
