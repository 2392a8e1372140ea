/*
 * Rolls a player sphere with torque from the arrow keys or the mouse and stretches its mesh in the
 * direction it travels. Start caches the undeformed mesh, restores a saved position in World
 * levels and reads the power flags from PlayerPrefs. Each physics step applies the powers, then
 * torque and braking, then deformation from an eight-entry velocity average. Collision callbacks
 * re-enable touched players and gather the direction toward stickable surfaces.
 */
using UnityEngine;

public class GooMotion : MonoBehaviour
{
	/// <summary>
	/// Every step rebuilds the mesh from these cached originals, so deformation never builds up
	/// over time.
	/// </summary>
	private Vector3[] origVertices;
	private Vector3[] origNormals;	
	public bool isMotionActive=true;
	
	public float torqueMultiplier; // How much force[torque] to exert on ball due to input
	
	private static int velHistoryLength = 8;
	private Vector3[] velocityHistory = new Vector3[velHistoryLength];
	private int velocityIndex;
	
	// Debugging
	public float hInput;
	public float vInput;
	
	public Vector3 checkPointPosition;
	
	public bool specialPowerFloat;
	/// <summary>
	/// Holds the seconds of float left; it drains while F is held and refills at the same rate up
	/// to specialPowerFloatTimeMAX.
	/// </summary>
	public float specialPowerFloatTimeRemaining=5.0f;
	public float specialPowerFloatTimeMAX = 5.0f;
	
	public bool specialPowerSticky;
	/// <summary>
	/// stickDir sums the inward contact normals and is cleared after each use; surfaceNormal is the
	/// up direction that torque is built around.
	/// </summary>
	private Vector3 stickDir=Vector3.zero;
	private Vector3 surfaceNormal=Vector3.up;
	
	void Start ()
	{
		// Cache original mesh vert positions
		Mesh mesh = ((MeshFilter)GetComponent(typeof(MeshFilter))).mesh;
		origVertices = (Vector3[]) mesh.vertices.Clone();
		origNormals  = (Vector3[]) mesh.normals.Clone();
		
		rigidbody.SetMaxAngularVelocity(20.0f);
		
		checkPointPosition = transform.position;
		
		// The position is read from the worldX, worldY and worldZ keys, but only when the worldX
		// key exists.
		if ( Application.loadedLevelName.StartsWith("World")&& PlayerPrefs.HasKey("worldX"))
		{
			Vector3 restoredPosition=Vector3.zero;
			restoredPosition.x = PlayerPrefs.GetFloat("worldX");
			restoredPosition.y = PlayerPrefs.GetFloat("worldY");
			restoredPosition.z = PlayerPrefs.GetFloat("worldZ");
			transform.position = restoredPosition;
		}
		
		for ( int i = 0; i < velHistoryLength; i ++ ) velocityHistory[i] = Vector3.zero;
		
		// power-up initializations
		if (PlayerPrefs.GetInt("specialPowerFloat")==1)
			specialPowerFloat = true;
		
		if (PlayerPrefs.GetInt("specialPowerSticky")==1)
			specialPowerSticky = true;
	}
	
	/// <summary>
	/// Runs first in each FixedUpdate, so the sticky branch uses contacts gathered in the previous
	/// step's collision callbacks, and the surfaceNormal it sets steers this step's torque.
	/// </summary>
	void specialPowers()
	{
		// floating
		if ( specialPowerFloat )
		{
			if ( Input.GetKey ( KeyCode.F))
			{
				if ( specialPowerFloatTimeRemaining > 0.0f )
				{
					// Holding F for a full 5 seconds drains the default budget, after which the
					// upward force of 10.5 stops until F is released.
					specialPowerFloatTimeRemaining -= Time.fixedDeltaTime;
					rigidbody.AddForce( 10.5f*Vector3.up);
				}
				else
				{
					specialPowerFloatTimeRemaining = 0.0f;
				}
			}
			else
			{
				specialPowerFloatTimeRemaining += Time.fixedDeltaTime;
				if ( specialPowerFloatTimeRemaining > specialPowerFloatTimeMAX )
				{
					specialPowerFloatTimeRemaining = specialPowerFloatTimeMAX;
				}
			}
		}
		
		// sticky
		if ( specialPowerSticky )
		{
			bool jumpCommand = Input.GetKey(KeyCode.Space);
			// With no stickable contact, or while Space is held, normal gravity returns and up
			// becomes world up. Otherwise gravity is off and a force of 10 pulls the sphere toward
			// the summed contact direction.
			if ( stickDir == Vector3.zero || jumpCommand)
			{
				rigidbody.useGravity = true;
				surfaceNormal = Vector3.up;
			}
			else
			{
				rigidbody.useGravity = false;
				// Gravity opposite of "SurfaceNormal"
				surfaceNormal = -1*stickDir.normalized;
				stickDir.Normalize();
				rigidbody.AddForce( 10.0f*stickDir);
			}
			stickDir = Vector3.zero;
		}
	}
	
	void OnGUI()
	{
		if ( specialPowerFloat && specialPowerFloatTimeRemaining != 5.0f )
		{
			GUI.Label(new Rect(Screen.width/8, Screen.height/8*3, Screen.width/8f, Screen.height/16), 
			"Float: " + string.Format("{0:0.##}",specialPowerFloatTimeRemaining) , "textarea");
		}
	}
	
	void FixedUpdate ()
	{
		if ( !isMotionActive )
			return;
		
		specialPowers();
		
		// Mouse or axis input
		hInput = 0.0f;
		vInput = 0.0f;
		
		if (Input.GetMouseButton (0))
		{
			// Maps the cursor to the range -1..1 from the screen centre, so x at three quarters of
			// the width gives 0.5.
			hInput = Input.mousePosition.x / Screen.width * 2.0f-1.0f;
			vInput = Input.mousePosition.y / Screen.height * 2.0f-1.0f;
		}
		else // arrow key input.
		{
			hInput = Input.GetAxis("Horizontal");
			vInput = Input.GetAxis("Vertical");
		}
			
		Vector3 tempRight = Vector3.right;
		Vector3 tempForward = Vector3.back;
		// For normals pointing nearly straight down (y below -0.9), the frame is rotated from down
		// instead of up, so on a ceiling the controls stay close to the floor ones.
		if ( surfaceNormal.y >= -0.9f )
		{
			Quaternion surfaceRot = Quaternion.FromToRotation(Vector3.up,surfaceNormal);
			tempRight = surfaceRot*tempRight;
			tempForward = surfaceRot*tempForward;
		}
		else
		{
			Quaternion surfaceRot = Quaternion.FromToRotation(Vector3.down,surfaceNormal);
			tempRight = surfaceRot*tempRight;
			tempForward = surfaceRot*tempForward;
		}
		
		// Horizontal input spins the sphere about the back axis and vertical input about the right
		// axis; the clamp keeps diagonal input from exceeding full strength.
		Vector3 torque = tempForward*hInput + tempRight*vInput;
		
		if ( torque.magnitude > 1.0f ) 
		{	
			torque.Normalize();
		}
		
		rigidbody.AddTorque(torque*torqueMultiplier);
		
		// Air braking
		if ( Input.GetKey(KeyCode.RightShift) || Input.GetKey(KeyCode.LeftShift) )
		{
			rigidbody.angularDrag = 0.0001f;
		}
		else
		{
			rigidbody.angularDrag = 10.0f;
		}
		
		// Deform Sphere
		
		// Keep a buffer of velocities to prevent "jittering / flickering"
		
		velocityHistory[velocityIndex] = rigidbody.velocity;
		velocityIndex = (velocityIndex+1)% velHistoryLength;
		
		int i;
		Vector3 avgVelocity = Vector3.zero;
		for ( i = 0; i < velHistoryLength; i ++ ) avgVelocity += velocityHistory[i];
		avgVelocity /= velHistoryLength; 
			
		Mesh mesh = ((MeshFilter)GetComponent(typeof(MeshFilter))).mesh;
		Vector3[] vertices = mesh.vertices;
		i=0;
		
		Vector3 curVelocityNorm = avgVelocity.normalized;
		Vector3 localVelocityNorm = transform.worldToLocalMatrix.MultiplyVector(avgVelocity).normalized;
		
		while ( i < vertices.Length )
		{
			Vector3 thisNorm = transform.localToWorldMatrix.MultiplyVector(origNormals[i]);
			thisNorm.Normalize();
			
			float dpVelocityNormalExtrusion = Vector3.Dot ( curVelocityNorm, thisNorm );
			// Maps the dot product from -1..1 onto about 0..1, so vertices facing the travel
			// direction stretch most and the trailing side barely moves.
			float normalizedDp = (dpVelocityNormalExtrusion+1.001f)/2.001f;
						
			float extrusionFactor = 0.35f*avgVelocity.magnitude;
			extrusionFactor = Mathf.Min(0.75f,extrusionFactor);
			// A speed of 1 gives 0.35 squared, about 0.12; from a speed of about 2.14 upward, the
			// factor caps at 0.75 squared, which is 0.5625.
			extrusionFactor *= extrusionFactor;
			
			if ( normalizedDp > 0.0f )
			{
				// Each vertex moves along its own normal by half the factor and along the local
				// velocity direction by the full factor, both scaled by how much it faces forward.
				vertices[i] = origVertices[i] + extrusionFactor*normalizedDp*0.5f*origNormals[i] + extrusionFactor*normalizedDp*localVelocityNorm;
				
			}
			else
			{
				vertices[i] = origVertices[i];
			}
	
			i++;
		}
		
		mesh.vertices = vertices;
		
		mesh.RecalculateNormals();
	}
	
	void OnCollisionEnter( Collision collision )
	{
		foreach (ContactPoint currentContact in collision.contacts ) 
		{
			if ( currentContact.otherCollider.gameObject.tag.Equals("Player"))
			{
				GooMotion gooMotion = (GooMotion)currentContact.otherCollider.gameObject.GetComponent(typeof(GooMotion));
				gooMotion.isMotionActive = true;
			}
		}
	}
	
	void OnCollisionStay ( Collision collision )
	{
		if ( specialPowerSticky )
		{
			foreach (ContactPoint contact in collision.contacts ) 
			{
				ObjectProperties props = contact.otherCollider.gameObject.GetComponent<ObjectProperties>();
				if ( props != null && props.canStick )
				{
					// The negative contact normal points into the surface; summing it over
					// contacts gives the pull direction that specialPowers normalizes.
					stickDir += -1.0f*contact.normal;
				}
			}
		}
	}
}
