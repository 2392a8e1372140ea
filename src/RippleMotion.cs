using UnityEngine;

// This class makes a wavey rippling motion in the mesh. 

public class RippleMotion : MonoBehaviour {
	
	public Vector3[]	origVertices;
	public Vector3		waveNormal;
	public float		waveFrequency;
	public float		timeMultiplier;
	public float		axisOffset;
	
	private bool		triggerActive = false;
	public Vector3		positionOffset;
	
	
	public int			waveMotionId;
	
	
    // Use this for initialization
    void Start () 
	{
		Mesh mesh = this.GetComponent<MeshFilter>().mesh;
		// The clone is the fixed rest shape. Each frame's wave is computed from it, not from the
		// already-moved vertices.
		origVertices = (Vector3[])mesh.vertices.Clone();
		
		// One pass at start, so the mesh is already displaced before the player enters.
		doWave();
	}
	
	// Update is called once per frame
	void Update () 
	{
		// check the player crossing our trigger
		if ( ! triggerActive )
			return;
		
		doWave();
		
	}
	
	void doWave()
	{
		Mesh mesh = this.GetComponent<MeshFilter>().mesh;
		Vector3[] vertices = mesh.vertices;
		
		// wave some vertices
		int i = 0;
		float W = Mathf.PI * waveFrequency;
		
		// compute a spatially-uniform wave offset
		float basePhase = W * Time.time * timeMultiplier +  axisOffset;
		
		while ( i < vertices.Length ) 
		{
			Vector3 position = this.transform.localToWorldMatrix.MultiplyPoint3x4( origVertices[ i ]);
			
			// compute another phase offset based on distance from the mesh origin
			float distanceFromOrigin = origVertices[ i ].magnitude;
			float phase = W * distanceFromOrigin + basePhase;
				
			// compute final position
			Vector3 waveOffset = positionOffset + position +
				waveNormal * Mathf.Sin( phase );
			
			Vector3 localizedWaveOffset = this.transform.worldToLocalMatrix.MultiplyPoint3x4( waveOffset );
	
			// do partial update
			vertices[i] += 0.5f *( localizedWaveOffset - vertices[i] );
			
			++i;
		}
		
		mesh.vertices = vertices;
		mesh.RecalculateNormals();
		
		// update collision detection
		this.GetComponent<MeshCollider>().sharedMesh = null;
        this.GetComponent<MeshCollider>().sharedMesh = mesh;
	}
	
	// check for player crossing in/out
    void OnTriggerEnter(Collider other)
    {	
        if (!other.tag.Equals("Player"))
       		 return;
		
		this.triggerActive = true;
    }
	
    void OnTriggerExit(Collider other)
    {
        if (!other.tag.Equals("Player"))
       		 return;

		this.triggerActive = false;
    }
}
