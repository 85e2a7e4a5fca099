// The world part of the scene a Unity scene would hold: the game's managers, the map and a prefab for every
// object the world file can place. Art is blank.
using UnityEngine;
using System.Collections.Generic;

public static class WorldScene
{
	/// <summary>
	/// Every object made by Make, in order. The numeric IDs set below are positions in this list: 0
	/// Player, 1 Blob, 2 Sage, 3 Chroma, 4 Tiny, 5 House, 6 Tree, 7 Grass, 8 and 9 Orbs, 10 Star,
	/// 11 Relic, 12 to 15 Power, 16 to 19 Pedestal, 20 Diamond, 21 Ancient star, 22 Cube, 23 Star
	/// and cube.
	/// </summary>
	static List<GameObject> prefabs = new List<GameObject>();
	/// <summary>
	/// Root-level objects made by Child with no parent; they become prefabs too but stay out of
	/// map.objectPrefabs.
	/// </summary>
	static List<GameObject> loose = new List<GameObject>();

	public static void Build(string worldFile)
	{
		// Both lists are static, so they are emptied to keep a restart from carrying the previous
		// scene's objects.
		prefabs.Clear();
		loose.Clear();
		GameObject cameraObject = new GameObject("GameCamera");
		Camera camera = cameraObject.AddComponent<Camera>();
		cameraObject.transform.position = new Vector3(5, 10, 4);
		// A 90 degree turn about x points the camera straight down from height 10 onto the map.
		cameraObject.transform.rotation = Quaternion.Euler(new Vector3(90, 0, 0));

		new GameObject("GameController").AddComponent<GameController>();
		GameMap map = new GameObject("GameMap").AddComponent<GameMap>();
		map.gameCamera = camera;
		// ID 1 is Blob.
		map.defaultCritterID = 1;
		WorldMap world = new GameObject("WorldMap").AddComponent<WorldMap>();
		world.worldFile = worldFile;
		// One symbol per prefab, 24 in all, the same count as objectPrefabs.
		world.objectSymbols = "@cshtBTgoO*RbryfPQYFDACS";
		// ID 23 is Star and cube, the last prefab made.
		world.cubeAndStarID = 23;
		world.pickupScoreMappings = new WorldMap.PickupScoreMappings[5];
		for(int i = 0; i < 5; i++)
		{
			world.pickupScoreMappings[i] = new WorldMap.PickupScoreMappings();
			// One mapping for each of the pickup types 0 to 4.
			world.pickupScoreMappings[i].pickupType = (PickupType)i;
		}

		PlayerObject player = Entity<PlayerObject>("Player", 0.3f);
		player.movementPerColor = 12;
		player.stat_LeaveHome = "LeaveHome";
		player.stat_ColorPickup = "ColorPickup";
		player.anim_FailedToMove = "Bump";
		player.interactionAnimations = new string[]{"Wave"};
		ColorableEntity playerColor = player.gameObject.AddComponent<ColorableEntity>();
		playerColor.colorByDefault = true;
		// The same red as WorldColor(0).
		playerColor.defaultColors = new Color[]{new Color(0.9f, 0.2f, 0.2f)};
		// This Lyre is a child of the player; the Lyre made for the relic is a separate loose
		// object.
		Child(player.gameObject, "Lyre").AddComponent<SequentialInput>();

		Creature("Blob");
		Creature("Sage");
		Creature("Chroma");
		TinyThing tiny = Entity<TinyThing>("Tiny", 0.6f);
		tiny.tinyThingParticles = Child(tiny.gameObject, "Sparks").AddComponent<ParticleSystem>();
		GameObject cry = Child(null, "Cry");
		// All three cry fields share one array holding the loose Cry object.
		tiny.prefab_deathCries = tiny.prefab_joyCries = tiny.prefab_warCries = new GameObject[]{cry};
		Make<Building>("House").tinyThingID = 4;
		// prefabs[5] is House, made just above, so the roof becomes its child.
		Child(prefabs[5], "Roof").AddComponent<MeshRenderer>().gameObject.AddComponent<Riser>();
		SceneryObject tree = Make<SceneryObject>("Tree", "Jostle");
		tree.sceneryType = SceneryObject.SceneryType.Scenery_Tree;
		tree.interactionAnimations = new string[]{"Jostle"};
		Child(tree.gameObject, "Crown").AddComponent<MeshRenderer>().gameObject.AddComponent<Riser>();

		Plant grass = Make<Plant>("Grass");
		grass.plantMaterial = new Material();
		grass.minimumGrowths = 3;
		grass.maximumGrowths = 6;
		grass.minimumPlantWidth = grass.minimumPlantHeight = 0.1f;
		grass.maximumPlantWidth = grass.maximumPlantHeight = 0.4f;
		grass.minimumTimeToGrow = grass.minimumTimeToRegrow = 1f;
		grass.maximumTimeToGrow = grass.maximumTimeToRegrow = 3f;
		grass.chanceToSpawn = 0.3f;
		// ID 8 is the blue Orb and ID 10 is the Star.
		grass.spawnIndices = new int[]{8, 10};
		grass.audio_GrassCut = "Grass_Cut";

		RandomDestroyParticle sparkle = Child(null, "Sparkle").AddComponent<RandomDestroyParticle>();
		sparkle.particle = Child(sparkle.gameObject, "Burst").AddComponent<ParticleSystem>();
		sparkle.randomMaterials = new Material[]{new Material(), new Material()};
		// Both Orbs share one sparkle effect; blue is made first and gets ID 8, and green gets ID
		// 9.
		Orb(new Color(0.2f, 0.3f, 0.95f), sparkle);
		Orb(new Color(0.2f, 0.85f, 0.3f), sparkle);
		GenericPickup star = Make<GenericPickup>("Star");
		star.pickupType = PickupType.Star;
		star.destroyOnReplace = true;
		// The Star counts toward DecryptionCount and the Relic toward JournalCount, the statistics
		// the achievement hub reads.
		star.masterTotalKey = "DecryptionCount";
		star.audio_PickupKey = "Star_Pickup";

		RelicPickup relic = Pickup<RelicPickup>("Relic", PickupType.Relic, "Relic");
		relic.rotationTransform = Child(relic.gameObject, "Spin").transform;
		relic.relics = new GameObject[]{Child(null, "Lyre"), Child(null, "Mask"), Child(null, "Crown")};
		relic.masterTotalKey = "JournalCount";
		for(int i = 0; i < 4; i++)
		{
			// Power pickups 12 to 15 get spawn types 0 to 3 in order.
			Pickup<SpecialPickup>("Power", PickupType.Special, "Power").spawnType = (SpecialSpawnType)i;
		}
		for(int i = 0; i < 4; i++)
		{
			PedestalNode pedestal = Make<PedestalNode>("Pedestal", "Sink");
			pedestal.spawnType = (SpecialSpawnType)i;
			// Each pedestal points at the Power pickup of its own spawn type; for example, spawn
			// type 2 gives ID 14.
			pedestal.pedestalObjectID = 12 + i;
			pedestal.anim_RemoveFromWorld = "Sink";
			pedestal.pedestalParticles = Child(pedestal.gameObject, "Glow").AddComponent<ParticleSystem>();
		}

		DiamondNode diamond = Make<DiamondNode>("Diamond", "Ping");
		diamond.interactionAnimations = new string[]{"Ping"};
		diamond.pickupType = PickupType.Diamond;
		diamond.pickupObjectIDs = new int[]{8};
		diamond.audio_Spawn = "Diamond_Spawn";
		diamond.audio_InteractionKey = "Diamond_Touch";
		diamond.prefab_Phases = new GameObject[3];
		for(int i = 0; i < 3; i++)
		{
			DiamondNodePhase phase = Child(null, "Phase" + i).AddComponent<DiamondNodePhase>();
			// Each phase's Shape child has a Spawn clip and a renderer. The phase objects are
			// loose, not children of the diamond.
			phase.animationTarget = Child(phase.gameObject, "Shape", "Spawn");
			phase.spawnAnimation = "Spawn";
			phase.spawnParticle = Child(phase.gameObject, "Spark").AddComponent<ParticleSystem>();
			phase.diamondEntity = phase.gameObject.AddComponent<ColorableEntity>();
			phase.animationTarget.AddComponent<MeshRenderer>();
			diamond.prefab_Phases[i] = phase.gameObject;
		}

		AncientStar ancient = Make<AncientStar>("Ancient star", "Launch");
		ancient.anim_LaunchStar = "Launch";
		ancient.starID = 10;
		ancient.launchParticles = Child(ancient.gameObject, "Trail").AddComponent<ParticleSystem>();
		ancient.cinematicMappings = new AncientStar.CinematicMapping[2];
		for(int i = 0; i < 2; i++)
		{
			ancient.cinematicMappings[i] = new AncientStar.CinematicMapping();
			// The thresholds are 0.06 and 0.12; the first plays Star_Sleep and the second
			// Star_Wake.
			ancient.cinematicMappings[i].threshold = 0.06f * (i + 1);
			ancient.cinematicMappings[i].cinematic = Cine(ancient.gameObject, i == 0 ? "Star_Sleep" : "Star_Wake");
		}
		// C# evaluates the Make call before the right side, so Cube is already at index 22 and its
		// cinematic becomes its own child.
		Make<AncientObject>("Cube").interactionCinematic = Cine(prefabs[22], "Cube");
		Make<SceneryObject>("Star and cube");

		// Copied before the loose objects are appended, so objectPrefabs holds just the 24 objects
		// from Make.
		map.objectPrefabs = prefabs.ToArray();
		prefabs.AddRange(loose);
		foreach(GameObject prefab in prefabs)
		{
			Host.MakePrefab(prefab);
		}
		BuildDialogue();
		BuildColors();
	}

	static GameObject Child(GameObject parent, string name, params string[] clips)
	{
		GameObject child = new GameObject(name);
		if(parent != null)
		{
			child.transform.parent = parent.transform;
		}
		else
		{
			loose.Add(child);
		}
		// Every child gets an Animation component, even one with no clips, and each clip lasts 0.3
		// s.
		Animation animation = child.AddComponent<Animation>();
		foreach(string clip in clips)
		{
			AnimationClip c = new AnimationClip();
			c.length = 0.3f;
			animation.AddClip(c, clip);
		}
		return child;
	}

	static Cinematic Cine(GameObject owner, string dialogueKey)
	{
		Cinematic cinematic = Child(owner, "Cinematic").AddComponent<Cinematic>();
		cinematic.dialogueKey = dialogueKey;
		return cinematic;
	}

	static T Make<T>(string name, params string[] clips) where T : TileBoundObject
	{
		GameObject go = new GameObject(name);
		T tbo = go.AddComponent<T>();
		tbo.objectName = name;
		// The Body child carries the animations; Creature adds its UnwrappableObject there.
		tbo.animationTarget = Child(go, "Body", clips);
		prefabs.Add(go);
		return tbo;
	}

	static T Entity<T>(string name, float walkSpeed) where T : PathingEntity
	{
		// All pathing entities share these nine clips, a colour radius of 1 and a fresh Brain.
		T entity = Make<T>(name, "Walk", "Bump", "Wave", "Open", "Close", "Left", "Right", "Front", "Back");
		entity.walkSpeed = walkSpeed;
		entity.colorRadius = 1;
		entity.movementAnimations = new string[]{"Walk"};
		entity.brain = new Brain();
		return entity;
	}

	static void Creature(string name)
	{
		Critter critter = Entity<Critter>(name, 0.5f);
		critter.interactionAnimations = new string[]{"Wave"};
		UnwrappableObject box = critter.animationTarget.AddComponent<UnwrappableObject>();
		box.anim_Open = "Open";
		box.anim_Close = "Close";
		box.anim_Left = "Left";
		box.anim_Right = "Right";
		box.anim_Front = "Front";
		box.anim_Back = "Back";
		critter._unwrappableObject = box;
		critter.dialogueCinematic = Cine(critter.gameObject, "");
		// Sage's covenant cinematic gets an empty key, unlike Blob's and Chroma's.
		critter.covenantCinematic = Cine(critter.gameObject, name == "Sage" ? "" : "Covenant");
	}

	static void Orb(Color color, PickupEffect effect)
	{
		ColorPickup orb = Make<ColorPickup>("Orb");
		orb.pickupType = PickupType.Color_Orb;
		orb.objectColor = new Color[]{color};
		orb.pickupEffect_Prefab = effect;
		orb.audio_PickupKey = "Orb_Pickup";
	}

	static T Pickup<T>(string name, PickupType type, string cinematicKey) where T : GenericPickup
	{
		T pickup = Make<T>(name);
		pickup.pickupType = type;
		pickup.pickupCinematic = Cine(pickup.gameObject, cinematicKey);
		return pickup;
	}

	static void BuildDialogue()
	{
		GameObject go = new GameObject("DialogueManager");
		DialogueManager manager = go.AddComponent<DialogueManager>();
		// The UI's units come first, and the world's are appended after them.
		List<DialogueManager.DialogueUnit> units = new List<DialogueManager.DialogueUnit>(UIScene.Dialogue());
		// Flat triples of name, type and entries. Entries split on | into separate lines, so Blob
		// gets three. The length must stay a multiple of three.
		string[] lines = {
			"Blob", "Incremental", "Hello, painter.|Back again? The grass grows where you walk.|I have said all I know.",
			"Sage_Standard", "Random", "The world was grey before you came.",
			"DIR_PRE", "Random", "Seek the end of the world ", "DIR_SUF", "Random", " of here.",
			"VICTORY_PRE", "Random", "The star shines again ", "VICTORY_SUF", "Random", " and everywhere.",
			"BLUE_PRE", "Random", "Blue power sleeps ", "RED_PRE", "Random", "Red power sleeps ",
			"YELLOW_PRE", "Random", "Yellow power sleeps ", "FIRE_PRE", "Random", "Fire sleeps ", "POWER_SUF", "Random", " from here.",
			"NORTH", "Random", "north", "SOUTH", "Random", "south", "EAST", "Random", "east", "WEST", "Random", "west",
			"NORTHEAST", "Random", "north-east", "NORTHWEST", "Random", "north-west",
			"SOUTHEAST", "Random", "south-east", "SOUTHWEST", "Random", "south-west",
			"COLOR_PRE", "Random", "You look very ", "COLOR_SUF", "Random", " today.",
			"RELIC_PRE", "Random", "You found the ", "RELIC_SUF", "Random", "!",
			"Power", "Random", "A new power flows into you.",
			"Star_Sleep", "Random", "The star sleeps. Colour more of the world.",
			"Star_Wake", "Random", "The star wakes and flies home!",
			"Cube", "Random", "An ancient cube hums.",
			"Covenant", "Random", "We walk with you now.",
			"Tiny", "Random", "Zib zab!"
		};
		for(int i = 0; i < lines.Length; i += 3)
		{
			DialogueManager.DialogueUnit unit = new DialogueManager.DialogueUnit();
			unit.entityName = lines[i];
			// Any type other than Random becomes Incremental.
			unit.dialogueType = lines[i + 1] == "Random" ? DialogueManager.DialogueUnit.DialogueType.Random : DialogueManager.DialogueUnit.DialogueType.Incremental;
			unit.dialogueEntries = lines[i + 2].Split('|');
			unit.dialogueColor = Color.white;
			units.Add(unit);
		}
		manager.dialogue = units.ToArray();

		ColorGenerator colors = go.AddComponent<ColorGenerator>();
		colors.prefixKey = "COLOR_PRE";
		colors.suffixKey = "COLOR_SUF";
		string[] names = {"red", "yellow", "green", "blue"};
		colors.colorMappings = new ColorGenerator.ColorMapping[4];
		for(int i = 0; i < 4; i++)
		{
			colors.colorMappings[i] = new ColorGenerator.ColorMapping();
			// The index order red, yellow, green, blue matches the names.
			colors.colorMappings[i].color = WorldColor(i);
			colors.colorMappings[i].colorString = names[i];
		}

		DirectionGenerator directions = go.AddComponent<DirectionGenerator>();
		directions.prefixKey = "DIR_PRE";
		directions.suffixKey = "DIR_SUF";
		directions.postVictory_prefixKey = "VICTORY_PRE";
		directions.postVictory_suffixKey = "VICTORY_SUF";
		directions.blue_prefixKey = "BLUE_PRE";
		directions.red_prefixKey = "RED_PRE";
		directions.yellow_prefixKey = "YELLOW_PRE";
		directions.fire_prefixKey = "FIRE_PRE";
		directions.blue_suffixKey = directions.red_suffixKey = directions.yellow_suffixKey = directions.fire_suffixKey = "POWER_SUF";
		directions.victoryStatKey = "StarReunited";
		directions.chanceToGiveDirections = 0.7f;
		directions.standardDialogueKey = "Sage_Standard";

		ObjectNameGenerator relics = go.AddComponent<ObjectNameGenerator>();
		relics.prefixKey = "RELIC_PRE";
		relics.suffixKey = "RELIC_SUF";

		// The entity names match those given by Creature and Pickup: Chroma, Sage and the Relic
		// pickup.
		manager.generatorMappings = new DialogueManager.GeneratorMapping[]{
			Generator("Chroma", colors), Generator("Sage", directions), Generator("Relic", relics)};
	}

	static DialogueManager.GeneratorMapping Generator(string entityName, DialogueGenerator generator)
	{
		DialogueManager.GeneratorMapping mapping = new DialogueManager.GeneratorMapping();
		mapping.entityNames = new string[]{entityName};
		mapping.generator = generator;
		return mapping;
	}

	static Color WorldColor(int i)
	{
		Color[] colors = {new Color(0.9f, 0.2f, 0.2f), new Color(0.95f, 0.85f, 0.2f), new Color(0.2f, 0.85f, 0.3f), new Color(0.2f, 0.3f, 0.95f)};
		return colors[i];
	}

	static void BuildColors()
	{
		WorldColorMapping mapping = new GameObject("WorldColorMapping").AddComponent<WorldColorMapping>();
		string[] moods = {"Fierce", "Cheerful", "Calm", "Gloomy"};
		string[] entities = {"Flame", "Sun", "Leaf", "Wave"};
		mapping.colorMappings = new WorldColorMapping.ColorToWorldMapping[4];
		for(int i = 0; i < 4; i++)
		{
			WorldColorMapping.CritterMapping[] critters = {
				new WorldColorMapping.CritterMapping((int)TimeOfDay.Night, 2),
				new WorldColorMapping.CritterMapping((int)TimeOfDay.All, 1 + i % 3)};
			mapping.colorMappings[i] = new WorldColorMapping.ColorToWorldMapping(WorldColor(i), moods[i], entities[i], critters);
			mapping.colorMappings[i].objectToObjectMappings = new WorldColorMapping.ObjectToObjectMapping[0];
		}
	}
}
