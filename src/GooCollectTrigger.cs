/*
 * A Player-tagged collider entering adds one to the Gui goo count and removes this pickup.
 */
using UnityEngine;

public class GooCollectTrigger : MonoBehaviour
{
	void Start ()
	{
	
	}
	
	void Update ()
	{
	
	}
	
	void OnTriggerEnter( Collider other )
	{
		if ( !other.tag.Equals("Player"))
			return;
		
		Gui gui = (Gui)Camera.mainCamera.GetComponent( typeof ( Gui ));
		gui.gooCount ++;
		Destroy(gameObject);
	}
	
}
