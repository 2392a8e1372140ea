using UnityEngine;

// This class made bouncy water

public class WaveMotion : MonoBehaviour {
	
	public Vector3[]	origVertices;
	public Vector3		waveNormal;
	public Vector3		waveAxis;
	public float		waveFrequency;
	public float		timeMultiplier;
	public float		axisOffset;
	
	private bool		triggerActive = false;
	public Vector3		positionOffset;
	
	
	/// <summary>
	/// Group id that SwitchWavableTrigger matches to choose which waves are enabled.
	/// </summary>
	public int			waveMotionId;
	
	
    // Use this for initialization
    void Start () 
	{	
		Mesh mesh = this.GetComponent<MeshFilter>().mesh;
		// Rest shape. SwitchWavableTrigger copies these back to reset the mesh.
		origVertices = (Vector3[])mesh.vertices.Clone();
		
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
		
		// normalize the wave axis
		waveAxis= waveAxis.normalized;
		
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
			
			// compute another phase offset based on position along wave axis
			float axisOffsetAmount = Vector3.Dot( position, waveAxis );
			float phase = W * axisOffsetAmount + basePhase;
				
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
