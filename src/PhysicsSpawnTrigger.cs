using UnityEngine;

// This class can be used to spawn physics bodies at a given position as theplayer approaches.

public class PhysicsSpawnTrigger : MonoBehaviour {
	
	public GameObject	spawnPoint;		// where to spawn the physics body
	public Object 		prefabToCreate;	// the physics body to spawn
	
    // Use this for initialization
    void Start () {	}	
    // Update is called once per frame
    void Update () {}
	
    // spawn if the player gets close enough
    void OnTriggerEnter(Collider other)
    {
        // Every entry by the player spawns another body, with no limit.
        if (!other.tag.Equals("Player"))
            return;
		
		// Jitter of up to 0.05 units, so repeated spawns do not land at exactly the same spot.
		Vector3 spawnLocation = Random.insideUnitSphere * 0.05f + spawnPoint.transform.position;
		
		UnityEngine.Object.Instantiate(
			prefabToCreate, 
			spawnLocation, 
			spawnPoint.transform.rotation);
    }
}
