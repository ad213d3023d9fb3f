using UnityEngine;

[RequireComponent(typeof(MeshMerger))]
public class AutoMeshMerge : MonoBehaviour {

	// Use this for initialization
	void Start () {
		// RequireComponent guarantees the merger exists, so combine runs once at start.
		MeshMerger mm = GetComponent<MeshMerger>();
		mm.combine();

	}
}
