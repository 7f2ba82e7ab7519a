/*
 * Drives the main menu scene: it sets portrait mode, shows the player's name, starts a delayed
 * interstitial and music, and turns clicks on named colliders into mode choices, popups and scene
 * loads. Multiplayer goes through a login check, then a throttled "c=state" request. The reply
 * arrives in AsyncWebDataRead, which stores the match settings and sets loadPage. Tick then loads
 * the game scene on its next run. A login started from the Facebook button ends in GPSLoginOK,
 * which repeats the match request.
 */
using UnityEngine;
using System.Collections;
using System.Xml;

public class Menu: SceneBase {
	public AudioSource menuMusic;
	public GameObject multiMode;
	public GameObject tournamentsInfo;
	private string loadPage;
	
	protected override void OnShown() {
		Screen.orientation = ScreenOrientation.Portrait;
		gameMode = GameModes.NONE;
		autoStart = false;

		escapeAction = "Close";
		
		SetName();
		StartCoroutine(RequestHeyzapAd());
	}
	
	IEnumerator RequestHeyzapAd() {
		// The interstitial is requested two seconds after the menu appears.
		yield return new WaitForSeconds(2);
		ShowHeyzapInterstitial();
	}
	
	/// <summary>
	/// Starting at -10 lets the first request through at once; later ones need a gap of more than 5
	/// seconds, so repeated taps send only one request.
	/// </summary>
	float lastRequest = -10;
	private void RequestMultiplay() {
		if(Time.time > lastRequest + 5) {
			ShowBusy();
			lastRequest = Time.time;
			RequestAsync("c=state");
		}		
	}
	
	public override void AsyncWebDataRead(string command, XmlDocument doc) {
		if(command == "state") {
			// Expects at least five comma-separated integers: seconds until start, game duration,
			// stadium code, rain and fog; a field that is not an integer makes int.Parse throw.
			string[] fields = doc.InnerText.Split(',');
			timeToStart = System.DateTime.Now.AddSeconds(int.Parse(fields[0]));
			gameDuration = int.Parse(fields[1]);
			stadCode = int.Parse(fields[2]);
			isRain = int.Parse(fields[3]);
			fogAmount = int.Parse(fields[4]);
			// The scene is not loaded here; Tick sees loadPage and makes the switch.
			loadPage = "Game";
		}
	}
	
	bool played;
	
	bool playMultiplay;
	
	protected override void Tick() {

		// Music starts once, 1.5 seconds after the scene started, and only with sounds on.
		if(!played && Time.time > timeStarted + 1.5f) {
			played = true;
			if(sounds)
				menuMusic.Play();
		}
		
		if(Input.GetMouseButtonUp(0) || Input.GetKeyDown(KeyCode.Escape)) {
	        string mouseCollider = GetMouseCollider();
			// A click anywhere except Bar or Target closes both panels before the click itself is
			// handled.
			if(mouseCollider != "Bar" && mouseCollider != "Target") {
				multiMode.SetActive(false);
				tournamentsInfo.SetActive(false);
			}
			switch(mouseCollider) {
			case "SoundFx":
				if(sounds) {
					// The choice is kept in PlayerPrefs under SoundFx as 1 or 0.
					PlayerPrefs.SetInt ("SoundFx", 0);
					sounds = false;
					menuMusic.Stop ();
				}
				else {
					PlayerPrefs.SetInt ("SoundFx", 1);
					sounds = true;
					menuMusic.Play();
					// Marks the music as played, so the delayed start in Tick does not play it
					// again.
					played = true;
				}

				SetSoundIcon();
				break;

			case "Arcade":
				gameMode = GameModes.ARCADE;
				LoadNewLevel("Game", 0);
				break;
			
			case "TimeAttack":
				gameMode = GameModes.TIME_ATTACK;
				LoadNewLevel("Game", 0);
				break;
			
			case "Freekick":
				gameMode = GameModes.FREEKICK;
				LoadNewLevel("Game", 0);
				break;
			
			case "Close":
				tournamentsInfo.SetActive(false);
				break;
			
			case "Target":
				gameMode = GameModes.TARGET;
				tournamentsInfo.SetActive(false);
				// The level number comes from the clicked item's ClickAnimation id and must parse
				// as an int.
				levelNo = int.Parse(clickObject.GetComponent<ClickAnimation>().id);
				LoadNewLevel("Game", 0);
				break;

			case "Tournament":
				tournamentsInfo.SetActive(true);
				escapeAction = "Close";
				break;
			
			case "Multiplayer":	
				// Authenticated players go straight to the match request; others are shown the
				// choice panel.
				if(gpsManager.IsAuthenticated()) {
					RequestMultiplay();
				}
				else {
					multiMode.SetActive(true);
				}
				break;
			
			case "Back":
				break;

			case "Restore":
				if(!gpsManager.IsAuthenticated()) {
					gameMode = GameModes.NONE;
					gpsManager.Login();
				}
				break;
			
			case "Facebook":
				gameMode = GameModes.MULTIPLAYER;				
				if(gpsManager.IsAuthenticated()) {
					RequestMultiplay();
				}
				else {
					multiMode.SetActive(false);
					// Login finishes later, so this flag tells GPSLoginOK to send the match
					// request.
					playMultiplay = true;
					gpsManager.Login();
				}
				break;
			
			case "Guest":
				RequestMultiplay();

				break;
			
			case "Profile":
				LoadNewLevel("Profile", 0);
				break;
			
			case "Pro":
				LoadNewLevel("Purchase", 0);
				break;
			
			case "Exit":
				Application.OpenURL("market://details?id=com.mivalix.ballsoccer");
				break;
			}
		}
		
		// Consumed once, then the multiplayer game is loaded.
		if(loadPage != null) {
			loadPage = null;
			gameMode = GameModes.MULTIPLAYER;
			LoadNewLevel("Game", 0);
		}
	}
	
	void SetName() {
		if(!gpsManager.IsAuthenticated())
			GameObject.Find ("Name").GetComponent<TextMesh>().text = "Guest";
		else
			GameObject.Find ("Name").GetComponent<TextMesh>().text = gpsManager.userInfo.displayName;
	}
	
	void SetSoundIcon() {
		// The two texture offsets select different halves of the icon texture for the on and off
		// states.
		if(sounds) {
			GameObject.Find("MenuItems").transform.FindChild("SoundFx").GetComponent<Renderer>().material.mainTextureOffset = new Vector2(0, 0.5f);
		}
		else {
			GameObject.Find("MenuItems").transform.FindChild("SoundFx").GetComponent<Renderer>().material.mainTextureOffset = new Vector2(0, 0);
		}
	}
	
	protected override void ArrangeScreen() {
		SettleGO(multiMode.transform.FindChild("Facebook"), -0.25f, 0, 0.9f, 0, 0.27f);
		SettleGO(multiMode.transform.FindChild("Guest"), 0.25f, 0, 0.9f, 0, 0.27f);
		SettleGO(multiMode.transform.FindChild("Ground"), 0, 0, 0.92f, 1.01f, 0.3f, false, false);
		SettleGO(GameObject.Find ("Back").transform, -0.5f, 0, 1.0f, 0, 1.01f, false, true, HorizontalAlign.LEFT, VerticalAlign.NONE);
		SettleGO(GameObject.Find ("Rate").transform, -0.44f, -0.3f, 0.95f, 0, 0.1f, false, true, HorizontalAlign.LEFT, VerticalAlign.BOTTOM);
			GameObject.Find("MenuItems").transform.position = new Vector3 (scrSize.x / 2, 0, 0.98f);
			GameObject.Find ("Name").transform.position = new Vector3 (-scrSize.x / 2 * 0.83f, 0.95f, 0.98f);
		
		multiMode.SetActive(false);
		SetSoundIcon();
		// Trophy i+1 is unlocked once LastLevel exceeds i*10; LastLevel 15 unlocks trophies 1 and
		// 2, and with the default of 1 trophy 1 is always unlocked. Locked trophies show their
		// label at half alpha.
		int lastLevel = PlayerPrefs.GetInt("LastLevel", 1);
		for(int i=0; i<7; i++) {
			if(i * 10 < lastLevel)
				tournamentsInfo.transform.FindChild("Trophies").FindChild((i+1).ToString()).GetChild(0).gameObject.SetActive(true);
			else
				tournamentsInfo.transform.FindChild("Trophies").FindChild("Label"+(i+1)).GetComponent<Renderer>().material.color = new Color(1,1,1,0.5f);
		}
	}

	/// <summary>
	/// Runs after login: it refreshes the shown name and finishes a match request that was deferred
	/// by the Facebook button.
	/// </summary>
	protected override void GPSLoginOK() {
		SetName();
		if(playMultiplay) {
			RequestMultiplay();
		}
	}
}
