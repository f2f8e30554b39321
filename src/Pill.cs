/*
 * Moves and turns the fighter and runs its attack animations. GameLoop sets targetVector,
 * anglePill and moveStop on a tap. Update then slerps toward anglePill and, while moveStop is
 * true, steps toward the target with the camera and menu window following. Collisions with cells
 * count them in spermTouchCount, stop movement and start one attack at a time, which Update clears
 * once the count drops to zero.
 */
using UnityEngine;

public class Pill : MonoBehaviour
{
	public GameObject gameMenuWindow;
	public Animator pillAnimator;
	public Quaternion anglePill;
	public Vector3 targetVector;
	public float speed;
	public bool moveStop;
	public int spermTouchCount;
	public bool isAttack;
	public bool isRange;
	/// <summary>
	/// Attack number table: 1 appears seven times, 2 twice and 3 once, so attack1 is picked 70% of
	/// the time.
	/// </summary>
	byte[] attackRandArray ={1,1,1,3,1,2,1,2,1,1};
	string whichAttack;
	// Use this for initialization
	void Start ()
	{
		moveStop = true;
		whichAttack = "attack1";
	}
	bool run;
	public bool paused;
	// Update is called once per frame
	void Update ()
	{
		if (!paused) {
			transform.rotation = Quaternion.Slerp (transform.rotation, anglePill, speed * 0.05f);        
			// While no cell is touching, the count is clamped to 0 and the current attack bool is
			// cleared every frame.
			if (spermTouchCount <= 0) {
				spermTouchCount = 0;
				isAttack = false;
				attackRest ();
			}
			if (moveStop) {
				transform.position = Vector3.MoveTowards (transform.position, targetVector, speed * 0.05f);
				Camera.main.transform.position = new Vector3 (transform.position.x, 20, transform.position.z + 20);
				gameMenuWindow.transform.position=new Vector3 (transform.position.x-4, 8, transform.position.z + 5);
				// MoveTowards lands exactly on the target, so equality marks arrival and ends the
				// move.
				if (transform.position.Equals (targetVector)) {
					if (run) {
						run = false;
						pillAnimator.SetBool ("run", false);

						moveStop = false;
					}
				} else {
					if (!run) {
						run = true;
						pillAnimator.SetBool ("run", true);
					}
				}

			} else {
				if (run) {
					run = false;
					pillAnimator.SetBool ("run", false);
				}
			}
		}
	}


	void attackChange ()
	{
		whichAttack = "attack" + attackRandArray [Random.Range (0, attackRandArray.Length)];
	}
	void OnCollisionEnter (Collision coll)
	{
		if (coll.gameObject.tag == "sperm") {
			spermTouchCount++;
			moveStop = false;
			if (run) {
				run = false;
				pillAnimator.SetBool ("run", false);
			}
			// A new attack starts only when none is running; OnCollisionStay starts another for a
			// cell still touching after the last attack ended.
			if (!isAttack) {
				attackChange ();
				isAttack = true;
				pillAnimator.SetBool (whichAttack, true);
				anglePill = Quaternion.LookRotation (coll.gameObject.transform.position - transform.position);
			}
		} else if (coll.gameObject.name == "egg") {
			moveStop = false;
		}
	}
	void OnCollisionStay (Collision coll)
	{
		if (coll.gameObject.tag == "sperm" && !isAttack) {
			spermTouchCount++;
			isAttack = true;
			pillAnimator.SetBool (whichAttack, true);
			anglePill = Quaternion.LookRotation (coll.gameObject.transform.position - transform.position);
		}
	}
	
	void OnCollisionExit (Collision coll)
	{
		if (coll.gameObject.tag == "sperm") {
			spermTouchCount--;
		}
	}
	
	void attackRest ()
	{
		pillAnimator.SetBool (whichAttack, false);
	}




	public void OnPauseGame ()
	{
		paused = true;
	}
	public void OnResumeGame ()
	{
		paused = false;
	}



}//class
