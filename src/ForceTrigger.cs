using UnityEngine;

// Pushes every rigidbody inside the trigger along the trigger's up direction.
public class ForceTrigger : MonoBehaviour
{
	public float forceMultiplier=20.0f;	
	void Start ()
	{
	
	}
	
	void Update ()
	{
	
	}
	
	void OnTriggerStay ( Collider other )
	{
		// only objects with a rigidbody can be pushed
		if ( other.rigidbody == null )
			return;
		
		// Acceleration mode ignores mass, so every body gains forceMultiplier units per second
		// squared along the trigger's up.
		other.rigidbody.AddForce ( gameObject.transform.up * forceMultiplier, ForceMode.Acceleration );
	}
}
