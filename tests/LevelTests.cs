/*
 * Checks the level scenes that HudCameraScript runs against their numbered rules. Each test enters
 * Level<n> with chosen PlayerPrefs, drives it through host commands and reads back the script's
 * fields, its objects' state, the follow camera, PlayerPrefs and printed lines. set writes the
 * script's public numbers and flags, and any other name goes to PlayerPrefs instead. Follow finds
 * the SmoothFollowCSharp that Scenes.Build adds to OutSideCamera.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;

public class LevelTests : Play {

	HudCameraScript Enter(int level, params string[] prefs) {
		return Enter<HudCameraScript>(prefs.Prepend("Level" + level).ToArray());
	}

	static SmoothFollowCSharp Follow(HudCameraScript h) {
		return h.OutSideCamera.GetComponent<SmoothFollowCSharp>();
	}

	[Fact]
	public void L1_LevelStartsWithItsValuesVehicleStripAndFirstView() {
		HudCameraScript h = Enter(5);
		Assert.Equal(100, h.totalTime);
		Assert.Equal(1, h.lifes);
		Assert.Equal(" 99 Sec", h.timeRemaning.text);
		Assert.True(h.levelskippedbuton.activeSelf);
		Assert.Same(h.Vehicle1.GetComponent<DriveScript>(), h.toucrace.GetComponent<TouchRace>().driveScript);
		// The sprite comes from the stub's Resources.Load, which gives null unless
		// Resources/l5.png ships beside the build, so this check needs that file.
		Assert.Equal("l5", h.levelStrip.GetComponent<SpriteRenderer>().sprite.name);
		Do("wait 2");
		Assert.Equal(0f, h.levelStrip.transform.position.x, 1);
		// The strip rests at x 0 two seconds in. Then, 1.1 s (33 frames) later, it has moved off
		// to x -8.
		Do("wait 1.1");
		Assert.Equal(-8f, h.levelStrip.transform.position.x, 1);
		Assert.True(h.OutSideCamera.activeSelf);
		Assert.Equal((18f, 3f), (Follow(h).distance, Follow(h).height));
	}

	[Theory]
	[InlineData(0, 90, 5)]
	[InlineData(14, 120, 1)]
	[InlineData(15, 160, 1)]
	[InlineData(20, 200, 1)]
	public void EachLevelSetsItsTimeAndLives(int level, float time, int lives) {
		HudCameraScript h = Enter(level);
		Assert.Equal((time, lives), (h.totalTime, h.lifes));
	}

	[Fact]
	public void Level20OffersNoSkipEvenAfterAPause() {
		HudCameraScript h = Enter(20);
		Assert.False(h.levelskippedbuton.activeSelf);
		Do("call PauseButton", "call resumeFunction");
		Assert.False(h.levelskippedbuton.activeSelf);
	}

	[Theory]
	[InlineData(5, 0, true)]
	[InlineData(4, 0, false)]
	[InlineData(5, 1, false)]
	public void ControlsShowTheSteeringButNotOnLevels4_11_18(int level, int controls, bool shown) {
		HudCameraScript h = Enter(level, "Controls=" + controls);
		Assert.Equal(shown, h.steering.activeSelf);
		Assert.Equal(shown, h.Steering.activeSelf);
	}

	[Theory]
	[InlineData(0, 1f)]
	[InlineData(1, 0f)]
	public void SoundSetsTheVolume(int sound, float volume) {
		// AudioListener.volume is static and outlives a test. Setting it to 0.5 first shows that
		// the scene wrote the new value itself.
		AudioListener.volume = 0.5f;
		Enter(5, "Sound=" + sound);
		Assert.Equal(volume, AudioListener.volume);
	}

	[Fact]
	public void L2_TimeRunsDownAndTheTextsFollow() {
		HudCameraScript h = Enter(5);
		Do("wait 1", "set lifes 3");
		Assert.InRange(h.mytime, 98.9f, 99f);
		Assert.Equal(" 98 Sec", h.timeRemaning.text);
		Assert.Equal(" x 3", h.lifesRemaining.text);
		Do("set mytime 45", "wait 0.1");
		Assert.Equal(120, h.earning);
	}

	[Theory]
	[InlineData("0.91", 0)]
	[InlineData("0.9", 150)]
	[InlineData("0.5", 120)]
	[InlineData("0.3", 90)]
	public void EarningTierFollowsTheRemainingFraction(string fraction, int earning) {
		HudCameraScript h = Enter(5);
		// set converts each word with the invariant culture, so "true" becomes the bool and "0.9"
		// the float whatever the machine's locale.
		Do("set isPause true", "set timeBarValue " + fraction);
		Assert.Equal(earning, h.earning);
	}

	[Theory]
	[InlineData("endPosition true", "LevelComplete", 150)]
	[InlineData("mytime 0.01", "TimeUp", 0)]
	[InlineData("lifes 0", "Crash", 0)]
	public void L3_EachOutcomeIsStoredAndLoadsGameOver(string set, string outcome, int earning) {
		Enter(5);
		// Each outcome follows a set of mytime to 80. Only LevelComplete keeps an earning (150 at
		// 80 of 100 s) and stores Time 79; the other two store 0 for both. mytime 0.01 runs out
		// within the next frame of 1/30 s.
		Do("set mytime 80", "set " + set);
		Assert.Equal(outcome, PlayerPrefs.GetString("GameOver"));
		Assert.Equal(earning, PlayerPrefs.GetInt("Earning"));
		Assert.Equal(earning == 0 ? 0 : 79, PlayerPrefs.GetInt("Time"));
		Assert.Equal("Game Over", Application.loadedLevelName);
	}

	[Fact]
	public void L4_PauseFreezesAndResumeUndoesIt() {
		HudCameraScript h = Enter(5);
		Do("touch toucrace", "click pauseButton");
		float time = h.mytime;
		// With timeScale 0 the stub's deltaTime is 0, so a paused second moves neither the clock
		// nor the vehicle.
		Do("wait 1");
		Assert.Equal((0f, true, time), (Time.timeScale, h.isPause, h.mytime));
		Assert.Equal(0f, h.Vehicle1.audio.volume);
		Assert.True(h.pauseMenu.activeSelf);
		Assert.False(h.hudObj.activeSelf || h.levelskippedbuton.activeSelf);
		float z = h.Vehicle1.transform.position.z;
		Do("call resumeFunction", "wait 0.5");
		Assert.Equal((1f, false, 1f), (Time.timeScale, h.isPause, h.Vehicle1.audio.volume));
		Assert.True(h.hudObj.activeSelf && h.levelskippedbuton.activeSelf && !h.pauseMenu.activeSelf);
		Assert.True(h.mytime < time && h.Vehicle1.transform.position.z > z);
	}

	[Fact]
	public void ClicksWhilePausedAreIgnored() {
		HudCameraScript h = Enter(5);
		// The camera click lands while paused and leaves the view at 1, and the second pause click
		// does not resume either.
		Do("click pauseButton", "click cameraButton", "click pauseButton");
		Assert.Equal(1, h.cameraPosition);
		Assert.True(h.isPause);
	}

	[Theory]
	[InlineData(5, "25 25 18 25")]
	[InlineData(2, "20 60 60 35")]
	public void L5_CameraButtonCyclesTheViews(int level, string distances) {
		HudCameraScript h = Enter(level);
		// Each click moves to the next view and sets that view's distance: 25, 25, 18, 25 on level
		// 5 and 20, 60, 60, 35 on level 2.
		foreach (string distance in distances.Split(' ')) {
			Do("click cameraButton");
			Assert.Equal(float.Parse(distance), Follow(h).distance);
		}
		// wait 3 is 90 frames. The follow lerps 3 × 1/30 = 0.1 of the gap each frame, which leaves
		// 0.9^90 of it, under a ten-thousandth, so the offset sums to less than 0.05.
		Do("wait 3");
		Transform target = h.CameraTarget.transform;
		Assert.Same(h.Vehicle1.transform, target.parent);
		Vector3 off = target.position - target.forward * Follow(h).distance + Vector3.up * Follow(h).height - h.OutSideCamera.transform.position;
		Assert.True(Math.Abs(off.x) + Math.Abs(off.y) + Math.Abs(off.z) < 0.05f);
	}

	[Fact]
	public void L6_SkipAsksThenYesShowsTheAdAndSkips() {
		HudCameraScript h = Enter(5, "Earning=150", "TotalEarning=1000");
		Do("click levelskippedbuton");
		Assert.Equal(0f, Time.timeScale);
		Assert.True(h.levelskippeddialouge.activeSelf && !h.hudObj.activeSelf);
		Do("call levelskipyesbuton");
		Assert.Contains("Unity Ads: ad shown", Printed);
		Assert.Equal("LevelSkipped", PlayerPrefs.GetString("GameOver"));
		// The Game Over scene is already loaded here, and the wait lets its first frames run.
		// TotalEarning staying at 1000 shows the skip adds nothing to the total.
		Assert.Equal("Game Over", Application.loadedLevelName);
		Do("wait 0.1");
		Assert.Equal(1000, PlayerPrefs.GetInt("TotalEarning"));
	}

	[Fact]
	public void L6_NoClosesTheSkipDialogAndResumes() {
		HudCameraScript h = Enter(5);
		Do("click levelskippedbuton", "call levelskipnobuton");
		Assert.Equal(1f, Time.timeScale);
		Assert.True(h.hudObj.activeSelf && !h.levelskippeddialouge.activeSelf);
	}

	[Fact]
	public void L7_VehicleSwitchHandsControlToVehicle2AndBack() {
		HudCameraScript h = Enter(5);
		Do("set VehicleSwitch 2", "call VehicleSwitch", "touch toucrace", "wait 1");
		Assert.Same(h.Vehicle2, h.Vehicle);
		Assert.True(h.Vehicle2arrow.activeSelf && h.car2camera.activeSelf && h.ending.activeSelf && !h.car1camera.activeSelf);
		Assert.False(h.Vehicle2.GetComponent<Rigidbody>().isKinematic);
		Assert.Same(h.Vehicle2.transform, h.CameraTarget.transform.parent);
		Assert.Equal(18f, Follow(h).distance);
		// With no rotation, forward is +z. Ten units a second over the 30 frames of wait 1 gives
		// 10, so Vehicle2 passes z 9, while Vehicle1, never driven, stays at 0.
		Assert.True(h.Vehicle2.transform.position.z > 9 && h.Vehicle1.transform.position.z == 0);
		Assert.True(h.Vehicle2.audio.pitch > 1.25f);
		Do("release toucrace", "set VehicleSwitch 1", "call VehicleSwitch", "touch toucrace", "wait 1");
		Assert.Same(h.Vehicle1, h.Vehicle);
		Assert.True(h.Vehicle1.transform.position.z > 9);
		Assert.Same(h.Vehicle1.GetComponent<DriveScript>(), h.toucrace.GetComponent<TouchRace>().driveScript);
		Assert.True(h.car1camera.activeSelf && !h.Vehicle2arrow.activeSelf && !h.Vehicle2.GetComponent<DriveScript>().enabled);
	}

	[Fact]
	public void L8_ConsumeLifeTakesALifeWithSoundAndAnimation() {
		HudCameraScript h = Enter(0);
		Do("call consumeLife");
		Assert.Equal(4, h.lifes);
		Assert.Equal(" x 4", h.lifesRemaining.text);
		Assert.Contains("Vehicle1 plays crashSoundClip once", Printed);
		Assert.Contains("lifesRemaining animates Life Text", Printed);
	}

	[Fact]
	public void L9_PedalRacesTheVehicleAndTheBrakeHoldsIt() {
		HudCameraScript h = Enter(5);
		// wait 4 is 120 frames at 10 units a second, or 40 units; the range leaves room for the
		// touch command's own frame.
		Do("touch toucrace", "wait 4");
		Assert.InRange(h.Vehicle1.transform.position.z, 39, 42);
		Assert.InRange(h.Vehicle1.audio.pitch, 2f, 2.02f);
		Do("release toucrace", "wait 0.5");
		float z = h.Vehicle1.transform.position.z;
		Do("wait 0.5");
		// Half a second after release the vehicle has stopped, and the next half second leaves z
		// exactly as it was.
		Assert.Equal(z, h.Vehicle1.transform.position.z);
		Assert.InRange(h.Vehicle1.audio.pitch, 1.6f, 1.8f);
		Do("call BusStopFunction", "touch toucrace", "wait 0.5");
		Assert.Equal(z, h.Vehicle1.transform.position.z);
	}

	[Fact]
	public void L10_SoundsPlayOnTheVehicle() {
		Enter(5);
		Do("call playBusStart", "call playBusSound", "call stopBusSound", "call playCrashSound", "call playParkingSound");
		foreach (string sound in new[] { "plays busStartClip once", "plays busSoundClip", "stops busSoundClip", "plays crashSoundClip once", "plays ParkingClip once" }) {
			Assert.Contains("Vehicle1 " + sound, Printed);
		}
	}

	[Fact]
	public void L11_CheckVehiclesKeepsOnlyTheNamedVehicle() {
		HudCameraScript h = Enter(5);
		// Vehicle is a GameObject field, not a number or flag, so set stores Vehicle=2 as a
		// PlayerPrefs key rather than writing the field.
		Do("set Vehicle 2", "call checkVehicles");
		Assert.Same(h.Vehicle2, h.Vehicle);
		Assert.True(h.Vehicle2.activeSelf && !h.Vehicle1.activeSelf);
		Do("call set_Vehicles_Inactive");
		Assert.False(h.Vehicle1.GetComponent<DriveScript>().enabled || h.Vehicle2.GetComponent<DriveScript>().enabled);
	}

	[Fact]
	public void L12_HeldAndroidKeyStoresUnityadAndSkipsTheFrame() {
		HudCameraScript h = Enter(5, "unityad=1");
		float time = h.mytime;
		// Home is held through the click's frame. The script stores unityad 0 and skips the whole
		// frame, so neither pause nor the clock moves.
		Input.keys.Add(KeyCode.Home);
		Do("click pauseButton");
		Assert.Equal(0, PlayerPrefs.GetInt("unityad"));
		Assert.Equal((false, time), (h.isPause, h.mytime));
	}
}
