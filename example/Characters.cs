// The runners: character prefabs with the controller, motor, swipe detector, effects, sounds, the
// animation clips whose events the controller waits for, and the colliders that collect fruits.
using UnityEngine;

namespace Start
{
	/// <summary>
	/// One set of clips used by both runners and the scene. The ambience clips are listed in the
	/// same order as the environments GameScene hands to InGameQualityManager.
	/// </summary>
	class Sounds
	{
		public readonly AudioClip menuMusic = new AudioClip("MenuMusic", 60f);
		public readonly AudioClip inGameMusic = new AudioClip("InGameMusic", 60f);
		public readonly AudioClip hit = new AudioClip("Hit", 0.5f);
		public readonly AudioClip trip = new AudioClip("Trip", 0.5f);
		public readonly AudioClip splash = new AudioClip("Splash", 0.8f);
		public readonly AudioClip step = new AudioClip("Step", 0.1f);
		public readonly AudioClip land = new AudioClip("Land", 0.2f);
		public readonly AudioClip slide = new AudioClip("Slide", 0.4f);
		public readonly AudioClip[] ambience = { new AudioClip("BranchesAmbience", 30f), new AudioClip("JungleAmbience", 30f), new AudioClip("SavannahAmbience", 30f) };
	}

	class Characters
	{
		/// <summary>
		/// The index order matches GameDirector.charactersStr in GameScene: Runner first, then
		/// Climber.
		/// </summary>
		public readonly GameObject[] prefabs;

		public Characters(Sounds sounds)
		{
			// Runner is free and so starts unlocked; Climber costs 5000 in-game coins and starts
			// locked, as set at the end of Character.
			prefabs = new[]
			{
				Character("Runner", "char_runner", SellMode.Free, 0, sounds),
				Character("Climber", "char_climber", SellMode.BuyableWithInGameCoins, 5000, sounds),
			};
		}

		/// <summary>
		/// Makes a child object with a renderer whose material takes the effect's name, then adds a
		/// ParticleSystem to the same child and returns it.
		/// </summary>
		static ParticleSystem Particles(GameObject parent, string name)
		{
			GameObject go = Build.Obj(name, parent);
			go.Add<Renderer>().sharedMaterial = new Material(name);
			return go.Add<ParticleSystem>();
		}

		static GameObject Character(string name, string nameID, SellMode sellMode, int price, Sounds sounds)
		{
			// Built as a prefab, so nothing on the runner wakes until it is instantiated.
			GameObject c = Build.Prefab(name);
			c.Add<Rigidbody>();
			MainCharacterController controller = c.Add<MainCharacterController>();
			// The motor, like the MegaShapeFollow a few lines down, is fetched rather than added.
			// It must already be on the object once the controller is in place.
			MegaMovePlayer motor = c.GetComponent<MegaMovePlayer>();
			motor.gravity = 40f;
			// Ground is layer 10, so the motor's rays use mask 1024 and hit nothing else.
			motor.raycastMask = Layers.Mask(Layers.Ground);
			c.GetComponent<MegaShapeFollow>().Targets.Add(new MegaPathTarget());
			SwipeDetector swipe = c.Add<SwipeDetector>();
			swipe.swipeLength = 0.25f;
			swipe._uiLayers = Layers.Mask(Layers.UI);

			GameObject gfx = Build.Obj("gfx", c);
			Build.Obj("body", gfx).Add<SkinnedMeshRenderer>().sharedMaterial = new Material(name + "Skin");
			Build.Obj("hat", gfx, 0f, 1.9f, 0f).Add<MeshRenderer>().sharedMaterial = new Material(name + "Skin");
			// Most events sit at their clip's end, such as startRun's at 1 s of a 1 s clip. Run
			// instead fires step particles at 0.15 s and 0.45 s of every 0.6 s loop. ClampForever
			// holds the jump and death clips on their last frame.
			Animations clips = new Animations
			{
				idleMenu = Build.Clip("Idle", 2f, WrapMode.Loop),
				startRun = Build.Clip("StartRun", 1f, WrapMode.Once, 1f, "OnStartAnimationEnd"),
				run = Build.Clip("Run", 0.6f, WrapMode.Loop, 0.15f, "EmitLeftStepParticle", 0.45f, "EmitRightStepParticle"),
				jump = new[] { Build.Clip("Jump", 0.5f, WrapMode.ClampForever), Build.Clip("JumpSomersault", 0.5f, WrapMode.ClampForever) },
				jumpLand = new[] { Build.Clip("JumpLand", 0.2f, WrapMode.Once, 0.2f, "JumpLandAnimationEnded"), Build.Clip("JumpSomersaultLand", 0.2f, WrapMode.Once, 0.2f, "JumpLandAnimationEnded") },
				crouch = Build.Clip("Slide", 0.8f, WrapMode.Once, 0.8f, "OnCrouchAnimationEnded"),
				liana = Build.Clip("Hang", 1f, WrapMode.Loop),
				death = Build.Clip("Death", 1f, WrapMode.ClampForever, 1f, "OnDeadAnimationEnded"),
				deathStumble = Build.Clip("Stumble", 1f, WrapMode.ClampForever, 1f, "OnDeadAnimationEnded"),
				deathFall = Build.Clip("Fall", 1f, WrapMode.ClampForever, 1f, "OnDeadAnimationEnded"),
				selectionIn = Build.Clip("SelectionIn", 0.5f, WrapMode.Once, 0.5f, "OnSelectionInAnimationEnd"),
				selectionOut = Build.Clip("SelectionOut", 0.5f, WrapMode.ClampForever, 0.5f, "OnSelectionOutAnimationEnd"),
			};
			// Clips are registered on gfx's Animation under their names; a clip left out of this
			// call cannot be played by name.
			Build.Animated(gfx, clips.idleMenu, clips.startRun, clips.run, clips.jump[0], clips.jump[1], clips.jumpLand[0], clips.jumpLand[1], clips.crouch, clips.liana, clips.death, clips.deathStumble, clips.deathFall, clips.selectionIn, clips.selectionOut);

			controller.gfx = gfx;
			controller.animations = clips;
			controller.startSpeed = 20f;
			controller.maxSpeed = 35f;
			controller.speedIncrement = 0.25f;
			controller.jumpSpeed = 12f;
			controller.fromJumpToCrouchSpeed = -10f;
			// The liana anchor sits 1 up from the root, and the camera target sits 1.5 up and 3
			// forward.
			controller.lianaAnchor = Build.Obj("lianaAnchor", c, 0f, 1f, 0f).transform;
			controller.cameraTarget = Build.Obj("cameraTarget", c, 0f, 1.5f, 3f).transform;
			// These masks come to 256 for terrain triggers, 512 for forks and 2048 for coins.
			// autoDrivingObstacleCollisionMask reuses the terrain trigger mask.
			controller.terrainTriggerLayer = Layers.Mask(Layers.TerrainTrigger);
			controller.forkTriggerLayer = Layers.Mask(Layers.ForkTrigger);
			controller.coinTriggerLayer = Layers.Mask(Layers.Coins);
			controller.autoDrivingObstacleCollisionMask = Layers.Mask(Layers.TerrainTrigger);

			GameObject collector = Build.Obj("CoinCollector", c);
			collector.tag = "CoinCollector";
			// The collector box spans x −0.6 to 0.6, y 0 to 2 and z −1.25 to 1.25 around the
			// runner's origin.
			Build.Box(collector, new Vector3(0f, 1f, 0f), new Vector3(1.2f, 2f, 2.5f), true, Layers.Default);
			GameObject magnet = Build.Obj("Magnet", c);
			magnet.tag = "MaginiteEffectArea";
			// The magnet box is far larger: x −6 to 6, y −1 to 3 and z −4 to 12, reaching 12 ahead
			// of the runner.
			controller.magnetCollider = Build.Box(magnet, new Vector3(0f, 1f, 4f), new Vector3(12f, 4f, 16f), true, Layers.Default);

			MainCharacterSounds mcSounds = c.Add<MainCharacterSounds>();
			// The coin sound gets an AudioSource of its own, separate from the one that plays the
			// other clips.
			mcSounds.audioSource = c.Add<AudioSource>();
			mcSounds.coinAudioSource = c.Add<AudioSource>();
			mcSounds.changeLaneSounds = new[] { new AudioClip("Whoosh", 0.2f) };
			// Voice clips carry the character's name, e.g. ClimberJump and ClimberOuch. Whoosh and
			// FruitPop get the same names for both runners.
			mcSounds.jumpSounds = new[] { new AudioClip(name + "Jump", 0.3f) };
			mcSounds.fallSounds = new[] { new AudioClip(name + "Fall", 1f) };
			mcSounds.hitSounds = new[] { new AudioClip(name + "Ouch", 0.5f) };
			mcSounds.tripSounds = new[] { new AudioClip(name + "Oops", 0.5f) };
			mcSounds.coinCollected = new AudioClip("FruitPop", 0.1f);
			mcSounds.startingSound = new AudioClip(name + "Yell", 0.8f);

			MainCharacterParticles particles = c.Add<MainCharacterParticles>();
			particles.rightDirtParticle = Particles(c, "DirtRight");
			particles.leftDirtParticle = Particles(c, "DirtLeft");
			particles.landingParticle = Particles(c, "Landing");
			particles.waterSplashParticle = Particles(c, "Splash");
			particles.eyeCollisionParticle = Particles(c, "EyeHit");
			particles.footCollisionParticle = Particles(c, "FootHit");

			MainCharacterPowerUpEffects powerUps = c.Add<MainCharacterPowerUpEffects>();
			powerUps.magnetFeedbackEffect = Particles(c, "MagnetEffect");
			// emissionRate 40 is set only on this system and the mango salad one.
			powerUps.magnetFeedbackEffect.emissionRate = 40f;
			powerUps.doubleCoinsFeedbackEffect = Particles(c, "DoubleFruitsEffect");
			powerUps.shieldFeedbackEffect = new Material("Shield");
			powerUps.burstFeedbackEffect = new Material("Burst");

			MainCharacterBonusEffects bonuses = c.Add<MainCharacterBonusEffects>();
			bonuses.rollingStartFeedbackEffect = new Material("RollingStart");
			bonuses.extraLifeFeedbackEffect = new Material("ExtraLife");
			bonuses.mangoSaladFeedbackEffect = Particles(c, "MangoSaladEffect");
			bonuses.mangoSaladFeedbackEffect.emissionRate = 40f;

			c.Add<MainCharacterAchievement>();
			ShadowDecal shadow = c.Add<ShadowDecal>();
			shadow.shadow = Build.Obj("Shadow", c).transform;
			shadow.characterBip = Build.Obj("Bip", gfx, 0f, 1f, 0f).transform;

			// This must sit on gfx, because animation events reach only scripts on the object that
			// holds the Animation. It is handed the controller, particle and sound components from
			// the root.
			MainCharacterGraphicAnimationEventBroadcaster events = gfx.Add<MainCharacterGraphicAnimationEventBroadcaster>();
			events.mainCharController = controller;
			events.mainCharParticle = particles;
			events.mainCharacterSounds = mcSounds;

			// For Climber this gives storeItemID "character#climber", apSalarEvent "UnlockClimber"
			// and price 5000, locked. Only a Free character starts unlocked.
			CharacterInfos info = c.Add<CharacterInfos>();
			info.nameID = nameID;
			info.sellMode = sellMode;
			info.coinPrice = price;
			info.storeItemID = "character#" + name.ToLowerInvariant();
			info.apSalarEvent = "Unlock" + name;
			info.unlocked = sellMode == SellMode.Free;
			return c;
		}
	}
}
