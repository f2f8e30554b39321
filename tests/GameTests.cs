/*
 * Drives the game as a player would, through Host calls, and checks the scene, the save and
 * Screen's text. Engine's objects, Time.time and Language's choice are static and carry over from
 * one test to the next, so each test builds its own state with Host.Start or the Menu and Level
 * helpers and measures time only as differences. Every loop that waits on the game has a count
 * cap, so a broken rule fails an assertion rather than hanging the run.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

// The stand-in engine is static: one test at a time.
[assembly: CollectionBehavior (DisableTestParallelization = true)]

/// <summary>
/// Plays the game through the host's calls, each test from an empty save of its own.
/// </summary>
public class GameTests
{
	/// <summary>
	/// xUnit builds a new instance for each test, so each test gets its own temp file. The file
	/// exists but is empty, so PlayerPrefs reads no keys and the game sees a first launch. The
	/// language is set here because Language keeps its choice from earlier tests.
	/// </summary>
	public GameTests ()
	{
		PlayerPrefs.file = Path.GetTempFileName ();
		Language.SwitchLanguage ("EN");
	}

	/// <summary>
	/// The first start sets up the save; the second shows the menu.
	/// </summary>
	static void Menu ()
	{
		Host.Start ();
		Host.Start ();
	}

	/// <summary>
	/// The game menu's reset reloads the level in the stored division.
	/// </summary>
	static GameLoop Level (int division)
	{
		// On an empty save the first start ends in scene_01, so the division is stored only after
		// that.
		Host.Start ();
		PlayerPrefs.SetInt ("division", division);
		// reset is a child of the hidden game menu, and Touch by name finds only shown objects, so
		// the menu has to be opened first.
		Host.Touch ("menu");
		Host.Touch ("reset");
		// The reload finishes inside Host.Touch, because Frame steps once more when the old camera
		// is gone, so this finds the new scene's GameLoop.
		return Host.Find<GameLoop> ();
	}

	static List<Sperm> Cells () => Engine.objects.Select (o => o.GetComponent<Sperm> ()).Where (c => c).ToList ();

	/// <summary>
	/// Grey gives g, green y, yellow s and red k; any other colour makes IndexOf return -1, and the
	/// indexer throws.
	/// </summary>
	static char Code (Renderer part) => "gysk"[Array.IndexOf (new[] { Color.grey, Color.green, Color.yellow, Color.red }, part.material.color)];

	static float Distance (Component a, Component b) => (a.transform.position - b.transform.position).magnitude;

	/// <summary>
	/// Touches the cell until the fighter touches it, then lets the fight go on until it dies.
	/// </summary>
	static void Kill (Sperm cell, Pill pill)
	{
		// Runs at most 100 half-second waits. No touch is sent while the fighter touches a cell,
		// and the loop ends once the cell's object is destroyed and converts to false.
		for (int i = 0; i < 100 && cell; i++) {
			if (pill.spermTouchCount == 0) {
				Host.Touch (cell.transform.position.x, cell.transform.position.z);
			}
			Host.Wait (0.5f);
		}
	}

	/// <summary>
	/// A cell of the scene, waiting up to one spawn for it; a new one has not been touched yet.
	/// </summary>
	static Sperm NextCell ()
	{
		// Waits at most 100 frames, a little over 3 s; in division 9, with an empty pool, this
		// returns null.
		for (int i = 0; i < 100 && Cells ().Count == 0; i++) {
			Host.Wait (1 / 30f);
		}
		return Cells ().FirstOrDefault ();
	}

	[Fact]
	public void FirstStartSetsUpTheSaveAndPlaysDivision0LaterStartsShowTheMenu ()
	{
		Host.Start ();
		Assert.Equal ("scene_01", Application.loadedLevelName);
		Assert.Equal (0, PlayerPrefs.GetInt ("division"));
		Assert.Equal (1, PlayerPrefs.GetInt ("division1"));
		Assert.All (Enumerable.Range (2, 7), d => Assert.Equal (0, PlayerPrefs.GetInt ("division" + d)));
		Assert.True (PlayerPrefs.HasKey ("survivorTime") && PlayerPrefs.GetFloat ("survivorTime") == 0);
		Host.Start ();
		Assert.Equal ("mainMenu", Application.loadedLevelName);
	}

	[Fact]
	public void MenuButtonsOpenAndCloseWindowsMuteAndQuit ()
	{
		Menu ();
		Host.Touch ("play");
		// Windows are listed in creation order, so this means play hid menuWindow and showed
		// playWindow.
		Assert.Contains ("windows: menuAltWindow playWindow\n", Host.Screen ());
		Host.Touch ("backMenuPlay");
		Host.Touch ("settings");
		Assert.Contains ("windows: menuWindow settingsWindow\n", Host.Screen ());
		Host.Touch ("musicCheckbox");
		Assert.Equal (0, Host.Find<AudioSource> ().volume);
		Host.Touch ("musicCheckbox");
		Assert.Equal (1, Host.Find<AudioSource> ().volume);
		Host.Touch ("backMenu");
		string screen = Host.Screen ();
		Host.Touch ("credits");
		Assert.Equal (screen.Split ('\n')[1..], Host.Screen ().Split ('\n')[1..]);
		Host.Touch ("exit");
		Assert.True (Engine.quit);
	}

	[Fact]
	public void BestTimeShowsItsFirstFourCharactersAndSn ()
	{
		Host.Start ();
		PlayerPrefs.SetFloat ("survivorTime", 73.25f);
		Host.Start ();
		// 73.25 prints as "73.25", whose first four characters are "73.2"; 9.5 prints as only
		// three characters and leaves the label empty.
		Assert.Equal ("73.2sn", Host.Find<mainMenu> ().survivorTime.text);
		PlayerPrefs.SetFloat ("survivorTime", 9.5f);
		Host.Start ();
		Assert.Equal ("", Host.Find<mainMenu> ().survivorTime.text);
	}

	[Fact]
	public void BackgroundChangesEveryTwoSecondsThroughSevenPictures ()
	{
		Menu ();
		var menu = Host.Find<mainMenu> ();
		var changes = new List<(float time, int picture)> ();
		for (int frame = 0; frame < 16 * 30; frame++) {
			Host.Wait (1 / 30f);
			int picture = Array.IndexOf (menu.sprite, menu.menuRenderer.sprite);
			if (changes.Count == 0 || changes[^1].picture != picture) {
				changes.Add ((Time.time, picture));
			}
		}
		Assert.True (changes.Count >= 8);
		// Starts at 2 because changes[0] records the first picture seen, not a change, so the
		// first gap is not a full period. The 2.1 bound allows for the 1/30 s frame.
		for (int i = 2; i < changes.Count; i++) {
			Assert.Equal ((changes[i - 1].picture + 1) % 7, changes[i].picture);
			Assert.InRange (changes[i].time - changes[i - 1].time, 2f, 2.1f);
		}
	}

	[Fact]
	public void LevelsStartInTheirDivisionOnlyOnceUnlocked ()
	{
		foreach (string level in new[] { "1", "2", "3", "4", "5", "6", "7", "8", "survivor" }) {
			// Survivor plays in division 8. Locked levels are first touched to show they keep the
			// menu, then unlocked through their division key.
			int division = level == "survivor" ? 8 : int.Parse (level);
			bool open = level == "1" || level == "survivor";
			Menu ();
			Host.Touch ("play");
			if (!open) {
				Host.Touch (level);
				Assert.Equal ("mainMenu", Application.loadedLevelName);
				PlayerPrefs.SetInt ("division" + level, 1);
			}
			Host.Touch (level);
			Assert.Equal ("scene_01", Application.loadedLevelName);
			Assert.Equal (division, PlayerPrefs.GetInt ("division"));
		}
	}

	[Fact]
	public void PickingALanguageSwitchesEveryLabelAndLoadingTheMenuSwitchesNothing ()
	{
		Menu ();
		Assert.Equal (new[] { "EN", "TR" }, Host.Find<tk2dUIDropDownMenu> ().ItemList);
		Host.Touch ("settings");
		Assert.EndsWith ("labels: Play | Back", Host.Screen ());
		Host.Command ("pick TR");
		Assert.EndsWith ("labels: Oyna | Geri", Host.Screen ());
		Host.Touch ("backMenu");
		Assert.EndsWith ("labels: Oyna | Ayarlar | Emeği Geçenler | Çıkış", Host.Screen ());
		Host.Touch ("play");
		Host.Touch ("1");
		Host.Touch ("menu");
		Host.Touch ("exit");
		Host.Touch ("play");
		// The menu was rebuilt and still shows Turkish, since Language's choice is static. Labels
		// follow creation order; with playWindow and menuAltWindow shown, that is settings,
		// credits, exit, survivor and backMenuPlay.
		Assert.EndsWith ("labels: Ayarlar | Emeği Geçenler | Çıkış | Hayatta Kal | Geri", Host.Screen ());
	}

	[Fact]
	public void CellsComeEveryThreeSecondsWithHealthAndSpeedFromTheirCodes ()
	{
		Level (0);
		var cells = new List<Sperm> ();
		var times = new List<float> ();
		for (int frame = 0; frame < 10 * 30; frame++) {
			Host.Wait (1 / 30f);
			foreach (var cell in Cells ().Except (cells).ToList ()) {
				// Health is the head letter's index plus 2, from g 2 to k 5. Speed is 2 plus (tail
				// index + 1) / 2 in integer division, so g gives 2, y and s give 3, and k gives 4.
				Assert.Equal ("gysk".IndexOf (Code (cell.head)) + 2, cell.healt);
				Assert.Equal (2 + ("gysk".IndexOf (Code (cell.tail)) + 1) / 2, cell.speed);
				cells.Add (cell);
				times.Add (Time.time);
			}
		}
		Assert.True (cells.Count >= 3);
		for (int i = 2; i < times.Count; i++) {
			// The gap between the first and second cell is left unchecked; later gaps must be 3 s
			// to within about a frame.
			Assert.InRange (times[i] - times[i - 1], 3f, 3.1f);
		}
	}

	[Theory]
	[InlineData (0, "gg5 yg5 yy5 sg5 sy5 ss5 kg5 ky5 ks5 kk3")]
	[InlineData (1, "gg10")]
	[InlineData (2, "gg5 yg5 yy5")]
	[InlineData (3, "gg5 yg5 yy5 sg5")]
	[InlineData (4, "yg5 yy5 sg5 sy5 ss3")]
	[InlineData (5, "yy5 sg5 sy5 ss5 kg3")]
	[InlineData (6, "sg5 sy5 ss5 kg5 ky5 ks3")]
	[InlineData (7, "sy5 ss5 kg5 ky5 ks5 kk3")]
	[InlineData (8, "gg5 yg5 yy5 sg5 sy5 ss5 kg5 ky5 ks5 kk3")]
	[InlineData (9, "")]
	public void EachDivisionDrawsFromItsPoolAndOnly0And8NeverRunOut (int division, string pool)
	{
		var loop = Level (division);
		NextCell ();
		// Each entry is two letters and a count, so "gg5" gives five "gg". Division 1's "gg10"
		// makes ten entries: after the first spawn, one is drawn and nine are left.
		var entries = pool.Split (' ', StringSplitOptions.RemoveEmptyEntries).SelectMany (e => Enumerable.Repeat (e[..2], int.Parse (e[2..]))).OrderBy (e => e).ToList ();
		var drawn = Cells ().Select (c => $"{Code (c.head)}{Code (c.tail)}").ToList ();
		var left = loop.division.Select (e => $"{e.h}{e.t}").ToList ();
		Assert.Equal (entries.Count, loop.spermCount);
		Assert.Equal (entries.Count > 0, drawn.Count > 0);
		Assert.All (drawn, e => Assert.Contains (e, entries));
		// In divisions 0 and 8 the pool left after a draw is still the whole pool. Elsewhere
		// drawing takes from it, so what is left plus what was drawn makes up the pool.
		Assert.Equal (entries, (division % 8 == 0 ? left : left.Concat (drawn)).OrderBy (e => e));
	}

	[Fact]
	public void CellsWalkToTheEggAndTakeItsHealthUntilTheLevelStartsAgain ()
	{
		var loop = Level (1);
		var egg = loop.eggScript;
		for (int i = 0; i < 1500 && egg.healt == 20; i++) {
			Host.Wait (1 / 30f);
		}
		Assert.Equal (19, egg.healt);
		// 2.5 is the egg's radius 2 plus a cell's 0.5, the distance at which they are in contact.
		Assert.Contains (Cells (), cell => Distance (cell, egg) <= 2.5f);
		// Allows up to 300 s for the egg's 20 health to run out and for the reload to destroy this
		// loop.
		for (int i = 0; i < 9000 && loop; i++) {
			Host.Wait (1 / 30f);
		}
		Assert.False (loop);
		Assert.Equal ("scene_01", Application.loadedLevelName);
		egg = Host.Find<Egg> ();
		Assert.Equal (20, egg.healt);
		// A cell pushed off the egg takes no more of its health.
		var cell = NextCell ();
		// At z 2 the cell is within 2.5 of the egg; at z 10 it is out of contact, and the health
		// must then stay at 19.
		cell.transform.position = new Vector3 (0, 0, 2);
		Host.Wait (0.1f);
		Assert.Equal (19, egg.healt);
		cell.transform.position = new Vector3 (0, 0, 10);
		Host.Wait (2.5f);
		Assert.Equal (19, egg.healt);
	}

	[Fact]
	public void TouchingTheFieldWalksTheFighterThereWithCameraAndMenu ()
	{
		// Division 9 has an empty pool, so no cell gets in the fighter's way.
		var pill = Level (9).pillScript;
		Host.Command ("touch 6 -6");
		Host.Wait (2);
		// The fighter walks 6 along x and faces +x, about 90 degrees. The camera ends at the
		// fighter plus (0, 20, 20) and the menu at the fighter plus (-4, 8, 5).
		Assert.Equal (new Vector3 (6, 0, -6), pill.transform.position);
		Assert.InRange (pill.transform.eulerAngles.y, 89, 91);
		Assert.Equal (new Vector3 (6, 20, 14), Camera.main.transform.position);
		Assert.Equal (new Vector3 (2, 8, -1), pill.gameMenuWindow.transform.position);
		Assert.False (pill.pillAnimator.GetBool ("run"));
	}

	[Fact]
	public void TouchesOnButtonsEggSwordDuringAPinchOrPausedDoNotMoveTheFighter ()
	{
		var loop = Level (9);
		var start = loop.pill.transform.position;
		void Stays (Action touch)
		{
			touch ();
			Host.Wait (1);
			Assert.Equal (start, loop.pill.transform.position);
		}
		Stays (() => Host.Touch ("egg"));
		Stays (() => Host.Touch ("sword"));
		Stays (() => Host.Touch ("menu"));
		// The menu touch above left the game paused, so this field touch must not move the
		// fighter.
		Stays (() => Host.Touch (6, -6));
		Host.Touch ("resume");
		// A Started phase with no Ended leaves the pinch in progress for the touch that follows.
		loop.gameObject.SendMessage ("OnPinch", new PinchGesture { Phase = ContinuousGesturePhase.Started }, SendMessageOptions.DontRequireReceiver);
		Stays (() => Host.Touch (6, -6));
	}

	[Fact]
	public void TheSwordKillsACellTheFighterTouches ()
	{
		var loop = Level (1);
		var cell = NextCell ();
		// The touches follow the walking cell until the fighter reports contact.
		for (int i = 0; i < 100 && loop.pillScript.spermTouchCount == 0; i++) {
			Host.Touch (cell.transform.position.x, cell.transform.position.z);
			Host.Wait (0.3f);
		}
		Assert.False (loop.pillScript.moveStop);
		Assert.False (cell.moveStop);
		Assert.Contains (new[] { "attack1", "attack2", "attack3" }, loop.pillScript.pillAnimator.GetBool);
		Kill (cell, loop.pillScript);
		Assert.False (cell);
		// Division 1 holds ten cells, so one kill leaves nine.
		Assert.Equal (9, loop.spermCount);
	}

	[Fact]
	public void TheSwordHurtsOnlyWhileTheFighterAttacksAndOncePer07Seconds ()
	{
		var loop = Level (1);
		var cell = NextCell ();
		var sword = Host.Find<Sword> ();
		var pill = loop.pillScript;
		// Contact with the fighter is set by hand, and the cell is put onto the sword or 50 above
		// it for one frame each. Each such pair of frames is one sword contact, whatever Swing
		// does.
		pill.spermTouchCount = 1;
		void Swing (bool reach)
		{
			cell.transform.position = sword.transform.position + new Vector3 (0, reach ? 0 : 50, 0);
			Host.Wait (1 / 30f);
		}
		Swing (true);
		Swing (false);
		// A division 1 cell has head g and so health 2; without isAttack, one contact takes none
		// of it.
		Assert.Equal (2, cell.healt);
		pill.isAttack = true;
		Swing (true);
		float hit = Time.time;
		Assert.Equal (1, cell.healt);
		while (cell && Time.time - hit < 2) {
			Swing (false);
			Swing (true);
		}
		Assert.False (cell);
		// A contact comes every two frames, yet the second hit lands 0.7 to 0.8 s after the first,
		// so hits are held to one per 0.7 s.
		Assert.InRange (Time.time - hit, 0.7f, 0.8f);
	}

	[Fact]
	public void TheKillThatUsesUpTheCountWinsAndUnlocksTheNextDivision ()
	{
		var loop = Level (1);
		// The large health stops cells that reach the egg from reloading the level while it is
		// being cleared.
		loop.eggScript.healt = 1000;
		for (int i = 0; i < 100 && !loop.nextLevelWindow.activeSelf; i++) {
			Assert.True (loop.spermCount > 0);
			Kill (NextCell (), loop.pillScript);
		}
		Assert.Equal (0, loop.spermCount);
		Assert.True (loop.nextLevelWindow.activeSelf);
		Assert.True (loop.pillScript.paused);
		Assert.Equal (1, PlayerPrefs.GetInt ("division2"));
		Host.Touch ("nextLevel");
		Assert.Equal (2, PlayerPrefs.GetInt ("division"));
		// Division 2's pool, gg5 yg5 yy5, holds 15.
		Assert.Equal (15, Host.Find<GameLoop> ().spermCount);
	}

	[Fact]
	public void GameMenuPausesResumesResetsExitsMutesAndHidesParticles ()
	{
		var loop = Level (8);
		var cell = NextCell ();
		Host.Touch ("menu");
		Assert.True (loop.paused && loop.pillScript.paused && cell.paused);
		var at = cell.transform.position;
		Host.Wait (1);
		// While paused, the cell must stay where it is for a whole second.
		Assert.Equal (at, cell.transform.position);
		Host.Touch ("musicCheckbox");
		Assert.Equal (0, loop.audioSourceMain.volume);
		Host.Touch ("musicCheckbox");
		Assert.Equal (1, loop.audioSourceMain.volume);
		Host.Touch ("highQualityCheckbox");
		Assert.False (loop.particleObje.activeSelf);
		Host.Touch ("highQualityCheckbox");
		Assert.True (loop.particleObje.activeSelf);
		Host.Touch ("resume");
		Assert.False (loop.paused || loop.pillScript.paused || cell.paused || loop.menuWindow.activeSelf);
		Host.Touch ("menu");
		Host.Touch ("reset");
		float start = Time.time;
		// Reset reloads the level, which destroys this GameLoop.
		Assert.False (loop);
		Assert.Equal (8, PlayerPrefs.GetInt ("division"));
		Host.Wait (1);
		Host.Touch ("menu");
		Host.Touch ("exit");
		Assert.Equal ("mainMenu", Application.loadedLevelName);
		// The stored survivor time must match the time played since the reset, to within 0.1 s.
		Assert.InRange (Time.time - start - PlayerPrefs.GetFloat ("survivorTime"), 0, 0.1f);
	}

	[Fact]
	public void PinchZoomsByADegreeAStepWithinLimitsAndATapResets ()
	{
		Level (9);
		Host.Pinch (false, 3);
		// An inward pinch of 3 steps takes 24 to 27, one degree a step; 100 more steps stop at 61,
		// and 100 outward steps stop at 9.
		Assert.Equal (27, Camera.main.fieldOfView);
		Host.Pinch (false, 100);
		Assert.Equal (61, Camera.main.fieldOfView);
		Host.Pinch (true, 100);
		Assert.Equal (9, Camera.main.fieldOfView);
		Host.Tap ();
		Assert.Equal (24, Camera.main.fieldOfView);
	}
}
