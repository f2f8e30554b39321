/*
 * Runs one level: it reads the chosen division from PlayerPrefs, fills a pool of head/tail letter
 * pairs, and spawns one cell from the pool every three seconds while not paused. Spawned cells are
 * added to allGameObject, the list that pause and resume messages are broadcast to and that
 * Sperm.healtChange trims when a cell dies. Finger-down events either work the in-game buttons or
 * send the pill toward the touched point, unless a pinch zoom is in progress.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class GameLoop : MonoBehaviour
{
	public GameObject egg;
	public Egg eggScript;
	public GameObject pill;
	public Pill pillScript;
	public AudioSource audioSourceMain;
	public GameObject particleObje;
	public GameObject nextLevelWindow;
	public GameObject menuWindow;
	public struct spermDivisionStruct
	{
		public byte len;
		public char h;
		public char t;
	}
	public struct spermRandStruct
	{
		public char h;
		public char t;
	}
	
	public GameObject spermPrefab;
	public GameObject[] bonusPrefab;
	public List<GameObject> allGameObject = new List<GameObject> ();
	public bool paused;
	Dictionary<char,Color> spermColor = new Dictionary<char, Color> (){
		{'g',Color.grey},
		{'y',Color.green},
		{'s',Color.yellow},
		{'k',Color.red}
	};
	/// <summary>
	/// Keyed like spermColor; at spawn the head letter sets health and the tail letter adds speed.
	/// </summary>
	Dictionary<char,byte> spermPower = new Dictionary<char, byte>() {
		{'g',1},
		{'y',2},
		{'s',3},
		{'k',4}
	};
	
	/// <summary>
	/// Spawn pool; each entry has an equal chance, so a pair added five times is five times as
	/// likely as one added once.
	/// </summary>
	public List<spermRandStruct> division =new List<spermRandStruct>();
	/// <summary>
	/// Starts at the pool size; Sperm.healtChange lowers it per kill and opens nextLevelWindow when
	/// it reaches 0.
	/// </summary>
	public int spermCount;
	byte divisionNumber=8;
	/// <summary>
	/// Time of the last spawn; it starts at 0, so the first cell appears once Time.time passes 3
	/// seconds.
	/// </summary>
	float gameTime;
	float startTime;
	void spermAdd (spermDivisionStruct div)
	{
		spermRandStruct b=new spermRandStruct();
		byte a;
		b.h=div.h;
		b.t=div.t;
		for(a=0;a<div.len;a++) {
			division.Add(b);
		}
	}
	// Use this for initialization
	void Start ()
	{
		// Pool sizes: divisions 0 and 8 get 48 entries (nine pairs of 5 plus 3), 1 gets 10, 2 gets
		// 15, 3 gets 20, 4 and 5 get 23, and 6 and 7 get 28. Any other value matches no case, so
		// no cells spawn.
		divisionNumber=(byte)PlayerPrefs.GetInt("division");
		startTime=Time.time;
		switch (divisionNumber) {
		case 0:
			spermAdd(new  spermDivisionStruct(){len=5,h='g',t='g'});
			spermAdd(new  spermDivisionStruct(){len=5,h='y',t='g'});
			spermAdd(new  spermDivisionStruct(){len=5,h='y',t='y'});
			spermAdd(new  spermDivisionStruct(){len=5,h='s',t='g'});
			spermAdd(new  spermDivisionStruct(){len=5,h='s',t='y'});
			spermAdd(new  spermDivisionStruct(){len=5,h='s',t='s'});
			spermAdd(new  spermDivisionStruct(){len=5,h='k',t='g'});
			spermAdd(new  spermDivisionStruct(){len=5,h='k',t='y'});
			spermAdd(new  spermDivisionStruct(){len=5,h='k',t='s'});
			spermAdd(new  spermDivisionStruct(){len=3,h='k',t='k'});
			break;
		case 8:
			spermAdd(new  spermDivisionStruct(){len=5,h='g',t='g'});
			spermAdd(new  spermDivisionStruct(){len=5,h='y',t='g'});
			spermAdd(new  spermDivisionStruct(){len=5,h='y',t='y'});
			spermAdd(new  spermDivisionStruct(){len=5,h='s',t='g'});
			spermAdd(new  spermDivisionStruct(){len=5,h='s',t='y'});
			spermAdd(new  spermDivisionStruct(){len=5,h='s',t='s'});
			spermAdd(new  spermDivisionStruct(){len=5,h='k',t='g'});
			spermAdd(new  spermDivisionStruct(){len=5,h='k',t='y'});
			spermAdd(new  spermDivisionStruct(){len=5,h='k',t='s'});
			spermAdd(new  spermDivisionStruct(){len=3,h='k',t='k'});
			break;
		case 1:
			spermAdd(new  spermDivisionStruct(){len=10,h='g',t='g'});
			break;
		case 2:
			spermAdd(new  spermDivisionStruct(){len=5,h='g',t='g'});
			spermAdd(new  spermDivisionStruct(){len=5,h='y',t='g'});
			spermAdd(new  spermDivisionStruct(){len=5,h='y',t='y'});
			break;
		case 3:
			spermAdd(new  spermDivisionStruct(){len=5,h='g',t='g'});
			spermAdd(new  spermDivisionStruct(){len=5,h='y',t='g'});
			spermAdd(new  spermDivisionStruct(){len=5,h='y',t='y'});
			spermAdd(new  spermDivisionStruct(){len=5,h='s',t='g'});
			break;
		case 4:
			spermAdd(new  spermDivisionStruct(){len=5,h='y',t='g'});
			spermAdd(new  spermDivisionStruct(){len=5,h='y',t='y'});
			spermAdd(new  spermDivisionStruct(){len=5,h='s',t='g'});
			spermAdd(new  spermDivisionStruct(){len=5,h='s',t='y'});
			spermAdd(new  spermDivisionStruct(){len=3,h='s',t='s'});
			break;
		case 5:
			spermAdd(new  spermDivisionStruct(){len=5,h='y',t='y'});
			spermAdd(new  spermDivisionStruct(){len=5,h='s',t='g'});
			spermAdd(new  spermDivisionStruct(){len=5,h='s',t='y'});
			spermAdd(new  spermDivisionStruct(){len=5,h='s',t='s'});
			spermAdd(new  spermDivisionStruct(){len=3,h='k',t='g'});
			break;
		case 6:
			spermAdd(new  spermDivisionStruct(){len=5,h='s',t='g'});
			spermAdd(new  spermDivisionStruct(){len=5,h='s',t='y'});
			spermAdd(new  spermDivisionStruct(){len=5,h='s',t='s'});
			spermAdd(new  spermDivisionStruct(){len=5,h='k',t='g'});
			spermAdd(new  spermDivisionStruct(){len=5,h='k',t='y'});
			spermAdd(new  spermDivisionStruct(){len=3,h='k',t='s'});
			break;
		case 7:
			spermAdd(new  spermDivisionStruct(){len=5,h='s',t='y'});
			spermAdd(new  spermDivisionStruct(){len=5,h='s',t='s'});
			spermAdd(new  spermDivisionStruct(){len=5,h='k',t='g'});
			spermAdd(new  spermDivisionStruct(){len=5,h='k',t='y'});
			spermAdd(new  spermDivisionStruct(){len=5,h='k',t='s'});
			spermAdd(new  spermDivisionStruct(){len=3,h='k',t='k'});
			break;
		}
		// The pill and this loop must be in the list so that menu pause and resume messages reach
		// their paused flags.
		allGameObject.Add (pill);
		allGameObject.Add (this.gameObject);
		// In divisions 0 and 8 the pool never shrinks, so this count is the number of kills that
		// opens the win window.
		spermCount=division.Count;
	}
	// Update is called once per frame
	void Update ()
	{
		if (!paused) {
			if (Time.time - gameTime > 3.0f && division.Count > 0) {
				gameTime = Time.time;
				// Picks a random point on the y = 0 plane within ±19 on x and z, with a random yaw
				// of 50–300 degrees; Sperm.Start then turns the cell toward the egg.
				Vector3 pos = new Vector3 (UnityEngine.Random.Range (-19f, 19f), 0, UnityEngine.Random.Range (-19f, 19f));
				Quaternion angle = Quaternion.Euler (0, UnityEngine.Random.Range (50f, 300f), 0);
				GameObject spermPrefabCreated = (GameObject)Instantiate (spermPrefab, pos, angle);
				Sperm spermScriptCreated = spermPrefabCreated.GetComponent<Sperm> ();
			
				// Sperm.Start reads egg, so these fields are set right after Instantiate, before
				// the new cell's first frame.
				spermScriptCreated.eggScript = eggScript;
				spermScriptCreated.egg = egg;
				spermScriptCreated.gameLoopScript = this;
			
			
			
				int spermRand = UnityEngine.Random.Range (0, division.Count);

				spermScriptCreated.head.material.color = spermColor [division [spermRand].h];
				spermScriptCreated.tail.material.color = spermColor [division [spermRand].t];
				// Health is the head's power plus one, and speed gains half the tail's power in
				// integer division; for head 's' and tail 'y', health is 3 + 1 = 4 and speed rises
				// by 2 / 2 = 1, while tail 'g' adds 1 / 2 = 0.
				spermScriptCreated.healt = (byte)(spermPower [division [spermRand].h] + 1);
				spermScriptCreated.speed += spermPower [division [spermRand].t] / 2;
				// Divisions 0 and 8 draw with replacement and keep spawning; the others remove
				// each drawn entry, so at most the pool's count of cells appear.
				if (divisionNumber != 0 && divisionNumber != 8) {
					division.RemoveAt (spermRand);
				}
				allGameObject.Add (spermPrefabCreated);
			}
		}
	}
	
	void OnFingerDown (FingerDownEvent e)
	{
		if (e.Selection) {
			switch (e.Selection.name) {
			// Broadcasts to every listed object, this loop included; objects without the method
			// are skipped.
			case "menu":
				foreach (GameObject item in allGameObject) {
					item.SendMessage ("OnPauseGame", SendMessageOptions.DontRequireReceiver);
				}
				menuWindow.SetActive (true);
				break;	
			case "resume":
				foreach (GameObject item in allGameObject) {
					item.SendMessage ("OnResumeGame", SendMessageOptions.DontRequireReceiver);
				}
				menuWindow.SetActive (false);
				break;
			case "reset":
				Application.LoadLevel ("scene_01");
				break;
			case "nextLevel":
				// Stores the next division, then reloads the level scene, whose Start reads it
				// again.
				PlayerPrefs.SetInt ("division", PlayerPrefs.GetInt ("division") + 1);
				Application.LoadLevel ("scene_01");
				break;
			case "highQualityCheckbox":
				if (particleConrole) {
					particleConrole = false;
				} else {
					particleConrole = true;
				}
				particleObje.SetActive (particleConrole);
				break;
			case "exit":
				if(divisionNumber==8){
					// Seconds since this level started.
					PlayerPrefs.SetFloat("survivorTime", Time.time-startTime);
				}
				Application.LoadLevel ("mainMenu");
				break;
			case "musicCheckbox":
				// soundState starts at 0, so the first tap mutes; the value is applied before it
				// is flipped, so later taps alternate between volume 1 and 0.
				audioSourceMain.volume = soundState;
				soundState = soundState == 0 ? (byte)1 : (byte)0;
				break;
			}
		}
		// Taps made during a pinch, while paused, on nothing, on the fighter, egg, sword or attack
		// collider, or on the menu, resume and exit buttons do not move the fighter.
		if (pinch || paused || !e.Selection || e.Selection.name == "pillAttackCollider"
			|| e.Selection.tag == "pill" || e.Selection.tag == "egg"	
			|| e.Selection.tag == "sword" || e.Selection.name == "menu"
			|| e.Selection.name == "resume" || e.Selection.name == "exit") {
			return;
		}

		
		
		// Both branches set a target on the y = 0 plane and set moveStop so that Pill.Update walks
		// there; tapping a cell aims the fighter at the cell's position rather than at the hit
		// point.
		if (e.Selection.tag == "sperm") {
			RaycastHit hitOne = e.Raycast.Hit3D;
			pillScript.targetVector = new Vector3 (hitOne.point.x, 0, hitOne.point.z);
			pillScript.moveStop = true;
			pillScript.anglePill = Quaternion.LookRotation (e.Selection.gameObject.transform.position - pill.transform.position);
		} else {
			RaycastHit hitOne = e.Raycast.Hit3D;
			pillScript.targetVector=new Vector3(hitOne.point.x,0,hitOne.point.z);
			pillScript.moveStop=true;
			pillScript.anglePill=Quaternion.LookRotation(hitOne.point-pill.transform.position);
		}
	
	}
	public void OnPauseGame ()
	{
		paused = true;
	}
	public void OnResumeGame ()
	{
		paused = false;
	}
	
	void OnTap (TapGesture gesture)
	{
		Camera.main.fieldOfView=24;
	}
	/// <summary>
	/// True from a pinch's start to its end, which blocks tap movement in OnFingerDown.
	/// </summary>
	bool pinch;
	void OnPinch (PinchGesture gesture)
	{
		var phase = gesture.Phase;
		if (phase == ContinuousGesturePhase.Started) {
			pinch = true;
		}
		if (phase == ContinuousGesturePhase.Updated) {
			// Each update changes the field of view by one degree; the limit is checked before the
			// step, so it can reach 61 when widening and 9 when narrowing.
			if (gesture.Delta < 0) {
				if (Camera.main.fieldOfView > 60) {
					return;
				}
				Camera.main.fieldOfView += 1;
			} else {
				if (Camera.main.fieldOfView < 10) {
					return;
				}
				Camera.main.fieldOfView -= 1;
			}		
		}
		if (phase == ContinuousGesturePhase.Ended) {
			pinch = false;
		}
	}
	byte soundState;
	bool particleConrole=true;
}
