using UnityEngine;

public class SoundOnCollision : MonoBehaviour {
	
	public float		velocityMagThreshold;	// collision force

    // Use this for initialization
    void Start () {}
	
    // Update is called once per frame
    void Update () {}
	
	void  OnCollisionEnter ( Collision collision  ){
		
		// hack, don't play noise at start
		if ( Time.time < 2 )
			return;
		
		if ( collision.relativeVelocity.magnitude > this.velocityMagThreshold )
			audio.Play();
	}
}
