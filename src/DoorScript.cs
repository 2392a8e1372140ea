/*
 * Removes the door when a Player-tagged collider enters and the Gui's goo count has reached
 * gooRequired. Otherwise it shows the tip built in Start, which exit clears only while that same
 * text is still shown.
 */
using UnityEngine;

public class DoorScript : MonoBehaviour
{
	public int gooRequired;
	
	public string tip;
	
	void Start () 
	{
		tip = "Not enough goo.  " + gooRequired + " goo required.";
	}
	
	void Update () 
	{
	
	}
	
	void OnTriggerEnter(Collider other)
	{
		if ( !other.tag.Equals("Player"))
			return;
		
		Gui gui = (Gui)Camera.mainCamera.GetComponent(typeof(Gui));
		if ( gooRequired <= gui.gooCount)
			Destroy(this.gameObject);
		else
		{
			gui.tipText = tip;
		}
		
	}
	
	void OnTriggerExit(Collider other)
	{
		if ( !other.tag.Equals("Player"))
			return;
		
		if ( Camera.mainCamera.GetComponent<Gui>().tipText != null 
			 && Camera.mainCamera.GetComponent<Gui>().tipText.Equals(tip) )
		{
			Camera.mainCamera.GetComponent<Gui>().tipText = null;
		}
	}
}
