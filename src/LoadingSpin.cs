/*
 * Turns its object about Z at -400 degrees per second, scaled by frame time.
 */
using UnityEngine;

public class LoadingSpin : MonoBehaviour {

	void Update ()
	{
		transform.Rotate (new Vector3 (0, 0, -400) * Time.deltaTime);
	}

}
