/*
 * Shows the result screen after a level, using the outcome string, level number, time and earning
 * that the level scene stored in PlayerPrefs. Start picks one outcome branch, plays its sound,
 * advances the unlocked-level counter and adds the earning to the saved total. Update then
 * raycasts mouse releases from the main camera into buttonFunctions. Restart and next go through
 * coroutines that wait two seconds behind the loading overlay, show the interstitial requested in
 * Awake, and then load the level scene.
 */
using System.Collections;
using UnityEngine;

public class GameOver : MonoBehaviour {

	public GameObject crash, timeUp;
	public GameObject levelComplete;
	public GameObject levelskipped;
	public GameObject buttons;
	public GameObject restartButton, mainMenuButton;
	public GameObject nextButton;
	public GameObject loading;
	public GameObject earningTxt, totalEarningTxt, timeTxt, levelTxt;
	public GameObject dialog;
	public GameObject dialogYesButton,dialogfbButton, dialogNoButton;

	public AudioClip levelCompleteClip, gameOverClip;
	private AudioSource mAudioSource1, mAudioSource2;
	
	[HideInInspector]
	public int totalEarning;
	
	RaycastHit hit;
	Ray myRay;
	void Awake(){
		// Requested when the scene opens so the interstitial has time to load before a restart or
		// next-level press shows it two seconds later.
		AdmobAd.Instance().LoadInterstitialAd(true);
	}
	void Start () {
		if (PlayerPrefs.GetString("GameOver") == "TimeUp") {
			mAudioSource1 = gameObject.AddComponent<AudioSource>();
			mAudioSource1.clip = gameOverClip;
			mAudioSource1.Play ();
			timeUp.SetActive(true);
		}
		
		if (PlayerPrefs.GetString("GameOver") == "Crash") {
			mAudioSource1 = gameObject.AddComponent<AudioSource>();
			mAudioSource1.clip = gameOverClip;
			mAudioSource1.Play ();
			crash.SetActive(true);
		}
		
		if (PlayerPrefs.GetString("GameOver") == "LevelComplete") {
						
			Debug.Log ("unlock yessssss");
			Debug.Log ("Unlocked level = " + PlayerPrefs.GetInt("UnlockedLevel") + ", " + PlayerPrefs.GetInt("Level"));
			// Only finishing the highest unlocked level unlocks another: with UnlockedLevel 5,
			// finishing level 5 stores 6, while replaying level 3 leaves it at 5.
			if(PlayerPrefs.GetInt("UnlockedLevel") == PlayerPrefs.GetInt("Level")){
				PlayerPrefs.SetInt("UnlockedLevel", PlayerPrefs.GetInt("UnlockedLevel")+1);
			}
			mAudioSource2 = gameObject.AddComponent<AudioSource>();
			mAudioSource2.clip = levelCompleteClip;
			mAudioSource2.Play ();
			
			// The rating dialog slides in on every completion until RateUs becomes 1, which only
			// the two link buttons set.
			if(PlayerPrefs.GetInt("RateUs") == 0){
				iTween.MoveTo(dialog, iTween.Hash("y", 0f, "easeType", iTween.EaseType.easeOutBack, "loopType", iTween.LoopType.none, "time", 1.0f));
			}
			
			if(PlayerPrefs.GetInt("Level") < 20){
				nextButton.SetActive(true);	
				levelComplete.SetActive(true);
			}
			// Level 20 gets the summary with no next button.
			if(PlayerPrefs.GetInt("Level") == 20){
				levelComplete.SetActive(true);	
				nextButton.SetActive(false);
			}
		}
		
		if (PlayerPrefs.GetString("GameOver") == "LevelSkipped") {
						
			// A skip records no earning or finish time, so those texts are hidden.
			earningTxt.SetActive(false);
			timeTxt.SetActive(false);
			Debug.Log ("unlock yessssss");
			Debug.Log ("Unlocked level = " + PlayerPrefs.GetInt("UnlockedLevel") + ", " + PlayerPrefs.GetInt("Level"));
			if(PlayerPrefs.GetInt("UnlockedLevel") == PlayerPrefs.GetInt("Level")){
				PlayerPrefs.SetInt("UnlockedLevel", PlayerPrefs.GetInt("UnlockedLevel")+1);
			}
			mAudioSource2 = gameObject.AddComponent<AudioSource>();
			mAudioSource2.clip = levelCompleteClip;
			mAudioSource2.Play ();
			
			if(PlayerPrefs.GetInt("Level") < 20){
				nextButton.SetActive(true);	
				restartButton.SetActive(false);
				levelskipped.SetActive(true);
			}
			if(PlayerPrefs.GetInt("Level") == 20){
				levelskipped.SetActive(true);	
				nextButton.SetActive(false);
			}
		}
		
		// Runs for every outcome, and a failed or skipped level has already stored Earning as 0, so
		// only completed levels add money; entering this scene twice with the same Earning adds it
		// twice.
		totalEarning = PlayerPrefs.GetInt("TotalEarning") + PlayerPrefs.GetInt("Earning");
		PlayerPrefs.SetInt("TotalEarning", totalEarning);
		
		// The texts are filled for every outcome; after a time-up or crash the stored Time and
		// Earning are both 0.
		levelTxt.transform.GetComponent<TextMesh> ().text = "" + PlayerPrefs.GetInt ("Level");
		timeTxt.transform.GetComponent<TextMesh> ().text = " " + PlayerPrefs.GetInt ("Time") + " Sec";
		earningTxt.transform.GetComponent<TextMesh> ().text = " $ " + PlayerPrefs.GetInt ("Earning");
	}

	void Update () {
		// On Android, holding Home, Escape or Menu sets the unityad flag and skips click handling
		// for that frame.
		if (Application.platform == RuntimePlatform.Android) {
			if (Input.GetKey (KeyCode.Home) || Input.GetKey (KeyCode.Escape) || Input.GetKey (KeyCode.Menu)) {
				PlayerPrefs.SetInt ("unityad", 0);
				return;
			}
		}
		myRay = Camera.main.ScreenPointToRay(Input.mousePosition);
		// A click counts only on mouse release over a collider; the hit is then matched against
		// the buttons.
		if(Physics.Raycast(myRay,out hit))
		if(Input.GetMouseButtonUp(0)){
			buttonFunctions(hit);
		}
	}
	
	/// <summary>
	/// Each button is checked with its own if, so a match does not stop the later comparisons.
	/// </summary>
	void buttonFunctions(RaycastHit mhit) {
		
		if(mhit.collider.gameObject == restartButton.gameObject){
			loading.SetActive(true);
			StartCoroutine(restartLevel());
		}
		
		if(mhit.collider.gameObject == mainMenuButton.gameObject){
			loading.SetActive(true);
			Application.LoadLevel("Main Menu");
		}
		
		if(mhit.collider.gameObject == nextButton.gameObject){
			// Next only runs while Level is below 25; the loading overlay stays up through the
			// two-second wait in nextLevel.
			if(PlayerPrefs.GetInt("Level") < 25){
			loading.SetActive(true);
			StartCoroutine(nextLevel());
			}
		}
		
		// Both link buttons set RateUs to 1 so the dialog stops appearing after later completions;
		// the No button only slides it down to y -5, so it returns next time.
		if(mhit.collider.gameObject == dialogYesButton.gameObject){
			Application.OpenURL("market://details?id=com.example.cargotransporter");
			PlayerPrefs.SetInt("RateUs", 1);
			iTween.MoveTo(dialog, iTween.Hash("y", -5f, "easeType", iTween.EaseType.easeInBack, "loopType", iTween.LoopType.none, "time", 1.0f));
		}
		if(mhit.collider.gameObject == dialogfbButton.gameObject){
			Application.OpenURL("https://www.facebook.com/examplestudio");
			PlayerPrefs.SetInt("RateUs", 1);
			iTween.MoveTo(dialog, iTween.Hash("y", -5f, "easeType", iTween.EaseType.easeInBack, "loopType", iTween.LoopType.none, "time", 1.0f));
		}
		if(mhit.collider.gameObject == dialogNoButton.gameObject){
			iTween.MoveTo(dialog, iTween.Hash("y", -5f, "easeType", iTween.EaseType.easeInBack, "loopType", iTween.LoopType.none, "time", 1.0f));
		}
	}
	
	IEnumerator restartLevel(){
		yield return new WaitForSeconds(2.0f);
		AdmobAd.Instance().ShowInterstitialAd();
		// Scene names are "Level" plus the stored level number, so level 7 reloads "Level7".
		Application.LoadLevel("Level" + PlayerPrefs.GetInt("Level"));
		AdsHandler.Instance.LoadAd ();
		 
		StopCoroutine(restartLevel());
	}
	
	IEnumerator nextLevel(){
		yield return new WaitForSeconds(2.0f);
		// Level is incremented before the name is built, so finishing level 7 loads "Level8" and
		// later scenes read 8.
		PlayerPrefs.SetInt("Level", PlayerPrefs.GetInt("Level") + 1);
		AdmobAd.Instance().ShowInterstitialAd();
		Application.LoadLevel("Level" + PlayerPrefs.GetInt("Level"));
		AdsHandler.Instance.LoadAd ();
		StopCoroutine(nextLevel());
	}
}
