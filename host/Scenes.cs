// The engine's part, building scenes: each scene's objects and field values, and the prefabs, as
// the engine would read them from the scene files.
using UnityEngine;

/// <summary>
/// Builds every scene in code: Register makes the prefabs once and stores them in the static
/// fields, and each scene's build method wires them into its manager. Host.Start calls Register
/// before loading Splash, so the fields are set before any scene is built.
/// </summary>
public static class Scenes
{
	/// <summary>
	/// Prefabs shared by every build of Stage and Tutorial. They are made once in Register and
	/// never rebuilt, so each new game takes its pieces from the same objects.
	/// </summary>
	static GameObject tile, player, exit, dataCube, soldier, bomber, sniper, heavy, superSoldier;
	/// <summary>
	/// Both obstacle prefabs are handed to the managers as one array.
	/// </summary>
	static GameObject[] obstacles;

	/// <summary>
	/// Makes the prefabs and registers the scenes in build order.
	/// </summary>
	public static void Register()
	{
		// The tile prefab is a Cell whose child "model" holds the Renderer and a sphere collider
		// of radius 0.45.
		tile = GameObject.CreatePrefab("tile");
		var model = Child(tile, "model");
		model.AddComponent<Renderer>();
		model.AddComponent<SphereCollider>().radius = 0.45f;
		// Cell.SetColor and Host.Screen both go through model's Renderer, so the child must be
		// linked here.
		tile.AddComponent<Cell>().model = model;

		// Player stats traced through CellUtil.NeighbourCells, which keeps cells with blindness <
		// distance <= range. The attack's range 1 with blindness 0 reaches the six adjacent cells.
		// The jump's range 3 with blindness 1 reaches cells at distance 2 or 3. The cannon reaches
		// every cell up to distance 3 and starts with 3 of 3 charges.
		player = Piece("player", ObjectType.Player);
		var stats = player.AddComponent<PlayerStats>();
		stats.health = new Health { current = 5, max = 5 };
		stats.attack = new PlayerAttack { type = AttackType.Area, range = 1, blindness = 0, style = AttackStyle.LaserBeam };
		stats.megaAttack = new MegaAttack { range = 3, current = 3, max = 3, style = AttackStyle.Projectile };
		stats.jump = new Jump { range = 3, blindness = 1, current = 3, max = 3 };
		// CellObject.playerStats is set on the player only; CellUtil and AttackAnimation read the
		// player's numbers through it.
		player.GetComponent<CellObject>().playerStats = stats;
		obstacles = new GameObject[] { Piece("rock", ObjectType.Obstacle), Piece("wreck", ObjectType.Obstacle) };
		exit = Piece("exit", ObjectType.Exit);
		dataCube = Piece("dataCube", ObjectType.DataCube);
		// The arguments are health, attack type, range and blindness. Soldier and heavy hit only
		// the ring at distance 2, and the bomber only distance 3. The sniper fires along the six
		// lines at steps 2 to 4, and the super soldier at steps 2 to 3; both stop before an
		// obstacle.
		soldier = Enemy("soldier", EnemyType.Soldier, 1, AttackType.Area, 2, 1);
		bomber = Enemy("bomber", EnemyType.Bomber, 1, AttackType.Area, 3, 2);
		sniper = Enemy("sniper", EnemyType.Sniper, 1, AttackType.Line, 4, 1);
		heavy = Enemy("heavy", EnemyType.Heavy, 3, AttackType.Area, 2, 1);
		superSoldier = Enemy("superSoldier", EnemyType.SuperSoldier, 2, AttackType.Line, 3, 1);

		// Registered in build order; each name is the one Application.LoadLevel and
		// loadedLevelName use.
		Scene("Splash", BuildSplash);
		Scene("Main", BuildMain);
		Scene("About", BuildAbout);
		Scene("Options", BuildOptions);
		Scene("FakeLoader", BuildFakeLoader);
		Scene("Stage", BuildStage);
		Scene("Tutorial", BuildTutorial);
	}

	/// <summary>
	/// Every scene has the camera, which also plays the music.
	/// </summary>
	static void Scene(string name, System.Action build)
	{
		// The lambda runs on every load of the scene, so each load builds fresh objects.
		Application.RegisterScene(name, () =>
		{
			var camera = new GameObject("camera");
			// The MainCamera tag is what Camera.main finds; Host's tap command converts positions
			// with it.
			camera.tag = "MainCamera";
			camera.transform.position = new Vector3(2.9f, 20, 7.2f);
			camera.AddComponent<Camera>();
			// VolumeControl brings its AudioSource, the music's.
			camera.AddComponent<VolumeControl>().type = AudioPlayerType.BGM;
			// The scene's own objects are built after the camera.
			build();
		});
	}

	/// <summary>
	/// The splash screen is SplashUI plus a logo animated from a sprite sheet.
	/// </summary>
	static void BuildSplash()
	{
		new GameObject("splash").AddComponent<SplashUI>();
		var logo = new GameObject("logo");
		logo.AddComponent<Renderer>();
		logo.AddComponent<AnimationSpriteSheet>();
	}

	static void BuildMain()
	{
		// The labels are passed to MainMenu by reference; their texts start empty.
		var root = new GameObject("mainMenu");
		var menu = root.AddComponent<MainMenu>();
		menu.bestScoreLabel = Label(root, "bestScore");
		menu.storyLabel = Label(root, "story");
		// Each pair becomes a child named handler + "Button" holding a label named after the
		// handler. Host.Screen prints labels by object name, so the screen shows which names
		// "press" accepts.
		Buttons(root, "NewGameAction", "New Game", "TutorialAction", "Tutorial", "OptionsAction", "Options", "AboutAction", "About", "GCAction", "Leaderboards");
		// The {0} in the story is a format placeholder.
		menu.story = "The fleet is gone and the enemy holds every sector between you and home. Fight your way through {0} sectors, find the data cube and bring it back.";
		var background = new GameObject("background");
		background.AddComponent<Renderer>();
		background.AddComponent<AnimationScrollTexture>();
		// A separate object carries the ad component, with its delay set to 1.
		new GameObject("ads").AddComponent<ShowAdAtStart>().delay = 1;
	}

	static void BuildAbout()
	{
		var root = new GameObject("about");
		// About receives the label it fills with the version.
		root.AddComponent<About>().versionLabel = Label(root, "version");
		Buttons(root, "MailAction", "Mail", "WebAction", "Web", "TwitterAction", "Twitter", "BackAction", "Back");
	}

	static void BuildOptions()
	{
		var root = new GameObject("options");
		var options = root.AddComponent<OptionsUI>();
		// Host.Check matches a checkbox's object name, so "Music" and "Effects" are the names the
		// check command takes.
		options.musicBox = Child(root, "Music").AddComponent<UICheckbox>();
		// eventReceiver points each checkbox at the OptionsUI object.
		options.musicBox.eventReceiver = root;
		options.effectsBox = Child(root, "Effects").AddComponent<UICheckbox>();
		options.effectsBox.eventReceiver = root;
		Buttons(root, "RatingAction", "Rate", "BackAction", "Back");
	}

	static void BuildFakeLoader()
	{
		var root = new GameObject("loader");
		// The loader scene is only FakeLoader with its loading label.
		root.AddComponent<FakeLoader>().loadingLabel = Label(root, "loading");
	}

	static void BuildStage()
	{
		var root = new GameObject("ui");
		var ui = root.AddComponent<StageUI>();
		ui.sectorLabel = Label(root, "sector");
		ui.statusLabel = Label(root, "status");
		ui.statusBG = Child(root, "statusBG").AddComponent<UISprite>();
		ui.healthLabel = Label(root, "health");
		ui.healthBar = Child(root, "healthBar").AddComponent<UISlider>();
		ui.jumpButton = Button(root, "jumpButton", "JumpAction", "Hyper Jump");
		// The ammo label is a child of the button object, so recolouring a button's child labels
		// also recolours its ammo count.
		ui.jumpAmmoLabel = Label(ui.jumpButton, "jumpAmmo");
		ui.megaAttackButton = Button(root, "cannonButton", "MegaAttackAction", "Neutron Cannon");
		ui.megaAttackAmmoLabel = Label(ui.megaAttackButton, "cannonAmmo");
		ui.pauseButton = Button(root, "pauseButton", "PauseAction", "Pause");
		// The discard drops the title label; this menu never changes its title.
		ui.pauseMenu = Menu(root, "pauseMenu", "Paused", out _, "ResumeAction", "Resume", "ExitGameAction", "Exit Game");
		ui.stageCompleteMenu = Menu(root, "stageCompleteMenu", "Sector cleared!", out _, "NextStageAction", "Next Sector");
		ui.cubeCollectedMenu = Menu(root, "cubeCollectedMenu", "Data cube collected!", out _, "ContinueFightingAction", "Continue Fighting", "ReturnToBaseAction", "Return to Base");
		ui.upgradesMenu = Menu(root, "upgradesMenu", "All enemies destroyed! Choose an upgrade", out _, "RepairShipAction", "Repair Ship", "IncreaseArmorAction", "Increase Armor", "IncreaseJumpRangeAction", "Jump Range", "IncreaseMegaAttackRangeAction", "Cannon Range");
		ui.upgradeJumpLabel = Label(ui.upgradesMenu, "upgradeJump");
		ui.upgradeCannonLabel = Label(ui.upgradesMenu, "upgradeCannon");
		// The game-over title starts empty and GameOverMenu receives the label so it can set the
		// text.
		ui.gameOverMenu = Menu(root, "gameOverMenu", "", out var title);
		var over = ui.gameOverMenu.AddComponent<GameOverMenu>();
		over.titleLabel = title;
		over.soldierCount = Label(ui.gameOverMenu, "soldierCount");
		over.soldierTotal = Label(ui.gameOverMenu, "soldierTotal");
		over.bomberCount = Label(ui.gameOverMenu, "bomberCount");
		over.bomberTotal = Label(ui.gameOverMenu, "bomberTotal");
		over.sniperCount = Label(ui.gameOverMenu, "sniperCount");
		over.sniperTotal = Label(ui.gameOverMenu, "sniperTotal");
		over.heavyCount = Label(ui.gameOverMenu, "heavyCount");
		over.heavyTotal = Label(ui.gameOverMenu, "heavyTotal");
		over.superSoldierCount = Label(ui.gameOverMenu, "superSoldierCount");
		over.superSoldierTotal = Label(ui.gameOverMenu, "superSoldierTotal");
		over.dataCubeTotal = Label(ui.gameOverMenu, "dataCubeTotal");
		over.sectorBonus = Label(ui.gameOverMenu, "sectorBonus");
		over.totalScore = Label(ui.gameOverMenu, "totalScore");
		over.playAgainButton = Button(ui.gameOverMenu, "playAgainButton", "PlayAgainAction", "Play Again");
		over.exitToMenuButton = Button(ui.gameOverMenu, "exitToMenuButton", "ReturnToMenuAction", "Exit to Menu");
		// Both social buttons sit under the game-over menu and are handed over as one array.
		over.socialButtons = new GameObject[] { Button(ui.gameOverMenu, "facebookButton", "FBAction", "Facebook"), Button(ui.gameOverMenu, "twitterButton", "TwitterAction", "Twitter") };

		// Board returns the tagged manager object, so GameManager sits on the object that
		// AttackAnimation and MoveAnimation send messages to.
		var game = Board().AddComponent<GameManager>();
		game.playerPrefab = player;
		game.obstaclePrefabs = obstacles;
		game.exitPrefab = exit;
		game.dataCubePrefab = dataCube;
		game.enemySoldierPrefab = soldier;
		game.enemyBomberPrefab = bomber;
		game.enemySniperPrefab = sniper;
		game.enemyHeavyPrefab = heavy;
		game.enemySuperSoldierPrefab = superSoldier;
	}

	/// <summary>
	/// The tutorial has no sector label, no data cube and no heavy or super soldier prefabs.
	/// </summary>
	static void BuildTutorial()
	{
		var root = new GameObject("ui");
		var ui = root.AddComponent<TutorialUI>();
		ui.statusLabel = Label(root, "status");
		ui.statusBG = Child(root, "statusBG").AddComponent<UISprite>();
		ui.healthLabel = Label(root, "health");
		ui.healthBar = Child(root, "healthBar").AddComponent<UISlider>();
		ui.jumpButton = Button(root, "jumpButton", "JumpAction", "Hyper Jump");
		ui.jumpAmmoLabel = Label(ui.jumpButton, "jumpAmmo");
		ui.megaAttackButton = Button(root, "cannonButton", "MegaAttackAction", "Neutron Cannon");
		ui.megaAttackAmmoLabel = Label(ui.megaAttackButton, "cannonAmmo");
		ui.pauseButton = Button(root, "pauseButton", "PauseAction", "Pause");
		ui.pauseMenu = Menu(root, "pauseMenu", "Paused", out _, "ResumeAction", "Resume", "ExitTutorialAction", "Exit Tutorial");
		ui.alertPanel = Child(root, "alertPanel");
		ui.alertLabel = Label(ui.alertPanel, "alert");
		// The dismiss label sits under an "alertButton" child and is named after
		// DismissAlertAction; TutorialUI.ShowAlert rewrites its text.
		ui.alertButtonLabel = Label(Child(ui.alertPanel, "alertButton"), "DismissAlertAction");

		var tutorial = Board().AddComponent<TutorialManager>();
		tutorial.playerPrefab = player;
		tutorial.obstaclePrefabs = obstacles;
		tutorial.exitPrefab = exit;
		tutorial.enemySoldierPrefab = soldier;
		tutorial.enemyBomberPrefab = bomber;
		tutorial.enemySniperPrefab = sniper;
	}

	/// <summary>
	/// The grid and the object tagged Manager with the animation queue and the sounds; the caller
	/// adds its manager.
	/// </summary>
	static GameObject Board()
	{
		// The board is 10 rows by 7 columns, built from the tile prefab.
		var grid = new GameObject("grid").AddComponent<GridManager>();
		grid.rows = 10;
		grid.columns = 7;
		grid.tilePrefab = tile;
		// The tag must be Constants.MANAGER_TAG: the animations find this object by that tag.
		var manager = new GameObject("manager");
		manager.tag = Constants.MANAGER_TAG;
		manager.AddComponent<AnimationQueue>();
		var sounds = manager.AddComponent<SoundManager>();
		// The clips are plain named objects that SoundManager plays.
		sounds.laser = new AudioClip { name = "laser" };
		sounds.plasma = new AudioClip { name = "plasma" };
		sounds.explosion = new AudioClip { name = "explosion" };
		sounds.movement = new AudioClip { name = "movement" };
		sounds.hit = new AudioClip { name = "hit" };
		// This VolumeControl is the Effects type, while the camera's is BGM.
		manager.AddComponent<VolumeControl>().type = AudioPlayerType.Effects;
		return manager;
	}

	/// <summary>
	/// Every board piece is a prefab with a CellObject carrying its ObjectType.
	/// </summary>
	static GameObject Piece(string name, ObjectType type)
	{
		var prefab = GameObject.CreatePrefab(name);
		prefab.AddComponent<CellObject>().type = type;
		return prefab;
	}

	/// <summary>
	/// Every enemy uses the LaserBeam style, so AttackAnimation plays the laser sound for enemy
	/// shots. Health starts full, with current equal to max.
	/// </summary>
	static GameObject Enemy(string name, EnemyType type, int health, AttackType attack, int range, int blindness)
	{
		var prefab = Piece(name, ObjectType.Enemy);
		var stats = prefab.AddComponent<EnemyStats>();
		stats.type = type;
		stats.health = new Health { current = health, max = health };
		stats.attack = new Attack { type = attack, style = AttackStyle.LaserBeam };
		stats.attackRange = range;
		stats.attackBlindness = blindness;
		return prefab;
	}

	static GameObject Child(GameObject parent, string name)
	{
		// The child is parented under the given object, which builds the name paths the UI relies
		// on.
		var child = new GameObject(name);
		child.transform.parent = parent.transform;
		return child;
	}

	/// <summary>
	/// Text defaults to empty, so labels filled at runtime start blank.
	/// </summary>
	static UILabel Label(GameObject parent, string name, string text = "")
	{
		var label = Child(parent, name).AddComponent<UILabel>();
		label.text = text;
		return label;
	}

	/// <summary>
	/// A button is an object whose child label, named after the button's handler, shows its name.
	/// </summary>
	static GameObject Button(GameObject parent, string name, string handler, string text)
	{
		var button = Child(parent, name);
		// The label, not the button object, carries the handler's name.
		Label(button, handler, text);
		return button;
	}

	/// <summary>
	/// Buttons given as handler and text pairs.
	/// </summary>
	static void Buttons(GameObject parent, params string[] handlersAndTexts)
	{
		// Reads the list in pairs; the list needs an even count.
		for (int i = 0; i < handlersAndTexts.Length; i += 2)
			Button(parent, handlersAndTexts[i] + "Button", handlersAndTexts[i], handlersAndTexts[i + 1]);
	}

	static GameObject Menu(GameObject parent, string name, string title, out UILabel titleLabel, params string[] buttons)
	{
		var menu = Child(parent, name);
		// AnimatedEnable is added to every menu.
		menu.AddComponent<AnimatedEnable>();
		// Each menu's title is a child label named "title".
		titleLabel = Label(menu, "title", title);
		Buttons(menu, buttons);
		return menu;
	}
}
