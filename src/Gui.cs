/*
 * Drives the in-game HUD and the pause, options and license menus from one component, whose bool
 * flags pick which screen OnGUI draws each frame. Start loads the saved volume, sums saved goo
 * scores in world scenes and checks a stored license file. Update maps Escape to closing the open
 * menu or opening the main one. Each toggle method flips its flag together with gamePaused and
 * Time.timeScale, so a menu that switches to another closes itself first to keep the pause
 * consistent. GuideTip objects write tipText, which the HUD shows as a banner.
 */
using UnityEngine;
using System.Security.Cryptography;
using System.Text;
using System.IO;

public class Gui : MonoBehaviour
{
    public float maxVelocity;
    public float avgVelocity;
    public bool gamePaused;
    public Rect windowRect = new Rect(40,40,200,200);
	
	/// <summary>
	/// Total goo from saved level scores, summed once in Start and only in scenes whose name starts
	/// with "World"; elsewhere it stays 0.
	/// </summary>
	public int gooCount = 0;
	public string tipText;
	public bool inMenu = false;
	public bool inLicenseMenu = false;
	public bool inOptionsMenu = false;
	/// <summary>
	/// Set true when the stored or entered key matches the salted hash of the email; while true,
	/// the main menu hides its license button.
	/// </summary>
	public bool isLicensed = false;
	
	/// <summary>
	/// Number of level slots summed in Start, giving keys GooBallLevel01 through GooBallLevel10.
	/// </summary>
	int levelCount = 10;
	string nameEditString = System.String.Empty;
	string emailEditString = System.String.Empty;
	string licenseKeyEditString = System.String.Empty;
	/// <summary>
	/// Caption of the validate button, changed after a failed check and reset on success or cancel.
	/// </summary>
	string validateButtonLabel = "Validate";
	
    void Start() {
		loadPrefs();
		if(Application.loadedLevelName.StartsWith("World")) {
			// Builds zero-padded keys, so i = 3 gives "GooBallLevel03-goo" and i = 10 gives
			// "GooBallLevel10-goo"; a missing key counts as 0.
			for(int i = 1; i <= levelCount; i++) {
				string prefKey = "GooBallLevel";
				if(i < 10) {
					prefKey += "0";
				}
				prefKey += i;
				int thisLevelGoo = PlayerPrefs.GetInt(prefKey + "-goo",0);
				gooCount += thisLevelGoo;
			}
		}
		// Starts with no banner until a GuideTip trigger sets one.
		tipText = null;
		
		// The license file is read only where a local data path exists; in the web player the
		// check is skipped and isLicensed stays false.
		if(!Application.isWebPlayer 
			&& Application.persistentDataPath != null 
			&& Application.persistentDataPath.Length > 0) {
			string filename = Application.persistentDataPath + "/license.txt";
			// Falls back to the data folder, which is also where a successful validation writes a
			// second copy outside the editor.
			if(!File.Exists(filename)) {
				filename = (Application.dataPath + "/license.txt"); // Big hack for Win buld
			} 
			if(File.Exists(filename)) {
				StreamReader reader = null;
				// Any read or hash failure, such as a short file leaving email null, is swallowed
				// and leaves isLicensed false.
				try {
					reader = new StreamReader(filename);
					// Lines are read in the order storeLicenseInfo writes them (name, email, key);
					// only the email and key take part in the check.
					string name = reader.ReadLine();
					string email = reader.ReadLine();
					string licenseKey = reader.ReadLine();
					
					// The key must equal the Base64 form of SHA-256 over the lower-cased email
					// plus a fixed suffix, so email case is ignored but the key must match
					// exactly.
					HashAlgorithm algorithm = new SHA256Managed();
	                byte[] bytes = System.Text.Encoding.UTF8.GetBytes(email.ToLower()+"LICENSE_SALT_PLACEHOLDER");
	                byte[] hash = algorithm.ComputeHash(bytes);
	                string outHash = System.Convert.ToBase64String(hash);
					
					if(outHash.Equals(licenseKey)) {
						isLicensed = true;
					}
				} catch {
				} finally {
					if(reader != null) {
						reader.Close();
					}
				}
			}
		}
	}
	
	void Update() {
		// Escape closes whichever menu is open, checking options first, then main, then license;
		// with none open it opens the main menu.
		if(Input.GetKeyDown(KeyCode.Escape)) {
			if(inOptionsMenu) {
				toggleOptions();
			}else if(inMenu) {
				toggleMenu();
			}else if(inLicenseMenu) {
				toggleLicenseMenu();
			} else {
				toggleMenu();
			}
		}
	}
	
	/// <summary>
	/// Only one screen is drawn per call, with the same priority as Update; the HUD draws only when
	/// no menu is open.
	/// </summary>
	void OnGUI() {
		if(inOptionsMenu) {
			showOptionsMenu();
		}else if(inLicenseMenu) {
			ShowLicenseMenu();
		} else if(inMenu) {
			ShowGUIMenu();
		} else {
			int ballCount = 0;
			// Every object tagged Player is expected to carry a GooMotion, and only those
			// reporting active motion count toward speed.
			GameObject[] balls = GameObject.FindGameObjectsWithTag("Player");
			float totalVelocity = 0.0f;
			maxVelocity = 0.0f;
			if(balls.Length > 0) {
				for(int i = 0; i < balls.Length; i++) {
					if(!balls[i].GetComponent<GooMotion>().isMotionActive) {
						continue;
					}

					ballCount++;
					totalVelocity += balls[i].rigidbody.velocity.magnitude;
					if(balls[i].rigidbody.velocity.magnitude > maxVelocity) {
						maxVelocity = balls[i].rigidbody.velocity.magnitude;
					}
				}
				// Averages over active balls only; if none are active the speed shows 0.
				avgVelocity = ballCount > 0 ? totalVelocity / ballCount : 0.0f;
			}
			
			// Shown as mm:ss, so 125 seconds gives "02:05"; minutes are not capped, so 6000
			// seconds gives "100:00".
			int seconds = (int)Time.timeSinceLevelLoad;
			string playTime = string.Format("{0:00}", seconds / 60) +":"+ string.Format("{0:00}",seconds % 60);
			// Speed shows up to two decimals, so 3.456 appears as 3.46 and 3.0 as 3.
			GUI.Label(new Rect(0,0,120,60),"Speed: " + string.Format("{0:0.##}", avgVelocity) +"\nTime: "+playTime+"\nGoo: "+gooCount, "textarea");
			
			if(tipText != null) {
				// The banner spans the middle three quarters of the width, one eighth down from
				// the top.
				GUI.Label(new Rect(Screen.width / 8, Screen.height / 8, Screen.width / 8 * 6, Screen.height / 8),tipText, "textarea");
			}
			
			if(GUI.Button(new Rect(Screen.width-100,0,100,50),"Menu")) {
				toggleMenu();
			}
		}
    }

    /// <summary>
    /// Pausing sets Time.timeScale to 0 and resuming sets it to 1, not to a saved earlier value.
    /// </summary>
    void toggleMenu() {
		if(inMenu) {
			inMenu = false;
			gamePaused = false;
			Time.timeScale = 1.0f;
		} else {
			inMenu = true;
			gamePaused = true;
			Time.timeScale = 0.0f;
		}
	}
	
	void toggleLicenseMenu() {
		if(inLicenseMenu) {
			inLicenseMenu = false;
			gamePaused = false;
			Time.timeScale = 1.0f;
		} else {
			inLicenseMenu = true;
			gamePaused = true;
			Time.timeScale = 0.0f;
		}
	}
	
	void loadPrefs() {
		AudioListener.volume = PlayerPrefs.GetFloat("MasterVolume", 1.0f);
	}
	
	void savePrefs() {
		PlayerPrefs.SetFloat("MasterVolume", AudioListener.volume);
	}
	
	/// <summary>
	/// Saves the volume on every toggle, opening or closing, so slider changes are stored once the
	/// options screen is left.
	/// </summary>
	void toggleOptions() {
		savePrefs();
		if(inOptionsMenu) {
			inOptionsMenu = false;
			gamePaused = false;
			Time.timeScale = 1.0f;
		} else {
			inOptionsMenu = true;
			gamePaused = true;
			Time.timeScale = 0.0f;
		}
	}
	
	/// <summary>
	/// Writes name, email and key on separate lines in the order Start reads them; write errors are
	/// swallowed, and the license still holds for this session.
	/// </summary>
	void storeLicenseInfo(string path, string name, string email, string key) {
		StreamWriter writer = null;
		try {
			writer = new StreamWriter(path);
			writer.WriteLine(name);
			writer.WriteLine(email);
			writer.WriteLine(key);
		} catch {
		} finally {
			if(writer != null) {
				writer.Close();
			}
		}
	}
	
	void ShowLicenseMenu() { 
		GUI.Box(new Rect(Screen.width / 8, Screen.height / 8, Screen.width / 8 * 6, Screen.height / 8 * 6), "Enter License Info");
		
		if(GUI.Button(new Rect(Screen.width / 16 * 5.5f, Screen.height / 16 * 3, Screen.width / 16 * 5, Screen.height / 24 * 3),"Click here to buy full version")){
			string url = "http://www.shop.example/?page_id=46";
			Application.OpenURL (url);
			Screen.fullScreen = false;
        }
		
		GUI.Label(new Rect(Screen.width / 8 * 2, Screen.height / 8 * 3, Screen.width / 2, 20), "Full Name:  ");
		// Each field accepts at most 100 characters.
		nameEditString = GUI.TextField(new Rect(Screen.width / 8 * 3, Screen.height / 8 * 3, Screen.width / 8 * 3, 20), nameEditString, 100);
		
		GUI.Label(new Rect(Screen.width / 8 * 2, Screen.height / 8 * 4, Screen.width / 2, 20), "Email:  ");
		emailEditString = GUI.TextField(new Rect(Screen.width / 8 * 3, Screen.height / 8 * 4, Screen.width / 8 * 3, 20), emailEditString, 100);
		
		GUI.Label(new Rect(Screen.width / 8 * 2, Screen.height / 8 * 5, Screen.width / 2, 20), "License Key:  ");
		licenseKeyEditString = GUI.TextField(new Rect(Screen.width / 8 * 3, Screen.height / 8 * 5, Screen.width / 8 * 3, 20), licenseKeyEditString, 100);
		
		if(GUI.Button(new Rect(Screen.width / 16 * 3, Screen.height / 8 * 6, Screen.width / 16 * 5, Screen.height / 24 * 3),validateButtonLabel)){ 
			// Same check as in Start, so a key accepted here also validates the saved file on the
			// next launch.
			HashAlgorithm algorithm = new SHA256Managed();
            byte[] bytes = System.Text.Encoding.UTF8.GetBytes(emailEditString.ToLower()+"LICENSE_SALT_PLACEHOLDER");
            byte[] hash = algorithm.ComputeHash(bytes);
            string outHash = System.Convert.ToBase64String(hash);
			if(outHash.Equals(licenseKeyEditString)) {
				isLicensed = true;
				
				storeLicenseInfo(Application.persistentDataPath + "/license.txt", nameEditString, emailEditString, licenseKeyEditString);
				// In the Unity editor dataPath ends in Assets, so the second copy is written only
				// in a built game.
				if(!Application.dataPath.EndsWith("Assets")){
					storeLicenseInfo(Application.dataPath + "/license.txt", nameEditString, emailEditString, licenseKeyEditString);
				}
				
				// Only success closes the screen and resumes play; a failure keeps it open with
				// the changed caption.
				toggleLicenseMenu();
				validateButtonLabel = "Validate";
			} else {
				validateButtonLabel = "Invalid - Retry"+emailEditString;
			}
        }
		
		if(GUI.Button(new Rect(Screen.width / 16 * 8, Screen.height / 8 * 6, Screen.width / 16 * 5, Screen.height / 24 * 3),"Cancel")){ 
			toggleLicenseMenu();
			validateButtonLabel = "Validate";
        }
	}
	
	void ShowGUIMenu() { 
		// Closing the menu first restores Time.timeScale to 1, which a scene load does not reset.
		if(GUI.Button(new Rect(Screen.width / 16 * 3, Screen.height / 16 * 1, Screen.width / 16 * 10, Screen.height / 24 * 3),"Restart Level")){
			toggleMenu();
			Application.LoadLevel(Application.loadedLevelName);
        }
		// Levels quit back to World01, world scenes offer quitting the application, and other
		// scenes get neither button.
		if(Application.loadedLevelName.StartsWith("GooBallLevel")) {
			if(GUI.Button(new Rect(Screen.width / 16 * 3, Screen.height / 16 * 4, Screen.width / 16 * 10, Screen.height / 24 * 3),"Quit Level")){
				toggleMenu();
				Application.LoadLevel("World01");
	        }
		} else if(Application.loadedLevelName.StartsWith("World")) {
			if(GUI.Button(new Rect(Screen.width / 16 * 3, Screen.height / 16 * 4, Screen.width / 16 * 10, Screen.height / 24 * 3),"Quit Game")){
				Application.Quit();
	        }
		}
		if(GUI.Button(new Rect(Screen.width / 16 * 3, Screen.height / 16 * 7, Screen.width / 16 * 10, Screen.height / 24 * 3),"Options")){
			// Closing the main menu before opening options keeps just one menu flag set at a time.
			toggleMenu();
			toggleOptions();
        }
		
		if(GUI.Button(new Rect(Screen.width / 16 * 3, Screen.height / 16 * 10, Screen.width / 16 * 10, Screen.height / 24 * 3),"Back to Game")){
			toggleMenu();
		}
		
		// The button is drawn only where the license file can be stored and no valid key is known;
		// GUI.Button sits last so it is skipped otherwise.
		if(!Application.isWebPlayer 
			&& Application.persistentDataPath != null 
			&& Application.persistentDataPath.Length > 0 
			&& !isLicensed 
			&& GUI.Button(new Rect(Screen.width / 16 * 3, Screen.height / 16 * 13, Screen.width / 16 * 10, Screen.height / 24 * 3),"Unlicensed: Click to enter license info")){
			toggleMenu();
			toggleLicenseMenu();
        }
	}
	
	
	void showOptionsMenu() { 
		GUI.Label(new Rect(Screen.width / 8 * 2, Screen.height / 8 * 3, Screen.width / 2, 20), "Master Volume");
		// The slider writes straight to AudioListener.volume within 0 to 1; toggleOptions saves
		// it.
		AudioListener.volume = GUI.HorizontalSlider(new Rect(Screen.width / 8 * 3, Screen.height / 8 * 3, Screen.width / 8 * 3, 20), AudioListener.volume, 0.0f, 1.0f);
		
		if(GUI.Button(new Rect(Screen.width / 16 * 3, Screen.height / 16 * 12, Screen.width / 16 * 10, Screen.height / 24 * 3),"Back to Game")){
			toggleOptions();
		}
	}
}
