/*
 * When a Player-tagged collider enters, copies this object's rotation to the main camera's
 * CameraFollowScript, which turns its offset by it.
 */
using UnityEngine;

public class ChangeCamOffset : MonoBehaviour
{
	void Start ()
	{
	
	}
	
	void Update ()
	{
	
	}
	
	void OnTriggerEnter(Collider other)
	{
		if ( !other.tag.Equals("Player"))
			return;
		
		CameraFollowScript cameraFollow = (CameraFollowScript)Camera.mainCamera.GetComponent("CameraFollowScript");
		cameraFollow.camOffsetRotation = transform.rotation;
		
	}
}
