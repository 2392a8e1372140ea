/*
 * Handles anything in this trigger on both enter and stay. A Player-tagged object goes back to its
 * GooMotion checkpoint with its linear and angular velocity zeroed. Any other object with a
 * particle emitter in its hierarchy is halted, stops emitting, hides its meshes and is left for
 * its particle animators to destroy once the particles are gone. Everything else is destroyed.
 */
using UnityEngine;

public class RemoveSphereDeath : MonoBehaviour 
{
	void Start () 
	{
	
	}
	
	void Update () 
	{
	
	}
	
	void HandleIt ( Collider other )
	{
		if ( !other.tag.Equals("Player"))
		{
			if (( other.gameObject.GetComponentsInChildren<ParticleEmitter>().Length ) > 0 )
			{
				other.gameObject.rigidbody.useGravity = false;
				other.gameObject.rigidbody.velocity = Vector3.zero;
				
				foreach ( ParticleAnimator pa in other.gameObject.GetComponentsInChildren<ParticleAnimator>())
				{
					pa.autodestruct = true;
				}
			
				foreach (ParticleEmitter pe in other.gameObject.GetComponentsInChildren<ParticleEmitter>())
				{
					pe.emit = false;
				}
				
				foreach ( MeshRenderer mr in other.gameObject.GetComponentsInChildren<MeshRenderer>())
				{
					mr.enabled = false;
				}
				
			}
			else
				Destroy(other.gameObject);
		}
		else
		{
			GooMotion player = (GooMotion)other.GetComponent(typeof(GooMotion));
			player.gameObject.transform.position = player.checkPointPosition;
			player.rigidbody.velocity = Vector3.zero;
			player.rigidbody.angularVelocity = Vector3.zero;
		}
	}
	
	void OnTriggerEnter ( Collider other )
	{
		HandleIt(other);
	}
	
	void OnTriggerStay ( Collider other )
	{
		HandleIt(other);
	}
}
