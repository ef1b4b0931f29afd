/*
 * Merges the meshes of this object and its active children into one new mesh on this object, hides
 * the source objects, and renders the result with targetMaterial.
 */
using UnityEngine;

[RequireComponent (typeof (MeshFilter))]
[RequireComponent (typeof (MeshRenderer))]
public class CombineScript : MonoBehaviour {

	public Material targetMaterial;
	// Use this for initialization
	void Start () {
	
	}

	public void Combine () {
		MeshFilter[] filters = GetComponentsInChildren<MeshFilter>();
		CombineInstance[] combine = new CombineInstance[filters.Length];
		
		for(int i = 0; i < filters.Length; i++) {
			combine[i].mesh = filters[i].sharedMesh;
			combine[i].transform = filters[i].transform.localToWorldMatrix;
			filters[i].gameObject.SetActive(false);
		}

		print(combine.Length);
		transform.GetComponent<MeshFilter>().mesh = new Mesh();
		transform.GetComponent<MeshFilter>().mesh.CombineMeshes(combine);
		// GetComponentsInChildren also returns this object's own MeshFilter, so the loop
		// deactivated this object too; this line turns it back on.
		transform.gameObject.SetActive(true);
		transform.gameObject.GetComponent<Renderer>().material = targetMaterial;
	}
}
