using UnityEngine;

// This class makes floating stairs below the player

public class PathMaker : MonoBehaviour {
	
	public bool	clearOnReset = true;			// false=accumulate blocks
	public GameObject 	objectToPathMakeFor;	// the player
	public GameObject 	object3dText;		// this is the 3d text above the player that 
											// shows the number of remaining floating blocks
	public bool useFixedHeight;					// if true, floaters are placed at a constant height
	public float fixedHeight;					// the constant height
	public float lastHeight;					// the height of the last path block
	public float 	spacing = 0.2f;				// the size of a floating block
	/// <summary>
	/// Far away in x and z, the only parts compared below, so the first point always spawns.
	/// </summary>
	private Vector3 lastSpawn = Vector3.one * float.MaxValue;		// the last position from which we spawned
	
	public Object prefabToCreate;				// this is the prefab used for earch floating path block
	public int maxPathBlocks;				// the maximum number of path blocks
	public int	remainingPathBlocks;				// the reamining path blocks
	
	GameObject[] pathElements;						// The individual path elements (so we can clean them up)
	
	private bool	activePathMaking;				// whether the player has started a path
	
    // Use this for initialization
    void Start () 
	{
		// Sized once here. Changing maxPathBlocks later does not resize it, and every slot written
		// must stay below this length.
		pathElements = new GameObject[maxPathBlocks];
	}
	
    void OnTriggerEnter(Collider other)
    {
        if (!other.tag.Equals("Player"))
            return;
		
		objectToPathMakeFor = other.gameObject;
		
		activePathMaking = true;
		// Each entry refills the full budget, whether or not old blocks are cleared.
		remainingPathBlocks = maxPathBlocks;
		
		// tell the floater to follow us
		object3dText.GetComponent<FollowObject>().objectToFollow = objectToPathMakeFor;
		
		if ( clearOnReset )
		{
			// get rid of any existing path blocks
			for ( int i=0; i<maxPathBlocks; i++ )
			{
				if ( pathElements[i] != null )
				{
					Destroy( pathElements[i] );
					pathElements[i] = null;
				}
			}
		}
    }
	
	void attemptPathForPoint( Vector3 point )
	{
		// round to nearest spacing amount
		Vector3 delta = point - lastSpawn;
		// Only horizontal movement counts. A block is tried once the point is more than one
		// spacing away in x or z from the last spawn.
		if ( Mathf.Abs(delta.x) > spacing || Mathf.Abs(delta.z) > spacing )
		{
			Vector3 point2 = point;
			// Snaps to the grid. With spacing 0.2, x = 1.13 gives 5.65, which rounds to 6, so the
			// block goes at 1.2.
			point2.x = spacing * (int)Mathf.Round( point2.x / spacing );
			point2.z = spacing * (int)Mathf.Round( point2.z / spacing );
			
			if ( useFixedHeight )
			{
				point2.y = fixedHeight;
			}
			else
			{
				// The block sits one spacing below the point. With spacing 0.2, y = 1.05 becomes
				// 0.85, which snaps to 0.8.
				lastHeight = point.y - spacing;
				lastHeight = spacing * (int)Mathf.Round( lastHeight / spacing );
				
				// round the height too
				point2.y = lastHeight;
			}
			
			// check for collision
			Ray ray = new Ray( point2 +  0.55f * spacing * Vector3.up, Vector3.down);
			
			// if there is no collision, then spawn a platform
			if ( ! Physics.Raycast( ray, 0.2f ) )// uses sphere of size 0.2f.  ray.length = 0.2f
			{
				// lastSpawn only moves when a block is placed, so a blocked spot is tried again on
				// the next step.
				lastSpawn= point2;
				
				GameObject go = (GameObject)UnityEngine.Object.Instantiate(prefabToCreate, point2, Quaternion.identity);
				
				// Slots fill from the top index down, using the count before the decrement below.
				if ( clearOnReset )
				{
					// track this so we can get rid of it later
					pathElements[remainingPathBlocks - 1] = go;
				}
				
				remainingPathBlocks--;
			}
		}
	}
	
	void FixedUpdate()
	{
		if ( activePathMaking && remainingPathBlocks > 0 )
		{
			Vector3 pointUnderPlayer = objectToPathMakeFor.transform.position;
			
			Vector3 velocity = objectToPathMakeFor.rigidbody.velocity;
			velocity.y = 0;
			// When the player is standing still, normalized gives zero, so both attempts below use
			// the same point.
			Vector3 velocityDirection = velocity.normalized;
			
			// see if we should lay a platform slightly in front of the player as well
			Vector3 pointInFrontOfPlayer = pointUnderPlayer + 
				0.5f * spacing * velocityDirection;
			
			// The point under the player goes first. If a block is placed, the front point must
			// then be more than one spacing from it.
			attemptPathForPoint( pointUnderPlayer );
			attemptPathForPoint( pointInFrontOfPlayer );
			
			// decrement the remaining blocks display
			object3dText.GetComponent<TextMesh>().text = "" + remainingPathBlocks;
		}
		else
		{
			// remove the text from beneath the player
			object3dText.GetComponent<TextMesh>().text = "";
		}
	}
}
