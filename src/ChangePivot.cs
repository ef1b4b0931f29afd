using UnityEngine;

/// <summary>
/// Moves the mesh pivot to the bounds center or an x face by shifting vertices and countering with
/// the transform, so unrotated geometry keeps its world position.
/// </summary>
public class ChangePivot : MonoBehaviour
{
	public enum Pivot
	{
		Center,
		Left,
		Right
	}
	
	public Pivot pivot = Pivot.Center;
	private Pivot previousPivot = Pivot.Center;
	
	// Vector from the center of an object's bounding box to its pivot point.
	Vector3 p;
	Vector3 last_p;

	GameObject obj = null; 
	MeshFilter meshFilter = null;
	Mesh mesh = null;

	Collider col = null;

	Vector3 pivotPos;

	bool pivotUnchanged;
	
	Vector3 defaultScale;
	
	// === UnityEngine's Monobehavior Method =================================================
	void Start () {
		// Any inspector pivot is ignored at start; the first change is measured from the mesh's
		// actual pivot.
		pivot = Pivot.Center;
		previousPivot = Pivot.Center;
		RecognizeSelectedObject();
		defaultScale = transform.localScale;
	}	

	/// <summary>
	/// The mesh is edited only when pivot changes, because every call shifts the vertices again.
	/// </summary>
	void Update () {
		if(pivot != previousPivot)
		{
			SelectPivot();
			previousPivot = pivot;
		}
	}

	// === Editor Scripting Method ===========================================================

	void UpdatePivot(Vector3 v) 
	{
		// Move the object back from the new pivot position
		
		p = v;

		// Example: extents.x 2, last_p.x 0 and p.x 1 give move.x -2, so vertices shift by -2 and
		// the object by +2 times its x scale.
		Vector3 move = Vector3.Scale(mesh.bounds.extents, last_p-p);
		Debug.Log(move);
		obj.transform.position -= Vector3.Scale(move ,obj.transform.localScale);

		// Move all the vertices of the object's geometry forward to the new pivot position
		Vector3[] M = mesh.vertices;

		for (int i = 0; i < M.Length; i++)
		{
			M[i] += move;
		}

		// Install the new geometry in the object's MeshFilter and reset the object's Collider
		mesh.vertices = M;
		mesh.RecalculateBounds();

		if (col)
		{
			// Only these collider types have a center to shift.
			if (col is BoxCollider)
			{
				((BoxCollider)col).center += move;
			}
			else if (col is CapsuleCollider)
			{
				((CapsuleCollider)col).center += move;
			}
			else if (col is SphereCollider)
			{
				((SphereCollider)col).center += move;
			}
		}
	}

	// Calculates the new pivot as a vector from the center of an object's bounding box
	// Values range from -1 to 1

	void UpdatePivotVector()
	{
		// Pivot as a fraction of extents per axis: center (0.5,0,0) with extents.x 0.5 gives p.x =
		// -1.
		Vector3 pivot = -1* mesh.bounds.center;
		last_p = p = new Vector3(
			mesh.bounds.extents.x == 0 ? 0 : pivot.x / mesh.bounds.extents.x,
			mesh.bounds.extents.y == 0 ? 0 : pivot.y / mesh.bounds.extents.y,
			mesh.bounds.extents.z == 0 ? 0 : pivot.z / mesh.bounds.extents.z
			);
	}

	void RecognizeSelectedObject()
	{
		Transform selection = gameObject.transform;

		obj = selection ? selection.gameObject : null;

		if (obj)
		{
			meshFilter = obj.GetComponent(typeof(MeshFilter)) as MeshFilter;
			// sharedMesh, so the vertex edits reach every object that uses this mesh.
			mesh = meshFilter ? meshFilter.sharedMesh : null;

			if (mesh)
			{
				UpdatePivotVector();
	        }
	   
			col = obj.GetComponent(typeof(Collider)) as Collider;

			pivotUnchanged = true;
		}
		else
		{
			mesh = null;
		}
	}

	void SelectPivot()
	{
		switch (pivot) {
		case Pivot.Center:
			UpdatePivot (new Vector3 (0f, 0f, 0f));
			// The new pivot becomes the base for the next change, so each move is relative to it.
			last_p = p;
			break;
		case Pivot.Left:
			UpdatePivot (new Vector3 (1f, 0f, 0f));
			last_p = p;
			break;
		case Pivot.Right:
			UpdatePivot (new Vector3 (-1f, 0f, 0f));
			last_p = p;
			break;	
		}
	}

	void OnDrawGizmos() {
		Gizmos.color = Color.red;
		
		Vector3 pivotPosition = pivotPos + transform.localPosition;
		
		// draw a sphere at the pivot position
		Gizmos.DrawSphere(pivotPosition, 0.05f);
	}

	public void ChangeCenter() {
		pivot = Pivot.Center;
	}

	public void DefaultScale() {
		transform.localScale = defaultScale;
	}
}
