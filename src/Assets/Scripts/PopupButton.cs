/*
 * Pops an object into view after popupDelay seconds with an overshooting scale bounce, then
 * removes its own component.
 */
using UnityEngine;

public class PopupButton : MonoBehaviour {
	public float popupDelay;
	public Texture2D texture;
	private float timeStart;
	/// <summary>
	/// Keyframes play at 8 per second, so the bounce lasts 0.75 seconds.
	/// </summary>
	private float[] scales = new float[]{0, 1.5f, 0.75f, 1.125f, 0.94f, 1.03f, 1};
	private Vector3 originalScale;

	void Start () {
		if(texture != null) {
			GetComponent<Renderer>().material.mainTexture = texture;
		}
		originalScale = transform.localScale;
		transform.localScale = Vector3.zero;
		timeStart = Time.time;
	}
	
	void FixedUpdate () {
		int iFrame = (int)((Time.time - timeStart - popupDelay) * 8);
		if(Time.time > timeStart + popupDelay && iFrame < scales.Length - 1) {
			float relTime = (Time.time - timeStart - popupDelay) * 8 % 1;
			// Interpolates between neighbouring keyframes; 0.3 seconds after the delay gives frame
			// 2 at 0.4, so the scale is 0.75 + 0.375*0.4 = 0.9.
			transform.localScale = originalScale * (scales[iFrame] + (scales[iFrame + 1] - scales[iFrame]) * relTime);
		}
		if(iFrame >= scales.Length - 1) {
			transform.localScale = originalScale * scales[6];
			// Removes only this script, leaving the object at its original scale.
			Destroy(this);
		}
	}
}
