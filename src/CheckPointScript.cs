/*
 * On entry, records a Player-tagged collider's position as its GooMotion checkpoint and shows this
 * trigger's tip through the main camera's Gui. On exit, the tip is cleared only if it still shows
 * this trigger's text, so another trigger's tip is left alone.
 */
using UnityEngine;

public class CheckPointScript : MonoBehaviour
{
	public string triggerTipText = "Check Point";
	
	void Start () 
	{
	
	}
	
	void Update () 
	{
	
	}
	
	void OnTriggerEnter(Collider other)
	{
		if ( !other.tag.Equals("Player"))
			return;
		
		GooMotion gooMotion = (GooMotion)other.GetComponent(typeof(GooMotion));
		gooMotion.checkPointPosition = gooMotion.transform.position;
		
		Camera.mainCamera.GetComponent<Gui>().tipText = triggerTipText;
	}
	
	void OnTriggerExit(Collider other)
	{
		if ( !other.tag.Equals("Player"))
			return;
		
		if ( Camera.mainCamera.GetComponent<Gui>().tipText != null 
			 && Camera.mainCamera.GetComponent<Gui>().tipText.Equals(triggerTipText) )
		{
			Camera.mainCamera.GetComponent<Gui>().tipText = null;
		}
	}
}
