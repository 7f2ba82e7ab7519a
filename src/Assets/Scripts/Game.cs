/*
 * Runs one match scene of a football game in which the player runs past competitors and then kicks
 * at goal. OnShown picks the avatar, loads themes, caches the GUI digit materials and sets lives,
 * run time and leaderboard for the game mode; after that, Tick drives each frame. Tick moves the
 * player and ball, turns swipes into queued actions, scores dodges by raycast, steers the camera,
 * spawns competitors, turns a flick on the Shoot button into a physics kick and redraws the score
 * and clock digits. goalState is the shared state: 0 ready, 1 ball in flight, 2 scored, 3 missed,
 * 4 kept, 5 round over and 10 final screen queued. The public callbacks Goal, Missed, BallKept and
 * TargetHit move that state forward, and the next Tick closes the shot with RePosFreekick,
 * RePosTarget or the Continue panel.
 */
using System;
using System.IO;
using System.Text;
using System.Xml;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Game : SceneBase {

	/// <summary>
	/// Selectors for PlaySound, each mapped there to one AudioSource. WOOSH has no case in
	/// PlaySound; TargetHit plays the woosh clip directly instead.
	/// </summary>
	enum SoundPlays {
		GOAL = 1,
		MISSED,
		FAUL,
		WHISTLE,
		CAMERA,
		SAMBA,
		KICK,
		WOOSH
	}

	enum States {
		RUNNING = 1,
		FALLING,
		JUMPING,
		SHOOTING,
		SLIDING,
		TURNING
	}

	/// <summary>
	/// Stored when the Continue panel opens and read when Continue is pressed: WithFinish leads to
	/// ShowFinishDelayed and WithMenu to ShowMenuDelayed.
	/// </summary>
	enum ContinueType {
		WithMenu,
		WithFinish
	}

	/// <summary>
	/// Start of the current three-second window over which Tick counts frames to compute lastFPS.
	/// </summary>
	private float timeA;
	public int fps = 0;
	public int lastFPS;
	public GUIStyle textStyle;
	public AudioSource missed;
	public AudioSource goal;
	public AudioSource faul;
	public AudioSource whistle;
	public AudioSource samba;
	public AudioSource camerashot;
	public AudioClip woosh;
	
	public AudioSource kicks;
	public Transform shadow;
	public Transform pShadow;
	public Transform ball;
	public Transform player;
	public Transform stadium;
	public Renderer grass;
	public Transform competitors;
	public GameObject competitorFab;
	public GameObject keeperFab;
	
	private Transform playerHip;
	private Renderer playerRenderer;
	private PlayerHashIds hashIds;
	private Animator playerAnimator;
	private Material grassMat;
	private Transform rootBone;

	/// <summary>
	/// Distance run in the current match. It is static, so it is shared rather than per instance,
	/// and OnShown resets it. Tick advances it while running and uses it to scroll the grass, place
	/// the stadium and schedule spawns; the repositioning coroutines set it directly.
	/// </summary>
	public static float distance;
	private float ballSin = 0;
	/// <summary>
	/// False once a swipe has produced a command or a touch began on the Shoot button, so one touch
	/// yields at most one gesture until the next touch begins.
	/// </summary>
	private bool touchReleased = true;
	private bool inAction = false;
	private bool paused = false;
	/// <summary>
	/// Lane index; the player's target x is pPos * step. Gestures keep it within -1..1, while the
	/// freekick and target resets draw an integer from -8 to 7.
	/// </summary>
	private float pPos = 0;
	private Vector2 touchStart;
    private float distanceSpawn;
    private string nextAction;
	/// <summary>
	/// Distance at the last foul or kick. For the next 6 units, dodges don't score, collisions are
	/// ignored and the shield is drawn.
	/// </summary>
	private float dropOn = 0;
	private Transform shieldTr;
	private Renderer shieldRenderer;
	private Transform camTrans;
	private Transform rainTransform;
	private bool isRaining = true;
	private bool ballClicked;
	private Transform ballT;
	private Transform shootT;
	private DateTime timeBallClicked;
    private float shootDistance = 40;
    private bool shooting;
    private bool isSpeeding = true;
    /// <summary>
    /// 0 ready, 1 ball in flight, 2 goal or target success, 3 missed, 4 kept by the keeper, 5 round
    /// over, 10 final screen queued; values from 2 to 9 end the shot on the next Tick.
    /// </summary>
    private int goalState;
	private float shootAngle;
	private float goalAt;
	private bool wasClose;
	private Keeper keeper;
	private Transform goalText;
	private Ball b;
	private bool doFreekick;
	private float freekickAt;
	private bool freekickWhistle;
	private ParticleEmitter shootFire;
	/// <summary>
	/// Lane of the previous spawn. Starting from 0, Spawn cycles it through 1, -1, 0.
	/// </summary>
	private float lastSpawnAt;
	private int modelNo;
	private Material[] numbers;
	private Material[] times;
	private Material[] livesM;
	private Material[] remain;
	private float score = 0;
	private bool actionScored;
	/// <summary>
	/// Peak touch speed of the current flick, in screen diagonals per second; it sets the kick
	/// force.
	/// </summary>
	private float maxFlickSpeed;
	/// <summary>
	/// Vertical position of the press on the Shoot ball, scaled by the button size; it sets the
	/// lift of the kick.
	/// </summary>
	private float touchPos;
	public GameObject scoreFab;
	public Camera mainCam;
	public Camera guiCam;
	private Transform gui;
	private float buttonSize;
	private byte[] snapshot;
	private Texture2D compTexture;
	private Texture2D keeperTexture;
	private DateTime timeToGo;
	private float lastTimeUpdate;
	/// <summary>
	/// Metres between lanes, so lanes -1, 0 and 1 sit at x = -1.4, 0 and 1.4.
	/// </summary>
	private float step = 1.4f;
	private bool restart;
	private int lives = 0;
	private bool hasFire;
	private bool gameOver;
	public GameObject[] targetFabs;
	private int targetCounter;
	private Transform targets;
	private int targetScore;
	private bool levelPlused;
	private bool doCountDown = true;
	private Transform countDown;
	private float gameStarted;
	private float runTime = 120;
	private bool joinShown;
	private bool scoresRequested;
	private float requestScoreFluc;
	private XmlDocument scores;
	private bool everStarted;
	/// <summary>
	/// Count of consecutive goals across resets. Two or more give fire in the next reset, and
	/// TargetHit multiplies points by up to 3 with it.
	/// </summary>
	private int freekickCounter;
	/// <summary>
	/// Layout picked by the previous RePosTarget, -1 before any, so that the next pick always
	/// differs.
	/// </summary>
	private int oldTarget = -1;
	private Vector3 clickStartOn;
	private Vector3 mousePos;
	private bool dragStarted;
	private float acceleration;
	private float scrollAmount;
	private float pageMaxScroll;
	private Transform scoresSpawn;
	/// <summary>
	/// Pool of deactivated competitors handed back through PutCompInQueue; Spawn takes from here
	/// before instantiating.
	/// </summary>
	private ArrayList compets = new ArrayList();
	private ContinueType continueType;
	/// <summary>
	/// Stays empty for modes that push no score, and ShowMenuDelayed skips the push in that case.
	/// </summary>
	private string leaderboardId = string.Empty;

	protected override void OnShown() {
		distance = 0;
		gameStarted = Time.time;
		snapshot = null;
		
		Screen.orientation = ScreenOrientation.AutoRotation;
		textStyle.normal.textColor = Color.red;
		
		timeA = Time.time;

		gui = guiCam.transform;
		grassMat = grass.material;
		modelNo = PlayerPrefs.GetInt("MeAvatar",0);
		
		// Only the avatar child chosen by MeAvatar stays active; player is then narrowed to that
		// child, and every later player lookup relies on this reassignment.
		for (int i=0;i<player.childCount;i++) {
			player.GetChild(i).gameObject.SetActive(i==modelNo);
		}
		
		player = player.GetChild(modelNo);

		hashIds = player.GetComponent<PlayerHashIds>();
		playerAnimator = player.GetComponent<Animator>();
		// Child 0 is read as the mesh renderer whose bounds size the player shadow, and child 1 as
		// the hip that the shadow and dodge raycasts follow.
		playerRenderer = player.GetChild(0).GetComponent<Renderer>();
		playerHip = player.GetChild(1);
		rootBone = playerAnimator.GetBoneTransform(HumanBodyBones.Hips);
		scoresSpawn = gui.FindChild("Lobby").FindChild("HighScores").FindChild("Spawn");
		
		shieldTr = ball.FindChild("Shield").transform;
		shieldRenderer = shieldTr.GetComponent<Renderer>();
		
		camTrans = mainCam.transform;
		rainTransform = mainCam.transform.Find("Rain").transform;
		shootT = gui.FindChild("Shoot");
		shootFire = shootT.FindChild("Fireball").GetComponent<ParticleEmitter>();
		countDown = gui.FindChild("CountDown");
		ballT = shootT.FindChild("Football");
		keeper = stadium.FindChild("Keeper").GetComponent<Keeper>();
		keeper.ball = ball;
		
		targets = stadium.FindChild("Targets");
		goalText = stadium.FindChild("GoalText");
		
		int stepCount = gui.FindChild("RightPane").FindChild("Distance").transform.childCount;
		
		// Target mode needs 100 points per level, e.g. level 4 needs 400. This must come before
		// SetHighScore, which prints it.
		targetScore = levelNo * 100;

		SetThemes();
		SetHighScore();

		// Each digit quad's material is cached. DrawDistance indexes four of these, DrawTime five
		// time digits, and three each for lives and the lobby countdown.
		numbers = new Material[stepCount];
		for (int i=0;i<stepCount;i++) {
			numbers[i] = gui.FindChild("RightPane").FindChild("Distance").GetChild(i).GetComponent<Renderer>().material;
		}
		
		stepCount = gui.FindChild("LeftPane").FindChild("Time").transform.childCount;
		times = new Material[stepCount];
		for (int i=0;i<stepCount;i++) {
			times[i] = gui.FindChild("LeftPane").FindChild("Time").GetChild(i).GetComponent<Renderer>().material;
		}

		stepCount = gui.FindChild("LeftPane").FindChild("Lives").transform.childCount;
		livesM = new Material[stepCount];
		for (int i=0;i<stepCount;i++) {
			livesM[i] = gui.FindChild("LeftPane").FindChild("Lives").GetChild(i).GetComponent<Renderer>().material;
		}
		
		stepCount = gui.FindChild("Lobby").FindChild("Time").transform.childCount;
		remain = new Material[stepCount];
		for (int i=0;i<stepCount;i++) {
			remain[i] = gui.FindChild("Lobby").FindChild("Time").GetChild(i).GetComponent<Renderer>().material;
		}
		
		// Fields not set here keep their defaults: Target, Time Attack and Multiplayer leave lives
		// at 0, and Arcade keeps runTime at 120.
		switch (gameMode) {
			case GameModes.NONE:
				lives = 3;
				runTime = 120;
				leaderboardId = string.Empty;
				break;
			case GameModes.ARCADE:
				lives = 3;
				leaderboardId = "YOUR_ARCADE_LEADERBOARD_ID";
				break;
			case GameModes.FREEKICK:
				lives = 5;
				leaderboardId = "YOUR_FREEKICK_LEADERBOARD_ID";
				break;
			case GameModes.TARGET:
				runTime = 60;
				gui.FindChild("TargetMenu").gameObject.SetActive(true);
				leaderboardId = "YOUR_TARGET_LEADERBOARD_ID";
				break;
			case GameModes.TIME_ATTACK:
				runTime = 120;
				leaderboardId = "YOUR_TIME_ATTACK_LEADERBOARD_ID";
				break;
			case GameModes.MULTIPLAYER:
				runTime = gameDuration;
				leaderboardId = string.Empty;
				break;
		}
		
		// Wall-clock deadline; Multiplayer overrides it below from timeToStart.
		timeToGo = DateTime.Now.AddSeconds(runTime);
		
		if (gameMode != GameModes.MULTIPLAYER) {
            if (gameMode == GameModes.TARGET) {
                Destroy(keeper.gameObject);
				StartCoroutine(RePosTarget(0));
			} else if (gameMode == GameModes.FREEKICK) {
				StartCoroutine(RePosFreekick(0));
			} else {
				distance = 0;
				// Places three opening competitors at depths 20, 25 and 30.
				for (int dis = 20; dis < 35; dis+=5) {
					Spawn(dis);
				}
			}
            if(gameMode != GameModes.TARGET) {
           	   countDown.gameObject.SetActive(true);
            }

			everStarted = true;
			escapeAction = "Button";
		} else {
			// Ends play 30 s before the next session start, plus 10 s when isPro or 7 s otherwise,
			// so 20 or 23 s early.
			timeToGo = timeToStart.AddSeconds(-30+(isPro ? 10 : 7));
			// Multiplayer starts frozen as if over. StartMultiplayGame clears gameOver and starts
			// the countdown, either at once when autoStart is set or later from the lobby's Guest
			// button.
			doCountDown = false;
			paused = true;
			gameOver = true;
			if (autoStart) {
				StartMultiplayGame();
			} else {
				gui.FindChild("Lobby").gameObject.SetActive(true);
			}
		}

		// Detaches the ball so it lives in world space; the repositioning coroutines reparent it
		// later.
		ball.parent = null;
		
		// autoStart is consumed once per scene load; DrawTime sets it again just before reloading
		// the scene.
		autoStart = false;

		// A random 0–4 s added to the 12 s threshold in DrawTime at which high scores are
		// requested, so the request time varies per run.
		requestScoreFluc = UnityEngine.Random.Range(0f,4f);
		
		if (!isPro) {
			ShowAdmobBanner();
		}
	}

	protected override void OnHide() {
		if (!isPro) {
			HideAdmobBanner();
		}
	}

	/// <summary>
	/// The parameter shadows the paused field, so these checks use the value passed in and the
	/// field stays unchanged. Pausing outside Multiplayer opens the menu and freezes time; resuming
	/// hides it only when autoResume is set.
	/// </summary>
	protected override void OnPaused(bool paused) {
		if (paused && !gameOver && gameMode != GameModes.MULTIPLAYER) {
			gui.FindChild("MenuBack").gameObject.SetActive(true);
			Time.timeScale = 0;
			escapeAction = "Back";
		}
		if (gameMode != GameModes.MULTIPLAYER && !paused && autoResume && !gameOver) {
			gui.FindChild("MenuBack").gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// Runs when the countdown ends. Advancing the animator by (1.9 − cycle) × clip length lands it
	/// at 0.9 of a later cycle; e.g. cycle 0.4 of a 1 s clip advances 1.5 s. Runner modes unpause
	/// and whistle, while Freekick and Target stay paused with doFreekick set.
	/// </summary>
	private void StartNewGame() {
		float playerTime = playerAnimator.GetCurrentAnimatorStateInfo(0).normalizedTime;
		float playerCycle = playerTime%1.0f;
		float length = playerAnimator.GetCurrentAnimatorStateInfo(0).length;
		
        playerAnimator.Update((1.9f-playerCycle)*length);
		everStarted = true;
		
        if (gameMode != GameModes.FREEKICK && gameMode != GameModes.TARGET) {
			playerAnimator.SetBool("over", false);
			playerAnimator.SetBool("freekick", false);
			paused = false;
			
			PlaySound(SoundPlays.WHISTLE);
			
			nextAction = null;
		} else {
			doFreekick = true;
			paused = true;
		}
		
		escapeAction = "Button";
	}
	
	/// <summary>
	/// Resets the round only when gameOver is set, so pressing Guest while a round runs just closes
	/// the lobby and restores time.
	/// </summary>
	private void StartMultiplayGame() {
		gui.FindChild("Lobby").gameObject.SetActive(false);

		if (gameOver) {
			goalState = 0;
			
			countDown.gameObject.SetActive(true);
			gameStarted = Time.time;

			doCountDown = true;
			gameOver = false;
			
			for (int dis = 20; dis < 35; dis+=5) {
				Spawn(dis);
			}
		}

		Time.timeScale = 1;
		everStarted = true;
		escapeAction = "Button";
	}
	
	/// <summary>
	/// Opening requests an interstitial ad and waits 3 s before showing the Continue panel. Closing
	/// shows the ad and hides the panel one frame later. continueType is stored in both cases.
	/// </summary>
	private IEnumerator ToggleContinue(bool isOn, ContinueType contType) {
		if (isOn) {
			RequestAdmobInterstitial();
			yield return new WaitForSeconds(3f);
		} else {
			ShowAdmobInterstitial();
			yield return null;
		}
		continueType = contType;
		gui.FindChild("Continue").gameObject.SetActive(isOn);
	}

	private IEnumerator ShowFinishDelayed() {
		yield return new WaitForSeconds(1);

		gui.FindChild("TargetFinish").gameObject.SetActive(true);
		
		int lastLevel = PlayerPrefs.GetInt("LastLevel",1);
		
		if (levelNo%10 == 1 &&  levelNo == lastLevel) {
			PlaySound(SoundPlays.SAMBA);

			// TargetHit has already raised levelNo, so 11 marks completing level 10. The cup
			// column is (levelNo/10 − 1) × 0.125, e.g. 21 gives 0.125 and 71 gives 0.75.
			float cupOffset = ((levelNo/10) - 1) * 0.125f;
			gui.FindChild("TargetFinish").FindChild("CupWon").FindChild("Cup").GetComponent<Renderer>().material.mainTextureOffset = new Vector2(cupOffset,0.5f);
			gui.FindChild("TargetFinish").FindChild("CupWon").FindChild("CupGround").GetComponent<Renderer>().material.mainTextureOffset = new Vector2(cupOffset,0f);
			gui.FindChild("TargetFinish").FindChild("CupWon").gameObject.SetActive(true);
			
			// TargetHit caps levelNo at 71, so this is the last cup: Next is retagged Back and
			// relabelled Menu.
			if (levelNo >= 71) {
				gui.FindChild("TargetFinish").FindChild("Next").gameObject.tag = "Back";
				gui.FindChild("TargetFinish").FindChild("Label").GetComponent<TextMesh>().text = "GAME COMPLETED";
				gui.FindChild("TargetFinish").FindChild("Next").FindChild("Label").GetComponent<TextMesh>().text = "Menu";
			}
		}
	}

	private IEnumerator ShowMenuDelayed() {
		yield return new WaitForSeconds(1);
		// The end-of-run bonus: 20 per remaining life in Arcade, and remaining seconds plus 3 in
		// the timed modes; other modes get none.
		float prizeScore = 0;
		int wonPrize = 0;
		switch (gameMode) {
			case GameModes.ARCADE:
				prizeScore = 20 * lives;
				wonPrize = 1;
				break;
			case GameModes.MULTIPLAYER:
				TimeSpan time = timeToGo - DateTime.Now;
				// Whole seconds left before timeToGo plus 3, floored at 0; e.g. 12.7 s left gives
				// 15.
				prizeScore = Mathf.Max(0, (int) time.TotalSeconds + 3);
				wonPrize = 2;
				break;
			case GameModes.TIME_ATTACK:
				// E.g. runTime 120 with 90.4 s elapsed gives (int)29.6 = 29, plus 3 = 32.
				prizeScore = Mathf.Max(0, (int) (runTime - (Time.time - gameStarted)) + 3);
				wonPrize = 2;
				break;
		}
		
		if (prizeScore > 0) {
			score += prizeScore;
			gui.FindChild("LeftPane").FindChild("Lives").gameObject.AddComponent<PopupButton>();
			gui.FindChild("LeftPane").FindChild("Time").gameObject.AddComponent<PopupButton>();
			gui.FindChild("RightPane").FindChild("Distance").gameObject.AddComponent<PopupButton>();
			
			CreateScoreWin(mainCam.transform.position + Vector3.forward * 1.5f, wonPrize).parent = mainCam.transform;
		}

		SetHighScore();
		
		if (leaderboardId != string.Empty) {
			// score is cast to long before multiplying, so the fraction is dropped: 123.8 becomes
			// 12300.
			gpsManager.PushScore((long)score * 100, leaderboardId);
		}
		
		if (gameMode == GameModes.MULTIPLAYER) {
			gui.FindChild("Lobby").gameObject.SetActive(true);
			
			string name = "Guest";
			
			if (gpsManager.IsAuthenticated()) {
				name = gpsManager.userInfo.displayName;
			}

			if (score > 0) {
				// Only positive scores are reported, with the name URL-escaped and the score
				// truncated to an int.
				RequestAsync("c=result&n="+WWW.EscapeURL(name)+"&s="+((int)score));
			}

			gui.FindChild("Lobby").FindChild("WaitText").GetComponent<TextMesh>().text = "Waiting All Players to Finish";
		} else {
			gui.FindChild("MenuBack").gameObject.SetActive(true);
		}
	}
	
	/// <summary>
	/// A "result" reply is a comma-separated list: seconds until the next start, game duration,
	/// stadium code, rain flag and fog amount. int.Parse throws if a field is missing or not a
	/// number. A "high" reply is kept for the next Tick to pass to FillHighScores.
	/// </summary>
	public override void AsyncWebDataRead(string command, XmlDocument doc) {
		if (command == "result") {
			string[] info = doc.InnerText.Split(new Char[] { ',' });
			timeToStart = DateTime.Now.AddSeconds(int.Parse(info[0]));
			timeToGo = timeToStart.AddSeconds(-30+(isPro ? 10 : 7));
			
			gameDuration = int.Parse(info[1]);
			stadCode = int.Parse(info[2]);
			isRain = int.Parse(info[3]);
			fogAmount = int.Parse(info[4]);
		}
		if (command == "high") {
			scores = doc;
		}
	}

	private IEnumerator RePosTarget(float delay) {
		yield return new WaitForSeconds(delay);
		ball.FindChild("Fireball").GetComponent<ParticleEmitter>().emit = false;
		ball.parent = player;

		// Removing Ball and Rigidbody hands the ball back to Tick's scripted movement; Tick adds
		// both again for the next kick.
		if (ball.GetComponent<Ball>() != null) {
			Destroy(ball.GetComponent<Ball>());
		}
		
		if (ball.GetComponent<Rigidbody>() != null) {
			Destroy(ball.GetComponent<Rigidbody>());
		}
		
		// The layout range widens with level: levels 1–29 pick 0–10, and levels 30–59 pick 0–11.
		// The loop redraws until the pick differs from oldTarget.
		int ranger = 11 + levelNo / 30;
		int rndTarget = oldTarget;
		
		while (rndTarget == oldTarget) {
			rndTarget = (int) Mathf.Min(ranger-1, UnityEngine.Random.Range(0f,(float)ranger));
		}
		
		// Layouts 8 and up are the line of targets built in the default case.
		bool isOldLine = oldTarget >= 8;
		bool isLine = rndTarget >= 8;
		
		// The spot moves only when the last layout was not a line or every target is gone.
		// Otherwise the player shoots again from the same place at the remaining line targets.
		if (!isOldLine || targets.childCount == 0) {
			if (isLine && targets.childCount == 0) {
				distance = 27 + UnityEngine.Random.Range(0f,15f);
			} else {
				distance = 55 + UnityEngine.Random.Range(0f,15f);
			}
			// The stadium sits at 20 − distance, clamped at -30; e.g. distance 27 gives -7, and
			// any distance of 50 or more gives -30.
			stadium.position = new Vector3(0,0,Mathf.Max(-30f,20f-distance));

			pPos = UnityEngine.Random.Range(-8,8);
			player.position = new Vector3(pPos * step,player.position.y,player.position.z);
			player.rotation = Quaternion.LookRotation(competitors.position-player.position);
		}

		camTrans.position = player.position + Vector3.back + Vector3.up * 2f;
		shooting = false;
		gameOver = false;
		doFreekick = true;
		ballClicked = false;
		
		
		isSpeeding = false;
		gui.FindChild("RightPane").FindChild("Photo").gameObject.SetActive(false);

		// A goal in the previous reset extends the streak and anything else clears it. Two goals
		// in a row turn on fire.
		if (goalState == 2) {
			freekickCounter ++;
		} else {
			freekickCounter = 0;
		}
		
		if (freekickCounter >= 2) {
			hasFire = true;
		} else {
			hasFire = false;
		}
		
		goalState = 0;
		
		targetCounter = 0;
		
		freekickWhistle = false;
		
		Transform goalT = stadium.FindChild("Goal");

		bool createKeeper = false;

		// Any existing keeper is removed. A new one is created only if targets remain from the
		// last layout, or if layout 4 asks for one.
		if (keeper != null) {
			Destroy(keeper.gameObject);
			createKeeper = true;
		}
		
		// New targets are built only once the previous layout is cleared; oldTarget is updated
		// only here.
		if (targets.childCount == 0) {
			createKeeper = false;
			
			oldTarget = rndTarget;
			
			switch (rndTarget) {
				case 0:
					// Layout 0 is one target at a random x within ±3.6 at height 3.25 on the goal
					// line.
					float range = UnityEngine.Random.Range(-3.6f, 3.6f);
					((GameObject) Instantiate(targetFabs[0],new Vector3(range, 3.25f, goalT.position.z),Quaternion.Euler(0,180f,0))).transform.parent = targets;
					break;
				case 1:
					((GameObject) Instantiate(targetFabs[1],goalT.position,Quaternion.Euler(0,180f,0))).transform.parent = targets;
					break;
				case 2:
					((GameObject) Instantiate(targetFabs[0],new Vector3(-3.5f, 3.25f, goalT.position.z),Quaternion.Euler(0,180f,0))).transform.parent = targets;
					((GameObject) Instantiate(targetFabs[0],new Vector3(3.5f, 3.25f, goalT.position.z),Quaternion.Euler(0,180f,0))).transform.parent = targets;
					((GameObject) Instantiate(targetFabs[0],new Vector3(0, 3.25f, goalT.position.z),Quaternion.Euler(0,180f,0))).transform.parent = targets;
					break;
				case 3:
					((GameObject) Instantiate(targetFabs[0],new Vector3(-3.5f, 3.25f, goalT.position.z),Quaternion.Euler(0,180f,0))).transform.parent = targets;
					((GameObject) Instantiate(targetFabs[0],new Vector3(3.5f, 3.25f, goalT.position.z),Quaternion.Euler(0,180f,0))).transform.parent = targets;
					break;
				case 4:
					((GameObject) Instantiate(targetFabs[1],goalT.position,Quaternion.Euler(0,180f,0))).transform.parent = targets;
					createKeeper = true;
					break;
				case 5:
					((GameObject) Instantiate(targetFabs[1],goalT.position,Quaternion.Euler(0,180f,0))).transform.parent = targets;
					((GameObject) Instantiate(targetFabs[1],goalT.position,Quaternion.Euler(0,180f,0))).transform.parent = targets;
					break;
				case 6:
					// One orbiting target with radius 1–2.5, placed a radius plus 1 above the goal
					// centre and shifted up to 2 sideways; its speed is random in magnitude and
					// sign.
					float r = UnityEngine.Random.Range(1f,2.5f);
					Vector3 pos = goalT.position + UnityEngine.Random.Range(-2f,2f) * Vector3.right + Vector3.back + (r+1f) * Vector3.up;
					Transform gom = ((GameObject) Instantiate(targetFabs[3],pos,Quaternion.Euler(0,180f,0))).transform;
					gom.parent = targets;
					gom.GetComponent<TargetAround>().r = r;
					gom.GetComponent<TargetAround>().speed = UnityEngine.Random.Range(1f,0.4f) * (UnityEngine.Random.Range(0f,2f)<1f ? -1f : 1f);
					break;
				case 7:
					pos = goalT.position + UnityEngine.Random.Range(-2f,2f) * Vector3.right;
					float spd = UnityEngine.Random.Range(0.8f,0.5f) * (UnityEngine.Random.Range(0f,2f)<1f ? -1f : 1f);
					float ro = UnityEngine.Random.Range(1f,2f);
					float d=0;
					// Three orbiting targets, at d = 0, 1 and 2, share radius and speed and differ
					// only in their fluc phase.
					while (d<3f) {
						gom = ((GameObject) Instantiate (targetFabs[3],pos + (1f+ro)*Vector3.up + 0.5f * Vector3.back,Quaternion.Euler(0,180f,0))).transform;
						gom.parent = targets;
						gom.GetComponent<TargetAround>().r = ro;
						gom.GetComponent<TargetAround>().fluc = 85.943665f * d;
						gom.GetComponent<TargetAround>().speed = spd;
						d+=1;
					}
					break;
				default:
					// The loop bound is redrawn from 1–4 on each pass, so 2 to 5 targets appear.
					// Each is placed in player space at x = (t+1)² × scale, height max(0.7, (8.5 −
					// t²)/2.1) and depth (t+4) × 4; e.g. t = 0 gives (scale, 4.05, 16).
					float scale = UnityEngine.Random.Range(-0.5f,0.5f);
					for (int t = -1; t < UnityEngine.Random.Range(1,5); t++) {
						Transform go = ((GameObject) Instantiate(targetFabs[2],player.TransformPoint(((float) (t+1) * (float)(t+1) * scale), Mathf.Max(0.7f,(8.5f - (float)t * (float)t) / 2.1f), (t + 4) * 4),Quaternion.Euler(0,180f,0))).transform;
						go.parent = targets; 
						go.LookAt(player.position);
					}
					break;
			}
		}
		if (createKeeper) {
			// Rebuilds the keeper in front of the goal, and the ball is parented to it until the
			// next kick.
			GameObject keep = (GameObject)Instantiate(keeperFab,stadium.FindChild("Goal").position + Vector3.back,Quaternion.Euler(0,180f,0));
			keep.transform.parent = stadium;
			keeper = keep.GetComponent<Keeper>();
			keeper.ball = ball;
			ball.parent = keep.transform;
		}
	}
	
	private IEnumerator RePosFreekick(float delay) {
		yield return new WaitForSeconds(delay);
		ball.FindChild("Fireball").GetComponent<ParticleEmitter>().emit = false;
		ball.parent = player;

		if (ball.GetComponent<Ball>() != null) {
			Destroy(ball.GetComponent<Ball>());
		}
		
		if (ball.GetComponent<Rigidbody>() != null) {
			Destroy(ball.GetComponent<Rigidbody>());
		}
		
		// Kick distance is 35–80 units; e.g. 60 would put the stadium at -40, clamped to -30.
		distance = 35 + UnityEngine.Random.Range(0f,45f);
		stadium.position = new Vector3(0,0,Mathf.Max(-30f,20f-distance));

		pPos = UnityEngine.Random.Range(-8,8);
		player.position = new Vector3(pPos * step,player.position.y,player.position.z);
		
		// Side camera: 6 to the right, 1 back and 4 up from the player, eased afterwards by Tick.
		camTrans.position = player.position + Vector3.right * 6f + Vector3.back + Vector3.up * 4f;
		shooting = false;
		gameOver = false;
		// Forms the wall and pauses competitors. gameStarted is reset so that the Shoot button's
		// start time counts from here.
		BarageCompetitors();
		gameStarted = Time.time;
		
		doFreekick = true;
		ballClicked = false;
		
		// keeper must exist here. It is replaced by a fresh instance wearing keeperTexture when a
		// competitor theme was loaded.
		Destroy(keeper.gameObject);
		GameObject keep = (GameObject)Instantiate(keeperFab,stadium.FindChild("Goal").position + Vector3.back,Quaternion.Euler(0,180f,0));
		keep.transform.parent = stadium;
		
		if (keeperTexture != null) {
			keep.transform.FindChild("SoccerPlayers:goalkeeper_high").GetComponent<Renderer>().material.mainTexture = keeperTexture;
			keep.transform.FindChild("SoccerPlayers:goalkeeper_med").GetComponent<Renderer>().material.mainTexture = keeperTexture;
			keep.transform.FindChild("SoccerPlayers:goalkeeper_low").GetComponent<Renderer>().material.mainTexture = keeperTexture;
		}
		keeper = keep.GetComponent<Keeper>();
		keeper.ball = ball;
		ball.parent = keep.transform;

		isSpeeding = false;
		goalText.gameObject.SetActive(false);
		gui.FindChild("RightPane").FindChild("Photo").gameObject.SetActive(false);

		if (goalState == 2) {
			freekickCounter ++;
		} else {
			freekickCounter = 0;
		}
		
		if (freekickCounter >= 2) {
			hasFire = true;
		} else {
			hasFire = false;
		}
		
		goalState = 0;
		
		freekickWhistle = false;
	}

	private void SetThemes() {
		// The local string shadows the player field, which is why the field is reached through
		// this.player.
		String player = PlayerPrefs.GetString("MeTheme", String.Empty);
		
		if (player != String.Empty) {
			if (modelNo == 0) {
				// m.dat textures avatar 0 and p.dat avatar 1; c.dat and k.dat below texture
				// competitors and keepers. Each image is used only if it loads wider than 256
				// pixels.
				if (File.Exists(storePath + "p"+player+"/m.dat")) {
					Texture2D tex = new Texture2D(4,4);
					tex.LoadImage(File.ReadAllBytes(storePath + "p"+player+"/m.dat"));
					tex.Apply(false,true);
					if (tex.width > 256) {
						this.player.FindChild("mesh_high").GetComponent<Renderer>().material.mainTexture = tex;
					}
				}
			}
			if (modelNo == 1) {
				if (File.Exists(storePath + "p"+player+"/p.dat")) {
					Texture2D tex = new Texture2D(4,4);
					tex.LoadImage(File.ReadAllBytes(storePath + "p"+player+"/p.dat"));
					tex.Apply(false,true);
					if (tex.width > 256) {
						this.player.FindChild("Player:greece_high").GetComponent<Renderer>().material.mainTexture = tex;
					}
				}
			}
		}
		
		String comp = PlayerPrefs.GetString("CompTheme", String.Empty);
		
		if (comp != String.Empty) {
			if (File.Exists(storePath + "p"+comp+"/c.dat")) {
				Texture2D tex = new Texture2D(4,4);
				tex.LoadImage(File.ReadAllBytes(storePath + "p"+comp+"/c.dat"));
				tex.Apply(false,true);
				if (tex.width > 256) {
					compTexture = tex;
				}
			}
			if (File.Exists(storePath + "p"+comp+"/k.dat")) {
				Texture2D tex = new Texture2D(4,4);
				tex.LoadImage(File.ReadAllBytes(storePath + "p"+comp+"/k.dat"));
				tex.Apply(false,true);
				if (tex.width > 256) {
					keeperTexture = tex;
					
					// Also reskins the keeper already in the stadium; keepers created later get
					// keeperTexture in RePosFreekick.
					GameObject.Find("Stadium").transform.FindChild("Keeper").FindChild("SoccerPlayers:goalkeeper_high").GetComponent<Renderer>().material.mainTexture = tex;
					GameObject.Find("Stadium").transform.FindChild("Keeper").FindChild("SoccerPlayers:goalkeeper_med").GetComponent<Renderer>().material.mainTexture = tex;
					GameObject.Find("Stadium").transform.FindChild("Keeper").FindChild("SoccerPlayers:goalkeeper_low").GetComponent<Renderer>().material.mainTexture = tex;
				}
			}
		}
		
		SceneBase.PlayBackMusic("p"+player+"/s.dat", 0f);
		
		// Random stadium 1–4, rain 0 or 1 and fog 0–100; Multiplayer replaces all three with the
		// server values so every client sees the same scene.
		int stadNo = UnityEngine.Random.Range(1,5);
		int rainNo = UnityEngine.Random.Range(0,2);
		float fog = UnityEngine.Random.Range(0f,100f);
		
		if (gameMode == GameModes.MULTIPLAYER) {
			stadNo = stadCode;
			rainNo = isRain;
			fog = fogAmount;
		}

		stadium.FindChild("Tribunes").GetComponent<Renderer>().material.mainTexture = (Texture2D) Resources.Load("Textures/Stadium"+stadNo);
		
		if (stadNo == 2 || stadNo ==3) {
			stadium.FindChild("Spotlight1").FindChild("Flare").gameObject.SetActive(false);
			stadium.FindChild("Spotlight2").FindChild("Flare").gameObject.SetActive(false);
		}
		
		// Fog end grows with the square of fog/8; e.g. fog 40 gives 70 + 25 = 95, and fog 100
		// gives 226.25.
		RenderSettings.fogEndDistance = 70f + fog / 8f * (fog/8f);
		
		if (rainNo == 0) {
			rainTransform.gameObject.SetActive(false);
		}
		
		isRaining = rainNo == 1;
	}

	private void SetHighScore() {
		// One high score is kept per game mode. A new best is saved truncated and lights NumberOne
		// outside Multiplayer, and the value is then re-read for display.
		int high = PlayerPrefs.GetInt("High_Score_"+gameMode,0);
		if (score >  high) {
			PlayerPrefs.SetInt("High_Score_"+gameMode, (int) score);

			if (gameMode != GameModes.MULTIPLAYER) {
				gui.FindChild("RightPane").FindChild("NumberOne").gameObject.SetActive(true);
			}
		}
		
		high = PlayerPrefs.GetInt("High_Score_"+gameMode,0);
		
		if (gameMode == GameModes.TARGET) {
			gui.FindChild("RightPane").FindChild("HighScore").GetComponent<TextMesh>().text = "Target :  " + string.Format("{0:N0}", targetScore);
			gui.FindChild("RightPane").FindChild("HighScore").FindChild("Shadow").GetComponent<TextMesh>().text = "Target :  " + string.Format("{0:N0}", targetScore);
			gui.FindChild("TargetMenu").FindChild("Target").GetComponent<TextMesh>().text = "Target :  " + string.Format("{0:N0}", targetScore);
			
			// Target mode shows the level as two digits; e.g. level 23 gives offsets 0.6 for the
			// units digit and 0.7 for the tens.
			float oFS = 0.9f - (float) (levelNo%10) / 10f;
			float oFD = 0.9f - (float) (levelNo/10)/10f;
			
			gui.FindChild("TargetMenu").FindChild("D1").GetComponent<Renderer>().material.mainTextureOffset = new Vector2(0f, oFS);
			gui.FindChild("TargetMenu").FindChild("D2").GetComponent<Renderer>().material.mainTextureOffset = new Vector2(0f, oFD);
		} else {
			gui.FindChild("RightPane").FindChild("HighScore").GetComponent<TextMesh>().text = "High: "+string.Format("{0:N0}", high);
			gui.FindChild("RightPane").FindChild("HighScore").FindChild("Shadow").GetComponent<TextMesh>().text = "High: "+string.Format("{0:N0}", high);
		}
	}

	private void FillHighScores() {
		// Taking scores and clearing it means each reply is rendered once. Every child node must
		// carry n (name) and s (score) attributes, or the lookup throws.
		XmlDocument doc = scores;
		scores = null;
		
		Transform scr = gui.FindChild("Lobby").FindChild("HighScores").FindChild("Spawn");
		StringBuilder sbN = new StringBuilder(8000);
		StringBuilder sbS = new StringBuilder(1000);
		int scoreCount = doc.DocumentElement.ChildNodes.Count;
		
		for (int s=0;s<scoreCount;s++) {
			XmlNode singleScore = doc.DocumentElement.ChildNodes[s];
			sbN.AppendLine((s+1)+". "+singleScore.Attributes["n"].Value);
			sbS.AppendLine(singleScore.Attributes["s"].Value);
		}
		
		scr.FindChild("Name").GetComponent<TextMesh>().text = sbN.ToString();
		scr.FindChild("Score").GetComponent<TextMesh>().text = sbS.ToString();
		
		sbN = null;
		sbS = null;
		doc = null;
		
		if (scoreCount > 0) {
			gui.FindChild("Lobby").FindChild("HighScores").gameObject.SetActive(true);
			escapeAction = "Exit";
		}

		// Scroll range grows by 0.0245 per entry beyond what fits in 62% of the screen height, and
		// is never negative.
		pageMaxScroll = Mathf.Max(0, scoreCount * 0.0245f - scrSize.y * 0.62f);
	}

	/// <summary>
	/// Shows LOADING on the photo panel and drops the PNG bytes kept by GetScreenshot.
	/// </summary>
	private void PostSnapshot() {
		gui.FindChild("RightPane").FindChild("Photo").FindChild("Text").GetComponent<TextMesh>().text = "LOADING";
		snapshot = null;
	} 
	
	/// <summary>
	/// Hides the photo panel whether or not an error came back.
	/// </summary>
	private void PostImageCompleted(string error, object result) {
		gui.FindChild("RightPane").FindChild("Photo").gameObject.SetActive(false);
	}
	
	protected override void Tick() {
		// Counts frames over three-second windows; e.g. 179 frames counted gives lastFPS = 60.
		if (Time.time - timeA > 3f) {
			lastFPS = (fps+1) / 3;
			timeA = Time.time;
			fps = 0;
		} else {
			fps++;
		}
		
		int playerCurrentState = playerAnimator.GetCurrentAnimatorStateInfo(0).nameHash;
		float playerTime = playerAnimator.GetCurrentAnimatorStateInfo(0).normalizedTime;
		float playerCycle = playerTime%1.0f;
		float length = playerAnimator.GetCurrentAnimatorStateInfo(0).length;
		
		// Ball bounce and spin phases: ballSin follows the run cycle, and spinSin advances 30/44
		// turns per unit of distance.
		ballSin = playerCycle * Mathf.PI + 0.5f*Mathf.PI/2;
		
		float frontSin = ballSin + Mathf.PI / 8;
		float spinSin = distance * Mathf.PI * 2f*30f / 44f + Mathf.PI*0.5f;

		float y = Mathf.Cos(frontSin);
		float x = Mathf.Sin(-spinSin);
		
		Vector3 hipPos = rootBone.localPosition;

		shadow.position = new Vector3(ball.position.x, 0.01f, ball.position.z);
		// The grass texture repeats twice per unit of distance, so it scrolls in step with the
		// run.
		grassMat.mainTextureOffset = new Vector2(0.2f, (distance * 2f) % 1f);

        float translateTo = pPos * step - player.position.x;
		
		// Eases x toward the lane by 2 × deltaTime of the gap, about 3.3% per frame at 60 fps; z
		// cancels the hip's root motion and y is pinned to 0.
		player.position = new Vector3(player.position.x + (pPos * step - player.position.x) * 0.01f * Time.deltaTime * 200f, 0f, -hipPos.z);
		if (doFreekick) {
			player.rotation = Quaternion.Slerp(player.rotation, Quaternion.LookRotation(competitors.position - player.position), 0.1f * Time.deltaTime * 200f);
		} else {
        	// Running yaw leans 30° per unit of remaining lane gap; during a freekick the player
        	// turns to face the competitors.
        	player.rotation = Quaternion.Slerp(player.rotation, Quaternion.Euler(0, translateTo * 30f, 0), 0.1f * Time.deltaTime * 200f);
		}
		
		pShadow.position = new Vector3(playerHip.position.x,0.01f, playerHip.position.z);
		// Player shadow follows the hip on the ground and is half the renderer's width and depth.
		pShadow.localScale = new Vector3(playerRenderer.bounds.size.x*0.5f, playerRenderer.bounds.size.z*0.5f, 0f);

		if (!shooting) {
			// Standing still truncates the score, dropping the fractional points earned by
			// running.
			if (playerCurrentState == hashIds.idle || playerCurrentState == hashIds.freewait) {
				score = (int) score;
			}

			// States in which the ball is dribbled at the feet, with extra offsets for turn, shoot
			// and jump.
			if (playerCurrentState == hashIds.run || playerCurrentState == hashIds.turn || playerCurrentState == hashIds.jump || playerCurrentState == hashIds.tackle || (playerCurrentState == hashIds.trip && playerCycle < 0.8f) || (playerCurrentState == hashIds.shoot && playerCycle<12.4f)) {
				Vector3 offSet = Vector3.zero;
				if (playerCurrentState == hashIds.turn) {
					offSet = 0.5f*Vector3.back + 0.4f*Vector3.right;
				} else if (playerCurrentState == hashIds.shoot) {
					offSet = 0.1f*Vector3.back;
				} else if (playerCurrentState == hashIds.jump) {
					offSet = Mathf.Sin(Mathf.Clamp(playerCycle*1.5f, 0, 1f)*Mathf.PI) * Vector3.up;
				}
				
				ball.position = Vector3.Lerp(ball.position, player.position + player.TransformDirection(Vector3.forward) * (0.5f + 0.3f*Mathf.Abs(y)) + Vector3.up * 0.11f + hipPos.z * Vector3.forward + Vector3.right * 0.15f + offSet, 0.15f);
				ball.Rotate((Mathf.Max(0f, x*3f)+6f) * Time.deltaTime * 200f, 0f, 0f);
				
				// Running earns 1.2 distance and 4.8 points per second, e.g. 0.02 and 0.08 per
				// frame at 60 fps; this applies only in runner modes and only once a second has
				// passed after timeStarted.
				float dpos = 0.01f * Time.deltaTime*120f;

				if (gameMode != GameModes.FREEKICK && gameMode != GameModes.TARGET && Time.time > timeStarted + 1.0f) {
					distance += dpos;
					score += dpos * 4;
				}
			} else if (playerCurrentState == hashIds.idle || playerCurrentState == hashIds.trip) {
				// While tripping or idle the ball rolls on alone. When idle the push is min(0.01,
				// 0.008/playerTime), so it fades; e.g. playerTime 1.6 gives 0.005.
				float bonus = 0f;
				if (playerCurrentState == hashIds.trip) {
					bonus = 0.01f;
				} else {
					bonus = Mathf.Min(0.01f,0.008f/playerTime);
				}
				ball.Translate(0,0,bonus*Time.deltaTime*300f,Space.World);
				ball.Rotate(bonus*500f*Time.deltaTime*300f,0,0);
			} else if (playerCurrentState == hashIds.freewait && !shooting) {
				float swing = 0;
				if (playerCycle > 0.48f && playerCycle < 0.65f) {
					swing = Mathf.Sin(playerTime * 80 + 0.1f);
				}
				
				ball.position = (new Vector3(0.1f + pPos * step - Mathf.Cos((player.rotation.eulerAngles.y + 90f) * Mathf.PI /180) * 0.4f, 0.1f, 0.5f + 0.015f*swing));
				ball.Rotate(0.3f*swing*Time.deltaTime*300f,0,0);
			}
		
			// Leaving run clears every one-shot animator flag and ends inAction. Returning to run
			// while paused after a foul, and not over, clears trip and releases the competitors.
			if (playerCurrentState != hashIds.run) {
				playerAnimator.SetBool("jump", false);
				playerAnimator.SetBool("samba", false);
				playerAnimator.SetBool("tackle", false);
				playerAnimator.SetBool("turn", false);
				playerAnimator.SetBool("wait", false);
				inAction = false;
			} else if (!inAction && paused && !gameOver) {
				playerAnimator.SetBool("trip", false);
				HoldCompetitors(false);
				nextAction = null;
			}

			// Queued gestures fire only once the player is back in the run state, so one swipe
			// during an action waits until that action ends.
			if (playerCurrentState == hashIds.run && nextAction != null) {
				DoAction(nextAction);
				nextAction = null;
			}

			// Gestures are ignored while the Shoot button is held or time is frozen.
			if (!ballClicked && Time.timeScale!=0) {
				string comm = GetGesture();
				if (comm != null) {
					nextAction = comm;
				}
			}
		} else {
			score = (int) score;
		}

		// Each dodge scores 20 once per action: DoAction resets actionScored, and the raycast from
		// the hip must hit a competitor body whose intendedAction matches the move.
		if (!actionScored && distance > dropOn + 6f) {
			//Jump
			if (playerCurrentState == hashIds.jump) {
				// Jump matches intendedAction 0, with the ray cast down and forward.
				if (Physics.Raycast(playerHip.position, Vector3.down + Vector3.forward/2, out hit, 2f)) {
					if (hit.collider.CompareTag("CompBody")) {
						Competitor competitor = hit.collider.transform.parent.GetComponent<Competitor>();
						if (competitor.intendedAction == 0) {
							score += 20;
							actionScored = true;
							
							PlaySound(SoundPlays.MISSED);
							CreateScoreWin(hit.collider.transform.position, 7);
						}
					}
				}
			//Slide
			} else if (playerCurrentState == hashIds.tackle) {
				// Slide matches intendedAction 1, with the ray cast up and forward.
				if (Physics.Raycast(playerHip.position, Vector3.up + Vector3.forward/2, out hit, 2f)) {
					if (hit.collider.CompareTag("CompBody")) {
						Competitor competitor = hit.collider.transform.parent.GetComponent<Competitor>();
						if (competitor.intendedAction == 1) {
							score += 20;
							actionScored = true;
							
							PlaySound(SoundPlays.MISSED);
							CreateScoreWin(hit.collider.transform.position, 7);
						}
					}
				}
			//Turn at Left
			} else if (playerCurrentState == hashIds.turn) {
				// Turn matches intendedAction 2, with the ray cast forward-left and only in the
				// first 60% of the turn.
				if (Physics.Raycast(playerHip.position, Vector3.forward*3 + Vector3.left*2, out hit, 3f) && playerCycle < 0.6f) {
					if (hit.collider.CompareTag("CompBody")) {
						Competitor competitor = hit.collider.transform.parent.GetComponent<Competitor>();
						if (competitor.intendedAction == 2) {
							score += 20;
							actionScored = true;
							
							PlaySound(SoundPlays.MISSED);
							CreateScoreWin(hit.collider.transform.position, 7);
						}
					}
				}
			}
		}

		// Speeds up action animations by an extra 0.05 s per frame until 90% of the cycle.
		if (inAction && playerCycle < 0.9f) {
			playerAnimator.Update(0.05f);
		}

		isSpeeding = false;
		float fov = 60;

		if (!shooting) {
			if (doFreekick) {
				camTrans.rotation = Quaternion.Slerp(camTrans.rotation, Quaternion.LookRotation(rootBone.position+Vector3.up*0.4f - camTrans.position), 0.04f * Time.deltaTime*200f);
			} else {
				camTrans.rotation = Quaternion.Slerp(camTrans.rotation, Quaternion.LookRotation(rootBone.position - camTrans.position+Vector3.left*0.3f*pPos), 0.04f * Time.deltaTime*200f);
			}
			
			// While tripping, idle or standing up, the camera sinks low behind the player's lane.
			if (playerCurrentState == hashIds.trip || playerCurrentState == hashIds.idle || playerCurrentState == hashIds.standup) {
				camTrans.position = Vector3.Slerp(camTrans.position, new Vector3(-pPos,0.4f,-1.5f), 0.01f * Time.deltaTime*200f);
			} else {
				// Speeding means past shootDistance, clear of the 6-unit grace after a foul, and
				// not waiting for a freekick; it widens the view to 80 and later lets the Shoot
				// button show.
				isSpeeding = distance > shootDistance && distance > dropOn + 6f && !(playerCurrentState == hashIds.freewait);

				if (isSpeeding) {
					fov = 80;
				}
				
				if (doFreekick) {
					camTrans.position = Vector3.Slerp(camTrans.position, rootBone.position + (rootBone.position - competitors.position).normalized * 2.5f + Vector3.up*0.5f, 0.01f * Time.deltaTime*200f);
				} else {
					camTrans.position = Vector3.Slerp(camTrans.position, new Vector3((0.2f + 1f * pPos),Mathf.Abs(pPos)*0.2f + 0.45f,-Mathf.Abs(pPos)*0.3f - 1.8f + (fov-70f)/50f), 0.01f * Time.deltaTime*100f);
				}
			}
		} else {
			Vector3 pos = camTrans.position;

			// After a goal outside Target mode, the camera frames the goal text for 3 s and then
			// swings to the player.
			if (goalState == 2 && gameMode != GameModes.TARGET) {
				if (Time.time > goalAt + 3f) {
					pos = Vector3.Slerp(pos, player.position + Vector3.back * 1f + Vector3.right * 1.2f + Vector3.up * 0.35f, 0.02f * Time.deltaTime*300f);
				   	camTrans.rotation = Quaternion.Slerp(camTrans.rotation, Quaternion.LookRotation(rootBone.position + Vector3.down*0.1f - pos), 0.02f * Time.deltaTime*50f);
				} else {
					pos = Vector3.Slerp(pos, goalText.position + Vector3.back * 5f + Vector3.right * 7f + Vector3.down * 0.35f, 0.02f * Time.deltaTime*100f);
					camTrans.rotation = Quaternion.Slerp(camTrans.rotation, Quaternion.LookRotation(goalText.position - pos), 0.02f * Time.deltaTime*100f);
				}
			} else {
				if (goalState == 1) {
					if (ball.GetComponent<Rigidbody>().velocity.magnitude > 6f) {
						fov = 80;
					}
				}
				Vector3 ballPosition = ball.position;
				// Follows the ball in flight with x kept within 3 of the player and z kept 3 short
				// of the competitors.
				pos = Vector3.Slerp(pos, new Vector3(Mathf.Clamp(ballPosition.x,player.position.x-3,player.position.x+3), ballPosition.y, Mathf.Min(competitors.position.z-3,ballPosition.z)), 0.005f * Time.deltaTime*200f);
				camTrans.rotation = Quaternion.Slerp(camTrans.rotation, Quaternion.LookRotation(ball.position-pos), 0.005f * Time.deltaTime*200f);
			}
			// Camera height is clamped to 0.3–2 so it never dips under the pitch or climbs too
			// high.
			camTrans.position = new Vector3(pos.x,Mathf.Clamp(pos.y, 0.3f, 2f), pos.z);
		}

		if (Screen.height > Screen.width) {
			// Portrait screens get 20° more field of view; the camera then moves 5% toward the
			// target each frame.
			fov += 20;
		}
		mainCam.fieldOfView = Mathf.Lerp(mainCam.fieldOfView,fov,0.05f);

		// A new competitor appears each time distance passes distanceSpawn, placed at depth 40 −
		// distance and never below 0.
		if (!paused && distance > distanceSpawn && gameMode != GameModes.FREEKICK && gameMode != GameModes.TARGET) {
			Spawn(Mathf.Max(0f, 40f - distance));
		}
		
		// The shield shows within 6 units after a foul while running, in runner modes only.
		if (!paused && !shooting && !doFreekick && distance < dropOn + 6f && !gameOver && gameMode != GameModes.FREEKICK && gameMode != GameModes.TARGET) {
			shieldRenderer.enabled = true;
			shieldTr.rotation = Quaternion.Euler(Time.time * 231f, 0, Time.time * 363f);
		} else {
			shieldRenderer.enabled = false;
		}
		
		// The stadium approaches as distance grows and stops at -30 once distance reaches 50.
		stadium.position = new Vector3(0,0,Mathf.Max(-30f,20f-distance));
		if (shooting) {
			isSpeeding = false;
		}
		// Rain slants by 60° while speeding.
		rainTransform.localRotation = Quaternion.Slerp(rainTransform.localRotation, Quaternion.Euler(90+(isSpeeding ? 60f : 0f),0f,0f),0.3f);

		float buttonScale = 0;
		// In a freekick the Shoot button appears once the wait animation has run 10%; it whistles
		// once per reset outside Freekick and Target modes.
		if (doFreekick && playerCurrentState == hashIds.freewait && playerTime >= 0.1f) {
			if (Time.time > gameStarted + (isPro ? 0f : 0f)) {
				buttonScale = buttonSize;
				if (!freekickWhistle) {
					freekickWhistle = true;
					if (gameMode != GameModes.FREEKICK && gameMode != GameModes.TARGET) {
						PlaySound(SoundPlays.WHISTLE);
					}
				}
			}
		}
        if (isSpeeding && !shooting && goalState == 0) {
			buttonScale = buttonSize;
		}

		// A press on the visible Shoot button starts a flick. Setting timeBallClicked to MinValue
		// marks that the drag has not yet passed its threshold.
		if (Input.GetMouseButtonDown(0)) {
			string res = GetMouseCollider();
			mousePos = Input.mousePosition;
			acceleration = 0;
			if (res == "Shoot" && buttonScale > 0) {
				ballClicked = true;
				clickStartOn = Input.mousePosition;
				// Vertical offset of the hit point from the button centre, scaled by the button
				// size.
				touchPos = -(hit.point - ballT.position).y / ballT.lossyScale.y;
				timeBallClicked = DateTime.MinValue;
			} else {
				ballClicked = false;
			}
		} else if (Input.GetMouseButtonUp(0) || Input.GetKeyDown(KeyCode.Escape)) {
			// Releases that ended a scoreboard drag are not treated as clicks.
			if (!dragStarted) {
				string res = GetMouseCollider();
				if (!gameOver && res == "Button") {
					if (gameMode != GameModes.MULTIPLAYER) {
						// Outside Multiplayer the Button toggles the menu and freezes time; in
						// Multiplayer it toggles the lobby.
						bool opened = gui.FindChild("MenuBack").gameObject.activeSelf;
						gui.FindChild("MenuBack").gameObject.SetActive(!opened);
						if (!opened) {
							Time.timeScale = 0;
						} else {
							Time.timeScale = 1;
							gui.FindChild("Help").gameObject.SetActive(false);
						}
					} else {
						bool opened = gui.FindChild("Lobby").gameObject.activeSelf;
						gui.FindChild("Lobby").gameObject.SetActive(!opened);
						if (!opened) {
							Time.timeScale = 0;
						} else {
							Time.timeScale = 1;
						}
					}
					nextAction = null;
					escapeAction = "Back";
				}
				if (res ==  "Profile") {
					if (gui.FindChild("Help").gameObject.activeSelf) {
						gui.FindChild("Help").gameObject.SetActive(false);
						escapeAction = "Back";
					} else {
						gui.FindChild("Help").gameObject.SetActive(true);
						escapeAction =  "Profile";
					}
				}
	            // Closes the Continue panel, then shows the finish or menu screen chosen when the
	            // panel opened.
	            if (res == "Continue") {
					StartCoroutine(ToggleContinue(false, continueType));
					
					switch (continueType) {
						case ContinueType.WithFinish:
							StartCoroutine(ShowFinishDelayed());
							break;
						case ContinueType.WithMenu:
							StartCoroutine(ShowMenuDelayed());
							break;
					}
	            }
	            if (res == "Guest") {
					StartMultiplayGame();
	            }
				if (res == "Exit") {
					gui.FindChild("Lobby").FindChild("HighScores").gameObject.SetActive(false);
					escapeAction = "Back";
				}
				if (res == "Scores") {
					gpsManager.ShowLeaderBoard(leaderboardId);
				}
				// Back reloads the Menu scene in portrait; Restore below reloads Game with restart
				// set. Both first unfreeze time and close every panel.
				if (res == "Back") {
					restart = false;
					Time.timeScale = 1;
					nextAction = null;
					Screen.orientation = ScreenOrientation.Portrait;
					gui.FindChild("Lobby").gameObject.SetActive(false);
					gui.FindChild("MenuBack").gameObject.SetActive(false);
					gui.FindChild("TargetFinish").gameObject.SetActive(false);
					gui.FindChild("TargetMenu").gameObject.SetActive(false);
					LoadNewLevel("Menu",0.2f);
				}
				if (res == "Restore") {
					restart = true;
					Time.timeScale = 1;
					nextAction = null;
					gui.FindChild("Lobby").gameObject.SetActive(false);
					gui.FindChild("MenuBack").gameObject.SetActive(false);
					gui.FindChild("TargetFinish").gameObject.SetActive(false);
					gui.FindChild("TargetMenu").gameObject.SetActive(false);
					LoadNewLevel("Game",0.2f);
				}
				// After a kick, any release stops the swipe from steering spin.
				if (b != null) {
					ballClicked = false;
				}
			} else {
				// On releasing a drag, the stronger of the drag speed and the current scroll speed
				// is kept as the fling.
				float by = (Input.mousePosition - mousePos).y / scrSize.y/2f;
				if (Mathf.Abs(by) > Mathf.Abs(acceleration)) {
					acceleration = by;
				}
				dragStarted = false;
			}
		}
		
		// Scrolls the Multiplayer high-score list: dragging starts after 12 px, the position is
		// clamped to 0..pageMaxScroll, and after release the fling decays 5% per frame until it
		// drops below 0.1.
		if (gameMode == GameModes.MULTIPLAYER && gameOver) {
			if (Input.GetMouseButton(0)) {
				Vector3 by = Input.mousePosition - mousePos;
				if (!dragStarted && by.magnitude > 12) {
					dragStarted = true;
					by = Vector3.zero;
				}
				if (dragStarted) {
					acceleration = (Input.mousePosition - mousePos).y / scrSize.y / 20;
					mousePos = Input.mousePosition;
					scoresSpawn.localPosition = new Vector3(0, Mathf.Clamp(scoresSpawn.localPosition.y + by.y / Screen.height * scrSize.y,0,pageMaxScroll),0);
				}
			}
			if (!dragStarted && Mathf.Abs(acceleration) > 0.1f) {
				scoresSpawn.localPosition = new Vector3(0, Mathf.Clamp(scoresSpawn.localPosition.y + acceleration * Time.deltaTime/3,0,pageMaxScroll),0);
				acceleration = acceleration * 0.95f;
			}
		}

		if (!shooting && gameMode != GameModes.FREEKICK && gameMode != GameModes.TARGET) {
			// In runner modes fire comes after distance 70 and more than 20 units since the last
			// foul or kick.
			if (distance > 70f && distance - dropOn > 20f) {
				if (!hasFire) {
					hasFire = true;
				}
			} else if (hasFire){
				hasFire = false;
			}
		}
		
		if (ballClicked) {
			Vector3 lastMove = Input.mousePosition - clickStartOn;
			Vector3 dir = lastMove.normalized;
			// The magnitude of (width, height) is the screen diagonal; e.g. 1920×1080 gives about
			// 2203 px, so the drag threshold of diagonal/40 is about 55 px.
			Vector3 center = new Vector3(Screen.width,Screen.height,0);
			
			float drag = lastMove.magnitude;
			float touchAngle = Mathf.Atan2(dir.y,dir.x);
			
			bool doRelease = false;
			
			if (Input.touchCount>0) {
				// Touch speed measured in diagonals per second; the peak over the flick is kept.
				maxFlickSpeed = Mathf.Max(maxFlickSpeed, Input.touches[0].deltaPosition.magnitude / center.magnitude / Input.touches[0].deltaTime);
				if (Input.touches[0].phase == TouchPhase.Ended) {
					maxFlickSpeed = Mathf.Max(maxFlickSpeed, lastMove.magnitude / center.magnitude / Input.touches[0].deltaTime);
					doRelease = true;
				}
			}
			
			// The kick needs the first drag stage done and some speed recorded, and then either a
			// second drag past the threshold or the touch ending.
			if (goalState == 0 && timeBallClicked != DateTime.MinValue && maxFlickSpeed > 0) {
				if (lastMove.magnitude > center.magnitude / 40f || doRelease) {
					goalState = 1;
					
					// Force is 10.5 plus speed × deltaTime × 250, clamped to 12–14; e.g. a slow
					// flick gets 12.
					float force = Mathf.Clamp(maxFlickSpeed * Time.deltaTime *  250 + 10.5f, 12f, 14f);
					// Lift is 0.55 plus half of touchPos, clamped to 0.4–0.7; a press 0.3 above
					// centre gives 0.7.
					float lift = Mathf.Clamp(0.55f + touchPos / 2f, 0.4f, 0.7f);
					
					// Sideways aim is 0.65 × the swipe's x direction, capped at ±0.5; e.g. a flick
					// straight right gives (0.5, lift, 1) × force before rotating by the player's
					// yaw.
					Vector3 dropForce = new Vector3(Mathf.Clamp(dir.x * (0.65f),-0.5f,0.5f), lift, 1f) * force;

					dropForce = Quaternion.Euler(0, player.rotation.eulerAngles.y, 0) * dropForce;

					timeBallClicked = DateTime.Now;
	                nextAction = "shoot";
	                playerAnimator.SetBool("freekick", false);
	                playerAnimator.SetBool("over", false);
					playerAnimator.SetBool("trip", false);
	                playerAnimator.SetBool("shoot", true);
					ball.parent = null;

					ball.FindChild("Fireball").GetComponent<ParticleEmitter>().emit = hasFire;

					Rigidbody ballBody = ball.gameObject.AddComponent<Rigidbody>();
					ballBody.GetComponent<Collider>().enabled = true;
					ballBody.collisionDetectionMode = CollisionDetectionMode.ContinuousDynamic;
					ballBody.interpolation = RigidbodyInterpolation.Interpolate;
					ballBody.drag = 0.01f;
					ballBody.angularDrag = 0f;
					// The ball is raised to 0.2 and moved 0.5 forward before the impulse.
					ball.position = new Vector3(ball.position.x,0.2f,ball.position.z+0.5f);
					ballBody.AddForce(dropForce,ForceMode.Impulse);
					ballBody.AddTorque(force*1000f,dir.x*100f,dir.x*30,ForceMode.Impulse);
					b = ball.gameObject.AddComponent<Ball>();
					b.tGoal = stadium.FindChild("Goal");
					shooting = true;
					goalState = 1;
	                HoldCompetitors(false);
					// Starts the 6-unit grace and shield.
					dropOn = distance;
					
					shootAngle = touchAngle;
					PlaySound(SoundPlays.KICK);
				}
			}
			
			if (b != null) {
				// forceSpining equals −4 × sin of the change in swipe angle since the kick: 0 for
				// the same direction and −4 when the swipe has turned 90° counter-clockwise.
				float separ = Mathf.PI/2f + (touchAngle - shootAngle);
				b.forceSpining = Mathf.Cos(separ)*4f;
			}
			
			// First drag stage: past the threshold, the flick restarts from here with its peak
			// speed cleared.
			if (lastMove.magnitude > center.magnitude / 40f && timeBallClicked == DateTime.MinValue) {
				timeBallClicked = DateTime.Now;
				clickStartOn = Input.mousePosition;
				maxFlickSpeed = 0;
			}
		}
		
		// 1.5 s after the kick, steering ends and the button hides.
		if (b!= null && shooting) {
			TimeSpan diff = DateTime.Now - timeBallClicked;
			if ((float) diff.TotalSeconds > 1.5f) {
				buttonScale = 0;
				b.forceSpining = 0f;
				ballClicked = false;
			}
		}
		
		if (buttonScale == 0) {
			shootFire.emit = false;
		} else {
			shootFire.emit = hasFire;
		}
		
		// The Shoot ball pulses; e.g. buttonSize 1.444 gives a base scale of 0.101 ± 0.005.
		ballT.localScale = buttonScale * (buttonSize*0.07f + 0.005f * Mathf.Sin(Time.time*12f)) * Vector3.one;
		
		// A kept ball is eased toward the midpoint of the keeper's hands.
		if (goalState >= 4 && ball.parent != null && keeper != null) {
			ball.position = Vector3.Slerp(ball.position, (keeper.leftHand.position + keeper.rightHand.position) / 2f,0.1f);
		}

		DrawDistance();
		
		// The clock is drawn every 0.2 s, or every frame while time is frozen because Time.time
		// then stands still.
		if (Time.time > lastTimeUpdate || Time.timeScale == 0) {
			lastTimeUpdate = Time.time + 0.2f;
			DrawTime();
		}

		// Closes a shot once, since gameOver blocks repeats and 10 is excluded.
		if (goalState > 1 && !gameOver && goalState < 10) {
			gameOver = true;
			paused = true;
			dropOn = distance;
			buttonScale = 0;
			isSpeeding = false;
			doFreekick = false;
			HoldCompetitors(true);
			playerAnimator.SetBool("over", true);
			playerAnimator.SetBool("freekick", true);
			
			// Detaches the ball if it sits beside the player under the same parent.
			if (ball.parent == player.parent) {
				ball.parent = null;
			}
			if (gameMode == GameModes.FREEKICK) {
				// In Freekick mode a miss costs a life, and the last life queues the menu.
				// Otherwise the next kick is set up after 5 s following a goal or 2 s otherwise.
				if (goalState != 2) {
					lives --;
					if (lives <= 0) {
						goalState = 10;
						
						StartCoroutine(ToggleContinue(true,ContinueType.WithMenu));
						
						PlaySound(SoundPlays.WHISTLE);
					}
				}
				
				if (goalState < 10) {
					StartCoroutine(RePosFreekick(goalState == 2 ? 5 : 2));
				}
			} else if (gameMode == GameModes.TARGET) {
				// In Target mode state 5 ends the level; passing targetScore leads to the finish
				// screen and falling short to the menu.
				if (goalState == 5) {
					goalState = 10;
					
					if (score < targetScore) {
						StartCoroutine(ToggleContinue(true,ContinueType.WithMenu));
					} else {
						StartCoroutine(ToggleContinue(true,ContinueType.WithFinish));
					}
					
					PlaySound(SoundPlays.WHISTLE);
				} else {
					StartCoroutine(RePosTarget(1.25f));
				}
			} else {
				// In runner modes any closed shot ends the run.
				StartCoroutine(ToggleContinue(true,ContinueType.WithMenu));
			}
		}
		
		if (doCountDown) {
			float timeCount = Time.time - gameStarted;
            if (timeCount < (gameMode == GameModes.TARGET ? 2 : 3)) {
				// A shrinking frame every 0.75 s; e.g. at 1.6 s, frame (int)(1.6/0.75) = 2 gives
				// offset 0.5 and scale (0.75 − 0.1)/2 = 0.325.
				countDown.localScale = Vector3.one * (0.75f - (timeCount %0.75f )) / 2f;
				countDown.GetComponent<Renderer>().material.mainTextureOffset = new Vector2(0f, (int) (timeCount / 0.75f) / 4f);
			} else {
				doCountDown = false;
				StartNewGame();
				countDown.gameObject.SetActive(false);
				gui.FindChild("TargetMenu").gameObject.SetActive(false);
			}
		}

		if (scores != null) {
			FillHighScores();
		}
	}

	private void DrawDistance() {
		// The units strip also shifts by the fraction; e.g. 1234.7 gives 0.9 − 0.47 = 0.43. The
		// higher strips take sc/10, sc/100 and sc/1000 whole, e.g. 123 gives 0.9 − 12.3.
		float oFS = 0.9f - (score % 10f) / 10f;
		int sc = (int) score;
		float oFD = 0.9f - (sc/10)/10f;
		float oFC = 0.9f - (sc/100)/10f;
		float oFM = 0.9f - (sc/1000)/10f;
		
		numbers[0].mainTextureOffset = new Vector2(0f, oFS);
		numbers[1].mainTextureOffset = new Vector2(0f, oFD);
		numbers[2].mainTextureOffset = new Vector2(0f, oFC);
		numbers[3].mainTextureOffset = new Vector2(0f, oFM);
	}

	private void DrawTime() {
		if (gameMode == GameModes.MULTIPLAYER) {
			if (gameOver || Time.timeScale == 0) {
				if (!autoStart) {
					TimeSpan left = timeToGo - DateTime.Now;
					// JoinNow shows when more than 10 s remain before timeToGo and no shot is
					// running; its z is moved along with it.
					bool show = left.TotalSeconds > 10 && !shooting;
					
					if (show != joinShown) {
						joinShown = show;
						Transform jNow = gui.FindChild("Lobby").FindChild("JoinNow");
						jNow.localPosition = new Vector3(jNow.localPosition.x, jNow.localPosition.y, show ? 0.04f : 0.06f);
						jNow.gameObject.SetActive(show);
					}
					
					TimeSpan time = timeToStart - DateTime.Now;
					// Counts down to the next session in minutes, tens and units; e.g. 1:45 gives
					// offsets 0.8, 0.5 and 0.4.
					if (time.Ticks > 0) {
						int min = time.Minutes;
						int sec = time.Seconds;
						float oFM = 0.9f - (int) ((float)min % 10f) / 10f;
						float oFS = 0.9f - (int) ((float)sec % 10f) / 10f;
						float oFD = 0.9f - (int) ((float)((sec/10)%10)) / 10f;
						
						remain[0].mainTextureOffset = new Vector2(0f, oFS);
						remain[1].mainTextureOffset = new Vector2(0f, oFD);
						remain[2].mainTextureOffset = new Vector2(0f, oFM);
					} else {
						// When the session time arrives, Game is reloaded once with autoStart set,
						// and restart guards against a second reload.
						if (!restart) {
							restart = true;
							autoStart = true;
							timeToStart = DateTime.Now.AddSeconds(gameDuration);
							
							LoadNewLevel("Game",0.2f);
							
						}
                    }
					
					// High scores are requested once, 12 s plus requestScoreFluc before the start,
					// and only if a round was ever started.
					if (!scoresRequested && time.TotalSeconds < 12f + requestScoreFluc && everStarted) {
						scoresRequested = true;
						gui.FindChild("Lobby").FindChild("WaitText").GetComponent<TextMesh>().text = "Getting High Scores";
						RequestAsync("c=high");
					}
				}
			}
		} 
		
		if (gameMode == GameModes.ARCADE || gameMode == GameModes.FREEKICK) {
			if (gameMode == GameModes.ARCADE) {
				livesM[2].mainTextureOffset = new Vector2(0f,0.25f);
				livesM[1].mainTextureOffset = new Vector2(0f,0.1875f);
			} else {
				livesM[1].mainTextureOffset = new Vector2(0f,0.1875f);
			}
			
			// The lives strip has 16 rows; e.g. 3 lives gives 0.9375 − 3/16 = 0.75.
			float oFS = 0.9375f - (int) Mathf.Max(0f,(float) lives) / 16f;
			
			livesM[0].mainTextureOffset = new Vector2(0f, oFS);
			
			// With no lives left and no freekick pending, the round is marked over.
			if (!doFreekick && lives <= 0 && goalState < 2) {
				goalState = 5;
			}
		}

		if (gameMode == GameModes.TIME_ATTACK || gameMode == GameModes.TARGET || gameMode == GameModes.MULTIPLAYER) {
			TimeSpan running = TimeSpan.Zero;
			if (gameMode == GameModes.TIME_ATTACK || gameMode == GameModes.TARGET) {
				// E.g. 75 s left gives 1:15, and so offsets 0.875 for the minute, 0.625 for the
				// units and 0.875 for the tens.
				int timeLeft = (int) (runTime - (Time.time - gameStarted));
				running = new TimeSpan(0, timeLeft/60, timeLeft%60);
			}
			if (gameMode == GameModes.MULTIPLAYER) {
				running = timeToGo - DateTime.Now;
			}
		
			int min = Mathf.Max(0,running.Minutes);
			int sec = Mathf.Max(0,running.Seconds);
			float oFM = 0.9375f - (int) ((float) min % 10f) / 16f;
			float oFS = 0.9375f - (int) ((float)sec % 10f) / 16f;
			float oFD = 0.9375f - (int) ((float)((sec/10) % 10f)) / 16f;
			
			times[0].mainTextureOffset = new Vector2(0f, oFS);
			times[1].mainTextureOffset = new Vector2(0f, oFD);
			times[2].mainTextureOffset = new Vector2(0f, oFM);
			// The colon blinks every half second while play runs, and the warning digit flashes in
			// the last 15 s.
			if (!paused && Time.time % 1f < 0.5f) {
				times[3].mainTextureOffset = new Vector2(0f, 0);
			} else {
				times[3].mainTextureOffset = new Vector2(0f, 0.3125f);
			}
			if (running.TotalSeconds < 15 && Time.time % 1f > 0.5f) {
				times[4].mainTextureOffset = new Vector2(0f, 0f);
			} else {
				times[4].mainTextureOffset = new Vector2(0f, 0.25f);
			}
			
			// Time up marks the round over unless a shot has already closed.
			if (running.TotalSeconds <= 0 && goalState < 2) {
				goalState = 5;
			}
		
		}
	}
	
	private GameObject Spawn(float atDepth) {
		// The next spawn comes 60/(distance+1) units on, clamped to 0.5–1.5 and scaled by 0.8–1.2;
		// e.g. distance 0 gives 1.2–1.8 and distance 59 gives 0.8–1.2.
		distanceSpawn = distance + Mathf.Clamp(60/(distance+1),0.5f,1.5f) * UnityEngine.Random.Range(0.8f,1.2f);
		
		float i = lastSpawnAt + 1;
		if (i == 2) {
			i = -1;
		}
		lastSpawnAt = i;
		
		float t = i;
		
		// Past 25 the spawn lanes widen by 6 and the aim lane by 2–3; centre spawns aim at a
		// random lane from -1 to 1.
		if (distance > 25) {
			i*=6;
			t*=UnityEngine.Random.Range(2f,3f);
			if (i == 0) {
				t=UnityEngine.Random.Range(-1,2);
			}
		}
		GameObject comp;
		// Past distance 20 the spawn side is mirrored.
		Vector3 pos = competitors.position  + atDepth * Vector3.back + i * step * Vector3.right * (distance > 20 ?  -1f : 1f);
		
		// Reuses a pooled competitor if one exists; only new instances get the competitor theme
		// texture.
		if (compets.Count > 0) {
			comp = (GameObject) compets[0];
			compets.RemoveAt(0);
			
			comp.transform.position = pos;
			comp.transform.rotation = Quaternion.identity;
			comp.SetActive(true);
		} else {
			comp = (GameObject) Instantiate(competitorFab, pos, Quaternion.identity);
			if (compTexture != null) {
				comp.transform.FindChild("Player:greece_high").GetComponent<Renderer>().material.mainTexture = compTexture;
				comp.transform.FindChild("Player:greece_med").GetComponent<Renderer>().material.mainTexture = compTexture;
				comp.transform.FindChild("Player:greece_low").GetComponent<Renderer>().material.mainTexture = compTexture;
			}
		}
		comp.transform.parent = competitors;

		Competitor cProp = comp.GetComponent<Competitor>();
		// Each competitor heads for lane t at z = -4.
		cProp.target = new Vector3(t*step,0f,-4);
		cProp.ReTarget();
		return comp;
	}
	
	private string GetGesture() {
		string comm = null;
		
		if (Input.touchCount > 0) {
			// A swipe must travel a twentieth of the shorter screen side, e.g. 54 px on a 1080 px
			// side.
			float minSize = Mathf.Min(Screen.width,Screen.height)/20f;
			
			for (int t=0;t<Input.touchCount;t++) {
				if (Input.touches[t].phase == TouchPhase.Began) {
					touchStart = Input.touches[t].position;
					touchReleased = true;
					string res = GetMouseCollider();
					if (res == "Shoot") {
						touchReleased = false;
					}
				}
				else if (touchReleased && Input.touches[t].phase == TouchPhase.Moved) {
					Vector2 position = Input.touches[t].position;
					Vector2 toMouse = position - touchStart;
					// A ratio above 1.25 is vertical (jump up, slip down) and below 0.8 horizontal
					// (right or left); between the two, nothing fires. A zero x is treated as 1 to
					// avoid dividing by zero.
					float rat = Mathf.Abs(toMouse.y/(toMouse.x == 0 ? 1 : toMouse.x));
					
					if (rat > 1.25f) {
						if (Mathf.Abs(toMouse.y) > minSize) {
							comm = toMouse.y > 0 ? "jump" : "slip";
						}
					} else if (rat < 0.8f) {
						if (Mathf.Abs(toMouse.x) > minSize) {
							comm = toMouse.x > 0 ? "right" : "left";
						}
					}
					
					if (comm != null) {
						touchStart = Input.touches[t].position;
						touchReleased = false;
					}
				} else if (touchReleased && Input.touches[t].phase == TouchPhase.Ended) {
					Vector2 position = Input.touches[t].position;
					if ((position - touchStart).magnitude < minSize) {
						comm = "turn";
					}
				}
			}
		}
		return comm;
	}
	
	private void DoAction(string command) {
		// Actions are refused during another action or while paused; shoot and samba don't reset
		// actionScored.
		if (!inAction && !paused) {
			if (command == "turn") {
				inAction = true;
				actionScored = false;
				playerAnimator.SetBool("turn", true);
			}
			if (command == "slip") {
				inAction = true;
				actionScored = false;
				playerAnimator.SetBool("tackle", true);
			}
			if (command == "jump") {
				inAction = true;
				actionScored = false;
				playerAnimator.SetBool("jump", true);
			}
			if (command == "shoot") {
				inAction = true;
				playerAnimator.SetBool("shoot", true);
			}
			if (command == "samba") {
				playerAnimator.SetBool("samba", true);
				PlaySound(SoundPlays.SAMBA);
				samba.time = 3f;
			}
			if (command == "left") {
				if (pPos > -1) {
					pPos --;
				}
			}
			// turn also moves one lane right, and lanes stop at -1 and 1.
			if (command == "right" || command == "turn") {
				if (pPos < 1) {
					pPos ++;
				}
			}
		}
	}
	
	public void Collided(string tag, GameObject collider) {
		// A foul counts only outside a shot, while unpaused and clear of the 6-unit grace.
		if (!shooting && tag == "Comp" && !paused && distance > dropOn + 6f) {
			dropOn = distance;
			nextAction = null;
			playerAnimator.SetBool("trip", true);
			playerAnimator.SetBool("jump", false);
			playerAnimator.SetBool("tackle", false);
			playerAnimator.SetBool("turn", false);
			playerAnimator.SetBool("shoot", false);

            // Restarts the trip animation from its beginning and then jumps it 1 s on.
            playerAnimator.ForceStateNormalizedTime(0.0f);
            playerAnimator.Update(1f);

			// The competitor's Animator sits four parents above the collider.
			collider.transform.parent.parent.parent.parent.GetComponent<Animator>().SetBool("trip", true);
			
			PlaySound(SoundPlays.WHISTLE);
			PlaySound(SoundPlays.FAUL);
			
			// A foul costs a life (not below 0) and 50 points (not below 0).
			lives = Mathf.Max(0, lives - 1);
			
			score = Mathf.Max(0, score - 50);
			
			CreateScoreWin(player.position,5);
			inAction = true;
			paused = true;
			
			TimeSpan timeLess = TimeSpan.Zero;
			
			if (gameMode == GameModes.TIME_ATTACK) {
				int timeLeft = (int) (runTime - (Time.time - gameStarted));
				timeLess = new TimeSpan(0, timeLeft/60, timeLeft%60);
			}
			if (gameMode == GameModes.MULTIPLAYER) {
				timeLess = timeToGo - DateTime.Now;
			}
			
			// The run turns into a freekick when Arcade is past shootDistance with no lives, or a
			// timed mode has under 20 s left; otherwise competitors only pause.
			if ((distance > shootDistance && gameMode == GameModes.ARCADE && lives == 0) || ((gameMode == GameModes.TIME_ATTACK || gameMode == GameModes.MULTIPLAYER) && timeLess.TotalSeconds < 20)) {
				playerAnimator.SetBool("freekick", true);
				playerAnimator.SetBool("over", true);
				doFreekick = true;
				freekickAt = Time.time + 6f;
				BarageCompetitors();
			} else {
				HoldCompetitors(true);
			}
		}
	}
	
	public void HoldCompetitors(bool hold) {
		// Holding always runs; releasing runs only if the game is currently paused.
		if (paused != hold || hold) {
			paused = hold;
			
			for (int i = 0; i < competitors.childCount;i++) {
				competitors.GetChild(i).GetComponent<Competitor>().HoldResume(hold, i);
			}
		}
	}
	
	public void BarageCompetitors() {
		paused = true;
		
		// Competitors beyond z 10 form a wall 6 ahead of the player, half a unit apart and shifted
		// by fluc; e.g. with fluc 0, offsets -1, -0.5, 0, 0.5 and 1.
		int behCount = -2;
		int fluc = UnityEngine.Random.Range(-3,3);
		
		for (int i = 0; i < competitors.childCount;i++) {
			if (competitors.GetChild(i).position.z > 10) {
				Vector3 to = player.position + Vector3.forward * 6 + Vector3.right * ((float) (behCount + fluc)/2f);
				competitors.GetChild(i).GetComponent<Competitor>().Barage(to);
				behCount ++;
			}
		}
		
		// Spawns extras until the wall has 5 members.
		for (int t=(behCount+2);t<5;t++) {
			Vector3 to = player.position + Vector3.forward * 6 + Vector3.right * ((float) (behCount + fluc)/2f);


			GameObject gameObject = Spawn(Mathf.Max(0f, 45f - distance));
			Competitor competitor = gameObject.GetComponent<Competitor>();
			competitor.Barage(to);
			behCount++;
		}
		
		// In Freekick mode every competitor is moved to a random x, 12 ahead of the player.
		if (gameMode == GameModes.FREEKICK) {
			for (int i = 0; i < competitors.childCount; i++) {
				competitors.GetChild(i).position = new Vector3((fluc+UnityEngine.Random.Range(-4f,4f))/2f,0,player.position.z + 12f);
			}
		}
		
		keeper.Execute("direct", 0f, Vector3.zero);
	}
	
	private IEnumerator GetScreenshot() {
		PlaySound(SoundPlays.CAMERA);
		// Waiting for the end of the frame lets ReadPixels read the finished image.
		yield return new WaitForEndOfFrame();
		
		// A centred crop as wide as the shorter side and 80% as tall; e.g. 1920×1080 reads
		// 1080×864 from (420, 108).
		int size = Mathf.Min(Screen.width,Screen.height);
		int height = (int) (size * 0.8f);
		
		Texture2D tex = new Texture2D(size, height, TextureFormat.RGB24,false);
		tex.ReadPixels(new Rect((Screen.width - size)/2,(Screen.height-height)/2, size, height),0,0,false);
		
		snapshot = tex.EncodeToPNG();
		tex.Apply();
		
		gui.FindChild("RightPane").FindChild("Photo").FindChild("Picture").GetComponent<Renderer>().material.mainTexture = tex;
		gui.FindChild("RightPane").FindChild("Photo").gameObject.SetActive(true);
	}

	public void Goal() {
		// Scores only for a ball in flight; in Target mode hits score through TargetHit instead.
		if (goalState == 1 && gameMode != GameModes.TARGET) {
			PlaySound(SoundPlays.GOAL);
			PlaySound(SoundPlays.WHISTLE);
			
			if (gameMode != GameModes.FREEKICK && gameMode != GameModes.TARGET) {
				StartCoroutine(GetScreenshot());
			
				if (gameMode != GameModes.MULTIPLAYER) {
					playerAnimator.SetBool("shoot", false);
					playerAnimator.SetBool("samba", true);
					PlaySound(SoundPlays.SAMBA);
					playerAnimator.Update(8f);
				}
			}
			goalState = 2;
			goalAt = Time.time;
			goalText.gameObject.SetActive(true);
			
			// Freekick scores 20, or 40 with fire; runner modes double the score, or triple it
			// with fire.
			if (gameMode == GameModes.FREEKICK || gameMode == GameModes.TARGET) {
				if (hasFire) {
					CreateScoreWin(mainCam.transform.position + Vector3.forward * 2, 6).parent = mainCam.transform;
					score = score + 40;
				} else {
					CreateScoreWin(mainCam.transform.position + Vector3.forward * 2, 7).parent = mainCam.transform;
					score = score + 20;
				}
			} else {
				if (!hasFire) {
					CreateScoreWin(mainCam.transform.position + Vector3.forward * 2, 4).parent = mainCam.transform;
					score = score * 2;
				} else {
					CreateScoreWin(mainCam.transform.position + Vector3.forward * 2, 3).parent = mainCam.transform;
					score = score * 3;
				}
			}
		}
	}

	public void TargetHit() {
		targetCounter++;
		
		if (sounds) {
			AudioSource.PlayClipAtPoint(woosh,player.position,0.5f);
		}

		// The first target hit in a shot shows row 7 and later hits row 6; a streak adds a second
		// popup below it.
		Transform scr = CreateScoreWin(ball.position,targetCounter > 1 ? 6 : 7);
		scr.Translate(0,ball.position.y,0);
		scr.GetComponent<ScoreUp>().scale = 2;
		
		if (freekickCounter > 0) {
			scr = CreateScoreWin(ball.position,freekickCounter < 2 ? 4 : 3);
			scr.Translate(0,ball.position.y - 0.6f,0);
			scr.GetComponent<ScoreUp>().scale = 2;
		}

		// Points are 20 for the first hit and 40 after, multiplied by the streak plus 1 up to 3;
		// e.g. streak 1 on a second hit gives 80.
		score += (targetCounter > 1 ? 40 : 20) * Mathf.Clamp(freekickCounter+1,1,3);
		
		// Each hit adds 2.5 s of time, but at least 5 s always count as elapsed; e.g. with runTime
		// 60, at most 55 s remain.
		gameStarted = Mathf.Min(Time.time - 5,gameStarted + 2.5f);

		// Passing targetScore ends the level once, raises levelNo (capped at 71) and saves the
		// best level reached.
		if (score >= targetScore && !levelPlused) {
			levelPlused = true;
			goalState = 5;
			int lastLevel = PlayerPrefs.GetInt("LastLevel",1);
			
			levelNo = Mathf.Min(71,levelNo + 1);
			
			PlayerPrefs.SetInt("LastLevel",Mathf.Max(lastLevel,levelNo));
		}
	}
	
	public void Missed() {
		if (camTrans != null && goalState == 1) {
			ball.GetComponent<Rigidbody>().angularDrag = 2;
			ball.GetComponent<Rigidbody>().drag = 2;
			// In Target mode a shot that hit any target counts as a success.
			goalState = targetCounter > 0 ? 2 : 3;
			ballClicked = false;
		}
	}
	
	public void VeryClose() {
		// Plays the near-miss sound only once per scene load, since wasClose is never cleared.
		if (!wasClose) {
			 wasClose = true;
			 PlaySound(SoundPlays.MISSED);
			 ballClicked = false;
		}
	}
	
	public void BallHit() {
		ballClicked = false;
	}

	public void BallKept() {
		// The keeper takes the ball unless it is already kept or scored, and never in Target mode.
		// The ball goes to the left hand and leaves physics.
		if (goalState != 4 && goalState != 2 && gameMode != GameModes.TARGET) {
			goalState = 4;
			
			ball.parent = keeper.leftHand;
			
			Ball b = ball.GetComponent<Ball>();
			if (b != null) {
				Destroy(b);
				PlaySound(SoundPlays.MISSED);
			}
			
			Destroy(ball.GetComponent<Rigidbody>());
			keeper.KeepBall();
			
			ballClicked = false;
		}
	}
	
	public void TriggerKeeper(Vector3 target) {
		if (keeper != null) {
			// Beyond 1.8 on the negative side the keeper dives catchright, or catchhigh above 1.8;
			// beyond 1.8 on the positive side it dives catchleft, or catchhigh above 1.6. Central
			// shots use catch below 1 and catchhigh above, with a small nudge past 0.2.
			if (target.x < - 1.8f) {
				if (target.y < 1.8f || target.x < -2.2f) {
					keeper.Execute("catchright", target.x < -2.2f ? -0.015f : 0.01f, target);
				} else {
					keeper.Execute("catchhigh", -0.03f, target);
				}
			} else if (target.x > 1.8f) {
				if (target.y < 1.6f || target.x > 2.2f) {
					keeper.Execute("catchleft", target.x > 2.2f ? 0.015f : -0.01f, target);
				} else {
					keeper.Execute("catchhigh", 0.03f, target);
				}
			} else if (target.x <= 0) {
				keeper.Execute(target.y < 1 ? "catch" : "catchhigh", target.x < -0.2f ? -0.02f : 0f, target);
			} else if (target.x > 0) {
				keeper.Execute(target.y < 1 ? "catch" : "catchhigh", target.x > 0.2f ? 0.02f : 0f, target);
			}
		}
	}

	/// <summary>
	/// Deactivates and pools a competitor for Spawn to reuse.
	/// </summary>
	public void PutCompInQueue(GameObject go) {
		go.transform.parent = null;
		go.SetActive(false);
		compets.Add(go);
	}

	private Transform CreateScoreWin(Vector3 position, int type) {
		GameObject scr = (GameObject) Instantiate(scoreFab,new Vector3(position.x,-1,position.z),Quaternion.identity);
		// Popups start below ground at y = -1, and the row is type × 0.125, e.g. 7 gives 0.875.
		// Every type except 8 makes the distance panel pop.
		scr.GetComponent<Renderer>().material.mainTextureOffset = new Vector2(0,type*0.125f);
		
		Transform ditf = gui.FindChild("RightPane").FindChild("Distance");
		
		if (type != 8 && ditf.GetComponent<PopupButton>() == null) {
			ditf.gameObject.AddComponent<PopupButton>().popupDelay = 0.1f;
		}
		
		return scr.transform;
	}

	private void PlaySound(SoundPlays sound) {
		// Nothing plays when sounds is off, and a clip already playing is not restarted; samba
		// starts after 0.5 s.
		if (sounds) {
			switch (sound) {
				case SoundPlays.CAMERA:
					if (!camerashot.isPlaying) {
						camerashot.Play();
					}
					break;
				case SoundPlays.FAUL:
					if (!faul.isPlaying) {
						faul.Play();
					}
					break;
				case SoundPlays.GOAL:
					if (!goal.isPlaying) {
						goal.Play();
					}
					break;
				case SoundPlays.MISSED:
					if (!missed.isPlaying) {
						missed.Play();
					}
					break;
				case SoundPlays.SAMBA:
					if (!samba.isPlaying) {
						samba.PlayDelayed(0.5f);
					}
					break;
				case SoundPlays.WHISTLE:
					if (!whistle.isPlaying) {
						whistle.Play();
					}
					break;
				case SoundPlays.KICK:
					if (!kicks.isPlaying) {
						kicks.Play();
					}
					break;
			}
		}
	}

	protected override void ArrangeScreen() {
		// Also assigns gui. Panel scale is (0.5 + ratio)/2, e.g. 16:9 gives 1.139, and buttonSize
		// is 1 + ratio/4 = 1.444.
		Transform maroot = gui = guiCam.transform;

		float ratio = Screen.width/(float) Screen.height;

		Transform rPane = maroot.FindChild("RightPane");
		rPane.localScale = Vector3.one * (0.5f + ratio) /2f;
		
		rPane.localPosition = new Vector3((scrSize.x/2f)*0.95f, 0.275f, 1f);
		
		Transform lPane = maroot.FindChild("LeftPane");
		lPane.localScale = Vector3.one * (0.5f + ratio) /2f;
		lPane.localPosition = new Vector3(-(scrSize.x/2f)*0.95f, 0.28f, 1f);
		
		Transform sPane = maroot.FindChild("Shoot");
		
		buttonSize = 1f + ratio / 4f;
		
		// Fireball particle size follows the button: 1.444/9 − 0.05 = 0.110, then × 1.5.
		float emitSize = (buttonSize / 9f) - 0.05f;
		
		sPane.FindChild("Fireball").GetComponent<ParticleEmitter>().minSize = emitSize*1.5f;
		sPane.FindChild("Fireball").GetComponent<ParticleEmitter>().maxSize = emitSize*1.5f;
		
		sPane.localPosition = new Vector3(-0.05f + ratio / 4f, -scrSize.y/2f + buttonSize / 10f, 1f);
		
		Transform shotShown = gui.FindChild("RightPane").FindChild("Photo");
		
		shotShown.GetComponent<ClickAnimation>().actualScale = shotShown.localScale;
		
		Transform meBack = gui.FindChild("MenuBack");
		
		meBack.localScale = new Vector3(2f,0.2f,1f) *( (scrSize.x/2f) + 0.4f) * 1f;
		
		// Each mode hides the counters it doesn't use, and Multiplayer also hides the high score.
		switch (gameMode) {
			case GameModes.NONE:
				maroot.FindChild("LeftPane").FindChild("Time").gameObject.SetActive(false);
				maroot.FindChild("LeftPane").FindChild("Lives").gameObject.SetActive(false);
				break;
			case GameModes.ARCADE:
				maroot.FindChild("LeftPane").FindChild("Time").gameObject.SetActive(false);
				break;

			case GameModes.FREEKICK:
				maroot.FindChild("LeftPane").FindChild("Time").gameObject.SetActive(false);
				break;
			case GameModes.TIME_ATTACK:
				maroot.FindChild("LeftPane").FindChild("Lives").gameObject.SetActive(false);
				break;

			case GameModes.MULTIPLAYER:
				maroot.FindChild("LeftPane").FindChild("Lives").gameObject.SetActive(false);
				maroot.FindChild("RightPane").FindChild("HighScore").gameObject.SetActive(false);
				break;
			case GameModes.TARGET:
				maroot.FindChild("LeftPane").FindChild("Lives").gameObject.SetActive(false);
				break;
		}
	}

	public void BannerAdLoaded() {
	}
}
