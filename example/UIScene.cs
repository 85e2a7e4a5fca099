/*
 * Creates the UI half of the scene in code. It builds a CaS_UILayout with every hub, their texts
 * and buttons, the prefabs the achievement hub clones, and the achievement list kept by
 * PlayerStatistics. Each hub gets its own orthographic camera in its own slot far along x from the
 * world, and starts inactive. Build returns the layout so callers can reach the hubs. Dialogue
 * supplies the UI's dialogue units, which WorldScene.BuildDialogue puts ahead of the world's own.
 */
using UnityEngine;

public static class UIScene {
	/// <summary>
	/// The position is set after parenting, so x and y are relative to the parent, or to the scene
	/// root when parent is null.
	/// </summary>
	static GameObject Make(string name, Transform parent, float x, float y) {
		GameObject go = new GameObject(name);
		go.transform.parent = parent;
		go.transform.localPosition = new Vector3(x, y, 0);
		return go;
	}

	static TextMesh Text(string name, Transform parent, string text) {
		TextMesh t = Make(name, parent, 0, 0).AddComponent<TextMesh>();
		t.text = text;
		return t;
	}

	/// <summary>
	/// Every button gets a BoxCollider first; T is added after it, so with T = BoxCollider, as for
	/// the game-over buttons, the returned component is a second collider.
	/// </summary>
	static T Button<T>(string name, Transform parent, float x, float y) where T : Component {
		GameObject go = Make(name, parent, x, y);
		go.AddComponent<BoxCollider>();
		return go.AddComponent<T>();
	}

	static T Hub<T>(string name, int slot) where T : UIElement {
		// Slots are 100 apart starting at x = 1000: slot 3 puts the prompt hub and its camera at x
		// = 1300, with the camera 10 units back at z = -10.
		float x = 1000.0f + slot * 100.0f;
		Camera camera = Make(name + "Camera", null, x, 0).AddComponent<Camera>();
		camera.transform.position = new Vector3(x, 0, -10);
		camera.orthographic = true;
		T hub = Make(name, null, x, 0).AddComponent<T>();
		hub.elementCamera = camera;
		hub.gameObject.SetActive(false);
		return hub;
	}

	static TextElement Element(string name, Transform parent) {
		// The TextElement sits on the same object as an empty TextMesh and takes that mesh and its
		// renderer.
		TextElement e = Text(name, parent, "").gameObject.AddComponent<TextElement>();
		e.textMesh = e.GetComponent<TextMesh>();
		e.dialogueRenderer = e.renderer;
		// Reveals one letter every 0.02 s and lives 4 s; the dialogue element later sets its life
		// to 0.
		e.timePerLetter = 0.02f;
		e.timeToLife = 4.0f;
		return e;
	}

	static ScoreHub.ScoreEntry[] Scores(string prefix, Transform parent) {
		// One entry per pickup type, named for example Score_Star and Score_Relic, each text
		// starting at 0.
		PickupType[] types = { PickupType.Star, PickupType.Relic };
		ScoreHub.ScoreEntry[] entries = new ScoreHub.ScoreEntry[types.Length];
		for(int i = 0; i < types.Length; i++) {
			entries[i] = new ScoreHub.ScoreEntry { pickupType = types[i], scoreText = Text(prefix + types[i], parent, "0") };
		}
		return entries;
	}

	static GameObject Special(string name, Transform parent) {
		// Named Special_Blue and so on, it shows its own name and stays inactive until
		// CaS_UILayout.ShowSpecials turns it on.
		GameObject go = Text("Special_" + name, parent, name).gameObject;
		go.SetActive(false);
		return go;
	}

	/// <summary>
	/// Makes two siblings under the brain hub: an empty object named Tag_ plus the name, handed
	/// back through tag, and a text named just the name, which is returned.
	/// </summary>
	static TextMesh Tag(Transform brain, string name, out GameObject tag) {
		tag = Make("Tag_" + name, brain, 0, 0);
		return Text(name, brain, "");
	}

	static Achievement Ach(string statKey, string key, int value, string title) {
		return new Achievement { statKey = statKey, achievementKey = key, achievementValue = value, title = title };
	}

	/// <summary>
	/// Passes the component back so a prefab can be marked and assigned in one expression.
	/// </summary>
	static T Prefab<T>(T c) where T : Component {
		Host.MakePrefab(c.gameObject);
		return c;
	}

	public static CaS_UILayout Build() {
		CaS_UILayout ui = new GameObject("UILayout").AddComponent<CaS_UILayout>();
		ui.gameObject.AddComponent<AudioManager>();
		// Both fonts are created blank; only the tiny-writing texts use otherFont and its
		// material.
		ui.standardFont = new Font();
		ui.standardFontMaterial = ui.standardFont.material;
		ui.standardFontChars = 40;
		ui.otherFont = new Font();
		ui.otherFontChars = 30;

		InitializationHub init = ui.initializationHub = Hub<InitializationHub>("InitializationHub", 0);
		init.textures = new Texture2D[] { new Texture2D(4, 4), new Texture2D(4, 4) };
		init.disappearTime = 0.5f;
		init.targetRenderer = Make("Splash", init.transform, 0, 0).AddComponent<MeshRenderer>();
		// A separate root object whose ShowElement targets the initialization hub.
		new GameObject("ShowElement").AddComponent<ShowElement>().targetElement = init;

		DialogueHub dialogue = ui.dialogueHub = Hub<DialogueHub>("DialogueHub", 1);
		dialogue.dialogueElement = Element("Dialogue", dialogue.transform);
		// Dialogue text gets a life of 0 instead of the 4 s default that Element gives.
		dialogue.dialogueElement.timeToLife = 0.0f;

		ui.achievementHub = BuildAchievementHub(ui);

		PromptHub prompt = ui.promptHub = Hub<PromptHub>("PromptHub", 3);
		prompt.promptText = Text("Prompt", prompt.transform, "");
		prompt.button_yes = Button<UIButton>("Yes", prompt.transform, -1.5f, -1);
		prompt.button_no = Button<UIButton>("No", prompt.transform, 1.5f, -1);

		GameOverHub over = ui.gameOverHub = Hub<GameOverHub>("GameOverHub", 4);
		Transform o = over.transform;
		// The game-over and achievement hubs reuse the camera made by Hub as their own camera
		// field.
		over.gameOverCamera = over.elementCamera;
		// Game-over buttons are plain colliders, not UIButtons.
		over.button_restart = Button<BoxCollider>("Restart", o, -1.5f, -3).gameObject;
		over.button_exit = Button<BoxCollider>("Exit", o, 1.5f, -3).gameObject;
		over.summaryText = Element("Summary", o);
		over.salutationText = Element("Salutation", o);
		over.dialogue_SummaryKey = "GAMEOVER_SUMMARY";
		over.dialogue_SalutationKey = "GAMEOVER_SALUTATION";
		over.scoreEntries = Scores("FinalScore_", o);

		AnnouncementHub announcement = ui.announcementHub = Hub<AnnouncementHub>("AnnouncementHub", 5);
		announcement.announcementText = Text("Announcement", announcement.transform, "");

		ScoreHub hud = ui.scoreHub = Hub<ScoreHub>("HUD", 6);
		Transform u = hud.transform;
		hud.scoreEntries = Scores("Score_", u);
		hud.special_Blue = Special("Blue", u);
		hud.special_Red = Special("Red", u);
		hud.special_Yellow = Special("Yellow", u);
		hud.special_Fire = Special("Fire", u);

		ui.mapDisplay = Hub<UIElement>("MapDisplay", 7);

		// Built without Hub, so it has no camera and no slot. Program.Report follows it by its
		// active flag rather than as a UIElement.
		BrainHub brain = ui.brainHub = new GameObject("BrainHub").AddComponent<BrainHub>();
		Transform b = brain.transform;
		brain.targetName = Text("TargetName", b, "");
		// Each count gets a text and a matching Tag_ object, for example Stars and Tag_Stars.
		brain.currentEmotion = Tag(b, "Emotion", out brain.tag_Emotion);
		brain.starCount = Tag(b, "Stars", out brain.tag_Stars);
		brain.colorCount = Tag(b, "Colors", out brain.tag_Colors);
		brain.squareCount = Tag(b, "Squares", out brain.tag_Squares);
		brain.interactionCount = Tag(b, "Interactions", out brain.tag_Interactions);
		brain.gameObject.SetActive(false);

		// Each achievement is met when its statistic reaches the given value; for example,
		// TreesJostled must reach 3.
		PlayerStatistics.GetInstance().achievements = new Achievement[] {
			Ach("LeaveHome", "L1", 1, "Leave home"),
			Ach("CrittersMet", "C1", 1, "Meet a critter"),
			Ach("TreesJostled", "T1", 3, "Jostle three trees"),
			Ach("ColorPickup", "P1", 1, "Pick up a colour"),
			Ach("JournalCount", "N2", 3, "Find every journal page"),
			Ach("DecryptionCount", "H2", 3, "Find every tiny writing") };
		return ui;
	}

	static AchievementHub BuildAchievementHub(CaS_UILayout ui) {
		AchievementHub hub = Hub<AchievementHub>("AchievementHub", 2);
		Transform h = hub.transform;
		hub.achievementCamera = hub.elementCamera;
		hub.achievementTitle = Text("AchievementsTitle", h, "Achievements").gameObject;
		hub.journalTitle = Text("JournalTitle", h, "Journal").gameObject;
		TextMesh tinyTitle = Text("DecryptionTitle", h, "Tiny writing");
		tinyTitle.font = ui.otherFont;
		tinyTitle.renderer.material = ui.otherFont.material;
		hub.decryptionTitle = tinyTitle.gameObject;
		hub.text_achievementCount = Text("AchievementCount", h, "");
		hub.text_journalCount = Text("JournalCount", h, "");
		hub.text_decryptionCount = Text("DecryptionCount", h, "");
		hub.nodeBind = Make("Nodes", h, -3, 2.5f).transform;

		// The top row at y = 4.2 holds the tabs, audio, map and close, 1.5 apart. The bottom row
		// at y = -4.2 holds restart, exit and the scroll buttons.
		hub.button_achievements = Button<UIButton>("Achievements", h, -5.5f, 4.2f);
		hub.button_journalEntries = Button<UIButton>("Journal", h, -4.0f, 4.2f);
		hub.button_decryptEntries = Button<UIButton>("Decryption", h, -2.5f, 4.2f);
		TextMesh tinyTab = Text("DecryptionLabel", hub.button_decryptEntries.transform, "Tiny writing");
		tinyTab.font = ui.otherFont;
		tinyTab.renderer.material = ui.otherFont.material;
		hub.audioToggle = Button<UIButton>("Audio", h, 2.5f, 4.2f);
		hub.strikethrough = Text("Strikethrough", hub.audioToggle.transform, "----").gameObject;
		// The map indicator is placed in the achievement hub but is stored on the layout.
		ui.mapIndicator = Button<UIButton>("Map", h, 4.0f, 4.2f);
		hub.button_close = Button<UIButton>("Close", h, 5.5f, 4.2f);
		hub.button_restart = Button<UIButton>("Restart", h, -5.5f, -4.2f);
		hub.button_exit = Button<UIButton>("Exit", h, -4.0f, -4.2f);
		hub.button_scrollUp = Button<UIButton>("ScrollUp", h, 4.0f, -4.2f);
		hub.button_scrollDown = Button<UIButton>("ScrollDown", h, 5.5f, -4.2f);

		AchievementNode node = new GameObject("AchievementNode").AddComponent<AchievementNode>();
		node.achievementText = Text("AchievementText", node.transform, "");
		node.completedMark = Text("Completed", node.transform, "Complete").gameObject;
		hub.prefab_AchievementNode = Prefab(node);
		hub.prefab_JournalEntryNode = EntryPrefab("JournalEntry", "JournalText");
		hub.prefab_DecryptEntryNode = EntryPrefab("DecryptEntry", "DecryptText");

		// The letter prefab has no parent; its TextMesh is on the button object itself, which is
		// scaled to 0.7.
		DecryptButton letter = hub.prefab_ButtonAlphabet = Button<DecryptButton>("Letter", null, 0, 0);
		letter.letterText = letter.gameObject.AddComponent<TextMesh>();
		letter.transform.localScale = new Vector3(0.7f, 0.7f, 0.7f);
		Prefab(letter);
		hub.prefab_ButtonDecryptAlphabet = Prefab(Button<UIButton>("Decrypt", null, 0, 0));
		hub.prefab_ButtonResetAlphabet = Prefab(Button<UIButton>("Reset", null, 0, 0));

		// A child of the achievement hub at (2, -1) that starts inactive.
		hub.decryptionHub = Make("DecryptionHub", h, 2, -1).AddComponent<UIElement>();
		hub.decryptionHub.gameObject.SetActive(false);
		hub.decryptColumns = 7;
		hub.decrypt_HorizontalSpacing = 0.8f;
		hub.decrypt_VerticalSpacing = 0.8f;
		// The dia_ keys match units in Dialogue, and the stat_ keys match statistics in the
		// achievement list.
		hub.dia_JournalEntries = "JOURNAL_ENTRIES";
		hub.stat_JournalCount = "JournalCount";
		hub.dia_DecryptEntries = "DECRYPT_ENTRIES";
		hub.stat_DecryptionCount = "DecryptionCount";
		hub.achievementInterval = 0.6f;
		hub.journalInterval = 1.2f;
		hub.decryptionInterval = 1.2f;
		hub.scrollSpeed = 30.0f;
		return hub;
	}

	/// <summary>
	/// Serves both the journal and the decryption entry prefabs, which differ only in names.
	/// </summary>
	static JournalEntry EntryPrefab(string name, string textName) {
		JournalEntry entry = new GameObject(name).AddComponent<JournalEntry>();
		entry.entryText = Text(textName, entry.transform, "");
		return Prefab(entry);
	}

	/// <summary>
	/// All units are white; dialogueType is left at its default.
	/// </summary>
	static DialogueManager.DialogueUnit Unit(string name, params string[] entries) {
		return new DialogueManager.DialogueUnit { entityName = name, dialogueEntries = entries, dialogueColor = Color.white };
	}

	public static DialogueManager.DialogueUnit[] Dialogue() {
		// Each unit is looked up by its entityName. The GAMEOVER_ keys match the game-over hub's
		// fields, and JOURNAL_ENTRIES and DECRYPT_ENTRIES match the achievement hub's, with three
		// entries each.
		return new DialogueManager.DialogueUnit[] {
			Unit("Restart", "Start the world over?"),
			Unit("Exit", "Leave the world?"),
			Unit("DECRYPT_COMPLETE", "The tiny writing is clear."),
			Unit("CANNOT_DECRYPT", "Nothing to decrypt yet."),
			Unit("JOURNAL_ENTRIES", "The ground was grey.", "Each creature has a colour.", "The star waits at the end."),
			Unit("DECRYPT_ENTRIES", "WE PAINT THE ROADS", "THE BIG ONE WALKS", "GIVE US A COLOUR"),
			Unit("GAMEOVER_SUMMARY", "The world keeps your colours."),
			Unit("GAMEOVER_SALUTATION", "Until next time.") };
	}
}
