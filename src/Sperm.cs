using UnityEngine;

/// <summary>
/// An attacking cell: walks to the egg, damages it every 2 seconds while touching, and dies when
/// its health runs out.
/// </summary>
public class Sperm : MonoBehaviour
{
	public GameObject egg;
	public Egg eggScript;
	public byte healt;
	public float speed;
	public byte power;
	public byte powerTime;
	public EnergyBar healtBar;
	public Renderer head;
	public Renderer tail;	
	public GameLoop gameLoopScript;
	public Animator spermAnimator;
	public bool moveStop;
	public GameObject hitPrefab;
	GameObject hitPrefabCreated;
	bool touchEgg;
	public float touchEggTime;
	public bool touchSword;
	/// <summary>
	/// Starts at MaxValue; Sword sets the real time on first hit.
	/// </summary>
	public float touchSwordTime=float.MaxValue;
	// Use this for initialization
	void Start ()
	{
		healtBar.valueMax = healt;
		healtBar.valueCurrent = healt;
		moveStop = true;
		// Start needs egg to be assigned; GameLoop sets it beside eggScript on spawned cells.
		transform.LookAt (egg.transform);
	}
	public bool paused;
	// Update is called once per frame
	void Update ()
	{
		if (!paused) {
			if (moveStop) {
				transform.position = Vector3.MoveTowards (transform.position, egg.transform.position, speed * 0.03f);
				if (transform.position.Equals (egg.transform.position)) {
					moveStop = false;
				}
			}
			// Clears touchSword 0.7 seconds after a hit, so one contact cannot land hits faster
			// than that.
			if (touchSword && Time.time - touchSwordTime > 0.7f) {
				touchSwordTime = Time.time;
				touchSword = false;
			}
			// Egg damage equals power per hit, every 2 seconds while touchEgg is set; leaving the egg
			// clears it.
			if (touchEgg && Time.time - touchEggTime > 2f) {
			
				touchEggTime = Time.time;
				if (eggScript) {
					StartCoroutine (eggScript.healtChange (power * -1));
				}
			}
		}
	}
	
	void OnCollisionEnter (Collision coll)
	{
		if (coll.gameObject.tag == "egg") {
			moveStop = false;
			touchEgg = true;
			Vector3 effectPosition = new Vector3 (transform.position.x, transform.position.y + 1, transform.position.z);
			Quaternion angle = Quaternion.Euler (transform.eulerAngles.x, transform.eulerAngles.y + 180, transform.eulerAngles.z);
			// Reuses one hit effect per cell; OnCollisionExit only hides it.
			if (!hitPrefabCreated) {
				hitPrefabCreated = (GameObject)Instantiate (hitPrefab, effectPosition, angle);
			} else {
				hitPrefabCreated.transform.position = effectPosition;
				hitPrefabCreated.transform.rotation = angle;
				hitPrefabCreated.SetActive (true);
			}
		} else if (coll.gameObject.name == "pill") {
			moveStop = false;
		}
	}
	
	void OnCollisionExit (Collision coll)
	{
		
		if (coll.gameObject.tag == "egg") {
			moveStop = true;
			touchEgg = false;
			if (hitPrefabCreated) {
				hitPrefabCreated.SetActive (false);
			}
		} else if (coll.gameObject.name == "pill") {
			// After leaving the fighter a cell moves again only if it is not touching the egg.
			if (!touchEgg) {
				moveStop = true;
			}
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




	
	
	public void healtChange (int h)
	{
		healtBar.valueCurrent += h;
		// healt is a byte: adding -1 as a byte subtracts 1 and wraps 0 to 255, so the <= 0 test
		// only passes at exactly 0.
		healt += (byte)h;

		if (healt <= 0) {
			Destroy (gameObject);
			if (hitPrefabCreated) {
				Destroy (hitPrefabCreated);
			}
			gameLoopScript.spermCount--;
			// The kill that uses up the pool count opens the win window.
			if (gameLoopScript.spermCount <= 0) {
				foreach (GameObject item in gameLoopScript.allGameObject) {
					item.SendMessage ("OnPauseGame", SendMessageOptions.DontRequireReceiver);
				}
				gameLoopScript.nextLevelWindow.SetActive (true);
				int division = PlayerPrefs.GetInt ("division");
				string divString = "division" + (division + 1);
				// Unlocks the next division by writing "division" plus one higher number, e.g.
				// clearing 3 sets "division4" to 1.
				PlayerPrefs.SetInt (divString, 1);
			}
			gameLoopScript.allGameObject.Remove (this.gameObject);
		} 
	}
}//class
