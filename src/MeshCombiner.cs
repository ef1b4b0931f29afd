/*
 * Declares an empty component that is set to run in edit mode.
 */
using UnityEngine;
[ExecuteInEditMode]
public class MeshCombiner : MonoBehaviour {
}
