/*
 * Runs the dodge loop. Start either plays a two-step tutorial with enemies[0] or goes straight to
 * gameplay, which starts health regeneration and spawns one random monster at a time from a
 * rotated root. Motion (VR), swipes or keys set playerState to Jump or Crouch. FadeOutActiveEnemy
 * is given an attack's timing and, when the attack lands, compares playerState with the attack
 * height to either score or take damage. Points raise monster speed each wave, and health at zero
 * runs GameOver, which animates the death, shows the summary and moves the camera to the cube
 * zone. blockInput gates the VR, editor and swipe input paths.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using CoreX;
using UnityEngine.VR;

public class GameplayManager : MonoBehaviour
{
	/// <summary>
	/// True from the moment a dodged monster is deactivated until the next one spawns.
	/// </summary>
	[HideInInspector]
	public bool blockRadar;
	public GameObject enemiesRoot;
	public UniversalVRViewer uv;
	public GameObject playerCam;
	// The camera the player looks through; monsters attack once it faces them.
	public Camera KasperCamera;
	public GameObject adDarkness;
	public InGameUIManager uiManager;

	public float jumpForce;
	public float crouchAmount;
	public float regenerateTime;
	public int regenerateAmount;

	public Transform[] enemies;

	public int enemyDamage;
	public int enemiesInWave;
	public float enemiesSpeedToAdd;
	public float enemyWalkingSpeed;
	public Slider healthBar;
	public GameObject bloodEffect;
	public GameObject clawsEffect;
	public GameObject lightingEffect;
	public Color dieEffectColor;
	public Color clawsEffectColor;
	public Animator playerAnimator;
	public Animator playerAnimatorVR;
	public AudioSource lightingsAudio;
	public Transform cubeZonePosition;
	public GameObject rain;
	[HideInInspector]
	public PlayerState playerState = PlayerState.Idle;

	/// <summary>
	/// Regeneration caps this at 100, but damage can take it to zero or below, which starts
	/// GameOver.
	/// </summary>
	private int health = 100;
	int currentEnemyIndex;
	int gameScore = 0;
	int currentHighScore = 0;
	bool blockInput;
	bool blockCrouch;
	bool blockHorizontalRotation;
	/// <summary>
	/// Seconds the vertical acceleration has stayed past the jump or crouch threshold. Each counter
	/// resets to zero as soon as the value drops back.
	/// </summary>
	float upFramesTime = 0;
	float downFramesTime = 0;
	Vector3 gravity; // Estimated gravity direction
	Vector3 linearAcceleration;
	float crouchSensitivity;
	float jumpSensitivity;
	/// <summary>
	/// Low-pass weight: on each filter step, gravity keeps this fraction of its old value and takes
	/// the rest from the new reading.
	/// </summary>
	private const float accelerationAlpha = 0.9862763f;
	/// <summary>
	/// Thresholds on linear acceleration y. Above the crouch value counts as a crouch and below the
	/// jump value counts as a jump. LOW_END builds use the LowEnd pair.
	/// </summary>
	const float crouchSensitivityLowEnd = 0.3f;
	const float jumpSensitivityLowEnd = -0.6f;
	const float crouchSensitivityHighEnd = 0.4f;
	const float jumpSensitivityHighEnd = -0.4f;
	AccelFallBackCamera accel;

	/// <summary>
	/// Number of monsters SpawnEnemy can pick from: two, plus the PlayerPrefs value of each name in
	/// monstersForUnlocking added in Start (e.g. Monster3 = 1 gives 3). enemies needs at least this
	/// many entries.
	/// </summary>
	private int monstersCount = 2;
	private string[] monstersForUnlocking = new string[] { "Monster3", "Monster4" };

	public enum PlayerState { Crouch, Idle, Jump };

	// Use this for initialization
	void Start()
	{
		CxApi.Ads.CacheAd ();
        foreach (string str in monstersForUnlocking) 
		{
			monstersCount += PlayerPrefs.GetInt (str, 0); 
		}

        // "game-start" event is only tracked right after the game starts
        CxApi.Analytics.TrackEvent ("game-start");

		InitialSetup();
		StartCoroutine(PlayLightingSound());

		// VR and non-VR keep separate tutorial flags, so each mode shows its tutorial until it is
		// completed in that mode. Both branches load the stored high score.
		if ((CxApi.VR.IsVREnabled ()) ? (PlayerPrefs.GetInt ("tutorialShownVR", 0) == 1) : (PlayerPrefs.GetInt ("tutorialShown", 0) == 1))
		{
			currentHighScore = PlayerPrefs.GetInt ("highScore", 0);
			StartGameplay();
		}
		else
		{
			currentHighScore = PlayerPrefs.GetInt ("highScore", 0);
			StartCoroutine( StartTutorial() );
		}

	}



	void Update()
	{
		if (!blockInput)
		{
			if (CxApi.VR.IsVREnabled())
				CheckVrInput();
			CheckEditorInput();
		}
		// Set after death in LOW_END VR; the viewer's yaw is zeroed every frame while pitch and
		// roll still follow it.
		if (blockHorizontalRotation)
		{
			uv.gameObject.transform.eulerAngles = new Vector3( uv.gameObject.transform.eulerAngles.x, 0, uv.gameObject.transform.eulerAngles.z );
		}
	}

	public void OnCubeExpand ()
	{
		// A new ad can only be shown after completing the cooldown period.
		CxApi.Ads.IssueAdCooldown();
		rain.SetActive (false);
	}

	public void OnCubeClosed ()
	{
		rain.SetActive (true);
	}

	
		
		
	void InitialSetup()
	{
		CxApi.Ads.PrepareExperienceAd(CoreX.PrepareExperienceAdMode.Current);
		// The fallback camera stays disabled during play; MoveCameraToCubeZone re-enables it after
		// death in LOW_END VR.
		accel = GameObject.FindObjectOfType<AccelFallBackCamera> ();
		if (accel)
		{
			accel.deadZone = 359;
			accel.enabled = false;
		}
		if (CxApi.Settings.HasBuildFlag ("LOW_END"))
		{
			// LOW_END seeds the gravity estimate from the raw accelerometer so the filter in
			// GetAccelerationVector starts from the current reading; other builds enable the gyro
			// for its userAcceleration.
			gravity = Input.acceleration;
			crouchSensitivity = crouchSensitivityLowEnd;
			jumpSensitivity = jumpSensitivityLowEnd;
		}
		else
		{
			Input.gyro.enabled = true;
			crouchSensitivity = crouchSensitivityHighEnd;
			jumpSensitivity = jumpSensitivityHighEnd;
		}
		if (!CxApi.VR.IsVREnabled())
		{
			// Without VR the viewer gets touch rotation and swipe detection. Swipes reach
			// CheckNormalInput through a static event, which OnDestroy unsubscribes.
			uv.gameObject.AddComponent<CameraRotation>();
			uv.gameObject.AddComponent<SwipeDetect> ();
			SwipeDetect.swipeEvent += CheckNormalInput;
		}
	}



	void OnCollisionEnter(Collision collision)
	{
		// Landing is the only way a jump ends. Jump and Crouch both require Idle, so neither can
		// start again until the player touches ground.
		if (collision.gameObject.tag == "Ground")
			playerState = PlayerState.Idle;
	}

	void StartGameplay()
	{
		StartCoroutine(RegenerateHealth());
		SpawnEnemy ();
	}

	/// <summary>
	/// Two scripted steps with enemies[0]: tutorialMode -1 with a jump prompt, then 1 with a crouch
	/// prompt. Each step slows and then freezes the monster animation, unblocks input and waits for
	/// the required state. It then resumes the animation and hides the monster.
	/// </summary>
	IEnumerator StartTutorial()
	{
		blockInput = true;
		enemies [0].GetComponent<MonsterController> ().tutorialMode = -1;
		enemies [0].gameObject.SetActive (true);
		yield return new WaitForSeconds (6.5f);
		enemies [0].GetComponent<MonsterController> ().monsterAnimator.speed = 0.2f;
		yield return new WaitForSeconds (0.75f);
		uiManager.ActivateTutorialStep (0, true);
		blockInput = false;
		enemies [0].GetComponent<MonsterController> ().monsterAnimator.speed = 0;
		yield return new WaitUntil(() => (playerState == PlayerState.Jump));
		blockInput = true;
		uiManager.ActivateTutorialStep (0, false);
		yield return new WaitForSeconds (0.1f);
		enemies [0].GetComponent<MonsterController> ().attackIndicatorAnimator.SetBool ("TutorialHigh", false);
		enemies [0].GetComponent<MonsterController> ().monsterAnimator.speed = 1;
		enemies [0].gameObject.SetActive (false);
		yield return null;

		enemies [0].GetComponent<MonsterController> ().monsterAnimator.Play ("Idle");
		enemies [0].GetComponent<MonsterController> ().tutorialMode = 1;
		enemies [0].gameObject.SetActive (true);
		yield return new WaitForSeconds (7);
		enemies [0].GetComponent<MonsterController> ().monsterAnimator.speed = 0.3f;
		yield return new WaitForSeconds (1.1f);
		uiManager.ActivateTutorialStep (1, true);
		blockInput = false;
		enemies [0].GetComponent<MonsterController> ().monsterAnimator.speed = 0;
		yield return new WaitUntil(() => (playerState == PlayerState.Crouch));
		uiManager.ActivateTutorialStep (1, false);
		enemies [0].GetComponent<MonsterController> ().monsterAnimator.speed = 1;
		yield return new WaitForSeconds (0.1f);
		enemies [0].GetComponent<MonsterController> ().attackIndicatorAnimator.SetBool ("TutorialLow", false);
		enemies [0].gameObject.SetActive (false);
		yield return null;

		// The flag is written only after both steps, so leaving mid-tutorial shows it again next
		// time.
		if (CxApi.VR.IsVREnabled())
			PlayerPrefs.SetInt("tutorialShownVR", 1);
		else
			PlayerPrefs.SetInt("tutorialShown", 1);
		enemies [0].GetComponent<MonsterController> ().tutorialMode = 0;
		StartGameplay();
	}

	IEnumerator PlayLightingSound()
	{
		// Random.Range with ints excludes the upper bound, so waitTime is 0–9. The routine
		// restarts itself after 9 + waitTime seconds and repeats indefinitely.
		int waitTime = Random.Range (0, 10);
		lightingsAudio.pitch = Random.Range (0.4f, 1.6f);
		lightingsAudio.Play ((ulong) waitTime);
		yield return new WaitForSeconds (9 + waitTime);
		StartCoroutine (PlayLightingSound ());
	}
	void OnDestroy ()
	{
		SwipeDetect.swipeEvent -= CheckNormalInput;
	}

	#region movement control

	/// <summary>
	/// An action fires only after y stays past its threshold for more than 0.09 s of summed frame
	/// time, e.g. six consecutive frames at 60 fps. The counters keep growing afterwards, but
	/// Crouch and Jump ignore calls unless the player is Idle.
	/// </summary>
	void CheckVrInput()
	{
		Vector3 currentAccleration = GetAccelerationVector();
		if (currentAccleration.y > crouchSensitivity)
		{
			downFramesTime += Time.deltaTime;
			if (downFramesTime > 0.09f)
				StartCoroutine(Crouch());
		}
		else
			downFramesTime = 0;

		if (currentAccleration.y < jumpSensitivity)
		{
			upFramesTime += Time.deltaTime;
			if (upFramesTime > 0.09f)
				Jump();
		}
		else
			upFramesTime = 0;
	}

	Vector3 GetAccelerationVector ()
	{
		if (CxApi.Settings.HasBuildFlag ("LOW_END"))
		{
			// High pass filter from https://developer.gamedevelopment.blackberry.com/2012/08/acceleration-and-orientation/
			gravity = accelerationAlpha * gravity + (1-accelerationAlpha) * Input.acceleration;
			// Subtracting the slowly updated gravity leaves quick movements. E.g. gravity (0,-1,0)
			// and a reading of y -1.7 move gravity to about -1.0096, giving linear y of about
			// -0.69, which is below the LOW_END jump value.
			linearAcceleration = Input.acceleration - gravity;
			return linearAcceleration;
		}
		else
			return Input.gyro.userAcceleration;
	}

	void CheckNormalInput(SwipeDetect.SwipeDirection state)
	{
		if (!blockInput)
		{
			// Any swipe direction other than Up is treated as a crouch.
			if (state == SwipeDetect.SwipeDirection.Up)
				Jump();
			else
				StartCoroutine(Crouch());
		}
	}

	void CheckEditorInput()
	{
		// Keys are checked on every platform whenever input isn't blocked; F1 adds one wave's
		// speed increment to every monster.
		if (Input.GetKeyDown(KeyCode.Space))
			Jump();
		else if (Input.GetKeyDown(KeyCode.LeftShift))
			StartCoroutine(Crouch());
		else if (Input.GetKeyDown(KeyCode.F1))
			foreach (Transform enemy in enemies)
				enemy.gameObject.GetComponent<MonsterController>().IncreaseMonsterSpeed(enemiesSpeedToAdd);
	}

	void Jump()
	{
		// The state returns to Idle only in OnCollisionEnter with the ground.
		if (playerState != PlayerState.Idle)
			return;
		playerState = PlayerState.Jump;
		gameObject.GetComponent<Rigidbody>().AddForce(jumpForce * Vector3.up, ForceMode.Impulse);	
	}

	/// <summary>
	/// Lowers the camera by crouchAmount over about 0.15 s, holds for 0.5 s, then raises it back
	/// and returns to Idle. The whole span counts as Crouch for FadeOutActiveEnemyRoutine.
	/// </summary>
	IEnumerator Crouch()
	{
		if( playerState != PlayerState.Idle || blockCrouch )
			yield break;
		playerState = PlayerState.Crouch;

		float position = playerCam.transform.localPosition.y;
		float newPosition = playerCam.transform.localPosition.y - crouchAmount;

		float tempPosition;
		for (float t = 0; t < 1; t += Time.deltaTime / 0.15f)
		{
			tempPosition = Mathf.Lerp(position, newPosition, t);
			playerCam.transform.localPosition = new Vector3(playerCam.transform.localPosition.x, tempPosition, playerCam.transform.localPosition.z);
			yield return null;
		}
		// The loop stops before t reaches 1, so the end height is set exactly here; x and z are
		// also reset to 0.
		playerCam.transform.localPosition = new Vector3(0, newPosition, 0);

		yield return new WaitForSeconds(0.5f);

		position = playerCam.transform.localPosition.y;
		newPosition = playerCam.transform.localPosition.y + crouchAmount;

		for (float t = 0; t < 1; t += Time.deltaTime / 0.15f)
		{
			tempPosition = Mathf.Lerp(position, newPosition, t);
			playerCam.transform.localPosition = new Vector3(playerCam.transform.localPosition.x, tempPosition, playerCam.transform.localPosition.z);
			yield return null;
		}
		playerCam.transform.localPosition = new Vector3(0, newPosition, 0);
		playerState = PlayerState.Idle;

		// LOW_END builds block a new crouch for 0.25 s after standing up.
		if (CxApi.Settings.HasBuildFlag ("LOW_END"))
		{
			blockCrouch = true;
			yield return new WaitForSeconds (0.25f);
			blockCrouch = false;
		}
	}

	/// <summary>
	/// Turns the camera toward the target yaw at about 50 degrees per second. E.g. a 90° gap with
	/// fixedDeltaTime 0.02 gives a step of about 0.011, so roughly 90 physics steps (1.8 s). A zero
	/// gap exits at once, and the last line snaps to the exact target.
	/// </summary>
	IEnumerator AutoRotatePlayer(Quaternion rotationAngles)
	{
		float angleDelta = Mathf.DeltaAngle (playerCam.transform.rotation.eulerAngles.y, rotationAngles.eulerAngles.y);
		if (angleDelta == 0)
			yield break;
		
		float step = 50 / Mathf.Abs (angleDelta) * Time.fixedDeltaTime;
		float t = 0;
		Quaternion initialAngle = playerCam.transform.rotation;
		while (t <= 1)
		{
			t += step;
			playerCam.transform.rotation = Quaternion.Lerp (initialAngle, rotationAngles, t);
			yield return new WaitForFixedUpdate ();
		}

		playerCam.transform.rotation = rotationAngles;
	}

	#endregion movement control

	#region enemy controll + gameplay handling
	void SpawnEnemy()
	{
		// The index is below monstersCount, so only unlocked monsters appear.
		currentEnemyIndex = Random.Range(0, monstersCount);
		uiManager.ChangeRadarSprite (currentEnemyIndex);

		// Turns the root by 0, 90, 180 or 270 degrees, so the monster comes from one of four
		// sides.
		enemiesRoot.transform.rotation *= Quaternion.AngleAxis(Random.Range(0, 4) * 90, Vector3.up);

		enemies[currentEnemyIndex].gameObject.SetActive(true);
		// LOW_END VR turns the camera toward the new side automatically.
		if (CxApi.Settings.HasBuildFlag ("LOW_END") && CxApi.VR.IsVREnabled ())
			StartCoroutine (AutoRotatePlayer (enemiesRoot.transform.rotation));
	}

    public void FadeOutActiveEnemy(float attackTime, float afterAttackTime, bool isLowAttack)
	{
		StartCoroutine(FadeOutActiveEnemyRoutine (attackTime, afterAttackTime, isLowAttack));
	}

    /// <summary>
    /// Waits attackTime and then samples playerState once: a low attack is dodged by Jump and a
    /// high one by Crouch.
    /// </summary>
    IEnumerator FadeOutActiveEnemyRoutine(float attackTime, float afterAttackTime, bool isLowAttack)
	{
		yield return new WaitForSeconds(attackTime);
		bool enemyDodged = false;

		if (isLowAttack)
			enemyDodged = playerState == PlayerState.Jump;
		else
			enemyDodged = playerState == PlayerState.Crouch;
		
        if( enemyDodged )
		{
			gameScore++;
			// currentHighScore keeps the value loaded in Start, so every point above it is written
			// again.
			if (gameScore > currentHighScore)
				PlayerPrefs.SetInt("highScore", gameScore);
			uiManager.ChangeScore(gameScore);
			SetDifficulty();
			yield return new WaitForSeconds(afterAttackTime);

			// Imp and flying monsters start their particle and hide 0.3 s later, then wait 0.7 s.
			// Monster1 and dog hide at once and wait 0.7 s. Other IDs skip the effect.
			if (enemies[currentEnemyIndex].gameObject.GetComponent<MonsterController>().monsterID == ApplicationModel.impMonsterID || enemies[currentEnemyIndex].gameObject.GetComponent<MonsterController>().monsterID == ApplicationModel.flyingMonsterID)
			{
				enemies[currentEnemyIndex].gameObject.GetComponent<MonsterController>().monsterParticle.SetActive (true);
				yield return new WaitForSeconds (0.3f);
				enemies[currentEnemyIndex].gameObject.GetComponent<MonsterController>().monsterRenderer.enabled = false;
				yield return new WaitForSeconds (0.7f);

			}
			else if (enemies [currentEnemyIndex].gameObject.GetComponent<MonsterController> ().monsterID == ApplicationModel.monster1ID || enemies[currentEnemyIndex].gameObject.GetComponent<MonsterController>().monsterID == ApplicationModel.dogMonsterID)
			{
				enemies [currentEnemyIndex].gameObject.GetComponent<MonsterController> ().monsterParticle.SetActive (true);
				enemies[currentEnemyIndex].gameObject.GetComponent<MonsterController>().monsterRenderer.enabled = false;
				yield return new WaitForSeconds (0.7f);
			}
			enemies[currentEnemyIndex].gameObject.SetActive(false);
			blockRadar = true;
			
			// A one-second gap with no monster before the next spawn; the radar is blocked for
			// that time.
			yield return new WaitForSeconds(1.0f);
	        SpawnEnemy();
			blockRadar = false;
		}
		else
		{
			// With 100 health and damage 34, hits leave 66, 32 and then -2, so the third hit
			// starts GameOver unless regeneration adds health in between.
			health -= enemyDamage;
			uiManager.SetHealthBarValue (health);
			if (health <= 0)
				StartCoroutine (GameOver());
			else
			{
				StartCoroutine (HitTakenRoutine ());
				yield return new WaitForSeconds(afterAttackTime);
				// Range(1, 4) gives 90, 180 or 270, so a repeated attack never comes from the same
				// side as the last one.
				enemiesRoot.transform.rotation *= Quaternion.AngleAxis(Random.Range(1, 4) * 90, Vector3.up);
				if (CxApi.Settings.HasBuildFlag ("LOW_END") && CxApi.VR.IsVREnabled ())
					StartCoroutine (AutoRotatePlayer (enemiesRoot.transform.rotation));
				enemies[currentEnemyIndex].gameObject.GetComponent<MonsterController>().RepeatAttack();
			}
		}
	}

	/// <summary>
	/// Plays the hit sound and the health bar animation, then fades the blood overlay to
	/// dieEffectColor and back, 0.25 s each way.
	/// </summary>
	IEnumerator HitTakenRoutine()
	{
		gameObject.GetComponent<AudioSource> ().Play ();
		if (CxApi.VR.IsVREnabled ())
			playerAnimatorVR.Play ("HealthbarAnimation", -1, 0f);
		else
			playerAnimator.Play ("HealthbarAnimation", -1, 0f);
		bloodEffect.SetActive (true);
		Color bloodColor = bloodEffect.GetComponent<MeshRenderer> ().material.GetColor ("_Color");
		for (float t = 0; t < 1; t += Time.deltaTime / 0.25f)
		{
			bloodEffect.GetComponent<MeshRenderer> ().material.SetColor ("_Color", Color.Lerp (bloodColor, dieEffectColor, t));
			yield return null;
		}
		for (float t = 0; t < 1; t += Time.deltaTime / 0.25f)
		{
			bloodEffect.GetComponent<MeshRenderer> ().material.SetColor ("_Color", Color.Lerp (dieEffectColor, bloodColor, t));
			yield return null;
		}
		bloodEffect.SetActive (false);
	}

	void SetDifficulty()
	{
		// Every enemiesInWave-th point speeds up all monsters, active or not (e.g. with 5, scores
		// 5, 10 and 15). enemiesInWave must not be zero, because integer modulo by zero throws.
		if (gameScore % enemiesInWave == 0)
		{
			foreach( Transform enemy in enemies )
				enemy.gameObject.GetComponent<MonsterController>().IncreaseMonsterSpeed (enemiesSpeedToAdd);
		}
	}

	/// <summary>
	/// Every regenerateTime seconds adds regenerateAmount, capped at 100 (e.g. 95 + 10 becomes
	/// 100), then restarts itself.
	/// </summary>
	IEnumerator RegenerateHealth()
	{
		yield return new WaitForSeconds(regenerateTime);
		if (health < 100)
		{
			health += regenerateAmount;
			if (health > 100)
				health = 100;
			uiManager.SetHealthBarValue (health);
		}
		StartCoroutine(RegenerateHealth());
	}



	/// <summary>
	/// Shows the game-over UI, plays the Die animation and fades the overlay to dieEffectColor and
	/// then to black. It then hides the monster and lightning, shows the summary, moves the camera,
	/// clears the overlay and finally resets gameScore.
	/// </summary>
	IEnumerator GameOver()
	{
		gameObject.GetComponent<AudioSource> ().Play ();
		if (enemies [currentEnemyIndex].gameObject.GetComponent<MonsterController> ().monsterID == ApplicationModel.dogMonsterID)
			enemies [currentEnemyIndex].gameObject.SetActive (false);	
		uiManager.OnGameOver ();
		if (!CxApi.VR.IsVREnabled())
		{
			uv.gameObject.GetComponent<CameraRotation> ().enabled = false;
			// Input and touch rotation are stopped here only without VR.
			blockInput = true;	
		}
		gameObject.GetComponent<Animator> ().enabled = true;
		// Angle is the root's yaw rounded to whole degrees, e.g. 89.99 becomes 90.
		gameObject.GetComponent<Animator> ().SetInteger ("Angle", Mathf.RoundToInt( enemiesRoot.transform.rotation.eulerAngles.y ) );
		gameObject.GetComponent<Animator> ().SetTrigger ("Die");
		gameObject.GetComponent<Collider> ().enabled = false;
		// With the collider off and every constraint frozen, physics no longer moves the body
		// during the death animation.
		gameObject.GetComponent<Rigidbody> ().constraints = RigidbodyConstraints.FreezeAll;
		bloodEffect.SetActive(true);
		Color bloodColor = bloodEffect.GetComponent<MeshRenderer>().material.GetColor("_Color");
		for (float t = 0; t < 1; t += Time.deltaTime / 1)
		{
			bloodEffect.GetComponent<MeshRenderer>().material.SetColor("_Color", Color.Lerp(bloodColor, dieEffectColor, t));
			yield return null;
		}
		for (float t = 0; t < 1; t += Time.deltaTime / 1)
		{
			bloodEffect.GetComponent<MeshRenderer>().material.SetColor("_Color", Color.Lerp(dieEffectColor, Color.black, t));
			yield return null;
		}

		yield return new WaitForSeconds(1.5f);
		enemies[currentEnemyIndex].gameObject.SetActive(false);
		lightingEffect.SetActive (false);
		uiManager.SetGameSummaryScore (gameScore);
		MoveCameraToCubeZone ();
		for (float t = 0; t < 1; t += Time.deltaTime / 1)
		{
			bloodEffect.GetComponent<MeshRenderer>().material.SetColor("_Color", Color.Lerp(Color.black, new Color(0, 0, 0, 0), t));
			yield return null;
		}
		bloodEffect.SetActive(false);
		gameScore = 0;
	}

	void MoveCameraToCubeZone()
	{
		RenderSettings.fog = false;
		playerCam.transform.SetParent (cubeZonePosition, false);
		// SetParent with false keeps the old local offset, so the world position is set explicitly
		// afterwards.
		playerCam.transform.position = cubeZonePosition.position;
		if (!CxApi.VR.IsVREnabled())
			uv.gameObject.transform.rotation = Quaternion.Euler( new Vector3( 0,0,0)); 
		else
		{
			// LOW_END VR zeroes the camera rotation, re-enables the fallback camera and sets
			// blockHorizontalRotation, which Update enforces; other VR builds recenter tracking
			// instead.
			if (CxApi.Settings.HasBuildFlag ("LOW_END"))
			{
				playerCam.transform.rotation = Quaternion.Euler (new Vector3 (0, 0, 0));
				if (accel)
					accel.enabled = true;
				blockHorizontalRotation = true;
			}
			else
				InputTracking.Recenter ();
		}
	}
	#endregion enemy control + gameplay handling

}
