// The host's scenes: each builder creates the objects that the scene file would hold, with the links and inspector values the scripts expect.
// Art is a blank placeholder (a named Sprite); buttons are objects whose Text says what they are.
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public static class Scenes
{
	/// <summary>
	/// The same id goes into InAppPurchaseManager.productIDs and PurchasableProduct.ProductID.
	/// GetProduct matches on definition.id, so the menu button finds its product only while both
	/// use this one value.
	/// </summary>
	public const string removeAdsProductID = "remove_ads_and_unlock";

	/// <summary>
	/// Engine.Reset clears the registered builders, so this must run after every reset and before
	/// the first LoadScene, as Host.Start does.
	/// </summary>
	public static void Register()
	{
		Engine.RegisterScene("MenuScene", Menu);
		Engine.RegisterScene("ModeSelectScene", ModeSelect);
		Engine.RegisterScene("GameScene", Game);
		Engine.RegisterScene("ExitScreen", () => {
			Make("ExitScreenManager").AddComponent<ExitScreenManager>();
			Label("Question", null, "Do you want to quit?");
			Label("YesButton", null, "Yes");
			Label("NoButton", null, "No");
		});
		// Holds only the manager; ApplicationModel.SwitchToNormal sets nextScene before asking for
		// this scene.
		Engine.RegisterScene("SwitchToVRScene", () => Make("SwitchToVRManager").AddComponent<SwitchToVRManager>());
	}

	/// <summary>
	/// Objects made inactive here are not awoken when the scene loads. Engine.LoadScene calls
	/// Activate only on behaviours whose object is active in the hierarchy once the builder has
	/// returned.
	/// </summary>
	static GameObject Make(string name, Transform parent = null, bool active = true)
	{
		GameObject o = new GameObject(name);
		o.transform.SetParent(parent, false);
		o.SetActive(active);
		return o;
	}

	static T Add<T>(string name, Transform parent = null, bool active = true) where T : Component, new()
	{
		return Make(name, parent, active).AddComponent<T>();
	}

	static Text Label(string name, Transform parent, string text, bool active = true)
	{
		Text label = Add<Text>(name, parent, active);
		label.text = text;
		return label;
	}

	static Camera MainCamera(Transform parent)
	{
		// Camera.main picks the first live camera with this tag, and Engine.Step turns Camera.main
		// by the head tracking while VR is on.
		Camera camera = Add<Camera>("Main Camera", parent);
		camera.gameObject.tag = "MainCamera";
		return camera;
	}

	/// <summary>
	/// Host.Click finds a toggle by the method name of its onValueChanged delegate. Passing
	/// menu.OnSoundChanged therefore lets the command "click OnSoundChanged false" switch this
	/// toggle off.
	/// </summary>
	static Toggle SoundToggle(Transform parent, System.Action<bool> onValueChanged, out GameObject soundOn, out GameObject soundOff)
	{
		Toggle toggle = Add<Toggle>("SoundToggle", parent);
		toggle.onValueChanged = onValueChanged;
		// The two children come back through out parameters, so the caller can wire them straight
		// into its own image fields.
		soundOn = Make("SoundOn", toggle.transform);
		soundOff = Make("SoundOff", toggle.transform);
		return toggle;
	}

	/// <summary>The monsters that levels unlock, named by the PlayerPrefs keys that GameplayManager reads.</summary>
	static GameObject[] ItemsToUnlock(Transform parent)
	{
		// Each monster image starts hidden under the given parent, with a placeholder sprite of
		// the same name.
		return new[] { "Monster3", "Monster4" }.Select(n => {
			Image image = Add<Image>(n, parent, false);
			image.sprite = new Sprite(n);
			return image.gameObject;
		}).ToArray();
	}

	static void Menu()
	{
		MainCamera(null);
		// productIDs is set before the builder returns, and Engine.LoadScene runs Awake only
		// afterwards, so Store.Initialize in Awake already sees the id. On a later menu load the
		// kept manager survives, and this new one destroys itself in Awake.
		Make("InAppPurchaseManager").AddComponent<InAppPurchaseManager>().productIDs = new[] { removeAdsProductID };
		Make("PurchaseRestoreManager").AddComponent<PurchaseRestoreManager>();
		Transform canvas = Make("Canvas").transform;
		MainMenuManager menu = canvas.gameObject.AddComponent<MainMenuManager>();
		Label("StartButton", canvas, "Start");
		Label("RateUsButton", canvas, "Rate us");
		Label("MoreGamesButton", canvas, "More games");
		// The remove-ads button is a bare object; its visible text is the child Title label.
		menu.removeAdsAndUnlockButton = Make("RemoveAdsButton", canvas);
		menu.removeAdsAndUnlockProduct = menu.removeAdsAndUnlockButton.AddComponent<PurchasableProduct>();
		menu.removeAdsAndUnlockProduct.ProductID = removeAdsProductID;
		Label("Title", menu.removeAdsAndUnlockButton.transform, "Remove ads").gameObject.AddComponent<PurchaseTitleLabel>().product = menu.removeAdsAndUnlockProduct;
		// Out arguments can be the menu's own fields, so the on and off images land directly in
		// enabledImage and disabledImage.
		menu.soundToggle = SoundToggle(canvas, menu.OnSoundChanged, out menu.enabledImage, out menu.disabledImage);
		menu.levelText = Label("Level", canvas, "");
		menu.xpSlider = Add<Slider>("XpBar", canvas);
		// The unlock bar and the monster images under it start hidden.
		menu.xpBarUnlock = Make("XpBarUnlock", canvas, false);
		menu.itemsToUnlock = ItemsToUnlock(menu.xpBarUnlock.transform);
		menu.levelUpDescription = Label("LevelUpDescription", canvas, "Level up to unlock a new monster", false).gameObject;
		menu.adWarning = Label("AdWarning", canvas, "An ad is coming", false).gameObject;
		menu.loadingNormal = Label("Loading", canvas, "Loading...", false).gameObject;
	}

	static void ModeSelect()
	{
		Camera camera = MainCamera(null);
		Transform canvas = Make("Canvas").transform;
		ModeSelectManager manager = canvas.gameObject.AddComponent<ModeSelectManager>();
		manager.sceneCamera = camera.gameObject;
		manager.vrImage = Add<Image>("VRButton", canvas);
		manager.normalImage = Add<Image>("NormalButton", canvas);
		manager.greyedButtonColor = new Color(1, 1, 1, 0.5f);
		manager.levelSelect = Label("PlayButton", canvas, "Play", false).gameObject;
		manager.levelSelect.AddComponent<RectTransform>();
		manager.backButton = Label("BackButton", canvas, "Back", false).gameObject;
		manager.buttonsBlocking = Make("ButtonsBlocking", canvas, false);
		manager.loadingScreenNormal = Label("Loading", canvas, "Loading...", false).gameObject;
		manager.loadingScreenVR = Label("LoadingVR", canvas, "Put the phone in the headset", false).gameObject;
	}

	static Transform Monster(GameplayManager gameplay, string name, string id)
	{
		// Every monster starts hidden under enemiesRoot, which the radars are given as their
		// enemies.
		MonsterController monster = Add<MonsterController>(name, gameplay.enemiesRoot.transform, false);
		monster.gameplayManager = gameplay;
		monster.monsterID = id;
		monster.monsterAnimator = monster.gameObject.AddComponent<Animator>();
		monster.gameObject.AddComponent<AudioSource>();
		monster.monsterRenderer = Add<MeshRenderer>(name + "Body", monster.transform);
		monster.monsterParticle = Make(name + "Particle", monster.transform, false);
		monster.attackIndicatorAnimator = Add<Animator>(name + "AttackIndicator", monster.transform);
		// The chained assignment places the monster at its start point, (0, 0, 20). The middle and
		// attack points lie on the same z line, nearer the origin.
		monster.startPoint = monster.transform.localPosition = new Vector3(0, 0, 20);
		monster.middlePoint = new Vector3(0, 0, 8);
		monster.lowAttackPoint = new Vector3(0, 0, 2);
		monster.highAttackPoint = new Vector3(0, 0, 2.5f);
		monster.lowAttackTime = 1;
		monster.highAttackTime = 0.7f;
		monster.afterLowAttackTime = monster.afterHighAttackTime = 1;
		monster.monsterWaitingTime = 1.5f;
		monster.enemyWalkingValue = 3;
		return monster.transform;
	}

	/// <summary>
	/// The left arrow starts hidden and the right one shown. Their monster images come back through
	/// out parameters, so the UI manager can hold them.
	/// </summary>
	static Radar Radar(GameplayManager gameplay, string name, Transform canvas, out Image left, out Image right)
	{
		Radar radar = Add<Radar>(name, canvas);
		radar.gameplayManager = gameplay;
		// Reads gameplay.KasperCamera and gameplay.enemiesRoot, so Game must set both before it
		// builds a radar, as it does.
		radar.sceneCamera = gameplay.KasperCamera.gameObject;
		radar.enemies = gameplay.enemiesRoot;
		radar.leftArrow = Add<Image>("LeftArrow", radar.transform, false);
		radar.rightArrow = Add<Image>("RightArrow", radar.transform);
		left = radar.leftArrowImage = Add<Image>("LeftMonster", radar.leftArrow.transform);
		right = radar.rightArrowImage = Add<Image>("RightMonster", radar.rightArrow.transform);
		return radar;
	}

	static void Game()
	{
		// Rigidbody.Simulate lands a falling body on the first object tagged Ground. This floor at
		// y = 0 is where the player comes back down after being pushed into the air.
		Make("Floor").tag = "Ground";
		GameObject player = Make("Player");
		GameplayManager gameplay = player.AddComponent<GameplayManager>();
		player.AddComponent<Rigidbody>();
		player.AddComponent<Collider>();
		player.AddComponent<Animator>().enabled = false;
		player.AddComponent<AudioSource>();
		gameplay.playerCam = Make("PlayerCam", player.transform);
		gameplay.playerCam.transform.localPosition = new Vector3(0, 1.6f, 0);
		GameObject viewer = Make("VRViewer", gameplay.playerCam.transform);
		gameplay.uv = viewer.AddComponent<UniversalVRViewer>();
		viewer.AddComponent<AccelFallBackCamera>();
		// The gameplay camera is the scene's main camera, nested as Player > PlayerCam > VRViewer.
		// In VR the engine's head rotation sets its local rotation, 1.6 units above the player.
		gameplay.KasperCamera = MainCamera(viewer.transform);
		Transform camera = gameplay.KasperCamera.transform;
		Add<GazeCrosshair>("GazeCrosshair", camera);
		gameplay.bloodEffect = Make("BloodEffect", camera, false);
		gameplay.bloodEffect.AddComponent<MeshRenderer>().material.SetColor("_Color", new Color(0.5f, 0, 0, 0.5f));
		gameplay.clawsEffect = Make("ClawsEffect", camera, false);
		gameplay.adDarkness = Make("AdDarkness", camera, false);
		gameplay.lightingEffect = Make("Lightning");
		gameplay.lightingsAudio = gameplay.lightingEffect.AddComponent<AudioSource>();
		gameplay.rain = Make("Rain");
		gameplay.enemiesRoot = Make("EnemiesRoot");
		// In unlock order: two monsters from the start, then Monster3 and Monster4.
		gameplay.enemies = new[] {
			Monster(gameplay, "Monster1", ApplicationModel.monster1ID),
			Monster(gameplay, "Imp", ApplicationModel.impMonsterID),
			Monster(gameplay, "FlyingMonster", ApplicationModel.flyingMonsterID),
			Monster(gameplay, "Dog", ApplicationModel.dogMonsterID)
		};
		// The enemies array holds transforms in unlock order: index 0 is Monster1, 1 the Imp and 3
		// the Dog. Reordering the array moves these flags to other monsters.
		gameplay.enemies[0].GetComponent<MonsterController>().hasTaunt = true;
		gameplay.enemies[1].GetComponent<MonsterController>().isTeleporting = true;
		gameplay.enemies[3].GetComponent<MonsterController>().manualAttackMovement = true;
		gameplay.jumpForce = 5;
		gameplay.crouchAmount = 0.8f;
		gameplay.regenerateTime = 3;
		gameplay.regenerateAmount = 5;
		gameplay.enemyDamage = 25;
		gameplay.enemiesInWave = 5;
		gameplay.enemiesSpeedToAdd = 0.1f;
		gameplay.enemyWalkingSpeed = 1;
		gameplay.dieEffectColor = new Color(0.6f, 0, 0, 0.8f);
		gameplay.clawsEffectColor = new Color(0.3f, 0, 0, 0.6f);

		GameObject cubeZone = Make("CubeZone");
		// The summary screen is parented under this zone, 100 units along z from the origin, with
		// a camera point inside it.
		cubeZone.transform.position = new Vector3(0, 0, 100);
		gameplay.cubeZonePosition = Make("CubeZoneCameraPoint", cubeZone.transform).transform;

		InGameUIManager ui = Make("UI").AddComponent<InGameUIManager>();
		gameplay.uiManager = ui;
		// ui.uv gets the viewer object itself, while gameplay.uv holds its UniversalVRViewer
		// component.
		ui.uv = viewer;
		// Makes one sprite per enemy, named after it and in the same order, so index i matches
		// gameplay.enemies[i].
		ui.monstersSprites = gameplay.enemies.Select(e => new Sprite(e.name)).ToArray();

		// Both canvases start inactive, so nothing on them is awoken at load.
		Transform normal = (ui.normalCanvas = Make("NormalCanvas", null, false)).transform;
		ui.pauseButton = Label("PauseButton", normal, "Pause").gameObject;
		ui.normalScore = Label("Score", Make("ScorePanel", normal).transform, "0");
		GameObject healthPanel = Make("HealthPanel", normal);
		gameplay.playerAnimator = healthPanel.AddComponent<Animator>();
		// The same slider serves as gameplay.healthBar and as the normal UI's health bar.
		gameplay.healthBar = ui.normalHealthBar = Add<Slider>("HealthBar", healthPanel.transform);
		// The UI manager keeps the normal radar object. The VR radar below is built the same way,
		// but only its arrow images are stored.
		ui.normalRadar = Radar(gameplay, "Radar", normal, out ui.radarLeftNormal, out ui.radarRightNormal).gameObject;
		ui.normalTutorialSteps = new[] { Label("JumpHint", normal, "Swipe up to jump", false).gameObject, Label("CrouchHint", normal, "Swipe down to crouch", false).gameObject };
		ui.dodgeTextAnimatorNormal = Label("DodgeText", normal, "").gameObject.AddComponent<Animator>();
		ui.loadingScreen = Label("Loading", normal, "Loading...", false).gameObject;
		ui.pauseMenu = Make("PauseMenu", normal, false);
		ui.soundToggle = SoundToggle(ui.pauseMenu.transform, ui.OnSoundChanged, out ui.soundOnImage, out ui.soundOffImage);
		Label("ResumeButton", ui.pauseMenu.transform, "Resume");
		Label("MainMenuButton", ui.pauseMenu.transform, "Main menu");

		Transform vr = (ui.vrCanvas = Make("VRCanvas", null, false)).transform;
		GameObject scorePanelVR = Make("ScorePanelVR", vr);
		scorePanelVR.AddComponent<Animator>();
		ui.vrScore = Label("ScoreVR", scorePanelVR.transform, "0");
		GameObject healthPanelVR = Make("HealthPanelVR", vr);
		gameplay.playerAnimatorVR = healthPanelVR.AddComponent<Animator>();
		ui.vrHealthBar = Add<Slider>("HealthBarVR", healthPanelVR.transform);
		Radar(gameplay, "RadarVR", vr, out ui.radarLeftVR, out ui.radarRightVR);
		ui.vrTutorialSteps = new[] { Label("JumpHintVR", vr, "Move your head up to jump", false).gameObject, Label("CrouchHintVR", vr, "Move your head down to crouch", false).gameObject };
		ui.dodgeTextAnimatorVR = Label("DodgeTextVR", vr, "").gameObject.AddComponent<Animator>();
		ui.vrWarning = Label("VRWarning", vr, "Leaving VR: take the phone out of the headset", false).gameObject;
		ui.vrAndAdWarning = Label("VRAdWarning", vr, "Leaving VR after an ad: take the phone out of the headset", false).gameObject;
		// Both health bars start full, at a slider value of 1.
		ui.normalHealthBar.value = ui.vrHealthBar.value = 1;

		// The end-of-round summary sits inside CubeZone, next to CubeZoneCameraPoint.
		Transform summary = Make("Summary", cubeZone.transform).transform;
		ui.summaryScore = Label("SummaryScore", summary, "");
		ui.summaryHighScore = Label("SummaryHighScore", summary, "");
		ui.levelText = Label("Level", summary, "");
		ui.xpSlider = Add<Slider>("XpBar", summary);
		ui.xpBarUnlock = Make("XpBarUnlock", summary, false);
		ui.itemsToUnlock = ItemsToUnlock(ui.xpBarUnlock.transform);
		ui.unlockedMonsterImage = Add<Image>("UnlockedMonster", summary);
		ui.unlockedMonsterAnimator = ui.unlockedMonsterImage.gameObject.AddComponent<Animator>();
		Label("RestartButton", summary, "Restart");
		Label("CubeMainMenuButton", summary, "Main menu");
		ui.cubeZoneButtonsBlocking = Make("CubeZoneButtonsBlocking", summary, false);
	}
}
