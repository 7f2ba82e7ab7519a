/*
 * Steps the object's Z rotation by 30 degrees ten times a second.
 */
using UnityEngine;

public class Indicator : MonoBehaviour {
	private Transform t;
	
	void Awake() {
		t = transform;
	}
	
	void LateUpdate () {
		t.localRotation = Quaternion.Euler(0, 0, (int)(Time.time * 10) % 12 * 30); 
	}
}
