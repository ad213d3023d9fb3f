// The start's part of the host: builds the two scenes in code, as Unity's scene files would hold them.
// Art is a blank placeholder: plain materials, textures, named animation states and audio sources.
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Builds each scene in code as a tree of GameObjects. Build clears the list of roots, calls
/// Gameplay for "gameplay" and Result for any other name, then wakes the roots in creation order,
/// leaving Templates asleep. Node, Comp and the small helpers create the objects; top-level ones
/// are deactivated and recorded, so their scripts wake only after every reference between
/// components has been assigned. The screen builders make NGUI screens and link them to each other
/// and to their buttons. Templates, Piece, CollectibleTemplate, ObstacleTemplate and Enviroments
/// build the rail, collectible, obstacle and scenery templates that the track components are given.
/// </summary>
public static class Scenes
{
	/// <summary>
	/// Set by the caller before Build; Gameplay picks the character's controls from it: touch, tilt
	/// and mouse each have their own component, and any other value gives KeyboardControls.
	/// </summary>
	internal static string controls = "keyboard";

	/// <summary>
	/// Top-level objects of the scene being built, in creation order; Build clears it first, so it
	/// holds one scene at a time.
	/// </summary>
	static readonly List<GameObject> roots = new List<GameObject>();

	// Roots are built asleep and woken in order at the end, as Unity's script execution order would.
	static GameObject Node(string name, Transform parent = null, bool active = true)
	{
		GameObject go = new GameObject(name);
		// Only roots are switched off here; a child stays active itself and wakes with its root.
		if (parent == null) { go.SetActive(false); roots.Add(go); }
		else go.transform.parent = parent;
		// A child built inactive stays off after its root wakes, for example the dodge view, the
		// shield and a collectible's arrow.
		if (!active) go.SetActive(false);
		return go;
	}

	static T Comp<T>(string name, Transform parent, bool active = true) where T : Component
	{
		return Node(name, parent, active).AddComponent<T>();
	}

	static UISprite Sprite(string name, Transform parent) { return Comp<UISprite>(name, parent); }

	static UILabel Label(string name, Transform parent, string text = "")
	{
		UILabel label = Comp<UILabel>(name, parent);
		label.text = text;
		return label;
	}

	static UIAnchor Anchor(string name, Transform parent) { return Comp<UIAnchor>(name, parent); }

	// A sprite with a collider, wired to its screen's handler as NGUI's button message does.
	static UISprite Button(string name, Transform parent, MonoBehaviour screen, string handler, bool enabled = true)
	{
		UISprite sprite = Sprite(name, parent);
		// Passing enabled as false leaves the collider off, as for the pause button and the three
		// result buttons.
		sprite.gameObject.AddComponent<BoxCollider>().enabled = enabled;
		sprite.gameObject.AddComponent<NGUIButton>();
		UIButtonMessage message = sprite.gameObject.AddComponent<UIButtonMessage>();
		// The target is the screen's GameObject and functionName the handler's name; for example,
		// a tap on NotificationContinue is aimed at ContinueHandler on the Notification object.
		message.target = screen.gameObject;
		message.functionName = handler;
		return sprite;
	}

	static Material Mat(string name) { return new Material { name = name }; }

	static Texture2D Tex(string name)
	{
		// A 1x1 texture that carries just a name.
		Texture2D t = new Texture2D(1, 1);
		t.name = name;
		return t;
	}

	static ParticleSystem Particles(string name, Transform parent)
	{
		ParticleSystem p = Comp<ParticleSystem>(name, parent);
		// Each particle system gets its own Renderer and a material named after it.
		p.gameObject.AddComponent<Renderer>().material = Mat(name);
		return p;
	}

	static AudioSource Audio(string name, Transform parent) { return Comp<AudioSource>(name, parent); }

	static Animation Anim(GameObject go, params string[] clips)
	{
		Animation a = go.AddComponent<Animation>();
		// Each requested state name is registered with a new, empty clip.
		foreach (string clip in clips) a.AddClip(new AnimationClip(), clip);
		return a;
	}

	internal static void Build(string scene)
	{
		// Clearing first keeps the previous scene's roots from being woken again.
		roots.Clear();
		// Any name other than gameplay builds the result scene.
		if (scene == "gameplay") Gameplay();
		else Result();
		// Iterating a copy keeps the loop intact if waking a root changes roots; Templates is
		// never woken, so its pieces stay inactive.
		foreach (GameObject root in roots.ToArray()) if (root.name != "Templates") root.SetActive(true);
	}

	static SoundController Sound(bool gameplay)
	{
		SoundController sound = Node("SoundController").AddComponent<SoundController>();
		Transform t = sound.transform;
		sound.boing = Audio("boing", t);
		sound.boxComplete = Audio("boxComplete", t);
		sound.button = Audio("button", t);
		sound.fall = Audio("fall", t);
		sound.getBonus = Audio("getBonus", t);
		sound.getRightCollectible = Audio("getRightCollectible", t);
		sound.getWrongCollectible = Audio("getWrongCollectible", t);
		sound.jump = Audio("jump", t);
		sound.swipe = Audio("swipe", t);
		// Only one music source is made: gameMusic in the gameplay scene, jingleMusic in the
		// result scene.
		if (gameplay) sound.gameMusic = Audio("gameMusic", t);
		else sound.jingleMusic = Audio("jingleMusic", t);
		return sound;
	}

	static NGUIFader Fader(Transform ui)
	{
		NGUIFader fader = Node("Fader", ui).AddComponent<NGUIFader>();
		fader.spriteFader = Sprite("FaderSprite", fader.transform);
		return fader;
	}

	static NGUINotification Notification(Transform ui)
	{
		NGUINotification n = Node("Notification", ui).AddComponent<NGUINotification>();
		Transform t = n.transform;
		n.background = Sprite("NotificationBackground", t);
		n.title = Label("NotificationText", t);
		n.button = Button("NotificationContinue", t, n, "ContinueHandler");
		// The continue button is both the named button and the whole buttons list.
		n.buttons = new[] { n.button };
		return n;
	}

	static NGUIChallengeResult ChallengeResult(Transform ui, NGUIInfo info)
	{
		NGUIChallengeResult r = Node("ChallengeResult", ui).AddComponent<NGUIChallengeResult>();
		Transform t = r.transform;
		r.background = Sprite("ChallengeResultBackground", t);
		r.anchor = Anchor("ChallengeResultAnchor", t);
		r.title = Label("ChallengeResultTitle", t, "Düello");
		// The names, pictures and scores of both players go under the centre container, while the
		// title and the close button sit on the screen object.
		r.centerContainer = Node("ChallengeResultCenter", t).transform;
		Transform c = r.centerContainer;
		r.text = Label("ChallengeResultText", c);
		r.name1 = Label("ChallengeResultName1", c);
		r.image1 = Comp<UITexture>("ChallengeResultImage1", c);
		r.score1 = Label("ChallengeResultScore1", c);
		r.name2 = Label("ChallengeResultName2", c);
		r.image2 = Comp<UITexture>("ChallengeResultImage2", c);
		r.score2 = Label("ChallengeResultScore2", c);
		// The result scene passes null here, as it builds no Info screen.
		r.nguiInfo = info;
		r.textureMask = Tex("mask");
		r.buttons = new[] { Button("ChallengeResultClose", t, r, "Hide") };
		return r;
	}

	static NGUIMenu Menu(Transform ui)
	{
		NGUIMenu menu = Node("Menu", ui).AddComponent<NGUIMenu>();
		Transform t = menu.transform;
		menu.background = Sprite("MenuBackground", t);
		menu.title = Label("MenuTitle", t, "Menü");
		menu.anchor = Anchor("MenuAnchor", t);
		menu.centerContainer = Node("MenuCenter", t).transform;
		Transform c = menu.centerContainer;
		menu.buttonLeaderboard = Button("MenuLeaderboard", c, menu, "Leaderboard");
		menu.buttonChallenge = Button("MenuChallenge", c, menu, "Challenge");
		// Close comes first in the list and is parented to the screen itself, while the other five
		// sit in the centre container.
		menu.buttons = new[] { Button("MenuClose", t, menu, "Close"), menu.buttonLeaderboard, menu.buttonChallenge,
			Button("MenuInbox", c, menu, "ChallengeInbox"), Button("MenuStats", c, menu, "Stats"), Button("MenuSettings", c, menu, "Settings") };

		NGUIStats stats = Node("Stats", ui).AddComponent<NGUIStats>();
		t = stats.transform;
		stats.background = Sprite("StatsBackground", t);
		stats.title = Label("StatsTitle", t, "İstatistikler");
		stats.anchor = Anchor("StatsAnchor", t);
		// The sub-screens keep the menu's anchor as well as their own.
		stats.menuAnchor = menu.anchor;
		stats.centerContainer = Node("StatsCenter", t).transform;
		c = stats.centerContainer;
		stats.nguiLabelBestTotal = Label("BestTotal", c);
		stats.nguiLabelBestTime = Label("BestTime", c);
		stats.nguiLabelBestStrawberry = Label("BestStrawberry", c);
		stats.nguiLabelBestBanana = Label("BestBanana", c);
		stats.nguiLabelBestChocolate = Label("BestChocolate", c);
		stats.nguiLabelTotalTotal = Label("TotalTotal", c);
		stats.nguiLabelTotalTime = Label("TotalTime", c);
		stats.nguiLabelTotalStrawberry = Label("TotalStrawberry", c);
		stats.nguiLabelTotalBanana = Label("TotalBanana", c);
		stats.nguiLabelTotalChocolate = Label("TotalChocolate", c);
		stats.nguiMenu = menu;
		stats.buttons = new[] { Button("StatsClose", t, stats, "Close") };
		// Menu and stats point at each other, as do menu and settings below.
		menu.nguiStats = stats;

		NGUISettingsMenu settings = Node("Settings", ui).AddComponent<NGUISettingsMenu>();
		t = settings.transform;
		settings.background = Sprite("SettingsBackground", t);
		settings.title = Label("SettingsTitle", t, "Ayarlar");
		settings.anchor = Anchor("SettingsAnchor", t);
		settings.menuAnchor = menu.anchor;
		settings.centerContainer = Node("SettingsCenter", t).transform;
		c = settings.centerContainer;
		settings.soundOn = Sprite("SettingsSoundOn", c);
		// The clickable sound, music and tutorial toggles are the ones stored in the Off fields;
		// the On fields are plain sprites without colliders.
		settings.soundOff = Button("SettingsSound", c, settings, "SoundSwitch");
		settings.musicOn = Sprite("SettingsMusicOn", c);
		settings.musicOff = Button("SettingsMusic", c, settings, "MusicSwitch");
		settings.handleOn = Sprite("SettingsTutorialOn", c);
		settings.handleOff = Button("SettingsTutorial", c, settings, "HandleSwitch");
		settings.nguiMenu = menu;
		settings.buttons = new[] { Button("SettingsClose", t, settings, "Close"), settings.soundOff, settings.musicOff, settings.handleOff,
			Button("SettingsTerms", c, settings, "KullanimKosullari") };
		menu.nguiSettings = settings;

		NGUISlider slider = Node("TermsSlider", ui).AddComponent<NGUISlider>();
		t = slider.transform;
		slider.background = Sprite("TermsBackground", t);
		slider.anchor = Anchor("TermsAnchor", t);
		slider.settingsAnchor = settings.anchor;
		slider.container = Node("TermsContainer", t).transform;
		slider.nguiSettings = settings;
		slider.buttons = new[] { Button("TermsClose", t, slider, "Close") };
		settings.nguiSlider = slider;

		// the terms' text takes the drag: NGUI presses the object under the pointer, the slider
		NGUIKullanimKosullari terms = Node("TermsOfUse", slider.transform).AddComponent<NGUIKullanimKosullari>();
		UISprite text = slider.gameObject.AddComponent<UISprite>();
		// The slider's collider starts off, so the slider can't be pressed until something enables
		// it.
		slider.gameObject.AddComponent<BoxCollider>().enabled = false;
		Label("TermsText", slider.container, "Kullanım koşulları");
		// The terms screen's only button is the slider's sprite, not an object under TermsOfUse.
		terms.buttons = new[] { text };
		// Slider and settings both keep the terms screen; the slider also keeps the settings
		// anchor, and settings keeps the slider.
		slider.nguiKullanimKosullari = terms;
		settings.nguiKullanimKosullari = terms;
		return menu;
	}

	static void Gameplay()
	{
		// Roots wake in this order, so GameState is woken before every other gameplay root.
		Node("GameState").AddComponent<GameState>();
		Node("GAHelper").AddComponent<GAHelper>();
		Sound(true);
		Node("AchievementHelper").AddComponent<AchievementHelper>();
		Node("StatsProxy").AddComponent<StatsProxy>();
		PlatformServiceHelper platform = Node("PlatformServiceHelper").AddComponent<PlatformServiceHelper>();

		// UI
		Transform ui = Node("UI Root").transform;
		ui.gameObject.AddComponent<UIRoot>();
		NGUIFader fader = Fader(ui);

		NGUIInfo info = Node("Info", ui).AddComponent<NGUIInfo>();
		Transform t = info.transform;
		info.infoBack = Sprite("InfoBack", t);
		info.panelBar = Comp<UIPanel>("PanelBar", t);
		// The bar sprite sits under its own UIPanel, while the bar background is a direct child of
		// Info.
		info.bar = Sprite("Bar", info.panelBar.transform);
		info.barBackground = Sprite("BarBackground", t);
		info.timeLabel = Label("TimeLabel", t);
		info.boxCountLabel = Label("BoxCountLabel", t);
		info.nazli = Comp<UITexture>("Nazli", t);
		// The texture gets four named animation states and, on the same object, the animation
		// controller that the box and the character are given later.
		Anim(info.nazli.gameObject, "nazli wink", "nazli ear", "nazli win", "nazli lose");
		NazliAnimationController nazli = info.nazli.gameObject.AddComponent<NazliAnimationController>();
		info.warning = Sprite("Warning", t);
		info.barYSpeed = 1f;
		info.topAnchor = Anchor("TopAnchor", t);
		info.bottomAnchor = Anchor("BottomAnchor", t);
		info.challengeAnchor = Anchor("ChallengeAnchor", t);
		info.challengeScore = Label("ChallengeScore", info.challengeAnchor.transform);
		info.lifeAnchor = Anchor("LifeAnchor", t);
		info.nguiFader = fader;
		info.buttons = new[] { Button("PauseButton", info.bottomAnchor.transform, info, "PauseGame", false) };

		NGUIPowerupController powerups = Node("Powerups", info.lifeAnchor.transform).AddComponent<NGUIPowerupController>();
		powerups.iconHeart = Comp<NGUIPowerupIconHeart>("IconHeart", powerups.transform);
		// Only the heart icon has a count label.
		powerups.iconHeart.text = Label("HeartCount", powerups.iconHeart.transform);
		powerups.iconTurtle = Comp<NGUIPowerupIcon>("IconTurtle", powerups.transform);
		powerups.iconElectric = Comp<NGUIPowerupIcon>("IconElectric", powerups.transform);
		powerups.iconMagnet = Comp<NGUIPowerupIcon>("IconMagnet", powerups.transform);
		foreach (NGUIPowerupIcon icon in new NGUIPowerupIcon[] { powerups.iconHeart, powerups.iconTurtle, powerups.iconElectric, powerups.iconMagnet }) icon.width = 80;

		NGUIPause pause = Node("Pause", ui).AddComponent<NGUIPause>();
		t = pause.transform;
		pause.background = Sprite("PauseBackground", t);
		pause.splash1 = Sprite("PauseSplash1", t);
		pause.splash2 = Sprite("PauseSplash2", t);
		pause.banana = Sprite("PauseBanana", t);
		pause.chocolate = Sprite("PauseChocolate", t);
		pause.strawberry = Sprite("PauseStrawberry", t);
		pause.devamet = Button("PauseContinue", t, pause, "Continue");
		pause.yenidenoyna = Button("PauseRestart", t, pause, "Restart");
		pause.menu = Button("PauseMenu", t, pause, "Menu");
		pause.soundOn = Sprite("PauseSoundOn", t);
		pause.soundOff = Button("PauseSound", t, pause, "SoundSwitch");
		pause.musicOn = Sprite("PauseMusicOn", t);
		pause.musicOff = Button("PauseMusic", t, pause, "MusicSwitch");
		// Continue, restart and menu, plus the sound and music toggles; the On sprites are left
		// out.
		pause.buttons = new[] { pause.devamet, pause.yenidenoyna, pause.menu, pause.soundOff, pause.musicOff };
		pause.nguiInfo = info;
		pause.nguiFader = fader;
		info.nguiPause = pause;

		NGUIPauseConfirm confirm = Node("PauseConfirm", ui).AddComponent<NGUIPauseConfirm>();
		t = confirm.transform;
		confirm.background = Sprite("ConfirmBackground", t);
		confirm.text = Sprite("ConfirmText", t);
		confirm.button1 = Button("ConfirmYes", t, confirm, "Cik");
		confirm.button2 = Button("ConfirmNo", t, confirm, "Vazgec");
		confirm.buttons = new[] { confirm.button1, confirm.button2 };
		confirm.nguiPause = pause;
		confirm.nguiFader = fader;
		// Pause and its confirmation dialog link both ways and share the fader.
		pause.nguiPauseConfirm = confirm;

		// Menu also builds Stats, Settings and the terms slider as further children of UI Root.
		NGUIMenu menu = Menu(ui);

		NGUIStart start = Node("Start", ui).AddComponent<NGUIStart>();
		t = start.transform;
		start.startButton = Button("StartButton", t, start, "StartHandler");
		start.menuButton = Button("StartMenu", t, start, "ShowMenu");
		start.text = Sprite("StartText", t);
		start.splash = Comp<UITexture>("Splash", t);
		start.logo = Sprite("Logo", t);
		start.nguiMenu = menu;
		// The start screen's buttons are start and menu; the text, splash and logo have no
		// collider.
		start.buttons = new[] { start.startButton, start.menuButton };

		NGUITutorial tutorial = Node("Tutorial", ui).AddComponent<NGUITutorial>();
		tutorial.label = Label("TutorialText", tutorial.transform);
		tutorial.arrowMaterial = Mat("arrow");
		info.nguiTutorial = tutorial;

		NGUIChallengeStart challengeStart = Node("ChallengeStart", ui).AddComponent<NGUIChallengeStart>();
		t = challengeStart.transform;
		challengeStart.background = Sprite("ChallengeStartBackground", t);
		challengeStart.fader = Sprite("ChallengeStartFader", t);
		challengeStart.anchorTopLeft = Anchor("ChallengeStartTopLeft", t);
		challengeStart.anchorCenter = Anchor("ChallengeStartCenter", t);
		challengeStart.titleLabel = Label("ChallengeStartTitle", challengeStart.anchorCenter.transform, "Rakibin");
		challengeStart.nameLabel = Label("ChallengeStartName", challengeStart.anchorCenter.transform);
		challengeStart.scoreLabel = Label("ChallengeStartScore", challengeStart.anchorCenter.transform);
		challengeStart.image = Comp<UITexture>("ChallengeStartImage", challengeStart.anchorCenter.transform);
		challengeStart.imageBack = Sprite("ChallengeStartImageBack", challengeStart.anchorCenter.transform);
		// Both challenge screens get a separate 1x1 mask texture.
		challengeStart.textureMask = Tex("mask");

		// The platform helper keeps the challenge result screen; Notification's return value is
		// not kept.
		platform.nguiChallengeResult = ChallengeResult(ui, info);
		Notification(ui);

		// Track
		GameObject track = Node("Track");
		RailModel railModel = track.AddComponent<RailModel>();
		RailGenerator railGenerator = track.AddComponent<RailGenerator>();
		CollectibleGenerator collectibleGenerator = track.AddComponent<CollectibleGenerator>();
		EnviromentModel envModel = track.AddComponent<EnviromentModel>();
		EnviromentGenerator envGenerator = track.AddComponent<EnviromentGenerator>();
		// The rail and scenery models share the ActivatedPieces and DeactivatedPieces containers,
		// and the scenery generator also gets the active one.
		railModel.activatedPieces = Node("ActivatedPieces", track.transform);
		railModel.deactivatedPieces = Node("DeactivatedPieces", track.transform);
		railModel.obstacles = Node("Obstacles", track.transform);
		envModel.activatedPieces = envGenerator.activatedPieces = railModel.activatedPieces;
		envModel.deactivatedPieces = railModel.deactivatedPieces;
		// Tuning values: rows shown ahead, collectible distances, and the longest scenery piece,
		// which matches the 4-row templates built in Templates.
		railGenerator.rowOnScreenCount = 6;
		collectibleGenerator.farCollectibleReplaceDistance = 12f;
		collectibleGenerator.fillScreenWithCollectibleDistance = 40f;
		envGenerator.maxRowCountForSinglePiece = 4;
		// Templates is a root of its own, created after Track, but Build skips it when waking
		// roots.
		Templates(railModel, envModel);
		RailTemplatePlayer templatePlayer = Node("RailTemplatePlayer").AddComponent<RailTemplatePlayer>();

		// Character, its view and the camera
		GameObject go = Node("Character");
		Character character = go.AddComponent<Character>();
		CharacterAnimationController animation = go.AddComponent<CharacterAnimationController>();
		RailMaterialMove materialMove = go.AddComponent<RailMaterialMove>();
		CharacterBox box = go.AddComponent<CharacterBox>();
		CharacterInvincible invincible = go.AddComponent<CharacterInvincible>();
		CharacterTurtle turtle = go.AddComponent<CharacterTurtle>();
		CharacterMagnetEffect magnet = go.AddComponent<CharacterMagnetEffect>();
		CharacterPulse pulse = go.AddComponent<CharacterPulse>();
		// Touch and tilt controls get a threshold of 40; nothing is set for the mouse or keyboard
		// controls.
		if (controls == "touch") go.AddComponent<TouchControls>().threshold = 40;
		else if (controls == "tilt") go.AddComponent<TouchGyroControls>().threshold = 40;
		else if (controls == "mouse") go.AddComponent<KeyboardGyroControls>();
		else go.AddComponent<KeyboardControls>();

		Transform c = go.transform;
		character.characterView = Node("CharacterView", c);
		Transform view = character.characterView.transform;
		animation.characterRig = Node("Rig", view);
		animation.viewNormal = Node("ViewNormal", animation.characterRig.transform);
		// The normal and dodge views carry separate animations; the dodge view, the shield and the
		// shield's dodge variant start inactive.
		animation.characterAnimation = Anim(animation.viewNormal, "idle", "left", "right", "left_start", "right_start", "left_end", "right_end", "jump", "jump_up", "jump_down");
		animation.viewDodge = Node("ViewDodge", animation.characterRig.transform, false);
		animation.dodgeAnimation = Anim(animation.viewDodge, "dodge", "recover", "diedodge");
		invincible.r_shield = Node("Shield", view, false);
		animation.shieldNormal = Node("ShieldNormal", invincible.r_shield.transform);
		animation.shieldDodge = Node("ShieldDodge", invincible.r_shield.transform, false);
		animation.shadow = Node("Shadow", view);
		animation.shadowMaterial = Mat("shadow");
		// The pulse component is handed the same rig and shadow objects as the animation
		// controller.
		pulse.r_mesh = animation.characterRig;
		pulse.r_shadow = animation.shadow;

		box.particlePickCollectibleRing = Particles("PickRing", view);
		box.particlePickCollectibleSmall = Particles("PickSmall", view);
		box.particlePickCollectibleGlow = Particles("PickGlow", view);
		// One particle system serves both the box's magnet effect and the magnet component.
		box.particleMagnetEffect = magnet.r_effectParticleSystem = Particles("MagnetEffect", view);
		box.particleBoxChangeGlow = Particles("BoxChangeGlow", view);
		box.particleBoxChangeStar = Particles("BoxChangeStar", view);
		// The cap and body fields start on the same milk materials as the milk fields; the fruit
		// textures below are separate fields.
		box.capMaterial = box.milkCapMaterial = Mat("milk cap");
		box.bodyMaterial = box.milkBodyMaterial = Mat("milk body");
		box.materialStrawberrySmall = Mat("strawberry small");
		box.materialStrawberryRing = Mat("strawberry ring");
		box.materialBananaSmall = Mat("banana small");
		box.materialBananaRing = Mat("banana ring");
		box.materialChocolateSmall = Mat("chocolate small");
		box.materialChocolateRing = Mat("chocolate ring");
		box.bodyStrawberryTex = Tex("body strawberry");
		box.bodyBananaTex = Tex("body banana");
		box.bodyChocolateTex = Tex("body chocolate");
		box.capStrawberryTex = Tex("cap strawberry");
		box.capBananaTex = Tex("cap banana");
		box.capChocolateTex = Tex("cap chocolate");
		box.bodyStrawberry23NisanTex = Tex("body strawberry 23 Nisan");
		box.bodyBanana23NisanTex = Tex("body banana 23 Nisan");
		box.bodyChocolate23NisanTex = Tex("body chocolate 23 Nisan");
		// Show prints bottleLimit after the box's current fill, for example 7/10.
		box.bottleLimit = 10;
		box.wrongValueAmount = 3;
		box.collectibleGenerator = collectibleGenerator;
		// The controller built on Info's texture is shared by box and character, and one animation
		// controller by box and Info, through chained assignments.
		box.nazliAnimationController = character.nazliAnimationController = nazli;
		box.characterAnimationController = info.characterAnimationController = animation;
		box.character = character;

		invincible.preWarningDuration = 4f;
		invincible.warningDuration = 2f;
		invincible.speedIncreaseAmount = 0.03f;
		turtle.preWarningDuration = 4f;
		turtle.warningDuration = 2f;
		// The turtle's speedDifference is negative, while the invincible effect raises speed by
		// 0.03.
		turtle.speedDifference = -0.02f;
		magnet.preWarningDuration = 5f;
		magnet.warningDuration = 2f;
		magnet.magnetDistance = 8f;

		// Sky dome, rainbows and ground are children of the character, as are the tutorial arrows
		// and the camera below.
		character.skyDome = Node("SkyDome", c);
		character.rainbows = Node("Rainbows", c);
		character.ground = Node("Ground", c);
		character.railModel = railModel;
		character.railTemplatePlayer = templatePlayer;
		character.jumpDuration = 0.8f;
		character.dodgeDuration = 0.6f;
		character.fallOffset = 0.25f;
		// The two arrays have four entries each and are paired by index: speeds 0.04, 0.05, 0.06
		// and 0.07 with change times 0, 10, 10 and 10.
		character.speedChangeTimes = new float[] { 0f, 10f, 10f, 10f };
		character.speedValues = new float[] { 0.04f, 0.05f, 0.06f, 0.07f };
		materialMove.ortaMaterial = Mat("rail");
		materialMove.groundMaterial = Mat("ground");
		materialMove.railMultiplier = 0.5f;
		materialMove.groundMultiplier = 0.1f;
		tutorial.arrowRight = Node("ArrowRight", c);
		tutorial.arrowUp = Node("ArrowUp", c);

		// The camera is a child of the character, so it moves with it.
		GameObject cam = Node("Main Camera", c);
		cam.tag = "MainCamera";
		cam.AddComponent<Camera>();
		CameraFollow follow = cam.AddComponent<CameraFollow>();
		follow.character = character;
		box.cameraFollow = follow;

		GameAI gameAI = Node("GameAI").AddComponent<GameAI>();
		gameAI.character = character;
		gameAI.railGenerator = railGenerator;
		gameAI.envGenerator = envGenerator;
		gameAI.collectibleGenerator = collectibleGenerator;
		gameAI.railTemplatePlayer = templatePlayer;
		gameAI.cameraFollow = follow;
		gameAI.characterAnimationController = animation;
		// The start sky and both logos hang under the camera.
		gameAI.startSky = Node("StartSky", cam.transform);
		gameAI.startGameLogo = Node("StartGameLogo", cam.transform);
		gameAI.startSekLogo = Node("StartSekLogo", cam.transform);
		// One GameAI instance is shared by the character, its animation controller and the start
		// screen.
		character.gameAI = animation.gameAI = start.gameAi = gameAI;
	}

	// The "prefabs": kept under an inactive object, outside the live scene.
	static void Templates(RailModel rail, EnviromentModel env)
	{
		// As a root, Templates is built inactive and Build never wakes it, so no template runs its
		// scripts.
		Transform t = Node("Templates").transform;

		rail.templateRailStraightMiddle = Piece("RailStraightMiddle", t, 0);
		rail.templateRailStraightLeft = Piece("RailStraightLeft", t, 0);
		rail.templateRailStraightRight = Piece("RailStraightRight", t, 0);
		// Turn pieces pass -1 or 1 as their side; every other piece is straight.
		rail.templateRailTurnLeft = Piece("RailTurnLeft", t, -1);
		rail.templateRailTurnRight = Piece("RailTurnRight", t, 1);
		rail.templateRailEmpty = Piece("RailEmpty", t, 0);
		rail.templateRailMidBegin = Piece("RailMidBegin", t, 0);
		rail.templateRailLeftBegin = Piece("RailLeftBegin", t, 0);
		rail.templateRailRightBegin = Piece("RailRightBegin", t, 0);
		rail.templateRowContainer = Node("RowContainer", t);

		rail.templateCollectibleStrawberry = CollectibleTemplate(t, Collectible.Type.Strawberry);
		rail.templateCollectibleBanana = CollectibleTemplate(t, Collectible.Type.Banana);
		rail.templateCollectibleChocolate = CollectibleTemplate(t, Collectible.Type.Chocolate);
		rail.templateCollectibleStrawberryBonus = CollectibleTemplate(t, Collectible.Type.StrawberryBonus);
		rail.templateCollectibleBananaBonus = CollectibleTemplate(t, Collectible.Type.BananaBonus);
		rail.templateCollectibleChocolateBonus = CollectibleTemplate(t, Collectible.Type.ChocolateBonus);
		rail.templateClock = CollectibleTemplate(t, Collectible.Type.Clock);
		rail.templateHeart = CollectibleTemplate(t, Collectible.Type.Heart);
		rail.templateMagnet = CollectibleTemplate(t, Collectible.Type.Magnet);
		rail.templateTurtle = CollectibleTemplate(t, Collectible.Type.Turtle);
		rail.templateElectric = CollectibleTemplate(t, Collectible.Type.Electric);

		// The flags are shouldDodge, then inactive: tree and tunnel are to be dodged, while empty,
		// tunnel begin and tunnel end are marked inactive.
		rail.templateObstacleTree = ObstacleTemplate<Obstacle>("ObstacleTree", t, Obstacle.Type.Tree, true, false);
		rail.templateObstacleTunnel = ObstacleTemplate<ObstacleTunnel>("ObstacleTunnel", t, Obstacle.Type.Tunnel, true, false);
		rail.templateObstacleEmpty = ObstacleTemplate<Obstacle>("ObstacleEmpty", t, Obstacle.Type.Empty, true, true);
		rail.templateObstacleTunnelBegin = ObstacleTemplate<ObstacleTunnelBegin>("ObstacleTunnelBegin", t, Obstacle.Type.TunnelBegin, false, true);
		rail.templateObstacleTunnelEnd = ObstacleTemplate<ObstacleTunnelEnd>("ObstacleTunnelEnd", t, Obstacle.Type.TunnelEnd, false, true);
		rail.templateObstacleChicken = ObstacleTemplate<ObstacleChicken>("ObstacleChicken", t, Obstacle.Type.Chicken, false, false);
		// Only the chicken template gets a model child, three particle systems and two sounds.
		ObstacleChicken chicken = rail.templateObstacleChicken.GetComponent<ObstacleChicken>();
		chicken.chicken = Node("Chicken", chicken.transform);
		chicken.dust = Particles("Dust", chicken.transform);
		chicken.feathers = Particles("Feathers", chicken.transform);
		chicken.hit = Particles("Hit", chicken.transform);
		chicken.soundRun = Audio("ChickenRun", chicken.transform);
		chicken.soundDie = Audio("ChickenDie", chicken.transform);

		// Scenery comes in left and right lists for 1 to 4 rows plus a turn list for each side,
		// one template each.
		env.leftTemplate1RowList = Enviroments(t, EnviromentModel.Side.Left, 1);
		env.rightTemplate1RowList = Enviroments(t, EnviromentModel.Side.Right, 1);
		env.leftTemplate2RowList = Enviroments(t, EnviromentModel.Side.Left, 2);
		env.rightTemplate2RowList = Enviroments(t, EnviromentModel.Side.Right, 2);
		env.leftTemplate3RowList = Enviroments(t, EnviromentModel.Side.Left, 3);
		env.rightTemplate3RowList = Enviroments(t, EnviromentModel.Side.Right, 3);
		env.leftTemplate4RowList = Enviroments(t, EnviromentModel.Side.Left, 4);
		env.rightTemplate4RowList = Enviroments(t, EnviromentModel.Side.Right, 4);
		env.leftTurnTemplateList = Enviroments(t, EnviromentModel.Side.Left, 0);
		env.rightTurnTemplateList = Enviroments(t, EnviromentModel.Side.Right, 0);
		// The scenery container template is a plain object with an EnviromentContainer component.
		env.enviromentContainerTemplate = Comp<EnviromentContainer>("EnviromentContainer", t).gameObject;
	}

	/// <summary>
	/// Used both for straight waypoints and for spacing scenery trees, one row per piece length.
	/// </summary>
	public const float PieceLength = 6f;
	const float TurnRadius = 3f;

	// Straight pieces run 6 units ahead; a turn curves 90 degrees to its side (-1 left, 1 right) through four waypoints.
	static GameObject Piece(string name, Transform parent, int turn)
	{
		RailPiece piece = Comp<RailPiece>(name, parent);
		piece.waypoints = new List<Transform>();
		// Straight pieces get two waypoints and turns four; none is placed at the piece's origin.
		int count = turn == 0 ? 2 : 4;
		for (int i = 1; i <= count; i++)
		{
			Transform w = Node("Waypoint" + i, piece.transform).transform;
			// Straight: z = 6 * i / 2, which gives 3 and 6.
			if (turn == 0) w.localPosition = new Vector3(0, 0, PieceLength * i / count);
			else
			{
				float angle = 90f * i / count, rad = angle * Mathf.Deg2Rad;
				// Points lie on a circle of radius 3 centred 3 units to the turn's side: at 45
				// degrees x = 3 - 3cos45 ≈ 0.88 and z ≈ 2.12, and at 90 degrees a right turn ends
				// at (3, 0, 3).
				w.localPosition = new Vector3(turn * (TurnRadius - TurnRadius * Mathf.Cos(rad)), 0, TurnRadius * Mathf.Sin(rad));
				// Each waypoint is turned by its angle along the curve, so the last one faces 90
				// degrees to the turn's side.
				w.localRotation = Quaternion.Euler(0, turn * angle, 0);
			}
			piece.waypoints.Add(w);
		}
		return piece.gameObject;
	}

	static GameObject CollectibleTemplate(Transform parent, Collectible.Type type)
	{
		// The object's name is Collectible followed by the type name, for example
		// CollectibleStrawberry.
		Collectible c = Comp<Collectible>("Collectible" + type, parent);
		c.type = type;
		// Only the three bonus fruit types count as bonuses; the clock and the power-ups do not.
		c.isBonus = type == Collectible.Type.StrawberryBonus || type == Collectible.Type.BananaBonus || type == Collectible.Type.ChocolateBonus;
		c.hitRadius = 0.7f;
		c.view = Node("View", c.transform);
		// The arrow child starts inactive, while the view is active.
		c.arrow = Node("Arrow", c.transform, false);
		return c.gameObject;
	}

	static GameObject ObstacleTemplate<T>(string name, Transform parent, Obstacle.Type type, bool dodge, bool inactive) where T : Obstacle
	{
		T o = Comp<T>(name, parent);
		o.type = type;
		o.shouldDodge = dodge;
		o.inactive = inactive;
		// Every obstacle gets the same 0.2 dodge offsets at both ends.
		o.dodgeOffsetBegin = 0.2f;
		o.dodgeOffsetEnd = 0.2f;
		return o.gameObject;
	}

	// rows 0: a turn piece. Two-row pieces and longer merge their child meshes at start.
	static List<GameObject> Enviroments(Transform parent, EnviromentModel.Side side, int rows)
	{
		// Names join the side and the row count, for example EnviromentLeft3 or
		// EnviromentRightTurn.
		Enviroment env = Comp<Enviroment>("Enviroment" + side + (rows == 0 ? "Turn" : rows.ToString()), parent);
		env.side = side;
		env.isTurn = rows == 0;
		// A turn piece counts as one row long.
		env.rowLength = rows == 0 ? 1 : rows;
		env.shadows = new GameObject[0];
		// Only pieces of two rows or more get AutoMeshMerge and tree meshes; 1-row and turn
		// templates are empty objects.
		if (rows >= 2)
		{
			env.gameObject.AddComponent<AutoMeshMerge>();
			for (int i = 0; i < rows; i++)
			{
				MeshFilter tree = Comp<MeshFilter>("Tree" + i, env.transform);
				// One tree per row, 3 units out on its side and 6 units apart; for example, a left
				// 3-row piece puts trees at z 0, 6 and 12 with x at -3.
				tree.transform.localPosition = new Vector3(side == EnviromentModel.Side.Left ? -3f : 3f, 0, PieceLength * i);
				tree.mesh = new Mesh { vertices = new[] { new Vector3(0, 0, 0), new Vector3(0, 2, 0), new Vector3(1, 0, 0) } };
				tree.gameObject.AddComponent<MeshRenderer>();
			}
		}
		// Each list holds a single template.
		return new List<GameObject> { env.gameObject };
	}

	static void Result()
	{
		Sound(false);
		// Result has no GameState, Info, track or character; its roots are the sound controller,
		// two helpers, the camera and UI Root.
		Node("AchievementHelper").AddComponent<AchievementHelper>();
		PlatformServiceHelper platform = Node("PlatformServiceHelper").AddComponent<PlatformServiceHelper>();

		GameObject cam = Node("Main Camera");
		cam.tag = "MainCamera";
		// The camera gets a fixed position, as the result scene has no character to follow.
		cam.transform.position = new Vector3(0f, 3.2f, -4f);

		Transform ui = Node("UI Root").transform;
		ui.gameObject.AddComponent<UIRoot>();
		Fader(ui);
		NGUIResult result = Node("Result", ui).AddComponent<NGUIResult>();
		Transform t = result.transform;
		// The Camera component is added to the Main Camera root here and stored on the result
		// screen.
		result.cam = cam.AddComponent<Camera>();
		result.background = Sprite("ResultBackground", t);
		result.balloons1 = Sprite("Balloons1", t);
		result.balloons2 = Sprite("Balloons2", t);
		result.text1 = Label("ResultTime", t);
		result.text2 = Label("ResultBoxes", t, "0");
		result.text3 = Label("ResultBoxesText", t, "kutu süt yaptın");
		result.text4 = Label("ResultRating", t);
		// All three result buttons start with their colliders disabled.
		result.restart = Button("ResultRestart", t, result, "Restart", false);
		result.challenge = Button("ResultChallenge", t, result, "Challenge", false);
		result.menu = Button("ResultMenu", t, result, "Menu", false);
		result.buttons = new[] { result.restart, result.challenge, result.menu };
		result.particleStar = Particles("Stars", t);
		result.particleGlow = Particles("Glow", t);

		Menu(ui);
		Notification(ui);
		platform.nguiChallengeResult = ChallengeResult(ui, null);
	}
}
