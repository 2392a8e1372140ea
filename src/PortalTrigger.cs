using UnityEngine;
using System.Collections;

using System.Collections.Generic;
using System;

// This class handles player portals, including updating gui information.
// It also attempts to load and save scores from and to the score server

public class PortalTrigger : MonoBehaviour {

	public string targetLevel;			// The level to trigger
	public bool availableInDemo;		// Can be used in the demo
	public string purchaseText = "Purchase to unlock all levels";
	
    private bool portalTriggered = false;				// has the player entered the trigger
    private GameObject triggeringObject = null;			// the player
	private bool showPurchaseInfo = false;				// show the button to purchase full game
	
	private string playerName = ""; 					// editable name
	
	/// <summary>
	/// One row per line. The names and times labels are drawn over the same rect, so their rows
	/// must stay aligned.
	/// </summary>
	private volatile string bestTimesNames="";			// formatted high scores
	private volatile string bestTimesTimes="";

	public GUIStyle guiStyleLeftText;
	public GUIStyle guiStyleCenterText;
	public GUIStyle guiStyleRightText;
	public GUIStyle guiStyleCenterTitleText;
	
	private bool scoreSubmitted = false;				// can't submit multiple times

    // Use this for initialization
    void Start () 
    {
		// Fetched once at start and again after each submit. The lists stay empty until the reply
		// arrives.
		StartCoroutine( loadBestTimes() );
		playerName = PlayerPrefs.GetString( "player_name", "" ); // try to pre-load their name
	}

    // Update is called once per frame
    void Update () {}
	
	// keep track of how many goos and the fastest time, along with any special powers
	void updateLevelCompleteStatus(GameObject player)
	{
		// make sure this is a real level
		string levelName = Application.loadedLevelName;
		// Only scenes whose name starts with GooBallLevel store results.
		if ( levelName.StartsWith("GooBallLevel") )
		{
			// see if we beat our high score
			Gui gui = Camera.mainCamera.GetComponent<Gui>();
			int curGooCount = gui.gooCount;
		
			// have we found more goo?
			int levelTime = (int)Time.timeSinceLevelLoad;
			// Keys are per level, e.g. GooBallLevel03-goo and GooBallLevel03-time.
			int curMostGoo = PlayerPrefs.GetInt( levelName + "-goo", 0 );
			int bestTime = PlayerPrefs.GetInt( levelName + "-time", 0 );
			
			// save stats
			if ( curGooCount > curMostGoo ) PlayerPrefs.SetInt( levelName + "-goo", curGooCount );
			// A stored 0 means no time has been saved yet, so the first finish is always saved.
			if ( bestTime == 0 || levelTime < bestTime ) PlayerPrefs.SetInt( levelName + "-time", levelTime );
			
			// mark power ups as collected
			GooMotion motion = player.GetComponent<GooMotion>();
			// Powers are only ever set to 1 here, never cleared.
			if ( motion.specialPowerFloat ) PlayerPrefs.SetInt( "specialPowerFloat", 1 );
			if ( motion.specialPowerSticky ) PlayerPrefs.SetInt( "specialPowerSticky", 1 );
			
			// Flush now, because the caller may load another scene next.
			PlayerPrefs.Save();
		}
	}
	
	IEnumerator loadBestTimes()
	{
		// formulate URL to pass arguments
		string urlArgs =
				"?l=" + WWW.EscapeURL( Application.loadedLevelName ) ;
		
		WWW downloadBestTimes = new WWW("http://www.studio.example/page/GooBallMadness/gbm_best_times.php" + urlArgs);
		yield return downloadBestTimes;
		
        // pull the scores out of the downloaded HTML ...
		string bestTimesText = null;
	    if (downloadBestTimes.error == null) 
	    {
            bestTimesText = downloadBestTimes.text;
 
			// Cleared only on success, so a failed fetch keeps the previous list.
			bestTimesNames="";
			bestTimesTimes="";
			
			// Each entry is three lines (name, time in seconds, level name), and the reply ends
			// with a newline.
			string[] tokens = bestTimesText.Split('\n');
			// Length-1 drops the empty piece after the final newline. The loop expects complete
			// three-line groups.
			for ( int i = 0; i < tokens.Length-1 /* last one is empty */; )
			{
				string name = tokens[i]; 	i++;
				
				string timeToken = tokens[i];
				
				i++;
				
				i++; // skip the level name, we already know what we want
				
				bestTimesNames += name + "\n";
				
				// format time
				int timeSeconds = int.Parse( timeToken );
				// Example: 125 seconds shows as 2:05.
				string timeString = string.Format("{0:0}", timeSeconds/60) + ":" +
										string.Format("{0:00}",timeSeconds%60);
				
				bestTimesTimes += timeString + "\n";
			}
    	} 
		else 
		{
            print("Error getting scores");
		}
	}
	
	IEnumerator submitScore(string l,string n,int t)
	{
		// Set before the request, so the Submit button disappears at once and cannot start a
		// second upload.
		scoreSubmitted = true;
		
		// save player name locally
		PlayerPrefs.SetString( "player_name", playerName );
		
		// formulate URL to pass arguments
		string urlArgs =
				"?l=" + WWW.EscapeURL( l ) +
				"&n=" + WWW.EscapeURL( n ) +
				"&t=" + t;
		
		WWW download = new WWW("http://www.studio.example/page/GooBallMadness/gbm_best_times.php" + urlArgs);
		yield return download;
		
		// refresh list
		StartCoroutine( loadBestTimes() );
		
		// The list is reloaded whether or not the submit succeeded.
		if ( download.error != null)
		{
			print("Error submitting score: " + download.error);
		}
		else
		{
			Debug.Log( download.text );
		}
	}

	void OnGUI()
	{
		if ( showPurchaseInfo )
		{
			// show a button to purchase
			if ( GUI.Button( new Rect( 
									Screen.width/16 * 5.5f, 
									Screen.height/16 * 5, 
									Screen.width/16 * 5, 
									Screen.height/24 * 3 ),
							"Click here to buy full version"))
			{
				string url = "http://www.studio.example/?page_id=46";
				Application.OpenURL( url );
				Screen.fullScreen = false;
			}
		}
		
		if ( portalTriggered )
		{
			// World scenes skip the results panel and finish immediately below.
			if ( !Application.loadedLevelName.StartsWith( "World" ) )
			{
				// show the level complete info
				float vertLoc = 15.0f/225.0f * Screen.height;
						
				int gooCount = Camera.mainCamera.GetComponent<Gui>().gooCount;
				// Time is paused on entry, so this stays at the finish time while the panel is
				// shown.
				int levelTime = (int)Time.timeSinceLevelLoad;
				
				// format time
				string	levelTimeMinSec = string.Format("{0:00}", levelTime/60) + ":" + 
					string.Format("{0:00}",levelTime%60);
				
				// Minutes here use two digits: 65 seconds shows as 01:05, while the best-times
				// list shows 1:05.
				GUI.Label( new Rect( Screen.width / 4 , vertLoc, Screen.width / 2, 125 ), 
					"Level Complete" + "\nGoo: " + gooCount + "\nTime: " + levelTimeMinSec + "\nSubmit Time or Press Space to Continue",
					"textarea" );
					
				vertLoc += 100;
				
				if ( ! scoreSubmitted )
				{
					GUI.Label( new Rect( Screen.width / 4 + 3 , vertLoc, Screen.width / 6, 22 ), "Name:  " );
					playerName = GUI.TextField( new Rect( Screen.width / 6 * 2 , vertLoc, Screen.width / 24 * 7 - 3, 22 ), playerName );
					if ( GUI.Button( new Rect( Screen.width / 24 * 15 + 3 , vertLoc, Screen.width / 24 * 3, 20 ), "Submit" ) )
					{
						StartCoroutine( submitScore( Application.loadedLevelName, playerName, levelTime ) );
					}
				}
				
				
				// A fixed fraction of screen height. At 480 pixels this is 180.
				vertLoc = 90.0f/240.0f * Screen.height;
				
				GUI.Box( new Rect( Screen.width / 4 , vertLoc, Screen.width / 2, 270 ), "", "textarea" );
				GUI.Label( new Rect( Screen.width / 4 , vertLoc, Screen.width / 2, 32 ), "Best Times", guiStyleCenterTitleText );
				GUI.Label( new Rect( Screen.width / 6*2, vertLoc+42, Screen.width / 6*2, 260 ), bestTimesNames, guiStyleLeftText );
				GUI.Label( new Rect( Screen.width / 6*2, vertLoc+42, Screen.width / 6*2, 260 ), bestTimesTimes, guiStyleRightText );
			}
			
			// see if the player has advanced to the next level
			if ( Input.GetKeyDown( KeyCode.Space ) || Application.loadedLevelName.StartsWith( "World" ) )
			{
				// World scenes finish on the first GUI pass after entry. Other scenes wait for
				// Space.
				finishLevel();
			}
		}
		
	}
	
	private void finishLevel()
	{
		// Unpause before leaving, because timeScale carries over into the next scene.
		Time.timeScale = 1.0f;
		
		// Results are saved even when the next level stays locked and nothing loads.
		updateLevelCompleteStatus( triggeringObject );
		
		// go to the next level if the player has a license or this is a free level
		if ( Camera.mainCamera.GetComponent<Gui>().isLicensed || availableInDemo )
		{
			Application.LoadLevel(targetLevel);
		}
		
	}

    void OnTriggerEnter(Collider other)
    {
        if (!other.tag.Equals("Player"))
            return;

		triggeringObject = other.gameObject;
		portalTriggered = true;
		// The pause also stops Time.timeSinceLevelLoad, which fixes the time shown and saved.
		Time.timeScale = 0.0f;	// pause the game
		
		// if this isn't a licensed player, let them know how to get the full version
		if ( !Camera.mainCamera.GetComponent<Gui>().isLicensed && !availableInDemo )
		{
			Camera.mainCamera.GetComponent<Gui>().tipText = purchaseText;
			showPurchaseInfo = true;
		}
    }
	
    void OnTriggerExit(Collider other)
    {
        if (!other.tag.Equals("Player"))
            return;

		// Licensed players on non-demo portals never had the offer shown, so they skip this.
		if ( ! Camera.mainCamera.GetComponent<Gui>().isLicensed || availableInDemo )
		{
			showPurchaseInfo = false;
			
			// see if a tip for the player to purchase the licensed version was 
			// shown, and if so, make it go away
			if ( Camera.mainCamera.GetComponent<Gui>().tipText != null 
				&& Camera.mainCamera.GetComponent<Gui>().tipText.Equals( purchaseText ) )
			{
				Camera.mainCamera.GetComponent<Gui>().tipText = null;
			}
		}
    }
}
