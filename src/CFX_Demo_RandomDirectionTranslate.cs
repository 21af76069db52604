/*
 * Moves the object every frame in local space along a random direction picked in Start, optionally
 * drifting by gravity each frame.
 */
using UnityEngine;

public class CFX_Demo_RandomDirectionTranslate : MonoBehaviour {
	
	public float speed = 30.0f;
	public bool gravity = false;
	public Vector3 baseDir = Vector3.zero;
	public Vector3 axis = Vector3.forward;
	
	Vector3 dir;
	
	// Use this for initialization
	void Start () {
		dir = new Vector3(Random.Range(0.0f, 360.0f), Random.Range(0.0f, 360.0f), Random.Range(0.0f, 360.0f)).normalized;
		// All components start non-negative; the default forward axis keeps only z, a value from 0
		// to 1, so the effective speed varies per object.
		dir.Scale(axis);
		dir += baseDir;
	}
	
	// Update is called once per frame
	void Update () {
		transform.Translate(dir * speed * Time.deltaTime);
		
		if (gravity) {
			transform.Translate(Physics.gravity * Time.deltaTime);
		}
	}
}
