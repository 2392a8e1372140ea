/*
 * Lets a Player-tagged object that enters this trigger aim the cannon with the movement axes and
 * launch itself with Space. Input only turns a target rotation, which the transform slerps toward
 * every frame. Leaving the trigger restores the initial aim after 1.5 seconds through a coroutine,
 * which the next entry cancels.
 */
using UnityEngine;
using System.Collections;

public class CannonControl : MonoBehaviour
{
	public float cannonPower;	
	
	GameObject ammoObject;
	bool activeControl;
	
	public bool playerControlsHorz;
	public bool playerControlsVert;
	public bool playerControlsFire;
	
	Quaternion initialRotation;
	Quaternion targetRotation = Quaternion.identity;
	
	void Start ()
	{
		initialRotation = transform.rotation;
		targetRotation = initialRotation;
	}
	
	void Update ()
	{
		if ( activeControl )
		{
			float horz = Input.GetAxis("Horizontal");
			float vert = Input.GetAxis("Vertical");

		
			Vector3 right = Vector3.right;
			Vector3 up = Vector3.up;
			// Horizontal input turns about world up and vertical input about world right; the
			// clamp keeps a diagonal no stronger than a single axis.
			Vector3 spin = up*horz + right*vert;
			
			if ( spin.magnitude > 1.0f )
				spin.Normalize();
			
			Quaternion offset =  Quaternion.AngleAxis(Time.deltaTime*100.0f,spin);
			targetRotation *= offset;
			
			if ( Input.GetKeyUp(KeyCode.Space))
			{					
				// The force uses the cannon's current forward, which may still lag behind the
				// target rotation.
				ammoObject.rigidbody.AddForce(transform.forward*cannonPower);
			}
		}
		
		// Ease toward the target rotation
		transform.rotation = Quaternion.Slerp ( transform.rotation, targetRotation, 4.0f*Time.deltaTime);
	}
	
	void OnTriggerEnter(Collider other)
	{
		if ( !other.tag.Equals("Player"))
			return;
		
		StopAllCoroutines(); // a reset still pending from the last exit would undo the aim
		ammoObject = other.gameObject;
		activeControl = true;
	}
	
	void resetRotation()
	{
		StartCoroutine(resetRotCo());
	}
	
	IEnumerator resetRotCo()
	{
		yield return new WaitForSeconds( 1.5f);
		targetRotation = initialRotation;
	}
	
	void OnTriggerExit(Collider other)
	{
		if ( !other.tag.Equals("Player"))
			return;
		
		resetRotation();
		
		ammoObject = null;
		activeControl = false;
	}
}
