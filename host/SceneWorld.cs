// The scene's world: "Game Scripts" and its components, the play area with the doge and its party, terrain, camera and background.
using System.Linq;
using UnityEngine;

public partial class SceneBuilder {
	void BuildWorld() {
		// Game Scripts: the managers (UI fields are set by the menus).
		gameScripts = Obj("Game Scripts", (Transform)null, typeof(GameStateManager), typeof(DogeParty), typeof(DogeDataManager), typeof(AreaManager),
			typeof(StatisticsManager), typeof(CostumeDataManager), typeof(SoundManager), typeof(DailyChecker), typeof(APICaller), typeof(AchievementsForGooglePlay),
			typeof(JumpInputs), typeof(LandingJudger), typeof(LandingGoalChecker), typeof(LandingCheckpointChecker), typeof(JumpFinisher),
			typeof(TrajectoryManager), typeof(TrampolineManager), typeof(CheckpointPowerup), typeof(GameplayScreenshotter), typeof(FacebookScript), typeof(InAppsManagerK));
		// The data arrays wired here and in the next lines come from BuildData, which Load runs
		// before BuildWorld. If BuildWorld ran first, the managers would get null arrays.
		gameScripts.GetComponent<GameStateManager>().dogeParty = gameScripts.GetComponent<DogeParty>();
		gameScripts.GetComponent<DogeDataManager>().dogeList = doges;
		gameScripts.GetComponent<AreaManager>().areas = areas;
		gameScripts.GetComponent<CostumeDataManager>().costumeList = costumes;
		StatisticsManager stats = gameScripts.GetComponent<StatisticsManager>();
		stats.missionData = missions;
		stats.achievementData = achievements;
		// With 3 skip steps, a trampoline on a sub-island of step s sends the doge toward step s +
		// 3 (see Trampoline.Launch).
		gameScripts.GetComponent<TrampolineManager>().skipSteps = 3;
		// Sound: a player per kind, clips named as SoundManager asks for them.
		SoundManager sound = gameScripts.GetComponent<SoundManager>();
		sound.sfxPlayer = Add<AudioSource>(Obj("SFX Player", gameScripts));
		sound.bgmPlayer = Add<AudioSource>(Obj("BGM Player", gameScripts));
		// Only the music player loops, at volume 0.7; the effects player keeps the AudioSource
		// defaults.
		sound.bgmPlayer.loop = true;
		sound.bgmPlayer.volume = 0.7f;
		sound.sfxList = new[] { "Button", "Charge", "Jump", "Spin", "Perfect Spin", "Land", "Hit", "Lose", "Revive", "Checkpoint", "Goal", "Collect",
			"Enemy Bop", "Boing", "Shield Break", "Get Money", "Purchase", "Randomize", "Open Loot Box", "Transition Wind",
			"Higher Lower Win", "Higher Lower Lose", "Higher Lower Claim", "Higher Lower Flip" }.Select(n => new AudioClip(n)).ToArray();
		sound.bgmList = new[] { "Main Theme", "In Game Theme", "Higher Lower Theme", "Christmas Main Theme", "Christmas In Game Theme" }.Select(n => new AudioClip(n)).ToArray();

		// Play Area (clamped back to the origin after each jump) > Main Doge.
		playArea = Obj("Play Area", (Transform)null, typeof(PlayAreaClamper));
		// Main Doge is a child of Play Area, so whatever moves the play area also carries the
		// doge, its party rig and the terrain.
		mainDoge = Obj("Main Doge", playArea, typeof(Rigidbody2D), typeof(BoxCollider2D), typeof(JumpMotor), typeof(WallChecker), typeof(Lakitu), typeof(SpinInputs));
		Rigidbody2D rb = mainDoge.GetComponent<Rigidbody2D>();
		// FreezeAll pins the doge in place at the start. Trampoline also ignores a body while its
		// constraints are FreezeAll.
		rb.mass = 1; rb.gravityScale = 6; rb.constraints = RigidbodyConstraints2D.FreezeAll;
		mainDoge.GetComponent<BoxCollider2D>().size = new Vector2(0.8f, 0.8f);
		GameObject spinAnchor = Obj("Spin Anchor", mainDoge, typeof(SpinMotor));
		spinAnchor.transform.localPosition = new Vector3(0, 0.5f, 0);
		// The main doge is member 0. Spin Anchor sits 0.5 above the doge and Member adds -0.94, so
		// its sprite ends at y -0.44 from the doge.
		Member(0, spinAnchor.transform);
		GameObject dogeCol = Obj("Doge Collider", mainDoge, typeof(CircleCollider2D), typeof(DogeCollider));
		// The "Player" tag and the trigger flag are what Trampoline checks before it bounces the
		// doge.
		dogeCol.tag = "Player";
		CircleCollider2D circle = dogeCol.GetComponent<CircleCollider2D>();
		circle.isTrigger = true; circle.radius = 0.45f; circle.enabled = false;	// on only during a jump (DogeCollider)
		GameObject magnet = Obj("Coin Magnet", mainDoge, typeof(CircleCollider2D), typeof(CoinMagnetPowerUp));
		magnet.tag = "Coin Magnet";
		circle = magnet.GetComponent<CircleCollider2D>();
		// Like the doge collider, the magnet starts switched off, but with a radius of 3 instead
		// of 0.45.
		circle.isTrigger = true; circle.radius = 3f; circle.enabled = false;
		GameObject shield = Obj("Shield", mainDoge);
		// The shield's renderer exists and is hidden before ShieldPowerup is added to the same
		// object.
		SprR(shield, "Shield").enabled = false;
		shield.AddComponent<ShieldPowerup>();
		// Party rig: grouper > follower > spinner > member, one per follower.
		for (int i = 1; i < 3; i++) {
			// The loop runs for i = 1 and 2, so the party has three members counting the main
			// doge. Each follower sits inside its own grouper under Main Doge.
			GameObject follower = Obj("Follower " + i, Obj("Grouper " + i, mainDoge, typeof(DogeGrouper)), typeof(DogeFollower));
			DogeFollower f = follower.GetComponent<DogeFollower>();
			// grouperLerpSpd is 4 + 2·i: 6 for follower 1 and 8 for follower 2.
			f.id = i; f.grouperLerpSpd = 4 + 2 * i;
			GameObject spinner = Obj("Spinner " + i, follower);
			spinner.transform.localPosition = new Vector3(0, 0.5f, 0);
			Member(i, spinner.transform);
		}
		Obj("Death Spin Anchor", playArea);

		// Terrain and background elements move with the play area; their spawn points stay put.
		GameObject spawnPoints = Obj("Spawn Points", (Transform)null);
		terrain = Obj("Terrain", playArea, typeof(TerrainGenerator));
		TerrainGenerator gen = terrain.GetComponent<TerrainGenerator>();
		// Spawn Points is a root object at the origin, so these local x values are also world x
		// values: terrain at -3, 22 and -16, background at -14, 26 and -20.
		gen.spawnPointStart = Point("Terrain Spawn Start", spawnPoints, -3, 0);
		gen.spawnPointEnd = Point("Terrain Spawn End", spawnPoints, 22, 0);
		gen.spawnPointClean = Point("Terrain Spawn Clean", spawnPoints, -16, 0);
		// Trampoline.Launch reaches skipSteps through this reference, climbing three parents from
		// a trampoline up to the terrain.
		gen.trampolineManager = gameScripts.GetComponent<TrampolineManager>();
		BackgroundElementSpawner bg = Obj("Background Elements", playArea, typeof(BackgroundElementSpawner)).GetComponent<BackgroundElementSpawner>();
		bg.spawnStart = Point("Background Spawn Start", spawnPoints, -14, 0);
		bg.spawnEnd = Point("Background Spawn End", spawnPoints, 26, 0);
		bg.spawnClean = Point("Background Spawn Clean", spawnPoints, -20, 0);
		// Sorting orders stack back to front: background doge -90, hills -80, clouds -70, then
		// members at 30, 20 and 10.
		SprR(Obj("Parallax Hills", playArea, typeof(Parallaxer)), "Hills").sortingOrder = -80;

		// Trajectory preview: two ghost bodies with the doge's mass and gravity, under a parent at the origin.
		TrajectoryManager traj = gameScripts.GetComponent<TrajectoryManager>();
		// The ghosts hang under a root object at the origin, outside Play Area, so moving the play
		// area leaves them in place.
		GameObject ghosts = Obj("Trajectory Ghosts", (Transform)null);
		traj.jumpMotor = mainDoge.GetComponent<JumpMotor>();
		traj.minRb = Ghost("Min Jump Ghost", ghosts);
		traj.maxRb = Ghost("Max Jump Ghost", ghosts);
		// trajectoryPointPrefab comes from BuildData, which runs before this.
		traj.pointPrefab = trajectoryPointPrefab;

		// Camera, with the background that moves with the view.
		mainCamera = Obj("Main Camera", (Transform)null, typeof(Camera), typeof(PlayerTracker));
		mainCamera.tag = "MainCamera";
		// The camera starts at y 22, the same as camMenuY, so the first frame already frames the
		// menu sky where the clouds float (y 19 to 22).
		mainCamera.transform.position = new Vector3(0, 22, -10);
		mainCamera.GetComponent<Camera>().orthographicSize = 10;
		PlayerTracker tracker = mainCamera.GetComponent<PlayerTracker>();
		tracker.target = mainDoge.transform;
		tracker.camToDogXMargin = 3.5f; tracker.camStartY = 3; tracker.cameraMinY = 1; tracker.camMenuY = 22;
		// The backdrop in front of the camera: background doge, summer ray, confetti, fireworks, area particles.
		GameObject backdrop = Obj("Camera Backdrop", mainCamera);
		// The camera is at z -10, so a local z of 10 puts the backdrop and its children at world z
		// 0.
		backdrop.transform.localPosition = new Vector3(0, 0, 10);
		// Backdrop points are relative to the camera, so the background doge stays at (-10, -12)
		// from the view centre wherever the camera goes.
		BackgroundDoge bd = Add<BackgroundDoge>(Point("Background Doge", backdrop, -10, -12).gameObject);
		bd.transformP = Obj("Background Doge Spinner", bd.gameObject).transform;
		bd.charSprite = SprR(Obj("Background Doge Sprite", bd.transformP), "Background Doge");
		bd.charSprite.sortingOrder = -90;
		SprR(Point("Summer Ray", backdrop, 3, 6).gameObject, "Summer Ray").gameObject.AddComponent<SummerRay>();
		Add<GameEndConfetti>(Add<ParticleSystem>(Point("Game End Confetti", backdrop, 0, 10).gameObject).gameObject);
		BGFireworkSpawner fw = Add<BGFireworkSpawner>(Obj("Background Fireworks", backdrop));
		fw.spawnPoint_TL = Point("Firework Spawn TL", fw.gameObject, -5, 9);
		fw.spawnPoint_BR = Point("Firework Spawn BR", fw.gameObject, 5, 3);
		// Both firework lists are the same one-element array holding the firework prefab.
		fw.bgFirework = fw.hitFirework = Arr(fireworkPrefab);
		AreaParticleShower shower = Add<AreaParticleShower>(Obj("Area Particles", backdrop));
		// Each of the three areas gets its own ParticleSystem, 10 above the view centre.
		shower.areaParticles = Arr("New Year", "Chinese New Year", "Christmas")
			.Select(n => new AreaParticle { areaName = n, particle = Add<ParticleSystem>(Point(n + " Particles", shower.gameObject, 0, 10).gameObject) }).ToArray();
		// Menu sky: clouds floating above the play field, following the camera sideways.
		GameObject clouds = Obj("Menu Clouds", (Transform)null, typeof(TargetXCopier));
		// TargetXCopier is given the camera's transform, and the clouds are its children, so they
		// share its sideways position.
		clouds.GetComponent<TargetXCopier>().target = mainCamera.transform;
		for (int i = 0; i < 4; i++) {
			GameObject cloud = Obj("Cloud " + i, clouds, typeof(MenuCloudMover));
			// For i = 0 to 3 this gives x -4.5, -1.5, 1.5, 4.5, y 19, 22, 19, 22, and z 5.
			cloud.transform.localPosition = new Vector3(-4.5f + 3 * i, 19 + 3 * (i % 2), 5);
			SprR(cloud, "Cloud").sortingOrder = -70;
		}
	}

	// A party member's sprite (DogeMember) with its costume and sunglasses, under its spinner.
	void Member(int id, Transform spinner) {
		GameObject m = Obj("Doge " + id, spinner, typeof(SpriteRenderer), typeof(DogeMember));
		m.transform.localPosition = new Vector3(0, -0.94f, 0);
		// 30 - 10·id gives 30, 20 and 10 for members 0, 1 and 2, so the main doge draws over both
		// followers.
		m.GetComponent<SpriteRenderer>().sortingOrder = 30 - 10 * id;
		m.GetComponent<DogeMember>().id = id;
		CostumeHandler costume = Obj("Costume " + id, m, typeof(SpriteRenderer), typeof(CostumeHandler)).GetComponent<CostumeHandler>();
		costume.dogeIndex = id;
		// Every member starts with a Christmas event costume, but its renderer is hidden.
		costume.curCostume = new CostumeData { isEventCostume = true, area = "Christmas", icon = Spr("Christmas Hat") };
		costume.GetComponent<SpriteRenderer>().enabled = false;
		SpriteRenderer glasses = SprR(Obj("Sunglasses " + id, m), "Sunglasses");
		glasses.enabled = false;
		// The sunglasses powerup gets the member's id as dogeIndex, the same as the costume
		// handler.
		glasses.gameObject.AddComponent<SunglassesPowerup>().dogeIndex = id;
	}

	/// <summary>
	/// Makes an empty child at local (x, y, 0) and returns its transform. A null parent gives a
	/// root object, through Obj's null check.
	/// </summary>
	Transform Point(string name, GameObject parent, float x, float y) {
		Transform t = Obj(name, parent).transform;
		t.localPosition = new Vector3(x, y, 0);
		return t;
	}

	/// <summary>
	/// Same mass, gravityScale and frozen constraints as Main Doge, so a ghost body falls as the
	/// doge would.
	/// </summary>
	Rigidbody2D Ghost(string name, GameObject parent) {
		Rigidbody2D g = Add<Rigidbody2D>(Obj(name, parent));
		g.mass = 1; g.gravityScale = 6; g.constraints = RigidbodyConstraints2D.FreezeAll;
		return g;
	}
}
