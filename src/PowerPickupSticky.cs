using UnityEngine;

// This class gives the player the sticky power pickup

public class PowerPickupSticky : MonoBehaviour {
	
    // Use this for initialization
    void Start () {}
	
    // Update is called once per frame
    void Update () {}

    void OnTriggerEnter(Collider other)
    {	
        if (!other.tag.Equals("Player"))
       		 return;
		
		// GooMotion must be on the Player-tagged collider's own object, or the assignment below
		// throws.
		GooMotion 	motion = other.GetComponent<GooMotion>();
		motion.specialPowerSticky = true;

		// get rid of the pickup
		Destroy( this.gameObject );
    }
	
}
