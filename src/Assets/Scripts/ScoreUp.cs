/*
 * Grows a popup from nothing to scale times its size over half a second while it rises, then
 * destroys it after two seconds.
 */
using UnityEngine;

public class ScoreUp : MonoBehaviour {
	public float scale = 1;
	private float started;
	private Vector3 size;

	void Start() {
		started = Time.time;
		size = transform.localScale;
		Destroy(gameObject, 2);
	}

	void Update() {
		float grown = Mathf.Min(1, (Time.time - started) * 2);
		transform.localScale = size * scale * grown;
		if(grown < 1)
			transform.Translate(0, 3 * Time.deltaTime, 0, Space.World);
	}
}
