/*
 * Runs the in-level HUD for a two-vehicle driving level: it sets the time limit and lives for the
 * level, counts the timer down, picks the earning band, and passes the outcome to the Game Over
 * scene through PlayerPrefs. Start reads the control, sound and level preferences, selects
 * Vehicle1, fetches its DriveScript and the follow camera, and applies the first camera preset.
 * Each Update runs gameCalculation, routes touches on the race control to raceOn and mouse
 * releases to the pause, camera and skip buttons, and refreshes the time and lives texts.
 * VehicleSwitch moves control and camera to the second vehicle, and pause and skip freeze
 * Time.timeScale.
 */
using UnityEngine;
using UnityEngine.UI;

public class HudCameraScript : MonoBehaviour {

	public GameObject levelskippedbuton;
	public GameObject levelskippeddialouge;

	public GameObject toucrace;
	private TouchRace raceobject;

	public GameObject Vehicle1, Vehicle2;
	public GameObject Vehicle1arrow, Vehicle2arrow;
	
	public Camera HudCamera;
	
	public GameObject pauseButton, cameraButton;
	public GameObject[] Vehicels;
	[HideInInspector]
	public GameObject CameraTarget;
	public GameObject levelStrip,outsideView,pauseMenu;
	public GameObject hudObj, Vehicle;
	public GameObject OutSideCamera,car1camera,car2camera;
	public GameObject steering;
	public GameObject ending;
	
	[HideInInspector]
	public bool isPause, gameOver;
	[HideInInspector]
	public int cameraPosition;
	[HideInInspector]
	public bool startPosition, endPosition;

	[HideInInspector]
	public float mytime, timeBarValue, totalTime;
	[HideInInspector]
	public int lifes, earning;
	[HideInInspector]
	public float direction;

	[HideInInspector]
	public DriveScript driveScript;
	[HideInInspector]
	public SmoothFollowCSharp smoothFollowScript;

	public AudioClip busStartClip, busSoundClip, crashSoundClip, ParkingClip;
	private AudioSource mAudioSource, mAudioSource1, mAudioSource2;
	
	RaycastHit hit;
	Ray myRay,ray;
	public Touch touch;
	/// <summary>
	/// Gates consumeLife; set true in Start and by setConsumeLifeFlag.
	/// </summary>
	bool consumeLifeFlag;
	
	/// <summary>
	/// Static, so the value survives scene reloads; it only alternates between 0 and 1 for logging,
	/// and every press still pauses.
	/// </summary>
	private static int pauseButtonClick = 0;

	public GameObject sandinTruck;
	public Text timeRemaning, lifesRemaining;
	public GameObject Steering;
	public GameObject Loading;
	public GameObject typing;

	void Awake () {

		AdmobAd.Instance().LoadInterstitialAd(true);
		Debug.Log ("Vehicle = " + PlayerPrefs.GetInt ("Vehicle"));
	}

	void Start () {

		// Matches the check in resumeFunction so the skip button is hidden on level 20 from the
		// start.
		if(PlayerPrefs.GetInt ("Level") == 20){
			levelskippedbuton.SetActive(false);
		}
		
		
		if(PlayerPrefs.GetInt ("Controls") == 1){
			Steering.SetActive(false);
		}
		
		if(PlayerPrefs.GetInt ("Controls") == 0){
			Steering.SetActive(true);
		}
		
		// Sound 0 means audible and 1 muted; other values leave the listener volume as it was.
		if (PlayerPrefs.GetInt("Sound") == 0) {
			AudioListener.volume = 1;
		}
		
		if (PlayerPrefs.GetInt("Sound") == 1) {
			AudioListener.volume = 0;
		}
		
		CheckPreferences();
		
		// With on-screen steering chosen, levels 4, 11 and 18 hide the Steering object, and other
		// levels show the separate steering object.
		if(PlayerPrefs.GetInt ("Controls") == 0){
			int l = PlayerPrefs.GetInt ("Level");
			if(l == 4 || l == 11 || l == 18){
				Steering.SetActive(false);
			}
			else{
				steering.SetActive(true);
			}
		}
		
		if(PlayerPrefs.GetInt ("Controls") == 1){
			steering.SetActive(false);
		}
		
		raceobject = toucrace.GetComponent<TouchRace> ();
		// Control starts on the first vehicle; VehicleSwitch can later move it to the second.
		raceobject.checkVehicles (1);
		
		Vehicle1.SetActive (true);
		Vehicle2.SetActive (true);
		Vehicle = Vehicle1;

		// Stored so switchCameraFunction follows the first vehicle's CameraTarget tag.
		PlayerPrefs.SetInt ("Vehicle", 1);
		// Must run before totalTime is copied from mytime, since totalTime is the divisor for
		// timeBarValue. A level outside 0 to 20 leaves mytime at 0, so the first frame divides a
		// negative value by zero, timeBarValue becomes negative infinity and the level ends as
		// TimeUp.
		setLevelValues ();

		totalTime = mytime;
		timeBarValue = 1;
		consumeLifeFlag = true;

		driveScript = (DriveScript)Vehicle.GetComponent ("DriveScript");
		smoothFollowScript = (SmoothFollowCSharp)OutSideCamera.GetComponent ("SmoothFollowCSharp");

		timeRemaning.text = " " + (int)mytime + " Sec";
		mAudioSource1 = Vehicle.AddComponent<AudioSource> ();
		mAudioSource1.rolloffMode = AudioRolloffMode.Linear;
		mAudioSource2 = Vehicle.AddComponent<AudioSource> ();

		levelStrip.GetComponent<SpriteRenderer>().sprite = (Sprite)Resources.Load("2D/LevelSelection/Levels Text/l" + PlayerPrefs.GetInt("Level"),typeof(Sprite));
		
		// Both tweens are queued at once: the level label slides to x 0 after one second and, with
		// the longer delay, back out to x -8.
		iTween.MoveTo (levelStrip, iTween.Hash ("x", 0f, "easeType", iTween.EaseType.easeOutBack, "loopType", iTween.LoopType.none, "time", 1.0f,"delay", 1.0f));
		iTween.MoveTo (levelStrip, iTween.Hash ("x", -8.0f, "easeType", iTween.EaseType.easeInBack, "loopType", iTween.LoopType.none, "time", 1.0f,"delay", 2.0f));
		
		// Preset 3 gives the close chase view on most levels, and switchCameraFunction then leaves
		// cameraPosition at 1 so the next camera press shows the first side view.
		cameraPosition = 3;

		switchCameraFunction ();
	}

	void Update () {
		if (Application.platform == RuntimePlatform.Android) {
			if (Input.GetKey (KeyCode.Home) || Input.GetKey (KeyCode.Escape) || Input.GetKey (KeyCode.Menu)) {
				PlayerPrefs.SetInt ("unityad", 0);
				return;
			}
		}
		gameCalculation ();

		// fingerId stores a loop index, not Touch.fingerId, and is reset every frame, so an Ended
		// touch reaches touchEndFunctions only when it is at index 0.
		int fingerId = 0;
		// Handle touch controlls
		if (Input.touchCount > 0) {
			for (int i = 0; i < Input.touchCount; i++) {
				touch = Input.GetTouch (i);
				ray = HudCamera.ScreenPointToRay (touch.position);
				
				if (Physics.Raycast (ray, out hit)) {
					if (touch.phase == TouchPhase.Began) {
						fingerId = i;
						touchBegainFunctions (hit);
					}
					if (touch.phase == TouchPhase.Ended) {
						if (i == fingerId) {
							touchEndFunctions (hit);
						}
					}
				}
			}
		}
		
		// Handle mouse controls
		myRay = HudCamera.ScreenPointToRay (Input.mousePosition);
		if (Physics.Raycast (myRay, out hit))
		if (Input.GetMouseButtonUp (0)) {
			// While paused, the pause, camera and skip buttons do nothing until resumeFunction
			// clears isPause.
			if(!isPause){
			BtnFunctions (hit);
		}
		}
		
		timeRemaning.text = " " + (int)mytime + " Sec";
		lifesRemaining.text = " x " + lifes;
	}

	public void CheckPreferences() {
	}

	// Touch BEGAIN functions
	void touchBegainFunctions(RaycastHit mhit) {
		// Touching the race control sets raceOn on TouchRace's DriveScript, and the matching end
		// touch clears it.
		if(mhit.collider.gameObject == toucrace.gameObject){
			raceobject.driveScript.raceOn = true;
		}
	}

	// Touch END functions
	void touchEndFunctions(RaycastHit mhit) {
		if(mhit.collider.gameObject == toucrace.gameObject){
			raceobject.driveScript.raceOn = false;
		}
	}
	
	// Mouse BUTTON controlls
	void BtnFunctions(RaycastHit mhit) {
		if(mhit.collider.gameObject == pauseButton.gameObject){
			PauseButton();
		}
		if(mhit.collider.gameObject == cameraButton.gameObject){
			CameraButton();
		}
		if(mhit.collider.gameObject == levelskippedbuton.gameObject){
			levelskippedbutton();
		}
	}
	
	public void CameraButton () {
		switchCameraFunction ();
	}
	
	public void PauseButton () {
		Debug.Log("Pause Button Click = " + pauseButtonClick);
		if (pauseButtonClick == 1) {
			pauseButtonClick = 0;
			Debug.Log ("UnityAD");
		}
		
		else if (pauseButtonClick == 0) {
			pauseButtonClick = 1;
			Debug.Log ("Adcolony");
		}
		
		pauseFunction ();
	}

	/// <summary>
	/// Called once per Update. Time.deltaTime is 0 while timeScale is 0, so the countdown also
	/// stops in the skip dialog, although only isPause is checked here.
	/// </summary>
	public void gameCalculation () {

		if (!isPause) {
						mytime -= Time.deltaTime;

						if (!gameOver) {
								// Computed one frame ahead of mytime, and frozen once gameOver is
								// set. Example: totalTime 100 and mytime 60.02 with a 0.02 s frame
								// give 0.6.
								timeBarValue = (mytime - Time.deltaTime) / totalTime;
						}
				}

		// Finishing stores the current earning band and the whole seconds left, so 42.7 s becomes
		// 42, for the Game Over scene.
		if (endPosition && !gameOver) {
						PlayerPrefs.SetInt ("Earning", earning);
						PlayerPrefs.SetInt ("Time", (int)mytime);
						PlayerPrefs.SetString ("GameOver", "LevelComplete");
						Application.LoadLevel ("Game Over");
				}

		// Time-up and crash both store 0 earning, so they add nothing to the saved total.
		if (timeBarValue <= 0) {

						gameOver = true;
						PlayerPrefs.SetInt ("Earning", 0);
						PlayerPrefs.SetInt ("Time", 0);
						PlayerPrefs.SetString ("GameOver", "TimeUp");
						Application.LoadLevel ("Game Over");
				}

		if (lifes <= 0) {
						PlayerPrefs.SetInt ("Earning", 0);
						PlayerPrefs.SetInt ("Time", 0);
						PlayerPrefs.SetString ("GameOver", "Crash");
						Application.LoadLevel ("Game Over");
				}

		// Bands overlap at their edges and later checks win, so exactly 0.5 gives 120 and 0.3
		// gives 90. Above 0.9 no band applies and earning keeps its last value, 0 at the start of
		// a level.
		if (timeBarValue <= 0.9f && timeBarValue >= 0.5f) {
			earning = 150;
		}
		if (timeBarValue <= 0.5f && timeBarValue >= 0.3f) {
			earning = 120;
		}
		if (timeBarValue <= 0.3f && timeBarValue >= 0.0f) {
			earning = 90;
		}

		// Engine pitch rises 0.01 per frame while racing, up to just over 2.0, and falls 0.01 per
		// frame back to about 1.0 when not.
		if (Vehicle.audio.pitch <= 2.0f && driveScript.raceOn) {
		
						Vehicle.audio.pitch += 0.01f;
		
				}
		if (Vehicle.audio.pitch > 1.0f && !driveScript.raceOn) {
		
			Vehicle.audio.pitch -= 0.01f;
		
		}
	}

	public void playCrashSound() {
			mAudioSource1.PlayOneShot (crashSoundClip);
	}

	public void playBusStart() {
			Vehicle.audio.PlayOneShot (busStartClip);
	}

	public void playParkingSound() {
			mAudioSource2.PlayOneShot (ParkingClip);
	}

	public void playBreakSound() {
	}

	public void playBusSound() {
			Vehicle.audio.Play ();
	}

	public void stopBusSound() {
			Vehicle.audio.Stop ();
	}

	/// <summary>
	/// Each accepted crash plays the crash sound, removes one life and plays the Life Text
	/// animation; at 0 lives gameCalculation ends the level as Crash.
	/// </summary>
	public void consumeLife() {

		if (consumeLifeFlag) {
			playCrashSound();
			lifes--;
			lifesRemaining.animation.Play("Life Text");
		}
	}
	
	public void setConsumeLifeFlag() {
		consumeLifeFlag = true;
	}
	/// <summary>
	/// VehicleSwitch 1 gives control back to Vehicle1. Value 2 hands it to Vehicle2, makes its
	/// Rigidbody non-kinematic, shows the ending object, and resets the camera to preset 3 so
	/// switchCameraFunction follows CameraTarget1. Other values leave Vehicle unchanged.
	/// </summary>
	public void VehicleSwitch() {
		if (PlayerPrefs.GetInt ("VehicleSwitch") == 1) {
			Vehicle2.GetComponent<DriveScript>().enabled = false;
			Vehicle2.GetComponent<AudioSource>().enabled = false;
			Vehicle1.GetComponent<DriveScript>().enabled = true;
			Vehicle1.GetComponent<AudioSource>().enabled = true;
			car1camera.SetActive(true);
			raceobject.checkVehicles (1);
			PlayerPrefs.SetInt ("Vehicle", 1);
			Vehicle2arrow.SetActive(false);
			Vehicle = Vehicle1;
		}
		else if (PlayerPrefs.GetInt ("VehicleSwitch") == 2) {
			Vehicle1.GetComponent<DriveScript>().enabled = false;
			Vehicle1.GetComponent<AudioSource>().enabled = false;
			Vehicle1arrow.SetActive(false);
			car1camera.SetActive(false);
			cameraPosition = 3;
			ending.SetActive(true);
			PlayerPrefs.SetInt ("Vehicle", 2);
			raceobject.checkVehicles (2);
			Vehicle2arrow.SetActive(true);
			car2camera.SetActive(true);
			Vehicle2.GetComponent<Rigidbody>().isKinematic = false;
			Vehicle2.GetComponent<DriveScript>().enabled = true;
			Vehicle2.GetComponent<AudioSource>().enabled = true;
			Vehicle = Vehicle2;
			switchCameraFunction ();
		}
		// Refetched so braking, pausing and the pitch ramp act on whichever vehicle is now
		// current.
		driveScript = (DriveScript)Vehicle.GetComponent ("DriveScript");
	}

	public void BusStopFunction() {
		driveScript.applyBreak ();
	}

	public void pauseFunction() {
		levelskippedbuton.SetActive(false);
		typing.SetActive(false);
		hudObj.SetActive(false);
		// Stops time-driven movement and the countdown; resumeFunction restores scale 1 and
		// releases the brake.
		Time.timeScale = 0;
		Vehicle.GetComponent<AudioSource> ().volume = 0;
		isPause = true;
		driveScript.applyBreak ();
		pauseMenu.SetActive (true);
	}

	public void resumeFunction() {
		Time.timeScale = 1;
		Vehicle.GetComponent<AudioSource> ().volume = 1;
		// Level 20 is the last level, so skipping stays hidden there.
		levelskippedbuton.SetActive(PlayerPrefs.GetInt ("Level") != 20);
		hudObj.SetActive(true);
		isPause = false;
		driveScript.releaseBreak ();
		hudObj.SetActive(true);
		pauseMenu.SetActive (false);
	}

	public void switchCameraFunction() {
		
		int l = PlayerPrefs.GetInt("Level");
		
		// Vehicle 1 follows the object tagged CameraTarget and vehicle 2 the one tagged
		// CameraTarget1.
		if(PlayerPrefs.GetInt("Vehicle") == 1){
			CameraTarget = GameObject.FindWithTag("CameraTarget");
		}
		else if(PlayerPrefs.GetInt("Vehicle") == 2){
			CameraTarget = GameObject.FindWithTag("CameraTarget1");
		}
		smoothFollowScript.target = CameraTarget.transform;
		
		// Each call applies the preset in cameraPosition and advances it. On most levels the cycle
		// is 3 (chase, distance 18, height 3), 1 (yaw 60, distance 25), 2 (yaw -60) and back to 3;
		// on levels 2, 6, 9, 13 and 16 the views are wider and preset 4 (distance 20, height 5)
		// follows 3.
		switch (cameraPosition) {
		case 1:
			if(l == 2 || l == 6 || l == 9 || l == 13 || l == 16){
				CameraTarget.transform.localRotation = Quaternion.Euler(0,60,0);
				smoothFollowScript.distance = 60.0f;
				smoothFollowScript.height = 8.0f;
				cameraPosition++;
			}
			else{
				CameraTarget.transform.localRotation = Quaternion.Euler(0,60,0);
				smoothFollowScript.distance = 25.0f;
				smoothFollowScript.height = 8.0f;
				cameraPosition++;
			}
			break;
			
		case 2:
			if(l == 2 || l == 6 || l == 9 || l == 13 || l == 16){
				CameraTarget.transform.localRotation = Quaternion.Euler(0,-60,0);
				smoothFollowScript.distance = 60.0f;
				smoothFollowScript.height = 8.0f;
				cameraPosition++;
			}
			else{
				CameraTarget.transform.localRotation = Quaternion.Euler(0,-60,0);
				smoothFollowScript.distance = 25.0f;
				smoothFollowScript.height = 8.0f;
				cameraPosition++;
			}
			break;	
			
		case 3:
			if(l == 2 || l == 6 || l == 9 || l == 13 || l == 16){
				CameraTarget.transform.localRotation = Quaternion.Euler(25,0,0);
				smoothFollowScript.distance = 35.0f;
				smoothFollowScript.height = 8.0f;
				OutSideCamera.SetActive(true);
				outsideView.SetActive(true);
				cameraPosition++;
			}
			else{
				CameraTarget.transform.localRotation = Quaternion.Euler(25,0,0);
				smoothFollowScript.distance = 18.0f;
				smoothFollowScript.height = 3.0f;
				OutSideCamera.SetActive(true);
				outsideView.SetActive(true);
				cameraPosition = 1;
			}
			break;
			
		case 4:
			if(l == 2 || l == 6 || l == 9 || l == 13 || l == 16){
				CameraTarget.transform.localRotation = Quaternion.Euler(25,0,0);
				smoothFollowScript.distance = 20;
				smoothFollowScript.height = 5;
				OutSideCamera.SetActive(true);
				outsideView.SetActive(true);
				cameraPosition = 1;
			}
			else{
				cameraPosition = 1;
			}
			break;	
			
		// Presets 5 and 6 turn off the outside camera and its view object and restart the cycle at
		// 1.
		case 5:
		case 6:
			OutSideCamera.SetActive(false);
			outsideView.SetActive(false);
			cameraPosition = 1;
			
			break;
		}
	}
	
	public void checkVehicles() {
		Debug.Log ("hud script check Vehicle ");
		// Deactivates every entry, then activates entry 0 or 1 for Vehicle 1 or 2; other values
		// leave all of them inactive.
		for (int i = 0; i < Vehicels.Length; i++) {

			Vehicels [i].SetActive (false);
				}
		
		if(PlayerPrefs.GetInt("Vehicle") == 1){
			Vehicels[0].SetActive(true);
			Vehicle = Vehicels[0];
		}
		
		if(PlayerPrefs.GetInt("Vehicle") == 2){
			Vehicels[1].SetActive(true);
			Vehicle = Vehicels[1];
		}
	}
	
	public void set_Vehicles_Inactive()
	{
		// Reads only the first two entries, so Vehicels needs at least two.
		for (int j = 0; j < 2; j++) {
			Vehicels [j].gameObject.GetComponent<DriveScript> ().enabled = false;
				}
	}

	private void setLevelValues() {

		// Level 0 gives 90 s and 5 lives; levels 1 to 13 give 100 s, 14 gives 120 s, 15 to 19 give
		// 160 s and 20 gives 200 s, each with one life.
		switch (PlayerPrefs.GetInt ("Level")) {
			case 0 :
				mytime = 90;
				lifes = 5;
				break;
			case 1 :
				mytime = 100;
				lifes = 1;
				break;
			case 2 :
				mytime = 100;
				lifes = 1;
				break;
			case 3 :
				mytime = 100;
				lifes = 1;
				break;
			case 4 :
				mytime = 100;
				lifes = 1;
				break;
			case 5 :
				mytime = 100;
				lifes = 1;
				break;
			case 6 :
				mytime = 100;
				lifes = 1;
				break;
			case 7 :
				mytime = 100;
				lifes = 1;
				break;
			case 8 :
				mytime = 100;
				lifes = 1;
				break;
			case 9 :
				mytime = 100;
				lifes = 1;
				break;
			case 10 :
				mytime = 100;
				lifes = 1;
				break;
			case 11 :
				mytime = 100;
				lifes = 1;
				break;
			case 12 :
				mytime = 100;
				lifes = 1;
				break;
			case 13 :
				mytime = 100;
				lifes = 1;
				break;
			case 14 :
				mytime = 120;
				lifes = 1;
				break;
			case 15 :
				mytime = 160;
				lifes = 1;
				break;
			case 16 :
				mytime = 160;
				lifes = 1;
				break;
			case 17 :
				mytime = 160;
				lifes = 1;
				break;
			case 18 :
				mytime = 160;
				lifes = 1;
				break;
			case 19 :
				mytime = 160;
				lifes = 1;
				break;
			case 20 :
				mytime = 200;
				lifes = 1;
				break;
		}
	}

	
	public void levelskippedbutton()
	{
		hudObj.SetActive(false);
		typing.SetActive(false);
		// Freezing timeScale stops driving and the countdown while the skip dialog is open.
		Time.timeScale = 0;
		levelskippeddialouge.SetActive(true);
	}
	
	public void levelskipyesbuton()
	{
		// timeScale is global and stays at 0 across a scene load, so it is restored before leaving
		// for Game Over; gameOver stops further timeBarValue updates.
		Time.timeScale = 1;
		gameOver = true;
		UnityAdsHelper.ShowAd(); 
		// No earning is stored, so a skipped level adds nothing to the total.
		PlayerPrefs.SetInt ("Earning", 0);
		PlayerPrefs.SetString("GameOver", "LevelSkipped");
		Application.LoadLevel("Game Over");
	}
	
	public void levelskipnobuton()
	{
		// Cancelling restores the HUD and time, and the level carries on where it stopped.
		hudObj.SetActive(true);
		Time.timeScale = 1;
		levelskippeddialouge.SetActive(false);
	}
}
