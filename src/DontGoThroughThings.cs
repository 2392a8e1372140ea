using UnityEngine;

/// <summary>
/// Each physics step this raycasts the path travelled since the last step. If a solid collider was
/// crossed, the body is moved back to just short of the hit.
/// </summary>
public class DontGoThroughThings : MonoBehaviour
{	
	public LayerMask layerMask;       // Allows us to decide which gameobjects we want to check for collisions with

	public float skinWidth = 0.1f;    // Is gonna create a skin around the game object with this value

	public float minimumExtent;       // The smallest overall distance this gameobject would need to have travelled to have hit
						   	          // something. Used so the raycasts will work correctly.
	
	private float partialExtent;      // Whenever this gameobject hits a skin, if will stop at the partialExtent

	private Vector3 previousPosition;  // The position counter which saves the last known position of this object

	private Rigidbody myRigidbody;     // The rigidbody of the attached gameobject

	void Awake ()
	{	
		myRigidbody = rigidbody; //Save a connection to the rigidbody component. This is used to move the GameObject
		
		previousPosition = myRigidbody.position; //Set the position counter to the current location
		
		// This is the smallest half-size of the collider bounds. A 1x2x4 box gives 0.5.
		minimumExtent = Mathf.Min(Mathf.Min(collider.bounds.extents.x, collider.bounds.extents.y), collider.bounds.extents.z); //Calculate the smallest overall distance this gameobject could have travelled before it would have hit anything
		
		// skinWidth acts as a fraction here. An extent of 0.5 with a skinWidth of 0.1 stops the
		// body 0.45 before the hit point.
		partialExtent = minimumExtent * (1.0f - skinWidth); //Calculate the distance the gameobject will hit a skin
	}
	
	
	public GameObject lastObjectHit;
	void FixedUpdate () //FixedUpdate is executed on a fixed time-basis
	{
		Vector3 newPosition = myRigidbody.position; //Caching the position of the gameobject for faster access in the consecutive lines
		
		Vector3 movementThisStep = newPosition - previousPosition; //calculate the distance travelled since last frame
		float movementMagnitude = movementThisStep.magnitude;
		
		// What happens when a game object moves a large distance in a short period of time?  => Unity will not detect a collision : 
		// Raycasting.	 Cast a ray from x to y to determine if a collision should have occurred between those two points.
		
		// check if game object has travelled over this threshold
		float movementCorrectionFactor = 2.0F*Time.fixedDeltaTime*rigidbody.velocity.magnitude;
		// Only moves longer than the smallest half-size are checked. They must also be shorter
		// than twice the distance velocity explains. Jumps made with zero velocity, such as a
		// checkpoint respawn, are therefore left alone.
		if ( movementMagnitude > minimumExtent && movementCorrectionFactor>movementMagnitude) //If the gameobject has moved over this threshold during this gameframe
		{	
			//All right, its time to send out a raycast from the position of the object in the frame last known, in order to find
		    //out if an object was hit between then and now.
		    	    
			RaycastHit[] hits= Physics.RaycastAll(
				previousPosition, movementThisStep, movementMagnitude, layerMask.value );
			// The hits come in no set order: the nearest solid one must stop the body.
			System.Array.Sort( hits, (a, b) => a.distance.CompareTo(b.distance) );
			
			foreach ( RaycastHit hit in hits )
			{
				// The object's own collider and trigger colliders never stop it.
				if ( hit.collider.gameObject != gameObject && !hit.collider.isTrigger) //If something was hit, correct the position to where the
                   {		                                                       //collision took place, using the partial extent as an offset
			    myRigidbody.position = hit.point - (movementThisStep/movementMagnitude) * partialExtent;
				lastObjectHit = hit.collider.gameObject;
				break; 
				  }
			}
		}
		
		// This stores the corrected position, so the next step measures from where the body
		// actually is.
		previousPosition = myRigidbody.position;
	}
	
}
