/*
 * Base behaviour for scene scripts. Start reads the paid and sound settings from PlayerPrefs, sets
 * up the ad and GPS managers and measures the GUI camera's view, then calls ArrangeScreen and
 * OnShown. Frames and pauses are passed on to Tick and OnPaused. Subclasses override these hooks
 * and use the helpers for taps, delayed level loads, XML web replies, layout, ads and music. The
 * static fields carry settings from one scene to the next.
 */
using UnityEngine;
using System;
using System.Collections;
using System.IO;
using System.Xml;

public class SceneBase : MonoBehaviour {
	public static bool isPro;
	public static bool sounds;
	public static GameModes gameMode;
	public static int levelNo;
	public static bool autoStart;
	public static DateTime timeToStart;
	public static int gameDuration;
	public static int stadCode;
	public static int isRain;
	public static int fogAmount;
	public static string serverPath;
	public static string repoPath;
	public static string storePath;

	public GameObject busy;

	protected GameObject clickObject;
	protected RaycastHit hit;
	protected string escapeAction = "Back";
	protected Vector2 scrSize;
	protected float timeStarted;
	protected bool autoResume;
	protected GPSManager gpsManager;

	void Start() {
		isPro = PlayerPrefs.GetInt("IsPro", 0) == 1;
		sounds = PlayerPrefs.GetInt("SoundFx", 1) == 1;
		storePath = Application.persistentDataPath + "/";
		timeStarted = Time.time;
		AdsManager.CreateManager();
		gpsManager = GPSManager.GetOrCreateInstance(this);
		Camera guiCam = Camera.allCameras[Camera.allCameras.Length - 1];
		// The last camera counts as the GUI camera, and scrSize is its orthographic view in world
		// units: size 5 on a 480x800 screen gives 6 by 10.
		scrSize = new Vector2(guiCam.orthographicSize * 2 * Screen.width / Screen.height, guiCam.orthographicSize * 2);
		// ArrangeScreen must come after scrSize is set, because SettleGO scales by it.
		ArrangeScreen();
		OnShown();
	}

	void Update() {
		Tick();
	}

	void OnApplicationPause(bool paused) {
		OnPaused(paused);
	}

	protected virtual void OnShown() {
	}

	protected virtual void OnHide() {
	}

	protected virtual void Tick() {
	}

	protected virtual void ArrangeScreen() {
	}

	protected virtual void OnPaused(bool paused) {
	}

	protected virtual void GPSLoginOK() {
	}

	public virtual void AsyncWebDataRead(string command, XmlDocument doc) {
	}

	public void LoginOK() {
		GPSLoginOK();
	}

	public void LoginFailed() {
	}

	/// <summary>
	/// Escape takes priority and returns escapeAction. Otherwise a 60-unit ray through the pointer
	/// can hit only layer 8, and the hit object's tag is returned (the object is kept in
	/// clickObject), or null if nothing is hit.
	/// </summary>
	protected string GetMouseCollider() {
		if(Input.GetKeyDown(KeyCode.Escape))
			return escapeAction;
		Ray ray = Camera.allCameras[Camera.allCameras.Length - 1].ScreenPointToRay(Input.mousePosition);
		if(Physics.Raycast(ray, out hit, 60.0f, 1 << 8)) {
			clickObject = hit.collider.gameObject;
			return clickObject.tag;
		}
		return null;
	}

	protected void LoadNewLevel(string level, float delay) {
		StartCoroutine(LoadLevelDelayed(level, delay));
	}

	IEnumerator LoadLevelDelayed(string level, float delay) {
		yield return new WaitForSeconds(delay);
		OnHide();
		Application.LoadLevel(level);
	}

	protected void RequestAsync(string query) {
		StartCoroutine(ReadAsync(query));
	}

	/// <summary>
	/// The busy indicator is hidden even when the request fails, but only a successful reply
	/// reaches AsyncWebDataRead. The command name is the first &amp;-separated part without its
	/// first two characters, so c=top&amp;n=5 arrives as top.
	/// </summary>
	IEnumerator ReadAsync(string query) {
		WWW www = new WWW(serverPath + "?" + query);
		yield return www;
		HideBusy();
		if(www.error == null) {
			XmlDocument doc = new XmlDocument();
			doc.LoadXml(www.text);
			AsyncWebDataRead(query.Split('&')[0].Substring(2), doc);
		}
	}

	protected void ShowBusy() {
		busy.SetActive(true);
	}

	protected void HideBusy() {
		busy.SetActive(false);
	}

	protected void SettleGO(Transform t, float x, float y, float z, float width, float height, bool keepAspectByWidth = false, bool keepAspectByHeight = true, HorizontalAlign hAlign = HorizontalAlign.NONE, VerticalAlign vAlign = VerticalAlign.NONE) {
		// Width and height are fractions of scrSize. By default the width follows the height to
		// keep the current aspect, so a 2:1 object with height 0.1 on a 6x10 view becomes 2 by 1.
		// A zero size is also derived from the other one.
		float aspect = t.localScale.x / t.localScale.y;
		float w = width * scrSize.x;
		float h = height * scrSize.y;
		if(keepAspectByHeight || w == 0)
			w = h * aspect;
		if(keepAspectByWidth || h == 0)
			h = w / aspect;
		t.localScale = new Vector3(w, h, t.localScale.z);
		float px = x * scrSize.x;
		float py = y * scrSize.y;
		// Alignment moves the centre by half the size, so the named edge lands on x or y.
		if(hAlign == HorizontalAlign.LEFT)
			px += w / 2;
		else if(hAlign == HorizontalAlign.RIGHT)
			px -= w / 2;
		if(vAlign == VerticalAlign.TOP)
			py -= h / 2;
		else if(vAlign == VerticalAlign.BOTTOM)
			py += h / 2;
		t.position = new Vector3(px, py, z);
	}

	protected void ShowAdmobBanner() {
		if(!isPro)
			AdsManager.ShowBannerAd();
	}

	protected void HideAdmobBanner() {
		AdsManager.HideBanner();
	}

	protected void RequestAdmobInterstitial() {
		if(!isPro)
			AdsManager.RequestInterstitialAd();
	}

	protected void ShowAdmobInterstitial() {
		if(!isPro)
			AdsManager.ShowInterstitialAd();
	}

	protected void ShowHeyzapInterstitial() {
		if(!isPro)
			HZInterstitialAd.show("default");
	}

	public static void PlayBackMusic(string file, float delay) {
		// The file is read as raw 32-bit floats in machine byte order and played as a looping mono
		// 44100 Hz clip on a new GameObject at each call. Bytes beyond a multiple of four are
		// dropped.
		if(!sounds || !File.Exists(storePath + file))
			return;
		byte[] data = File.ReadAllBytes(storePath + file);
		float[] samples = new float[data.Length / 4];
		Buffer.BlockCopy(data, 0, samples, 0, samples.Length * 4);
		AudioClip clip = AudioClip.Create("Music", samples.Length, 1, 44100, false);
		clip.SetData(samples, 0);
		AudioSource music = new GameObject("Music").AddComponent<AudioSource>();
		music.clip = clip;
		music.loop = true;
		music.PlayDelayed(delay);
	}
}
