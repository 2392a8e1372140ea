/*
 * Each frame places this object at objectToFollow's position plus a fixed world offset. When
 * orientToCamera is set, it also turns the object to face along the line from the main camera.
 */
using UnityEngine;

public class FollowObject : MonoBehaviour
{
	public Vector3 offsetFromCamPosition;
	public GameObject objectToFollow;
	public bool orientToCamera;
	
	void Start ()
	{
	
	}
	
	void Update ()
	{
		if ( objectToFollow == null )
			return;
		
		Vector3 objectPos = objectToFollow.transform.position;
		
		transform.position = offsetFromCamPosition + objectPos;

		if ( orientToCamera )
		{
			Camera cameraToFace = Camera.mainCamera;
			Vector3 dir = transform.position - cameraToFace.transform.position;
			transform.LookAt (transform.position + dir  );
		}
	}
}
