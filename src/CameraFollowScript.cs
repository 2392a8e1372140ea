/*
 * Keeps the main camera aimed at the average position of every Player-tagged object whose
 * GooMotion is active. The camera sits at an offset that eases toward one of five preset angles
 * and pulls back as those players spread apart. When no active player is found, the current level
 * is reloaded.
 */
using UnityEngine;

public class CameraFollowScript : MonoBehaviour 
{	
	private int camIndex;
	public float camDistance;
	public float maxDistance;
	
	public Vector3 ORIG_CAM_OFFSET;
	public Vector3 baseCamOffset;
	public Vector3 camOffset;
	public Vector3 camOffsetNext;
	private Vector3[] camOffsets = new Vector3[5]; 
	public Quaternion camOffsetRotation = Quaternion.identity;
	
	void Start () 
	{
		baseCamOffset.z = -camDistance;
		baseCamOffset.y = camDistance;
		
		Quaternion offsetRot = Quaternion.AngleAxis(-22.5f,Vector3.right);
		camOffsets[0 ]= baseCamOffset;
		// Each preset tilts the previous one a further 22.5 degrees about the x axis, so the five
		// presets span 90 degrees from the base offset.
		camOffsets[1] = offsetRot*camOffsets[0];
		camOffsets[2] = offsetRot*camOffsets[1];
		camOffsets[3] = offsetRot*camOffsets[2];
		camOffsets[4] = offsetRot*camOffsets[3];
		
		ORIG_CAM_OFFSET = baseCamOffset;
		camOffset = baseCamOffset;
		camOffsetNext = camOffset;
	}
	
	void Update () 
	{
		// Some debug stuff
		if ( Input.GetKeyDown(KeyCode.V))
		{
			camIndex = (camIndex+1)%camOffsets.Length;
			camOffsetNext = camOffsets[camIndex];
		}
		
		// This is exponential easing: each frame closes 4*deltaTime of the gap, roughly a
		// fifteenth of it at 60 fps. The target is the selected preset turned by the rotation that
		// ChangeCamOffset sets.
		camOffset += Time.deltaTime*4.0f*(camOffsetRotation*camOffsetNext - camOffset);
		
		Vector3 offset=Vector3.zero;
		Vector3 playerPos = Vector3.zero;
		
		GameObject[] playerGOs;
		playerGOs = GameObject.FindGameObjectsWithTag("Player");
		maxDistance = 0.0f;
		int realPlayers = 0;		
		if ( playerGOs.Length > 0 )
		{
			// Average position of the active players
			for ( int i = 0; i < playerGOs.Length; i ++ )
			{
				GooMotion gooMotion = (GooMotion)playerGOs[i].GetComponent(typeof(GooMotion));
				if ( !gooMotion.isMotionActive )
					continue;
				realPlayers++;
				
				playerPos += playerGOs[i].transform.position;
				
				if ( realPlayers > 1 )
				{
					float dist = Vector3.Distance( playerGOs[i].transform.position, playerGOs[i-1].transform.position );
					if ( dist > maxDistance )
						maxDistance = dist;
				}
			}
			playerPos /= realPlayers;
			
			// modify camera position to keep all players visible
			
			Vector3 tempCamOff = camOffset;
			if ( maxDistance > 0)
			{
				float oldMag = tempCamOff.magnitude;
				tempCamOff.Normalize();
				// Keeps the offset's direction but lengthens it by maxDistance, so a 10-unit
				// offset with players 4 apart becomes 14 units.
				tempCamOff.Scale(Vector3.one*(oldMag+maxDistance));
			}
			
			offset = playerPos+tempCamOff;
			
			Camera.mainCamera.transform.position = offset;
			Camera.mainCamera.transform.LookAt ( playerPos );
		}
		
		// Check if all spherical losers are DEAD
		if (realPlayers == 0)
		{
			Application.LoadLevel(Application.loadedLevelName);
		}
	}
}
