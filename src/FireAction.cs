/*
 * While fireActive is set, fades the material alpha of one touching object per contact step,
 * provided its ObjectProperties has canMelt set. The object is destroyed once its alpha falls
 * below zero.
 */
using UnityEngine;

public class FireAction : MonoBehaviour
{
	public bool fireActive;
	public float meltRate = 1.0f;
	public float burnRate = 0.1f;
	
	void Start ()
	{
	
	}
	
	void Update ()
	{
	}
	
	void OnCollisionStay( Collision collision)
	{
		if ( fireActive )
		{
			foreach (ContactPoint contact in collision.contacts ) 
			{
				GameObject go = contact.otherCollider.gameObject;
				ObjectProperties props = go.GetComponent<ObjectProperties>();
				if ( props != null && props.canMelt ) // only remove "flammables"
				{					
					// Melt!
					Color origColor = go.renderer.material.color;
					float oColorAlpha = go.renderer.material.color.a;
					// At a meltRate of 1, an opaque object lasts about one second of contact.
					oColorAlpha -= Time.deltaTime*meltRate;
					if ( oColorAlpha < 0.0f )
					{
						Destroy(props.gameObject);
					}
					go.renderer.material.color = new Color(origColor.r,origColor.g,origColor.b,oColorAlpha);
					break; // one melt a step, however many points touch
				}
			}
		}
	}
}
