/*
 * Builds an eight-vertex strip mesh that stretches along local x, with two end caps half a size
 * wide and a middle part length long. The size and length setters only rewrite the verts array, so
 * UpdateMesh must run afterwards to push the change. The color setter writes to the mesh as soon
 * as it exists, and values set before Awake carry over because Awake rebuilds the mesh from them.
 */
using UnityEngine;

public class StretchMesh : MonoBehaviour 
{
	Mesh mesh;
	Vector3[] verts = new Vector3[8];
	Vector2 halfSize;
	
	Vector2 _size;
	public Vector2 size
	{
		get
		{	
			return _size;
		}
		set
		{
			_size = value;
			halfSize = value * 0.5f;
			SetStartPos();
			SetEndPos();
		}
	}
	
	float _length;
	public float length
	{
		get
		{	
			return _length;
		}
		set
		{
			_length = value;
			SetEndPos();
		}
	}
	
	Color _color;
	Color32[] colors = new Color32[8];
	public Color color
	{
		get
		{	
			return _color;
		}
		
		set
		{
			_color = value;
			for(int i=0;i<colors.Length;i++)
			{
				colors[i] = value;
			}
			if(mesh)
			{
				mesh.colors32 = colors;
			}
		}
	}
	
	void Awake() 
	{
		halfSize = size * 0.5f;
		mesh = new Mesh();
		mesh.MarkDynamic();
		
		Vector2[] uvs = new Vector2[8];
		int[] tris = new int[18];
		verts = new Vector3[8];
		
		// The caps take the left and right halves of the texture; all four middle vertices sit at
		// u 0.5, so that single column is stretched.
		uvs[0] = new Vector2(0.0f,0.0f);
		uvs[1] = new Vector2(0.0f,1.0f);
		uvs[2] = new Vector2(0.5f,1.0f);
		uvs[3] = new Vector2(0.5f,0.0f);
		uvs[4] = new Vector2(0.5f,0.0f);
		uvs[5] = new Vector2(0.5f,1.0f);
		uvs[6] = new Vector2(1.0f,1.0f);
		uvs[7] = new Vector2(1.0f,0.0f);
		
		// The loop builds three quads from the vertex sets 0-3, 2-5 and 4-7, each split into two
		// triangles.
		int t = 0;
		int v = 0;
		while(t < tris.Length)
		{
			tris[t] = v;
			tris[t+1] = v+1;
			tris[t+2] = v+3;
			
			tris[t+3] = v+1;
			tris[t+4] = v+2;
			tris[t+5] = v+3;
			
			t += 6;
			v += 2;
		}
		
		for(int i=0;i<colors.Length;i++)
		{
			colors[i] = color;
		}
		
		SetStartPos();
		SetEndPos();
		
		mesh.vertices = verts;
		mesh.uv = uvs;
		mesh.colors32 = colors;
		mesh.triangles = tris;
		GetComponent<MeshFilter>().mesh = mesh;
	}
	
	void SetStartPos()
	{
		verts[0] = new Vector3(-halfSize.x, -halfSize.y);
		verts[1] = new Vector3(-halfSize.x, halfSize.y);
		verts[2] = new Vector3(0, halfSize.y);
		verts[3] = new Vector3(0, -halfSize.y);
	}
	
	void SetEndPos()
	{
		// With size (4,4) and length 10, the end cap spans x 10 to 12 and the start cap spans x -2
		// to 0, with y at ±2.
		verts[4] = new Vector3(length, -halfSize.y);
		verts[5] = new Vector3(length, halfSize.y);
		verts[6] = new Vector3(length+halfSize.x, halfSize.y);
		verts[7] = new Vector3(length+halfSize.x, -halfSize.y);
	}
	
	public void UpdateMesh()
	{
		mesh.vertices = verts;
	}
}
