/*
 * Circles the object in its local XY plane around a point r below where it was placed. Its angle
 * starts at fluc degrees and advances speed radians per second.
 */
using UnityEngine;

public class TargetAround : MonoBehaviour {
	public float r = 1;
	public float speed = 1;
	public float fluc;
	private Vector3 center;
	private float angle;

	void Start() {
		center = transform.localPosition + Vector3.down * r;
		angle = fluc * Mathf.PI / 180;
	}

	void Update() {
		angle += speed * Time.deltaTime;
		transform.localPosition = center + new Vector3(Mathf.Sin(angle), Mathf.Cos(angle), 0) * r;
	}
}
