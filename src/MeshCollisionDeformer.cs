/*
 * Presses this object's mesh against colliders found under the listed objects while a
 * "Player"-tagged collider is inside its trigger. Start caches the original vertices and builds
 * one world-space ray per vertex, aimed back at it from outside along its normal. Each Update
 * while active moves every vertex whose ray hits a collider to the hit point.
 */
using UnityEngine;

public class MeshCollisionDeformer : MonoBehaviour {
	private Vector3[] origVertices;
	private Vector3[] origNormals;
	public GameObject[] others;
	private Collider[] allColliders;
	private Ray[] preCompRays;
	private bool triggerActive = false;
	private float rayStartBackstep = 5;
	// Use this for initialization
	void Start () {
		Mesh mesh=GetComponent<MeshFilter>().mesh;
		origVertices = (Vector3[])mesh.vertices.Clone();	// object space
		origNormals = (Vector3[])mesh.normals.Clone();		// object space
		// Colliders are counted first so the array is sized exactly before the second pass fills
		// it.
		int numColliders = 0;
		foreach(GameObject other in others) {
			foreach(Collider cur in other.GetComponentsInChildren<Collider>()) {
				if(cur!=null)  numColliders++;
			}
		}
		allColliders = new Collider[numColliders];
		int curCollider = 0;
		foreach(GameObject other in others) {
			foreach(Collider cur in other.GetComponentsInChildren<Collider>()) {
				if(cur!=null) {
					allColliders[curCollider]=cur;
					curCollider++;
				}
			}
		}
		preCompRays = new Ray[origVertices.Length];
		for(int curVertex=0;curVertex<origVertices.Length;curVertex++) {
			Vector3 pos = transform.localToWorldMatrix.MultiplyPoint3x4(origVertices[curVertex]);
			Vector3 dir = transform.localToWorldMatrix.MultiplyVector(origNormals[curVertex]).normalized;
			// The ray starts rayStartBackstep out and is cast that same length, so it ends at the
			// vertex and only hits surfaces outside it.
			Vector3 startpos = pos + rayStartBackstep*dir;
			preCompRays[curVertex]=new Ray(startpos,-1*dir);
		}
	}

	void Update() {
		if(!triggerActive) return;
		doDeform();
	}
	void doDeform() {
		// Starting from the originals every frame lets vertices that are no longer hit spring
		// back.
		Vector3[] newVertices = (Vector3[])origVertices.Clone();
		// object space
		for(int curVertex= 0;curVertex<origVertices.Length;curVertex++) {
			RaycastHit hit;
			Ray curRay =preCompRays[curVertex];
			
			// With several hits, the last collider in the array wins, not the nearest.
			for(int i=0;i<allColliders.Length;i++) {
				if(allColliders[i].Raycast(curRay,out hit,rayStartBackstep)) {
					newVertices[curVertex] = transform.worldToLocalMatrix.MultiplyPoint3x4(hit.point);
				}
			}
		}
		GetComponent<MeshFilter>().mesh.vertices = newVertices;
		GetComponent<MeshFilter>().mesh.RecalculateNormals();
	}
	void OnTriggerEnter(Collider other) {
		// Other colliders entering the trigger leave deformation unchanged.
		if(!other.tag.Equals("Player")) return;
		triggerActive=true;
	}
	void OnTriggerExit(Collider other) {
		if(!other.tag.Equals("Player")) return;
		triggerActive=false;
	}
}
