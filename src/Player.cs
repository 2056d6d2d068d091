using UnityEngine;

public class Player : MonoBehaviour {
	// Sets the bird level again for a new run.
	public void RestartRotation () {
		transform.eulerAngles = Vector3.zero;
	}
}
