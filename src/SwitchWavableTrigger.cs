using UnityEngine;

// This script allows you to create systems with multiple waves, but have just one wave 
// active at a time.

public class SwitchWavableTrigger : MonoBehaviour {
	
	public  int						waveMotionId;				// flip on this id
	public	GameObject[]			waveMotionGameObjects;		// operate on these objects
	
	// Use this for initialization
    void Start () {}
	
    // Update is called once per frame
    void Update () {}
	
    void OnTriggerEnter(Collider other)
    {
        if (!other.tag.Equals("Player"))
            return;

		// A null list does nothing, and an empty one loops zero times.
		if ( this.waveMotionGameObjects != null )
		{
			// set all of the other wave motions to their default state
			for ( int i=0; i<waveMotionGameObjects.Length; i++ )
			{
				GameObject go = waveMotionGameObjects[i];
				
				// reset the mesh
				Mesh mesh = go.GetComponent<MeshFilter>().mesh;

				// search for wave motion script components only
				WaveMotion[] waveMotions = go.GetComponents<WaveMotion>();
				foreach ( WaveMotion waveMotion in waveMotions )
				{
					// Only enabled ones are reset, so an already-disabled mesh keeps its current
					// vertices.
					if ( waveMotion.waveMotionId != waveMotionId && waveMotion.enabled )
					{
						// The rest shape is restored before disabling, since a disabled WaveMotion
						// stops updating and would freeze mid-wave.
						mesh.vertices = (Vector3[])waveMotion.origVertices.Clone();
						waveMotion.enabled = false;
					}
				}
			}
		
			// turn on the wave motions with our id
			for ( int i=0; i<waveMotionGameObjects.Length; i++ )
			{
				GameObject go = waveMotionGameObjects[i];
				
				// search for wave motion script components only
				WaveMotion[] waveMotions = go.GetComponents<WaveMotion>();
				foreach ( WaveMotion waveMotion in waveMotions )
				{
					if ( waveMotion.waveMotionId == waveMotionId )
					{
						waveMotion.enabled = true;
					}
				}
			}
		}
    }
	
    void OnTriggerExit(Collider other)
    {
        if (!other.tag.Equals("Player"))
            return;

	}
}
