// The track: three environments, each with its segment prefabs (registered as Resources under
// "<environment>/<segment>" for Environment_Resources), the fruits and power-ups, and the pool.
// Segments are 3 lanes wide (lane offsets -2, 0, 2) and run along +z; their splines, triggers and
// ground follow what MainCharacterController and MegaMovePlayer look for.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Start
{
	/// <summary>
	/// The constructor builds every prefab, so each new Track makes a fresh set. The public fields
	/// hand the environments, the mango, the rare fruits, the power-ups and the pool entries to the
	/// code that sets up a scene.
	/// </summary>
	class Track
	{
		/// <summary>
		/// Straight splines, nextSpawn points and ground all span z 0 to Length, so each straight
		/// ends exactly where the next one spawns.
		/// </summary>
		public const float Length = 30f;
		/// <summary>
		/// Index i is lane i. Log, Bar and Wall use these offsets as x, and ScreenPrint.Lane maps a
		/// side offset back to an index.
		/// </summary>
		public static readonly float[] Lanes = { -2f, 0f, 2f };

		public readonly PhysicMaterial grass = new PhysicMaterial("Grass");
		public readonly PhysicMaterial wood = new PhysicMaterial("Wood");
		public readonly PhysicMaterial sand = new PhysicMaterial("Sand");
		public readonly PhysicMaterial water = new PhysicMaterial("Water");

		public GameObject startingSegment;
		public Environment branches, jungle, savannah;
		public GameObject mango;
		public readonly List<CoinSpawnProbability> rareCoins = new List<CoinSpawnProbability>();
		public readonly List<GameObject> powerUps = new List<GameObject>();
		public readonly List<PoolElement> pool = new List<PoolElement>();

		/// <summary>
		/// One ground material is shared by every terrain renderer this Track builds.
		/// </summary>
		readonly Material _groundLook = new Material("Ground");

		public Track()
		{
			BuildFruits();
			startingSegment = Straight("StartingSegment", grass, false);
			Transform envs = Build.Obj("Environments").transform;
			// The order values are 1, 0 and 2, so Jungle comes first. Jungle alone gets tutorials,
			// the liana segment and falling trees.
			branches = Env(envs, "Branches", "branches", 1, wood, true, "BranchesAmbience", null);
			jungle = Env(envs, "Jungle", "jungle", 0, grass, false, "JungleAmbience", new[] { "TutorialJump", "TutorialSlide", "TutorialLeft", "TutorialRight" });
			savannah = Env(envs, "Savannah", "savannah", 2, sand, false, "SavannahAmbience", null);
		}

		// ------------------------------------------------------------------ fruits and power-ups

		GameObject Pickup(string name, CoinTypes type)
		{
			// The pickup is a 1 m box on the Coins layer, and coin.gfx holds its one renderer.
			// ScreenPrint checks that renderer's object to decide whether the pickup is still
			// shown.
			GameObject p = Build.Prefab(name);
			Coin coin = p.Add<Coin>();
			coin.type = type;
			// Fruits can be attracted; power-ups, which come from PowerUpBurst onward in the enum,
			// cannot.
			coin.canBeAttracted = type < CoinTypes.PowerUpBurst;
			Build.Box(p, Vector3.zero, new Vector3(1f, 1f, 1f), true, Layers.Coins);
			GameObject gfx = Build.Obj("Gfx", p);
			gfx.Add<MeshRenderer>().sharedMaterial = new Material(name);
			coin.gfx = new Renderer[] { gfx.GetComponent<MeshRenderer>() };
			Build.Obj("Particles", p).Add<ParticleSystem>();
			return p;
		}

		void BuildFruits()
		{
			mango = Pickup("Mango", CoinTypes.Mango);
			// The pool holds 40 mangos, 5 of each of the five rare fruits and 2 of each of the
			// four power-ups: 73 objects in all.
			pool.Add(new PoolElement { prefab = mango, allocCount = 40 });
			foreach (CoinTypes t in new[] { CoinTypes.Banana, CoinTypes.Papaya, CoinTypes.Pineapple, CoinTypes.BunchOfBananas, CoinTypes.Dates })
			{
				GameObject fruit = Pickup(t.ToString(), t);
				rareCoins.Add(new CoinSpawnProbability { coinTypePrefab = fruit });
				pool.Add(new PoolElement { prefab = fruit, allocCount = 5 });
			}
			foreach (CoinTypes t in new[] { CoinTypes.PowerUpBurst, CoinTypes.PowerUpMagnet, CoinTypes.PowerUpShield, CoinTypes.PowerUpDouble })
			{
				GameObject p = Pickup(t.ToString(), t);
				powerUps.Add(p);
				pool.Add(new PoolElement { prefab = p, allocCount = 2 });
			}
		}

		// ------------------------------------------------------------------ environments

		Environment Env(Transform parent, string name, string nameID, int order, PhysicMaterial ground, bool isBranches, string ambience, string[] tutorial)
		{
			GameObject go = Build.Obj(name, parent);
			Environment env = go.Add<Environment>();
			CharacterInfos info = go.Add<CharacterInfos>();
			info.nameID = nameID;
			info.storeItemID = "environment#" + nameID;
			// Only Jungle is free and unlocked at the start; Branches and Savannah are
			// BuyableWithRealMoney, with store IDs such as "environment#savannah".
			info.sellMode = nameID == "jungle" ? SellMode.Free : SellMode.BuyableWithRealMoney;
			info.unlocked = nameID == "jungle";
			info.apSalarEvent = "Unlock" + name;
			env.order = order;
			env.behaviourBranches = isBranches;
			env.selectSpriteTitle = "env_" + nameID;
			env.minEnvironmentSegments = 10;
			env.maxEnvironmentSegments = 20;

			List<string> straights = new List<string>();
			// The straights list is, in order: the plain straight, log, bar, wall, hole, and liana
			// in Jungle only. That gives 6 names in Jungle and 5 elsewhere, and Scenes.Bundles
			// packs each one.
			GameObject straight = Straight(name + "Straight", ground, true);
			if (nameID == "jungle")
				FallingTrees(straight);
			straights.Add(Register(name, straight));
			// All three obstacle kinds are centred at z 15. The Log box spans y -0.1 to 0.8 and
			// the Bar box y 1.2 to 2.8, each across all lanes. The wall segment puts a 0 to 3 wall
			// in lane 1 and a log in lane 2.
			straights.Add(Register(name, Obstacles(name + "Log", ground, Log(0), Log(1), Log(2))));
			straights.Add(Register(name, Obstacles(name + "Bar", ground, Bar(0), Bar(1), Bar(2))));
			straights.Add(Register(name, Obstacles(name + "Wall", ground, Wall(1), Log(2))));
			// Hole triggers carry water, except in Branches, where they carry the environment's
			// own ground material.
			straights.Add(Register(name, Hole(name + "Hole", ground, isBranches ? ground : water)));
			if (nameID == "jungle")
				straights.Add(Register(name, Liana(name + "Liana", ground)));
			env.straightSegmentsStr = straights.ToArray();
			env.afterCornerSegmentsStr = new[] { Register(name, Straight(name + "AfterCorner", ground, true)) };
			// The corner turns every lane left. The fork sends lane 0 left, lane 2 right and lane
			// 1 nowhere.
			env.cornerSegmentsStr = new[] { Register(name, ForkSegment(name + "Corner", ground, global::Fork.Directions.Left, global::Fork.Directions.Left, global::Fork.Directions.Left)), Register(name, ForkSegment(name + "Fork", ground, global::Fork.Directions.Left, global::Fork.Directions.None, global::Fork.Directions.Right)) };
			env.lastEnvironmentSegmentsStr = new[] { Register(name, Last(name + "Last", ground, isBranches)) };
			env.firstEnvironmentSegmentsStr = new[] { Register(name, First(name + "First", ground)) };
			List<string> tutorials = new List<string>();
			if (tutorial != null)
			{
				// Tutorial prefabs are registered under "<env>/Tutorial/<name>".
				// tutorialSegmentsStr takes its bare names from the tutorial argument, so those
				// names must match the four registered here.
				Resources.Register(name + "/Tutorial/TutorialJump", Tutorial("TutorialJump", ground, "TutorialJump", Log(0), Log(1), Log(2)));
				Resources.Register(name + "/Tutorial/TutorialSlide", Tutorial("TutorialSlide", ground, "TutorialSlide", Bar(0), Bar(1), Bar(2)));
				// TutorialLeft walls lanes 1 and 2, leaving only lane 0 open; TutorialRight walls
				// lane 0.
				Resources.Register(name + "/Tutorial/TutorialLeft", Tutorial("TutorialLeft", ground, "SwipeLeftTutorial", Wall(1), Wall(2)));
				Resources.Register(name + "/Tutorial/TutorialRight", Tutorial("TutorialRight", ground, "SwipeRightTutorial", Wall(0)));
				tutorials.AddRange(tutorial);
			}
			env.tutorialSegmentsStr = tutorials.ToArray();
			return env;
		}

		static string Register(string env, GameObject segment)
		{
			// The key carries the environment prefix ("Jungle/JungleLog"), but the Str arrays get
			// the bare segment name returned here.
			Resources.Register(env + "/" + segment.name, segment);
			return segment.name;
		}

		// ------------------------------------------------------------------ segment parts

		GameObject Root(string name, bool fork)
		{
			GameObject seg = Build.Prefab(name);
			Segment s = fork ? seg.Add<global::Fork>() : seg.Add<Segment>();
			// Every segment starts and ends with all three lanes open.
			s.startAvailableLanes = Segment.Lanes._111;
			s.endAvailableLanes = Segment.Lanes._111;
			return seg;
		}

		static MegaShape Spline(GameObject seg, string name, params Vector3[] points)
		{
			MegaShape shape = Build.Obj(name, seg).Add<MegaShape>();
			shape.points = points;
			return shape;
		}

		static Transform Point(GameObject seg, string name, Vector3 at, float yaw)
		{
			Transform t = Build.Obj(name, seg, at.x, at.y, at.z).transform;
			t.localRotation = Quaternion.Euler(0f, yaw, 0f);
			return t;
		}

		void Ground(GameObject seg, string name, float fromZ, float toZ, PhysicMaterial material, float halfWidth = 4f, float x = 0f)
		{
			// The box is 1 m tall and centred at y -0.5, so its top lies at y 0. The range 0 to 12
			// gives centre z 6 and depth 12. The default half width of 4 makes it 8 m wide,
			// reaching 2 m past the outer lanes.
			GameObject g = Build.Obj(name, seg, x, -0.5f, (fromZ + toZ) * 0.5f);
			g.Add<MeshRenderer>().sharedMaterial = _groundLook;
			Build.Box(g, Vector3.zero, new Vector3(halfWidth * 2f, 1f, toZ - fromZ), false, Layers.Ground, material);
		}

		static GameObject Trigger(GameObject seg, string name, Vector3 at, Vector3 size, int layer = Layers.TerrainTrigger, PhysicMaterial material = null)
		{
			GameObject t = Build.Obj(name, seg, at.x, at.y, at.z);
			Build.Box(t, Vector3.zero, size, true, layer, material);
			return t;
		}

		/// <summary>
		/// Each obstacle box is 1.8 m wide, so it fits inside one 2 m lane spacing.
		/// </summary>
		static Action<GameObject> Log(int lane) { return seg => Trigger(seg, "obstacleTrigger", new Vector3(Lanes[lane], 0.35f, 15f), new Vector3(1.8f, 0.9f, 1f)); }
		static Action<GameObject> Bar(int lane) { return seg => Trigger(seg, "obstacleTrigger", new Vector3(Lanes[lane], 2f, 15f), new Vector3(1.8f, 1.6f, 1f)); }
		static Action<GameObject> Wall(int lane) { return seg => Trigger(seg, "obstacleTrigger", new Vector3(Lanes[lane], 1.5f, 15f), new Vector3(1.8f, 3f, 1f)); }

		void Coins(GameObject seg, params CoinPattern[] patterns)
		{
			CoinSpawner spawner = seg.Add<CoinSpawner>();
			spawner.coinPatterns = patterns;
			// Every spawner gets the same single power-up placer: lane 1, 24 m in, 1 m up.
			spawner.powerUpPlacers = new[] { new PowerUpPlacer { lane = 1, dist = 24f, height = 1f } };
		}

		static CoinPattern Pattern(params CoinLine[] lines) { return new CoinPattern { coinLines = lines }; }
		static CoinLine Line(int lane, float from, float to, bool jump = false) { return new CoinLine { lane = lane, start = from, end = to, jumpLine = jump }; }

		GameObject Straight(string name, PhysicMaterial ground, bool coins)
		{
			GameObject seg = Root(name, false);
			Spline(seg, "spline", Vector3.zero, new Vector3(0f, 0f, Length));
			Point(seg, "nextSpawn", new Vector3(0f, 0f, Length), 0f);
			Ground(seg, "terrain", 0f, Length, ground);
			if (coins)
				Coins(seg, Pattern(Line(1, 2f, 14f)), Pattern(Line(0, 4f, 16f), Line(2, 16f, 28f)), Pattern(Line(2, 2f, 12f)));
			return seg;
		}

		GameObject Obstacles(string name, PhysicMaterial ground, params Action<GameObject>[] obstacles)
		{
			GameObject seg = Straight(name, ground, false);
			foreach (Action<GameObject> o in obstacles)
				o(seg);
			// The jump line from 12 to 20 spans the obstacles at z 15.
			Coins(seg, Pattern(Line(0, 4f, 12f), Line(0, 12f, 20f, true)), Pattern(Line(2, 2f, 12f)));
			return seg;
		}

		GameObject Tutorial(string name, PhysicMaterial ground, string tutorialID, params Action<GameObject>[] obstacles)
		{
			GameObject seg = Straight(name, ground, false);
			// The tutorial trigger at z 8 comes before the obstacles at z 15. It is 8 m wide and
			// 20 m tall, so the runner crosses it at any lane or height.
			Trigger(seg, "tutorialTrigger", new Vector3(0f, 10f, 8f), new Vector3(8f, 20f, 0.5f)).Add<TutorialTrigger>().tutorialID = tutorialID;
			foreach (Action<GameObject> o in obstacles)
				o(seg);
			return seg;
		}

		// A short hole across the three lanes, jumped over.
		GameObject Hole(string name, PhysicMaterial ground, PhysicMaterial holeMaterial)
		{
			GameObject seg = Root(name, false);
			Spline(seg, "spline", Vector3.zero, new Vector3(0f, 0f, Length));
			Point(seg, "nextSpawn", new Vector3(0f, 0f, Length), 0f);
			// Ground from 0 to 12 and from 18 to 30 leaves a 6 m gap. The hole trigger covers z 12
			// to 18 and y -1 to 0.05, just over the ground's top surface.
			Ground(seg, "terrain", 0f, 12f, ground);
			Ground(seg, "terrainEnd", 18f, Length, ground);
			Trigger(seg, "holeTrigger", new Vector3(0f, -0.475f, 15f), new Vector3(8f, 1.05f, 6f), Layers.TerrainTrigger, holeMaterial);
			Coins(seg, Pattern(Line(1, 4f, 11f), Line(1, 11f, 21f, true)));
			return seg;
		}

		// A long hole crossed hanging from a liana: grab it, swing, jump off before it swings too far.
		GameObject Liana(string name, PhysicMaterial ground)
		{
			GameObject seg = Root(name, false);
			Spline(seg, "spline", Vector3.zero, new Vector3(0f, 0f, Length));
			Point(seg, "nextSpawn", new Vector3(0f, 0f, Length), 0f);
			Ground(seg, "terrain", 0f, 6f, ground);
			// Ground from 0 to 6 and from 24 to 30 leaves an 18 m gap, which the hole trigger
			// covers from z 6 to 24. lianaIn at z 4 comes before the gap, and lianaOut at 24.5
			// just after it.
			Ground(seg, "terrainEnd", 24f, Length, ground);
			Trigger(seg, "holeTrigger", new Vector3(0f, -0.475f, 15f), new Vector3(8f, 1.05f, 18f), Layers.TerrainTrigger, water);
			Trigger(seg, "lianaIn", new Vector3(0f, 10f, 4f), new Vector3(8f, 20f, 0.5f)).Add<LianaInTrigger>().lianaLane = 1;
			Trigger(seg, "lianaOut", new Vector3(0f, 10f, 24.5f), new Vector3(8f, 20f, 0.5f));
			GameObject vine = Build.Obj("liana", seg, 0f, 12f, 10f);
			vine.layer = Layers.TerrainTrigger;
			Liana liana = vine.Add<Liana>();
			liana.deadAngle = 45f;
			liana.anchorPoint = Build.Obj("anchor", vine, 0f, 0f, 10f).transform;
			Build.Box(vine, new Vector3(0f, 0f, 5.75f), new Vector3(6f, 2f, 11.5f), true, Layers.TerrainTrigger);
			return seg;
		}

		// Trees beside the track that fall one after the other once the runner passes the trigger.
		static void FallingTrees(GameObject seg)
		{
			GameObject group = Build.Obj("FallingTrees", seg);
			InteractiveSegmentPlayAnimation play = group.Add<InteractiveSegmentPlayAnimation>();
			play.animationToPlay = "Fall";
			play.minDelayBetweenAnimation = 0.2f;
			play.maxDelayBetweenAnimation = 0.4f;
			play.objectToPlayAnimation = new Animation[3];
			for (int i = 0; i < 3; i++)
			{
				// The trees stand at x 6, past the ground's 4 m half width, at z 12, 17 and 22.
				// Their Default-layer trigger at z 5 comes before them.
				GameObject tree = Build.Obj("Tree" + (i + 1), group, 6f, 0f, 12f + i * 5f);
				tree.Add<MeshRenderer>().sharedMaterial = new Material("Bark");
				play.objectToPlayAnimation[i] = Build.Animated(tree, Build.Clip("Fall", 1f, WrapMode.ClampForever));
			}
			Trigger(group, "trigger", new Vector3(0f, 1f, 5f), new Vector3(8f, 2f, 0.5f), Layers.Default).Add<TriggerMessageBroadcaster>();
		}

		// A corner or fork: every lane has its branch spline (from the segment's start) and the next
		// segment's spawn point at its end; a lane whose direction is None leads into a wall.
		GameObject ForkSegment(string name, PhysicMaterial ground, params global::Fork.Directions[] directions)
		{
			// The branch runs straight to z 10, then bends through a quarter circle of radius 10
			// in 10-degree steps. At 90 degrees the point is (side*10, 0, 20), which is the end
			// and spawn point. The spawn yaw of ±90 turns the next segment to run along x.
			const float turnAt = 10f, radius = 10f;
			GameObject seg = Root(name, true);
			global::Fork fork = seg.GetComponent<global::Fork>();
			fork.directions = directions;
			Spline(seg, "spline", Vector3.zero, new Vector3(0f, 0f, turnAt + radius));
			Point(seg, "nextSpawn", new Vector3(0f, 0f, turnAt + radius), 0f);
			// Depth 24 runs 4 m past the arc's end, and a half width of 16 spans x -16 to 16, so
			// the ground covers both turns.
			Ground(seg, "terrain", 0f, turnAt + radius + 4f, ground, radius + 6f);
			fork.splines = new MegaShape[directions.Length];
			fork.nextSpawnTargets = new Transform[directions.Length];
			for (int lane = 0; lane < directions.Length; lane++)
			{
				if (directions[lane] == global::Fork.Directions.None)
					continue;
				float side = directions[lane] == global::Fork.Directions.Left ? -1f : 1f;
				List<Vector3> points = new List<Vector3> { Vector3.zero, new Vector3(0f, 0f, turnAt) };
				for (int step = 1; step <= 9; step++)
				{
					float a = step * 10f * Mathf.Deg2Rad;
					points.Add(new Vector3(side * (radius - radius * (float)Math.Cos(a)), 0f, turnAt + radius * (float)Math.Sin(a)));
				}
				Vector3 end = new Vector3(side * radius, 0f, turnAt + radius);
				fork.splines[lane] = Spline(seg, "spline" + lane, points.ToArray());
				fork.nextSpawnTargets[lane] = Point(seg, "nextSpawn" + lane, end, side * 90f);
				// The turn is over two thirds into the arc, well before the branch ends.
				if (lane == 0 || directions[lane - 1] != directions[lane])
				{
					float at = 60f * Mathf.Deg2Rad;
					GameObject forkOut = Trigger(seg, "forkOut", new Vector3(side * (radius - radius * (float)Math.Cos(at)), 10f, turnAt + radius * (float)Math.Sin(at)), new Vector3(8f, 20f, 0.5f), Layers.ForkTrigger);
					forkOut.transform.localRotation = Quaternion.Euler(0f, side * 60f, 0f);
				}
			}
			// forkIn stands at z 8, 2 m before the branches start bending at z 10.
			Trigger(seg, "forkIn", new Vector3(0f, 10f, turnAt - 2f), new Vector3(8f, 20f, 0.5f), Layers.ForkTrigger);
			Coins(seg, Pattern(Line(0, 2f, 8f)), Pattern(Line(2, 2f, 8f)));
			return seg;
		}

		// The last piece of an environment: the camera turns, the runner jumps to the next one.
		GameObject Last(string name, PhysicMaterial ground, bool fromBranches)
		{
			GameObject seg = Root(name, false);
			// Last segments are 40 m long, with triggers at z 5, 15 and 30. The Out box is 60 m
			// tall, spanning y 0 to 60.
			seg.GetComponent<Segment>().isLastOfEnvironment = true;
			Spline(seg, "spline", Vector3.zero, new Vector3(0f, 0f, 40f));
			Point(seg, "nextSpawn", new Vector3(0f, 0f, 40f), 0f);
			Ground(seg, "terrain", 0f, 40f, ground);
			// Only Branches' last segment uses the branchesToTerrain names; the other environments
			// use terrainToBranches.
			string way = fromBranches ? "branchesToTerrain" : "terrainToBranches";
			Trigger(seg, way + "In", new Vector3(0f, 10f, 5f), new Vector3(8f, 20f, 0.5f));
			Trigger(seg, "beginJump", new Vector3(0f, 10f, 15f), new Vector3(8f, 20f, 0.5f));
			Trigger(seg, way + "Out", new Vector3(0f, 30f, 30f), new Vector3(8f, 60f, 0.5f));
			// The camera dummy sits 6 m behind the segment's start and 4 m up; First places its
			// own the same way.
			seg.GetComponent<Segment>().cameraDummy = Point(seg, "cameraDummy", new Vector3(0f, 4f, -6f), 0f);
			return seg;
		}

		// The first piece of an environment: the camera follows the runner again.
		GameObject First(string name, PhysicMaterial ground)
		{
			GameObject seg = Straight(name, ground, false);
			seg.GetComponent<Segment>().cameraDummy = Point(seg, "cameraDummy", new Vector3(0f, 4f, -6f), 0f);
			// beginCameraFollow at z 8 is 40 m tall, spanning y 0 to 40, so a runner arriving from
			// a jump still crosses it.
			Trigger(seg, "beginCameraFollow", new Vector3(0f, 20f, 8f), new Vector3(8f, 40f, 0.5f));
			return seg;
		}
	}
}
