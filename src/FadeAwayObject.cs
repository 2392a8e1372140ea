/*
 * While something stays in contact, darkens the material's grey by rate per second and destroys
 * the object once the value drops below zero.
 */
using UnityEngine;

public class FadeAwayObject : MonoBehaviour
{
	public float rate;
	
	void Start () 
	{
	
	}
	
	void Update ()
	{
	
	}
	
	void OnCollisionStay( Collision other )
	{
		float alpha =  renderer.material.color.r; // grayscale, so red stands for all channels
		
		alpha -= Time.deltaTime* rate;
		if ( alpha < 0 )
			Destroy(this.gameObject);
		
		renderer.material.color = new Color(alpha,alpha,alpha,1.0f);
	}
}
