using UnityEngine;

/// <summary>
/// The race pedal: checkVehicles picks the vehicle (1 or 2) whose DriveScript the pedal drives.
/// </summary>
public class TouchRace : MonoBehaviour {

	public GameObject Vehicle1, Vehicle2;
	[HideInInspector]
	public DriveScript driveScript;

	public void checkVehicles (int vehicle) {
		driveScript = (vehicle == 2 ? Vehicle2 : Vehicle1).GetComponent<DriveScript> ();
	}
}
