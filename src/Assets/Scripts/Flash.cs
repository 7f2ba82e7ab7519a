/*
 * Makes brief flashes at random points on an arc around the local origin: each one grows and
 * shrinks over 0.1 seconds, then the object is hidden, moved and rescheduled.
 */
using UnityEngine;

public class Flash : MonoBehaviour {

	public float height = 12.0f;
	public float width = 25.0f;
	public float flashRate = 0f;
	public float flashRandom = 0f;
	private float nextFlash;
	private float size = 1.0f;
	private bool scheduled = true;
	
	void Awake()
	{
		nextFlash = Time.time + 1.0f;
	}
	
	void LateUpdate () {
		float time = Time.time;
		float dif = Time.time - nextFlash;
		if (time > nextFlash && time < nextFlash + 0.1f)
		{
			scheduled = false;
			if(time < nextFlash + 0.05f)
			{
				// Scale rises linearly and peaks at 0.05 × 100 = 5 times size, then falls back to
				// zero at 0.1 seconds.
				transform.localScale = Vector3.one * dif * 100f * size;
			}
			else
			{
				transform.localScale = Vector3.one * (0.1f - dif) * 100f * size;
			}
			
		}
		else if(!scheduled)
		{
			transform.localScale = Vector3.zero;
			float h = Random.Range(1.5f, height);
			// Higher flashes sit farther out: h = 12 gives radius 19.
			float r = (13f + h / 2f);
			// The angle is centred on 90°, so flashes spread ±width degrees around the local +Z
			// direction.
			float ang = 90f + Random.Range(-width, width);
			float x = r * Mathf.Cos(ang * Mathf.PI / 180f);
			float z = r * Mathf.Sin(ang * Mathf.PI / 180f);
			transform.localPosition = new Vector3(x, h, z);
			nextFlash = Time.time + flashRate + Random.Range(-flashRandom,flashRandom);
			size = Random.Range(0.2f,1f);
			scheduled = true;
		}
	}
}
