/*
 * Shapes a pad that reaches from its own position toward a target point. SetEndPos turns the
 * object toward the target and caps the length at distLimit, then sizes the end marker, the line's
 * x scale and the StretchMesh to match. Break turns off all three colliders, hides the mesh, plays
 * an animation and destroys the object after 0.25 seconds.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Pad : MonoBehaviour 
{
	public Transform line;
	public Transform start;
	public Transform end;
	public StretchMesh smesh;
	public float distLimit = 10;
	public bool broken;
	
	void Awake()
	{
		smesh.size = new Vector2(4,4);
		smesh.color = new Color(0,0,0,0.3f);
	}
	
	public IEnumerator DestroyDelay(float t)
	{	
		yield return new WaitForSeconds(t);
		Destroy(gameObject);
	}
	
	public void Break()
	{
		broken = true;
		start.GetComponent<Collider2D>().enabled = false;
		end.GetComponent<Collider2D>().enabled = false;
		line.GetComponent<Collider2D>().enabled = false;
		smesh.color = Color.clear;
		GetComponent<Animator>().Play("pad_break");
		StartCoroutine(DestroyDelay(0.25f));
	}
	
	public void SetEndPos(Vector2 pos)
	{
		Vector2 origpos = transform.position;
		Vector2 posdiff = pos - origpos;
		
		float dist = Vector2.Distance(transform.position, pos);
		if(dist > distLimit)
		{
			// With distLimit 10, a target at (20,0) from (0,0) gives a dist of 10, so the end sits
			// at local x 10 and the angle is 0.
			pos = origpos + (posdiff.normalized*distLimit);
			dist = distLimit;
		}
		
		end.localPosition = new Vector3(dist,0,0);
		
		Vector3 newscale = line.transform.localScale;
		newscale.x = dist;
		line.transform.localScale = newscale;
		
		float angle = Mathf.Atan2(posdiff.y, posdiff.x)*Mathf.Rad2Deg;
		Quaternion rot = Quaternion.Euler(0,0,angle);
		transform.localRotation = rot;
		
		smesh.length = dist;
		smesh.UpdateMesh();
	}
}
