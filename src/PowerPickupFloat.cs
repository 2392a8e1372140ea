using UnityEngine;

// This class gives the player the float power pickup

public class PowerPickupFloat : MonoBehaviour {
	
    // Use this for initialization
    void Start () {}
	
    // Update is called once per frame
    void Update () {}

    void OnTriggerEnter(Collider other)
    {	
        if (!other.tag.Equals("Player"))
       		 return;
		
		// The Player-tagged collider must carry GooMotion itself, or the next line throws.
		GooMotion 	motion = other.GetComponent<GooMotion>();
		motion.specialPowerFloat = true;

		// get rid of the pickup
		Destroy( this.gameObject );
    }
}
