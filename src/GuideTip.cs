/*
 * Trigger volume that shows its text in the Gui banner while a Player-tagged object is inside and
 * clears it on exit. Level entry tips build their text in Start from the level's saved goo and
 * time, and on entry store their own position, raised by 0.2, under worldX, worldY and worldZ.
 */
using UnityEngine;

public class GuideTip : MonoBehaviour {
	public string triggerTipText;
	public bool isLevelEntryTip = false;
	
	public string levelName;
	public string displayName;
	
	// Use this for initialization
	void Start () {
		if(isLevelEntryTip) {
			// A stored time of 0 marks the level unfinished; 75 seconds shows as 01:15.
			int levelGoo = PlayerPrefs.GetInt(levelName+"-goo",0);
			int levelTime = PlayerPrefs.GetInt(levelName+"-time",0);
			string playTime = string.Format("{0:00}", levelTime / 60) +":"+ string.Format("{0:00}",levelTime % 60);
			if(levelTime > 0) {
				triggerTipText = displayName+"\nGoo Collected: "+levelGoo+"\nTime: "+playTime;
			} else {
				triggerTipText = displayName+"\nUnfinished";
			}
		}
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	
	void OnTriggerEnter(Collider other) {
		if(other.tag.Equals("Player")){
			if(isLevelEntryTip) {
				Vector3 temp = gameObject.transform.position;
				temp.y += 0.2f;
				PlayerPrefs.SetFloat("worldX",temp.x);
				PlayerPrefs.SetFloat("worldY",temp.y);
				PlayerPrefs.SetFloat("worldZ",temp.z);
			}
			// Overwrites any tip already shown, so the last trigger entered wins.
			Camera.mainCamera.GetComponent<Gui>().tipText = triggerTipText;
		}
	}
	
	void OnTriggerExit(Collider other) {
		if(other.tag.Equals("Player")) {
			// Clears the banner only if it still shows this tip, so leaving one trigger keeps
			// another trigger's tip that replaced it.
			if(Camera.mainCamera.GetComponent<Gui>().tipText != null 
				&& Camera.mainCamera.GetComponent<Gui>().tipText.Equals(triggerTipText)) {
					Camera.mainCamera.GetComponent<Gui>().tipText = null;
			}
		}
	}
}
