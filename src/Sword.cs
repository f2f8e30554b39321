/*
 * Deals the fighter's sword damage. A cell struck while Pill.isAttack is true loses one health,
 * then ignores further sword hits until Sperm.Update clears touchSword 0.7 seconds later.
 */
using UnityEngine;

public class Sword : MonoBehaviour {
	
	public GameObject pill;
	public Pill pillScript;
	public Animator pillAnimator;
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	public bool paused;
	void OnCollisionEnter (Collision coll)
	{
		if (coll.gameObject.tag == "sperm") {
			if(!pillScript.isAttack){
				return;
			}
			Sperm spermScript=coll.gameObject.GetComponent<Sperm> ();
			
			if (!spermScript.touchSword) {
				spermScript.touchSwordTime = Time.time;
				spermScript.touchSword = true;
				// A cell at 1 health dies from this hit, so it is taken off the fighter's touch
				// count first.
				if(spermScript.healt<=1){
					pillScript.spermTouchCount--;	
				}
				spermScript.healtChange (-1);
				Animator Spermanim = coll.gameObject.GetComponent<Animator> ();
				Spermanim.SetBool ("hit1", true);
			}
		}
	}
	void OnCollisionExit (Collision coll)
	{
		if (coll.gameObject.tag == "sperm") {
			Animator Spermanim = coll.gameObject.GetComponent<Animator> ();
			Spermanim.SetBool ("hit1", false);
		}
	}
}
