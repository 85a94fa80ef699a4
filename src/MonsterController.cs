/*
 * Drives one monster's approach and attack. Enabling it picks a random low or high attack and
 * starts either the normal or the tutorial coroutine. Each coroutine moves the monster with
 * MoveFromTo, bracketed by StartMovement and EndMovement. Attack waits until the player faces the
 * enemy group, then triggers animations and hands the timing to
 * GameplayManager.FadeOutActiveEnemy. All waits, moves and animator speed scale with monsterSpeed,
 * and OnDisable resets the position so the object can be reused.
 */
using UnityEngine;
using System.Collections;
using CoreX;
using System;

public class MonsterController : MonoBehaviour {

	public GameplayManager gameplayManager;
	public Renderer monsterRenderer;
	public Animator monsterAnimator;
	public GameObject monsterParticle;
	public string monsterID;
	public Animator attackIndicatorAnimator;

	public Vector3 startPoint;
	public Vector3 middlePoint;

	public Vector3 lowAttackPoint;
	public Vector3 highAttackPoint;

	public float lowAttackTime;
	public float highAttackTime;

	public float afterLowAttackTime;
	public float afterHighAttackTime;
	public float monsterWaitingTime;

	public float enemyWalkingValue;
	public bool speedBasedWalking = false;
	public bool manualAttackMovement = false;
	public bool isTeleporting = false;
	public bool hasTaunt = false;

	/// <summary>
	/// 0 runs the normal random attack. -1 makes the tutorial a low attack, and any other value
	/// makes it a high attack.
	/// </summary>
	[HideInInspector]public int tutorialMode = 0;
	[HideInInspector]public bool monsterSeen = false;

	bool moveMonster;
	Vector3 destinationPoint;
	/// <summary>
	/// 0 means low attack and 1 means high; Random.Range with ints excludes 2.
	/// </summary>
	int attackType;
	float monsterSpeed = 1;

	
	void OnEnable() {
		monsterRenderer.enabled = true;
		attackType = UnityEngine.Random.Range (0, 2);
		monsterAnimator.Play ("Idle");
		if (tutorialMode == 0) {
			StartCoroutine (MoveToMiddle ());
		} else {
			StartCoroutine (TutorialAttack (tutorialMode));
		}
	}

	/// <summary>
	/// Speeds are added, not multiplied. Going from 1 to 1.5 cuts a 3-second monsterWaitingTime to
	/// 2 seconds and plays animations at 1.5x.
	/// </summary>
	public void IncreaseMonsterSpeed(float value) {
		monsterSpeed += value;
		monsterAnimator.speed = monsterSpeed;
	}

	IEnumerator MoveToMiddle () {
		StartMovement ();
		// Without manual movement the monster walks straight to its chosen attack point. With
		// manual movement it stops at the configured middlePoint, and Attack finishes the walk.
		if (!manualAttackMovement) {
			middlePoint = (attackType == 0)?lowAttackPoint:highAttackPoint;
		}
		yield return StartCoroutine (MoveFromTo(gameObject.transform, gameObject.transform.localPosition, middlePoint, enemyWalkingValue * monsterSpeed, speedBasedWalking));
		EndMovement ();
		StartCoroutine (Attack ());
	}

	IEnumerator Attack (bool isRepeat = false) {
		// Waits until the camera's yaw is within 45 degrees of the enemy root's yaw, so attacks
		// start only while the player looks toward the monsters.
		yield return new WaitUntil (() => {
			Quaternion q = gameplayManager.KasperCamera.gameObject.transform.rotation;
			Vector3 eulerQ = q.eulerAngles;
			return Mathf.Abs(Mathf.DeltaAngle(eulerQ.y, gameplayManager.enemiesRoot.transform.rotation.eulerAngles.y)) < 45;
		});

		if (!isRepeat) {
			if (hasTaunt) {
				monsterAnimator.SetTrigger ("Taunt");
			}
			if (gameObject.GetComponent<AudioSource> ()) {
				gameObject.GetComponent<AudioSource> ().Play ();
			}
			// First attacks taunt, play sound and wait the full time. Repeats wait only a quarter
			// of it.
			yield return new WaitForSeconds (monsterWaitingTime / monsterSpeed);
		} else {
			yield return new WaitForSeconds (0.25f * monsterWaitingTime / monsterSpeed);
		}

		if (manualAttackMovement) {
			// Forces a low attack and starts the move without yielding, so it runs alongside the
			// attack trigger. RepeatAttack stops it with StopAllCoroutines.
			if (monsterID == ApplicationModel.dogMonsterID) {
				attackType = 0;
				StartCoroutine (MoveFromTo (gameObject.transform, gameObject.transform.localPosition, (attackType == 0) ? lowAttackPoint : highAttackPoint, enemyWalkingValue * monsterSpeed, speedBasedWalking));
			} else {
				// Other manual monsters walk to the attack point only on their first attack;
				// RepeatAttack already puts them there.
				if (!isRepeat) {
					StartMovement ();
					yield return StartCoroutine (MoveFromTo (gameObject.transform, gameObject.transform.localPosition, (attackType == 0) ? lowAttackPoint : highAttackPoint, enemyWalkingValue * monsterSpeed, speedBasedWalking));
					EndMovement ();
				}
			}
		}

		if (attackType == 0) {
			attackIndicatorAnimator.SetTrigger ("LowHint");
			monsterAnimator.SetTrigger ("LowAttack");
			// The last argument tells GameplayManager whether the attack is low (true) or high
			// (false), and both durations are divided by monsterSpeed.
			gameplayManager.FadeOutActiveEnemy (lowAttackTime / monsterSpeed, afterLowAttackTime / monsterSpeed, true);
		} else {
			attackIndicatorAnimator.SetTrigger ("HighHint");
			monsterAnimator.SetTrigger ("HighAttack");
			gameplayManager.FadeOutActiveEnemy (highAttackTime / monsterSpeed, afterHighAttackTime / monsterSpeed, false);
		}

		yield return null;
	}

	/// <summary>
	/// Puts the monster back where an attack starts: middlePoint for the dog, after stopping its
	/// coroutines, or the attack point for others. It then runs the shortened repeat attack.
	/// </summary>
	public void RepeatAttack () {
		if(monsterID == ApplicationModel.dogMonsterID) {
			StopAllCoroutines ();
			gameObject.transform.localPosition = middlePoint;
		}
		else {
			gameObject.transform.localPosition = (attackType == 0)?lowAttackPoint:highAttackPoint;
		}
		monsterAnimator.Play ("Idle");
		StartCoroutine (Attack (true));
	}

	/// <summary>
	/// Same approach as MoveToMiddle, but the attack type comes from tutorialMode. The indicator
	/// uses SetBool, so the hint stays on until something clears it.
	/// </summary>
	IEnumerator TutorialAttack (int tutorialAttackType) {
		StartMovement ();
		if (!manualAttackMovement) {
			middlePoint = (tutorialAttackType == -1)?lowAttackPoint:highAttackPoint;
		}
		yield return StartCoroutine (MoveFromTo(gameObject.transform, gameObject.transform.localPosition, middlePoint, enemyWalkingValue * monsterSpeed, speedBasedWalking));
        EndMovement();
		if (hasTaunt) {
			monsterAnimator.SetTrigger ("Taunt");
		}
		gameObject.GetComponent<AudioSource> ().Play ();
		yield return new WaitForSeconds (monsterWaitingTime / monsterSpeed);

		if (manualAttackMovement) {
            StartMovement();
            yield return StartCoroutine (MoveFromTo(gameObject.transform, gameObject.transform.localPosition, (tutorialAttackType == -1)?lowAttackPoint:highAttackPoint, enemyWalkingValue * monsterSpeed, speedBasedWalking));
            EndMovement();
		}

		if (tutorialAttackType == -1) {
			attackIndicatorAnimator.SetBool ("TutorialHigh", true);
			monsterAnimator.SetTrigger ("LowAttack");
		} else {
			attackIndicatorAnimator.SetBool ("TutorialLow", true);
			monsterAnimator.SetTrigger ("HighAttack");
		}

		yield return null;
	}

    /// <summary>
    /// Teleporting monsters hide their renderer and restart the particle by toggling it off and on.
    /// Others switch the animator's Move flag.
    /// </summary>
    void StartMovement()
    {
        if (isTeleporting)
        {
            monsterParticle.SetActive(false);
            monsterParticle.SetActive(true);
            monsterRenderer.enabled = false;
        }
        else
        {
            monsterAnimator.SetBool("Move", true);
        }
    }

    void EndMovement()
    {
        if (isTeleporting)
        {
            monsterParticle.SetActive(false);
            monsterParticle.SetActive(true);
            monsterRenderer.enabled = true;
        }
        else
        {
            monsterAnimator.SetBool("Move", false);
        }
    }

    /// <summary>
    /// With speedBased set, stepValue is distance per second: 2 units/s over 4 units at a 0.02
    /// fixedDeltaTime gives 0.01 per step, so 100 steps take 2 seconds. Otherwise stepValue is the
    /// duration, and 0.02 / 2 gives the same 0.01.
    /// </summary>
    IEnumerator MoveFromTo(Transform objectToMove, Vector3 a, Vector3 b, float stepValue, bool speedBased = false)
    {
        float step;
        if (speedBased) {
            step = (stepValue / (a - b).magnitude) * Time.fixedDeltaTime;
        }
        else {
            step = Time.fixedDeltaTime / stepValue;
        }

        float t = 0;
        while (t <= 1)
        {
            t += step;
            objectToMove.localPosition = Vector3.Lerp(a, b, t);
            yield return new WaitForFixedUpdate();
        }
        // t ends above 1, so the position is snapped to the exact target.
        objectToMove.localPosition = b;
    }

	/// <summary>
	/// Returning to startPoint and clearing monsterSeen lets the next OnEnable begin a fresh
	/// approach.
	/// </summary>
	void OnDisable () {
		gameObject.transform.localPosition = startPoint;
		monsterSeen = false;
		monsterParticle.SetActive (false);
	}
}
