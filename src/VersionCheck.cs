using UnityEngine;
using System.Collections;

using System.Collections.Generic;
using System;

// This class checks a file on the web server for a version number greater than
// the current version. If it finds it, it display a message

public class VersionCheck: MonoBehaviour {
	
	public string url="http://www.studio.example/page/GooBallMadness/version.txt";

	public string currentVersionText;
	/// <summary>
	/// This build's number. A larger number on the server shows the notice.
	/// </summary>
	public int	 expectedVersion;
	
	private bool isNewVersionAvailable = false;


    // Use this for initialization
    IEnumerator Start () {
		
		// don't check for webplayer, the webplayer always shows latest version
		if ( Application.isWebPlayer )
		{
			// Web player builds skip the check, so the notice never appears there.
			yield return null;
			yield break;
		}
		
		// start a download of the given URL
		WWW www = new WWW (url);
		
		// Wait until the download is done
		yield return www;
		
		// A failed download is ignored and no notice is shown.
		if ( www.error == null )
		{
			// get version number out
			currentVersionText = www.text;
			
			// The file must hold a bare integer, with surrounding whitespace allowed. Any other
			// text makes int.Parse throw, and no notice appears.
			int versionNum = int.Parse( currentVersionText );
			if ( versionNum > expectedVersion )
			{
				isNewVersionAvailable = true;
			}
		}
	}
	
	void OnGUI()
	{
		// see if there is a news version available
		if ( isNewVersionAvailable )
		{
			GUI.Label( new Rect(Screen.width/6 * 1 , 0, Screen.width/6 * 2, 20 ), 
			"Version " + currentVersionText + " now available", "textarea" );
			
			if ( GUI.Button( new Rect(Screen.width/2 , 0, Screen.width/6 * 2, 20 ), 
				"Quit and Get Latest Version" ) )
			{
				// send them to the upgrade page
				Application.OpenURL("http://www.studio.example/?page_id=46");
			
				// and quit the running version
				Application.Quit();
			}
		}
	}
	
    // Update is called once per frame
    void Update () {}
}
