// The scene's data: the ScriptableObjects (areas, characters, costumes, missions, achievements) and every prefab template.
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using Anima2D;

public partial class SceneBuilder {
	/// <summary>
	/// Templates built by BuildData that other code here reaches through these fields; each one
	/// sits under the inactive holder.
	/// </summary>
	public GameObject coinPrefab, goalPrefab, checkpointPrefab, trampolinePrefab, christmasHousePrefab, firecrackerPrefab, firecrackerPoofPrefab;

	/// <summary>
	/// The order of steps matters: costumes must exist before their pickups, doges before Spring's
	/// reward (doges[7]), and every template before the area tables that refer to it. Load calls
	/// this before BuildWorld, BuildMenus and BuildShops.
	/// </summary>
	void BuildData() {
		// Prefabs the scene's components instantiate.
		trajectoryPointPrefab = Prefab("Trajectory Point", typeof(SpriteRenderer));
		// Prefab already added the SpriteRenderer, so SprR reuses it and only sets the sprite.
		SprR(trajectoryPointPrefab, "Trajectory Point");
		// Built with UI rather than Prefab so it gets a RectTransform, while still being parented
		// under the inactive holder like the other templates.
		tapObjectPrefab = UI("Tap Object", prefabs.transform, typeof(Image), typeof(PhoneTapObject));
		tapObjectPrefab.GetComponent<Image>().sprite = Spr("Tap Object");
		fireworkPrefab = Prefab("Firework", typeof(ParticleSystem), typeof(FireworkParticleDestroyer));
		// This poof template has no use of its own; it is wired into the firecracker below.
		firecrackerPoofPrefab = Prefab("Firecracker Poof", typeof(ParticleSystem), typeof(FireworkParticleDestroyer));

		// Characters: dogs and cats bought with coins (None), one for completing Spring, one for rating.
		doges = Arr(DataDoge("Corgi", DogeData.CharaGroup.Dog, DogeData.UnlockType.None), DataDoge("Shiba", DogeData.CharaGroup.Dog, DogeData.UnlockType.None),
			DataDoge("Pug", DogeData.CharaGroup.Dog, DogeData.UnlockType.None), DataDoge("Husky", DogeData.CharaGroup.Dog, DogeData.UnlockType.None),
			DataDoge("Tabby", DogeData.CharaGroup.Cat, DogeData.UnlockType.None), DataDoge("Siamese", DogeData.CharaGroup.Cat, DogeData.UnlockType.None),
			DataDoge("Persian", DogeData.CharaGroup.Cat, DogeData.UnlockType.None), DataDoge("Golden Doge", DogeData.CharaGroup.Other, DogeData.UnlockType.AreaComplete),
			DataDoge("Star Pup", DogeData.CharaGroup.Other, DogeData.UnlockType.Rate));
		// Costumes: entry 0 is "no costume"; the others are unlocked by costume collectibles named after their sprite.
		costumes = Arr(new CostumeList(), new CostumeList { sprite = Spr("Party Hat"), posOffset = new Vector3(0, 0.1f, 0) },
			new CostumeList { sprite = Spr("Bow Tie"), posOffset = new Vector3(0, -0.3f, 0) }, new CostumeList { sprite = Spr("Crown"), posOffset = new Vector3(0, 0.15f, 0) });

		// Contents shared by the areas.
		coinPrefab = Prefab("Coin", typeof(SpriteRenderer), typeof(BoxCollider2D), typeof(Collectible));
		// SprR reuses the renderer that Prefab already added.
		SprR(coinPrefab, "Coin");
		// A 0.6 by 0.6 box raised 0.3 gets offset y 0.3 + 0.3 = 0.6, so it spans 0.3 to 0.9 above
		// the pivot.
		DataTrigger(coinPrefab, 0.6f, 0.6f, 0.3f);
		// Entry 0 is skipped because it has no sprite, and its name would be needed here. That
		// leaves three pickups, for Party Hat, Bow Tie and Crown, in costume order.
		GameObject[] costumePickups = costumes.Skip(1).Select(c => DataCostumePickup(c.sprite.name)).ToArray();
		goalPrefab = Prefab("Goal Post", typeof(SpriteRenderer));
		SprR(goalPrefab, "Goal Post");
		// The reward sits 1.5 above the post's pivot and carries the JumpingGoal component.
		GameObject reward = Obj("Reward", goalPrefab, typeof(SpriteRenderer), typeof(JumpingGoal));
		reward.transform.localPosition = new Vector3(0, 1.5f, 0);
		// Uses TextMeshPro, not the UGUI kind, because the goal lives in the world rather than on
		// a canvas.
		GameObject goalText = Obj("Goal Text", goalPrefab, typeof(TextMeshPro), typeof(GoalTextBlink));
		goalText.transform.localPosition = new Vector3(0, 3, 0);
		goalText.GetComponent<TMP_Text>().text = "Goal!";
		// The checkpoint flag gets only a sprite, with no collider.
		checkpointPrefab = Prefab("Checkpoint Flag", typeof(SpriteRenderer));
		SprR(checkpointPrefab, "Checkpoint Flag");
		trampolinePrefab = Prefab("Trampoline", typeof(SpriteRenderer), typeof(BoxCollider2D), typeof(Trampoline));
		SprR(trampolinePrefab, "Trampoline");
		// A 1 by 0.4 box from the pivot gets offset y 0.2, so it spans 0 to 0.4.
		DataTrigger(trampolinePrefab, 1, 0.4f, 0);
		// The last argument lifts the enemy's trigger: walker and sitter stand on the ground.
		GameObject walker = DataEnemy("Walker", EnemyAI.AIType.PointToPoint, 0), sitter = DataEnemy("Sitter", EnemyAI.AIType.Stationary, 0);
		// The bee's box, 0.7 tall and raised 0.3, spans 0.3 to 1.0 above the ground.
		GameObject bee = DataEnemy("Bee", EnemyAI.AIType.PointToPoint, 0.3f);
		// Spikes lie flat on the ground, 1 by 0.4, while the spike ball is a raised 0.6 square.
		GameObject spikes = DataHazard("Spikes", 1, 0.4f, 0), spikeBall = DataHazard("Spike Ball", 0.6f, 0.6f, 0.3f);

		// Christmas house: lights, gifts given when the player touches it, an animal spawned between two points.
		christmasHousePrefab = Prefab("Christmas House", typeof(SpriteRenderer), typeof(BoxCollider2D), typeof(ChristmasHouse));
		SprR(christmasHousePrefab, "Christmas House");
		// The box is 1.4 wide and 1.5 tall, with offset y 0.75.
		DataTrigger(christmasHousePrefab, 1.4f, 1.5f, 0);
		ChristmasHouse house = christmasHousePrefab.GetComponent<ChristmasHouse>();
		// The light's renderer starts on frame 0 of the three light sprites listed next.
		house.light = SprR(Obj("Light", christmasHousePrefab), "Christmas Light 0");
		house.lightSprite = Arr(Spr("Christmas Light 0"), Spr("Christmas Light 1"), Spr("Christmas Light 2"));
		// There are two gift renderers: i = 0 gives x = -0.4 and i = 1 gives x = 0.4, both at y
		// 0.2. Three gift sprites are listed below for these two renderers.
		house.gift = Enumerable.Range(0, 2).Select(i => Add<SpriteRenderer>(DataAt(Obj("Gift " + i, christmasHousePrefab), -0.4f + 0.8f * i, 0.2f))).ToArray();
		house.giftSprites = Arr(Spr("Gift Red"), Spr("Gift Green"), Spr("Gift Blue"));
		// The animals are separate templates under the holder, not children of the house, even
		// though the field is named for sprites.
		house.animalSprites = Arr("Reindeer", "Penguin").Select(n => { GameObject a = Prefab(n, typeof(SpriteRenderer)); SprR(a, n); return a; }).ToArray();
		// Both spawn points lie left of the pivot, at x -1 and x -0.6.
		house.animalSpawnRange = Arr(DataAt(Obj("Animal Spawn Left", christmasHousePrefab), -1, 0).transform, DataAt(Obj("Animal Spawn Right", christmasHousePrefab), -0.6f, 0).transform);
		// New Year firecracker: shoots up when touched and pops.
		firecrackerPrefab = Prefab("Firecracker", typeof(SpriteRenderer), typeof(BoxCollider2D), typeof(NewYearFirecracker));
		SprR(firecrackerPrefab, "Firecracker");
		DataTrigger(firecrackerPrefab, 0.6f, 1, 0);
		// The firecracker gets the poof template itself, not a copy.
		firecrackerPrefab.GetComponent<NewYearFirecracker>().firecrackerPoof = firecrackerPoofPrefab;

		// Areas: Spring (free, its goal gives Golden Doge), Summer (bought), and the seasonal event areas. A goal pays its end coins
		// when the area has no character reward or it is already unlocked (CoinCounter.GetGoalCoins).
		AreaData spring = DataArea("Spring", 0, 20, 10);
		// Index 7 is Golden Doge, so this depends on the order of the characters array above.
		spring.charaUnlockReward = doges[7]; spring.endCoinReward = 50;
		// Summer costs 100, runs 30 steps, and has checkpoints at steps 10 and 20.
		AreaData summer = DataArea("Summer", 100, 30, 10, 20);
		summer.endCoinReward = 100;
		// The event areas are free and pass no checkpoint steps, so each gets an empty checkpoint
		// list.
		AreaData christmas = DataArea("Christmas", 0, 30);
		AreaData newYear = DataArea("New Year", 0, 30);
		AreaData chineseNewYear = DataArea("Chinese New Year", 0, 30);
		// Array order matters: the loop marks indices 2 and up as events and picks each area's
		// costume pickup by index.
		areas = Arr(spring, summer, christmas, newYear, chineseNewYear);
		for (int a = 0; a < areas.Length; a++) {
			AreaData area = areas[a];
			// This chained assignment sets both flags true for Christmas, New Year and Chinese New
			// Year, and false for Spring and Summer.
			area.eventArea = area.endlessEvent = a >= 2;
			// Only the three event areas match here, getting 0 → 50. Spring is skipped because it
			// has a character reward, and Summer already has 100.
			if (area.endCoinReward == 0 && area.charaUnlockReward == null) area.endCoinReward = 50;
			// Each area has a single goal and a single checkpoint entry, each with weight 100.
			area.goals = Arr(SpawnObj(goalPrefab, 100));
			area.checkpoints = Arr(SpawnObj(checkpointPrefab, 100));
			area.checkpointIcons = Arr(Spr("Checkpoint Icon"), Spr("Checkpoint Icon Star"));
			// The same chances apply to every area; New Year and Chinese New Year raise
			// trampolineChance afterwards.
			area.emptyChance = 40; area.elementChance = 50; area.trampolineChance = 10; area.eyecandyChance = 35;
			area.enemyChance = 30; area.hazardChance = 20; area.collectibleChance = 50;
			// The weights total 100 (50 + 30 + 20). The walker is kept off small sub-islands, and
			// only the bee may stand in a pitfall.
			area.enemies = Arr(SpawnObj(walker, 50, false, true), SpawnObj(sitter, 30), SpawnObj(bee, 20, true));
			area.hazards = Arr(SpawnObj(spikes, 60), SpawnObj(spikeBall, 40, true));
			// With three pickups, a % 3 gives: Spring→Party Hat, Summer→Bow Tie, Christmas→Crown,
			// New Year→Party Hat, Chinese New Year→Bow Tie.
			area.collectibles = Arr(SpawnObj(coinPrefab, 85, true), SpawnObj(costumePickups[a % costumePickups.Length], 15));
			area.trampolines = Arr(SpawnObj(trampolinePrefab, 100));
		}
		// This runs after the loop, so it replaces Christmas's collectibles: the costume pickup is
		// dropped and the house is barred from small sub-islands.
		christmas.collectibles = Arr(SpawnObj(coinPrefab, 50, true), SpawnObj(christmasHousePrefab, 50, false, true));
		// These two areas likewise swap the costume pickup for firecrackers.
		foreach (AreaData area in Arr(newYear, chineseNewYear)) {
			area.collectibles = Arr(SpawnObj(coinPrefab, 50, true), SpawnObj(firecrackerPrefab, 50));
			area.trampolineChance = 25;
		}

		// Missions (more than the three mission slots) and achievements (ids as Google Play gives them).
		missions = Arr(DataStat("Hop Along", "", StatisticCheckData.StatisticType.Total, "Jump", 10, 20, "Jump 10 times"),
			DataStat("Pocket Money", "", StatisticCheckData.StatisticType.Run, "CoinCollect", 5, 25, "Collect 5 coins in one run"),
			DataStat("Dizzy", "", StatisticCheckData.StatisticType.Total, "Spin", 5, 20, "Spin 5 times"),
			DataStat("Finish Line", "", StatisticCheckData.StatisticType.Total, "GoalReach", 1, 50, "Reach a goal"),
			DataStat("Bonk Them", "", StatisticCheckData.StatisticType.Total, "EnemyBop", 3, 30, "Bop 3 enemies"),
			DataStat("Long Walk", "", StatisticCheckData.StatisticType.Run, "StepCount", 15, 30, "Go 15 steps in one run"));
		// Unlike missions, achievements carry an id and a reward of 0.
		achievements = Arr(DataStat("First Run", "CgkIjumpsquad_first_run", StatisticCheckData.StatisticType.Total, "TimesPlayed", 1, 0, "Play a run"),
			DataStat("Jumper", "CgkIjumpsquad_jumper", StatisticCheckData.StatisticType.Total, "Jump", 10, 0, "Jump 10 times"),
			DataStat("Big Jump", "CgkIjumpsquad_big_jump", StatisticCheckData.StatisticType.Jump, "CoinCollect", 2, 0, "Collect 2 coins in one jump"),
			DataStat("Checkpoint!", "CgkIjumpsquad_checkpoint", StatisticCheckData.StatisticType.Total, "CheckpointReach", 1, 0, "Reach a checkpoint"),
			DataStat("Goal Getter", "CgkIjumpsquad_goal_getter", StatisticCheckData.StatisticType.Total, "GoalReach", 1, 0, "Reach a goal"),
			DataStat("Coin Hoarder", "CgkIjumpsquad_coin_hoarder", StatisticCheckData.StatisticType.Total, "CoinCollect", 10, 0, "Collect 10 coins"),
			DataStat("Spin Doctor", "CgkIjumpsquad_spin_doctor", StatisticCheckData.StatisticType.Run, "PerfectSpin", 3, 0, "3 perfect spins in one run"));
	}

	/// <summary>
	/// The fourth flag lands in cannotBeInSmallSubIsland; both flags default to false.
	/// </summary>
	SpawnObject SpawnObj(GameObject obj, int chance, bool canBeInPitfall = false, bool notSmall = false) {
		return new SpawnObject { obj = obj, chanceAmt = chance, canBeInPitfall = canBeInPitfall, cannotBeInSmallSubIsland = notSmall };
	}

	/// <summary>
	/// Sets the local position with z fixed at 0 and returns the same object, so calls can be
	/// nested.
	/// </summary>
	GameObject DataAt(GameObject go, float x, float y) { go.transform.localPosition = new Vector3(x, y, 0); return go; }

	// A trigger box (not on the Platform layer) standing on the object's pivot (the walking surface) from y0 up.
	BoxCollider2D DataTrigger(GameObject go, float w, float h, float y0) {
		// Reuses a collider that Prefab already added and only adds one when it is missing.
		BoxCollider2D b = go.GetComponent<BoxCollider2D>() ?? Add<BoxCollider2D>(go);
		// An offset of y0 + h/2 puts the bottom edge at y0. For example, a coin with h 0.6 and y0
		// 0.3 has its centre at 0.6.
		b.isTrigger = true; b.size = new Vector2(w, h); b.offset = new Vector2(0, y0 + h / 2);
		return b;
	}

	// A character: sprite, icon, and the Anima2D rig (child 0 a skinned part, child 3 the bones down to the costume displayer).
	DogeData DataDoge(string name, DogeData.CharaGroup group, DogeData.UnlockType unlock) {
		// Each character is a fresh in-memory ScriptableObject, not a loaded asset.
		DogeData d = ScriptableObject.CreateInstance<DogeData>();
		d.name = name; d.charaGroup = group; d.unlockType = unlock;
		d.sprite = Spr(name); d.icon = Spr(name + " Icon"); d.sunglassesImage = Spr("Sunglasses");
		d.sunglassesPoint = new Vector3(0.3f, 0.45f, 0);
		// The rig is its own inactive template, stored on the character as animatedSprite.
		GameObject rig = Prefab(name + " Animated", typeof(Animator));
		// Children are created in the order Head, Body, Tail, Bones, which gives the child indices
		// named above. The sorting orders 3, 2 and 1 draw the head over the body over the tail.
		SpriteMeshInstance head = Add<SpriteMeshInstance>(Obj("Head", rig));
		head.sortingOrder = 3;
		Add<SpriteMeshInstance>(Obj("Body", rig)).sortingOrder = 2;
		Add<SpriteMeshInstance>(Obj("Tail", rig)).sortingOrder = 1;
		// The objects nest as Bones → Hip Bone → Head Bone → Costume.
		GameObject costume = Obj("Costume", Obj("Head Bone", Obj("Hip Bone", Obj("Bones", rig))), typeof(SpriteRenderer), typeof(DogeCostumeDisplayer));
		costume.GetComponent<DogeCostumeDisplayer>().spriteOrderAnchor = head;
		d.animatedSprite = rig;
		return d;
	}

	GameObject DataCostumePickup(string costume) {
		GameObject p = Prefab(costume + " Pickup", typeof(SpriteRenderer), typeof(BoxCollider2D), typeof(Collectible));
		SprR(p, costume);
		DataTrigger(p, 0.7f, 0.7f, 0.3f);
		Collectible c = p.GetComponent<Collectible>();
		// costumeName is the same string as the sprite name. The pickup pays no coins but 5
		// points.
		c.isCostume = true; c.costumeName = costume; c.coins = 0; c.points = 5;
		return p;
	}

	// An enemy: the body (EnemyAI, EnemyBopping, trigger) patrols between two sibling points, staying on its sub-island; dying destroys the root.
	GameObject DataEnemy(string name, EnemyAI.AIType ai, float y) {
		// The root has no components of its own; the body and both patrol points are its children.
		GameObject root = Prefab(name);
		GameObject body = Obj(name + " Body", root, typeof(SpriteRenderer), typeof(Animator), typeof(BoxCollider2D), typeof(EnemyAI), typeof(EnemyBopping));
		SprR(body, name);
		DataTrigger(body, 0.7f, 0.7f, y);
		EnemyAI e = body.GetComponent<EnemyAI>();
		// Both patrol directions play the same "Walk" animation.
		e.AI = ai; e.enemyAnimator = body.GetComponent<Animator>(); e.AToBAnimName = e.BToAAnimName = "Walk";
		// The two points sit 0.4 either side of the root, 0.8 apart.
		e.pointA = DataAt(Obj("Point A", root), -0.4f, 0).transform;
		e.pointB = DataAt(Obj("Point B", root), 0.4f, 0).transform;
		return root;
	}

	GameObject DataHazard(string name, float w, float h, float y0) {
		GameObject go = Prefab(name, typeof(SpriteRenderer), typeof(BoxCollider2D), typeof(Hazard));
		SprR(go, name);
		DataTrigger(go, w, h, y0);
		return go;
	}

	// An area with its own islands, pitfalls, eyecandies and background elements (named after it); shared contents are set by BuildData.
	AreaData DataArea(string name, int price, int steps, params int[] checkpointSteps) {
		AreaData a = ScriptableObject.CreateInstance<AreaData>();
		// With no checkpoint steps passed, params gives an empty array, so the list is empty.
		a.name = name; a.price = price; a.steps = steps; a.checkpointSteps = checkpointSteps.ToList();
		a.preview = Spr(name + " Preview"); a.endRewardIcon = Spr("Coin Reward");
		a.background = Spr(name + " Background"); a.foreground = Spr(name + " Foreground");
		a.ss_bgLeft = Spr(name + " Screenshot Left"); a.ss_bgRight = Spr(name + " Screenshot Right"); a.ss_bgLand = Spr(name + " Screenshot Land");
		// The four islands have 5, 4 and 3 ground sub-islands plus one raised single block (y 1).
		// Their weights are 25 + 35 + 30 + 10 = 100.
		a.islands = Arr(SpawnObj(DataIsland(name, 5), 25), SpawnObj(DataIsland(name, 4), 35), SpawnObj(DataIsland(name, 3), 30), SpawnObj(DataIsland(name, 1, 1), 10));
		// The start and end pitfalls have weight 0, while the two regular gaps (1.5 and 2.5 wide)
		// share 60/40 and may hold pitfall contents.
		a.pitfalls = Arr(SpawnObj(DataPitfall(name, "Start Pitfall", 4, true), 0), SpawnObj(DataPitfall(name, "End Pitfall", 3), 0),
			SpawnObj(DataPitfall(name, "Pitfall", 1.5f), 60, true), SpawnObj(DataPitfall(name, "Wide Pitfall", 2.5f), 40, true));
		// Eyecandies get x from -0.5 to 0.5 with relative y and draw order -5 to 5. Background
		// elements use absolute y from -0.5 to 1.5 and orders -60 to -30, so they fall behind.
		a.eyecandies = Arr("Flower", "Bush").Select(n => SpawnObj(DataDecor(name + " " + n, -0.5f, 0.5f, true, 0, 0, -5, 5), 50)).ToArray();
		a.backgroundElements = Arr("Tree", "Rock").Select(n => SpawnObj(DataDecor(name + " Background " + n, 0, 0, false, -0.5f, 1.5f, -60, -30), 50)).ToArray();
		a.backgroundMargin = new Vector2(3, 6);
		return a;
	}

	// Decoration with random place, size, flip, alpha and draw order.
	GameObject DataDecor(string name, float x0, float x1, bool relativeY, float y0, float y1, int back, int front) {
		GameObject go = Prefab(name, typeof(SpriteRenderer), typeof(RandomTransformer), typeof(SemiRandomLayerOrder), typeof(RandomSpriteAlpha));
		SprR(go, name);
		RandomTransformer t = go.GetComponent<RandomTransformer>();
		// Every decoration flips randomly and scales between 0.8 and 1.2.
		t.randomFlip = true; t.randomX = new Vector2(x0, x1); t.relativeRandomY = relativeY; t.randomY = new Vector2(y0, y1); t.randomScale = new Vector2(0.8f, 1.2f);
		SemiRandomLayerOrder o = go.GetComponent<SemiRandomLayerOrder>();
		o.backLayer = back; o.frontLayer = front;
		go.GetComponent<RandomSpriteAlpha>().alphaRange = new Vector2(0.7f, 1);
		return go;
	}

	// An island: "Start Point", n sub-islands 1.5 wide side by side (pivot at the left end of the walking surface), "End Point".
	// A raised one (y > 0) is a block whose side is a wall to bounce off (WallChecker).
	GameObject DataIsland(string area, int n, float y = 0) {
		GameObject island = Prefab(area + " Island " + n);
		Obj("Start Point", island);
		for (int i = 0; i < n; i++) {
			// Sub-island i sits at x 1.5·i: with n = 4 that gives 0, 1.5, 3 and 4.5, and the End
			// Point at 6.
			GameObject s = DataAt(Obj("Sub-Island " + i, island, typeof(SpriteRenderer), typeof(BoxCollider2D), typeof(SubIslandManager)), 1.5f * i, y);
			// Ground goes on the Platform layer, while triggers made by DataTrigger keep the
			// default layer.
			s.layer = LayerMask.NameToLayer("Platform");
			SprR(s, area + " Ground");
			BoxCollider2D b = s.GetComponent<BoxCollider2D>();
			// The box spans x 0 to 1.5 and y -3 to 0, so its top edge is the walking surface at
			// the pivot.
			b.size = new Vector2(1.5f, 3); b.offset = new Vector2(0.75f, -1.5f);
			SubIslandManager m = s.GetComponent<SubIslandManager>();
			m.heightRand = new Vector2(-0.1f, 0.1f);
			// Only single sub-island islands, here the raised block, are marked Small.
			if (n == 1) m.size = SubIslandManager.IslandSize.Small;
			// Contents spawn at the middle of each sub-island's top.
			DataAt(Obj("Content Spawn Point", s), 0.75f, 0);
		}
		// The End Point stays at y 0 even when the sub-islands are raised.
		DataAt(Obj("End Point", island), 1.5f * n, 0);
		return island;
	}

	// A pitfall: a gap w wide with a "Pitfall" platform at its bottom; its one sub-island holds contents in mid-air.
	// The start pitfall shares its start point with the first island: its water lies left of it.
	GameObject DataPitfall(string area, string name, float w, bool start = false) {
		GameObject p = Prefab(area + " " + name);
		Obj("Start Point", p);
		GameObject gap = Obj("Gap", p, typeof(SubIslandManager));
		// A start pitfall spans -w to 0. For example, with w = 4 the content spawn and pit are at
		// x -2 and the End Point at 0. A 1.5 gap instead spans 0 to 1.5.
		float x0 = start ? -w : 0;
		DataAt(Obj("Content Spawn Point", gap), x0 + w / 2, 0.5f);
		// The pit is centred 2 below the walking line with a 1-tall box, so it spans y -2.5 to
		// -1.5.
		GameObject pit = DataAt(Obj("Pit", gap, typeof(SpriteRenderer), typeof(BoxCollider2D)), x0 + w / 2, -2);
		pit.tag = "Pitfall"; pit.layer = LayerMask.NameToLayer("Platform");
		SprR(pit, area + " Water");
		// Unlike the triggers, the pit's collider stays solid.
		pit.GetComponent<BoxCollider2D>().size = new Vector2(w, 1);
		DataAt(Obj("End Point", p), x0 + w, 0);
		return p;
	}

	StatisticCheckData DataStat(string name, string id, StatisticCheckData.StatisticType type, string category, int target, int reward, string description) {
		StatisticCheckData s = ScriptableObject.CreateInstance<StatisticCheckData>();
		// Missions pass an empty id; only achievements set one.
		s.name = name; s.id = id; s.statisticType = type; s.category = category; s.target = target; s.reward = reward; s.description = description;
		return s;
	}
}
