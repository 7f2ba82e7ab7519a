/*
 * Runs a profile screen where the player flips between two avatars, picks a theme pack for
 * themselves or the competitor from a horizontally scrolling list built from a remote
 * packages.xml, downloads that pack's files into local storage and applies the stored textures to
 * the models and profile cards. Tick reads input: a press on a list item or the bar arms dragging,
 * movement past 6 pixels turns it into a scroll with inertia, and a release without a drag is a
 * click routed by collider tag. LoadPackages keeps the parsed XML in docPro, which LoadPack later
 * reads for the chosen pack's name before calling SetThemes. SetThemes also runs each time the
 * screen is shown.
 */
using UnityEngine;
using System.Collections;
using System.Xml;
using System.IO;

public class Profile : SceneBase
{
	public GameObject packFab;

	public Transform packList;

	/// <summary>
	/// Avatars indexed by the saved "MeAvatar" value; Next and Prev only cycle 0 and 1, and
	/// SetThemes textures me[0] and me[1].
	/// </summary>
	public GameObject[] me;

	/// <summary>
	/// Horizontal scroll velocity, set from the drag delta and multiplied by 0.95 each frame once
	/// the drag ends.
	/// </summary>
	private float acceleration = 0;

	private float scrollAmount = 0;

	/// <summary>
	/// The themes row's x is clamped between -pageMaxScroll and 0.
	/// </summary>
	private float pageMaxScroll = 0;

	private Vector3 mousePos;

	/// <summary>
	/// Becomes true once the pointer has moved more than 6 pixels since the press, so the following
	/// release is treated as a throw rather than a click.
	/// </summary>
	private bool dragStarted;

	private Transform themes;

	/// <summary>
	/// Set only when the press lands on a Button or Bar collider; holding the button drags the list
	/// only while this is true.
	/// </summary>
	private bool barClicked;

	/// <summary>
	/// 0 means the player's own theme is being chosen, 1 the competitor's; LoadPack uses it to pick
	/// which PlayerPrefs keys to write.
	/// </summary>
	private int selectId;

	/// <summary>
	/// Keeps the Comp button from starting a second LoadPackages while a request is in flight;
	/// LoadPackages clears it when its download finishes.
	/// </summary>
	private bool loading;

	/// <summary>
	/// Packages XML from the last successful LoadPackages; LoadPack looks pack names up in it.
	/// </summary>
	private XmlDocument docPro;

	protected override void OnShown ()
	{
		// refesh
		SetThemes();
	}

	protected override void OnHide ()
	{
		// always invoke
		StopAllCoroutines();
	}

	protected override void Tick ()
	{
		if (Input.GetMouseButtonUp(0) || Input.GetKeyDown (KeyCode.Escape)) {
			if (!dragStarted) {
				// quit, mouse == up == click
				switch (GetMouseCollider()) {
					case "Back" :
						LoadNewLevel("Menu", 0.2f);
						break;
					case "Button" :
						// Only packs given an id by LoadPackages (unlocked ones) and whose texture
						// is wider than 64 pixels are opened.
						if (clickObject.GetComponent<ClickAnimation>().id != string.Empty && clickObject.GetComponent<Renderer>().material.mainTexture.width > 64) {
							packList.gameObject.SetActive(false);
							escapeAction = "Back";
							StartCoroutine(LoadPack(clickObject.GetComponent<ClickAnimation>().id));
						}
						break;
					case "Me" :
						packList.gameObject.SetActive(true);
						escapeAction = "Hide";
						selectId = 0;
						StartCoroutine(LoadPackages());
						break;
					case "Comp" :
						packList.gameObject.SetActive(true);
						escapeAction = "Hide";
						selectId = 1;
						if (!loading) {
							loading = true;
							StartCoroutine(LoadPackages());
						}
						break;
					case "Next" :
						int nowAv = PlayerPrefs.GetInt("MeAvatar", 0);
						nowAv = (nowAv + 1) % 2;
						PlayerPrefs.SetInt("MeAvatar", nowAv);
						for (int k = 0; k < me.Length; k++) {
							me[k].SetActive(k == nowAv);
						}
						break;
					case "Prev" :
						nowAv = PlayerPrefs.GetInt("MeAvatar", 0);
						// Adding 2 before the modulo keeps the index non-negative: from 0, Prev
						// gives (0 - 1 + 2) % 2 = 1 instead of -1.
						nowAv = (nowAv - 1 + 2) % 2;
						PlayerPrefs.SetInt("MeAvatar", nowAv);
						for (int k = 0; k < me.Length; k++) {
							me[k].SetActive(k == nowAv);
						}
						break;
				}
			} else {
				// slower!
				float release = (Input.mousePosition - mousePos).x / scrSize.x / 2.0f;
				// The release speed replaces the current velocity only when it is larger in
				// magnitude, so a slow last frame does not cancel a fast fling.
				if (Mathf.Abs(release) > Mathf.Abs(acceleration)) {
					acceleration = release;
				}
				dragStarted = false;
			}
		}
		// click on bar : device-independent
		if (Input.GetMouseButtonDown(0) || Input.GetKeyDown (KeyCode.Escape)) {
			string tag = GetMouseCollider();
			// Any press outside the list items and bar hides the list and sets Escape back to
			// leaving the screen.
			if (tag == "Button" || tag == "Bar") {
				mousePos = Input.mousePosition;
				acceleration = 0;
				barClicked = true;
			} else {
				barClicked = false;
				packList.gameObject.SetActive(false);
				escapeAction = "Back";
			}
		}
		// drag
		if (barClicked && Input.GetMouseButton(0)) {
			Vector3 m = (Input.mousePosition - mousePos);
			// m is zeroed on the frame the 6-pixel threshold is crossed, so the list does not jump
			// by the distance already covered.
			if (!dragStarted && m.magnitude > 6.0f) {
				dragStarted = true;
				m = Vector3.zero;
			}
			if (dragStarted) {
				acceleration = (Input.mousePosition - mousePos).x / scrSize.x / 2.0f;
				mousePos = Input.mousePosition;
				// Converts the pixel delta to world units through m.x / Screen.width * scrSize.x;
				// y stays fixed at -0.022.
				themes.localPosition = new Vector3(Mathf.Clamp(themes.localPosition.x + m.x / Screen.width * scrSize.x, -pageMaxScroll, 0), -0.022f, 0);
			}
		}
		// exp deaccel
		if (!dragStarted && Mathf.Abs(acceleration) > 0.1f) {
			themes.localPosition = new Vector3(Mathf.Clamp(themes.localPosition.x + acceleration * Time.deltaTime / 3.0f, -pageMaxScroll, 0), -0.022f, 0);
			acceleration = acceleration * 0.95f;
		}
	}

	/**
	 * Packages
	 */
	private IEnumerator LoadPackages ()
	{
		Transform packs = packList.FindChild("Themes"), go;
		// The list is fetched and built only while the Themes container is empty; later calls
		// reuse the existing items.
		if (packs.childCount == 0) {
			ShowBusy();
			var www = new WWW(repoPath + "packages.xml");
			yield return www;
			HideBusy();
			loading = false;
			if (www.error == null) {
				packs.parent.FindChild("Message").gameObject.SetActive(false);
				var doc = new XmlDocument();
				doc.LoadXml(www.text.Trim());
				docPro = doc;
				var nodes = doc.DocumentElement.ChildNodes;
				// Each item takes 0.275 units, so 10 packs on a screen 2 units wide give a scroll
				// range of 10 * 0.275 - 2 = 0.75.
				pageMaxScroll = (float)nodes.Count * 0.275f - scrSize.x;
				// clean old GO
				int cnt = 0;
				while (cnt < packs.childCount) {
					Destroy(packs.GetChild(cnt).gameObject);
					cnt++;
				}
				cnt = 0;
				while (cnt < nodes.Count) {
					// Items are laid out left to right, the first 0.125 from the left edge and
					// each next one 0.275 further.
					GameObject GO = (GameObject) Instantiate(packFab, new Vector3(-scrSize.x / 2.0f + 0.125f + cnt * 0.275f, packs.position.y, packs.position.z), Quaternion.identity);
					GO.transform.localScale = 0.25f * Vector3.one;
					GO.transform.parent = packs;
					go = GO.transform;
					go.FindChild("Name").GetComponent<TextMesh>().text = nodes[cnt].Attributes["name"].Value;
					// Locked packs keep the lock icon and an empty id, which the Button click in
					// Tick rejects; isPro unlocks every pack.
					if (nodes[cnt].Attributes["lock"].Value == "0" || isPro) {
						go.FindChild("Lock").gameObject.SetActive(false);
						GO.GetComponent<ClickAnimation>().id = nodes[cnt].Attributes["id"].Value;
					}
					// Thumbnails load in parallel, cached as img/t<id>.dat, the same file
					// SetThemes reads for the profile cards.
					StartCoroutine(LoadImage(go, "img/t" + nodes[cnt].Attributes["id"].Value));
					cnt++;
				}
			} else {
				packs.parent.FindChild("Message").GetComponent<TextMesh>().text = "Error Occured! Try Again Later.";
			}
		}
	}

	private IEnumerator LoadPack (string id)
	{
		var isOk = true;
		// Each pack is cached in its own p<id> folder, and each file is downloaded only if it is
		// not already on disk.
		if (!Directory.Exists(storePath + "p" + id)) {
			Directory.CreateDirectory(storePath + "p" + id);
		}
		ShowBusy();
		WWW www;
		if (!File.Exists(storePath + "p" + id + "/m.dat")) {
			www = new WWW(repoPath + "packs/p" + id + "/m.jpg");
			yield return www;
			if (www.error == null) {
				File.WriteAllBytes(storePath + "p" + id + "/m.dat", www.bytes);
			} else {
				// A failed file stops the theme from being applied, but the remaining files are
				// still tried and the failed one is fetched again next time.
				isOk = false;
			}
		}
		if (!File.Exists(storePath + "p" + id + "/p.dat")) {
			www = new WWW(repoPath + "packs/p" + id + "/p.jpg");
			yield return www;
			if (www.error == null) {
				File.WriteAllBytes(storePath + "p" + id + "/p.dat", www.bytes);
			} else {
				isOk = false;
			}
		}
		if (!File.Exists(storePath + "p" + id + "/c.dat")) {
			www = new WWW(repoPath + "packs/p" + id + "/c.jpg");
			yield return www;
			if (www.error == null) {
				File.WriteAllBytes(storePath + "p" + id + "/c.dat", www.bytes);
			} else {
				isOk = false;
			}
		}
		if (!File.Exists(storePath + "p" + id + "/k.dat")) {
			www = new WWW(repoPath + "packs/p" + id + "/k.jpg");
			yield return www;
			if (www.error == null) {
				File.WriteAllBytes(storePath + "p" + id + "/k.dat", www.bytes);
			} else {
				isOk = false;
			}
		}
		if (!File.Exists(storePath + "p" + id + "/s.dat")) {
			www = new WWW(repoPath + "packs/p" + id + "/s.mp3");
			yield return www;
			if (www.error == null) {
				// The sound is saved as raw float samples, 4 bytes each with channels interleaved;
				// a failed sound download does not clear isOk.
				AudioClip clip = www.GetAudioClip(false);
				float[] sample = new float[clip.samples * clip.channels];
				clip.GetData(sample, 0);
				byte[] data = new byte[sample.Length * 4];
				System.Buffer.BlockCopy(sample, 0, data, 0, data.Length);
				File.WriteAllBytes(storePath + "p" + id + "/s.dat", data);
			}
		}
		HideBusy();
		if (isOk) {
			// after download
			switch (selectId) {
				case 0 :
					PlayerPrefs.SetString("MeTheme", id);
					// The XPath puts the id into the predicate without quotes, so it is matched
					// against the pack's id attribute as a number.
					PlayerPrefs.SetString("MeThemeName", docPro.DocumentElement.SelectSingleNode("pack[@id=" + id + "]").Attributes["name"].Value);
					break;
				case 1 :
					PlayerPrefs.SetString("CompTheme", id);
					PlayerPrefs.SetString("CompThemeName", docPro.DocumentElement.SelectSingleNode("pack[@id=" + id + "]").Attributes["name"].Value);
					break;
			}
			SetThemes();
		}
	}

	private void SetThemes ()
	{
		var themeId = PlayerPrefs.GetString("MeTheme", string.Empty);
		int nowAv = PlayerPrefs.GetInt("MeAvatar", 0);
		for (int k = 0; k < me.Length; k++) {
			me[k].SetActive(k == nowAv);
		}
		if (themeId != string.Empty) {
			if (File.Exists(storePath + "p" + themeId + "/m.dat")) {
				Texture2D texture = new Texture2D(4, 4);
				texture.LoadImage(File.ReadAllBytes(storePath + "p" + themeId + "/m.dat"));
				texture.Apply(false, true);
				me[0].transform.FindChild("polySurface32").GetComponent<Renderer>().material.mainTexture = texture;

				// also setup profile
				texture = new Texture2D(4, 4);
				// The profile card shows the thumbnail cached by LoadImage and falls back to a
				// default name if none was saved.
				texture.LoadImage(File.ReadAllBytes(storePath + "img/t" + themeId + ".dat"));
				texture.Apply(false, true);
				GameObject.Find("MyTheme").GetComponent<Renderer>().material.mainTexture = texture;
				GameObject.Find("MyTheme").transform.FindChild("Name").GetComponent<TextMesh>().text = PlayerPrefs.GetString("MeThemeName", "Soccer Girl");
			}
			if (File.Exists(storePath + "p" + themeId + "/p.dat")) {
				Texture2D mTexture = new Texture2D(4, 4);
				mTexture.LoadImage(File.ReadAllBytes(storePath + "p" + themeId + "/p.dat"));
				mTexture.Apply(false, true);
				me[1].transform.FindChild("polySurface32").GetComponent<Renderer>().material.mainTexture = mTexture;
			}
		}
		// comp
		themeId = PlayerPrefs.GetString("CompTheme", string.Empty);
		// The competitor theme is applied on its own, whether or not the player has a theme.
		if (themeId != string.Empty && File.Exists(storePath + "p" + themeId + "/c.dat")) {
			Texture2D texture2 = new Texture2D(4, 4);
			texture2.LoadImage(File.ReadAllBytes(storePath + "p" + themeId + "/c.dat"));
			texture2.Apply(false, true);
			GameObject.Find("Competitor").transform.FindChild("Player:greece").GetComponent<Renderer>().material.mainTexture = texture2;

			// also setup profile
			texture2 = new Texture2D(4, 4);
			texture2.LoadImage(File.ReadAllBytes(storePath + "img/t" + themeId + ".dat"));
			texture2.Apply(false, true);
			GameObject.Find("CompTheme").GetComponent<Renderer>().material.mainTexture = texture2;
			GameObject.Find("CompTheme").transform.FindChild("Name").GetComponent<TextMesh>().text = PlayerPrefs.GetString("CompThemeName", "Mivalix");
		}
	}

	private IEnumerator LoadImage (Transform trans, string url)
	{
		// On a cache hit the texture comes from disk and no request is made.
		if (File.Exists(storePath + url + ".dat")) {
			var texture = new Texture2D(2, 2);
			texture.LoadImage(File.ReadAllBytes(storePath + url + ".dat"));
			texture.Apply(false, true);
			trans.GetComponent<Renderer>().material.mainTexture = texture;
			// show it!
			yield break;
		}
		var www = new WWW(repoPath + url + ".jpg");
		yield return www;
		if (www.error == null) {
			// save it!
			Directory.CreateDirectory(storePath + url.Substring(0, url.LastIndexOf("/")));
			File.WriteAllBytes(storePath + url + ".dat", www.bytes);
			trans.GetComponent<Renderer>().material.mainTexture = www.textureNonReadable;
			// show it!
		}
	}

	protected override void ArrangeScreen ()
	{
		themes = packList.FindChild("Themes");
		SettleGO(GameObject.Find("Back").transform, -0.5f, 0, 1.01f, 0, 1.0f, false, true, HorizontalAlign.LEFT, VerticalAlign.NONE);
		GameObject.Find("BackButton").transform.position = new Vector3(-scrSize.x / 2.0f * 1.01f + GameObject.Find("BackButton").transform.localScale.x / 2.0f, 0.9f, 0.98f);

		int lastLevel = PlayerPrefs.GetInt("LastLevel", 1);
		for (int i = 0; i < 7; i++) {
			// Trophy i+1 lights once LastLevel reaches (i+1)*10+1; for example, LastLevel 31
			// lights trophies 1 to 3.
			if ((i + 1) * 10 + 1 <= lastLevel) {
				GameObject.Find("Back").transform.FindChild("Trophies").FindChild((i + 1).ToString()).GetChild(0).gameObject.SetActive(true);
			}
		}
	}

}
