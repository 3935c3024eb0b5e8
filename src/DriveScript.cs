using UnityEngine;

/// <summary>
/// Drives its vehicle forward while raceOn is set; an applied brake holds it still until it is
/// released.
/// </summary>
public class DriveScript : MonoBehaviour {

	[HideInInspector]
	public bool raceOn;
	bool breakOn;

	void Update () {
		if (raceOn && !breakOn) {
			// 10 units a second along the vehicle's facing.
			transform.position += transform.forward * (10.0f * Time.deltaTime);
		}
	}

	public void applyBreak () {
		breakOn = true;
	}

	public void releaseBreak () {
		breakOn = false;
	}
}
