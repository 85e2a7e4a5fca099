/*
 * Drives a scrollable menu with three tabs (achievements, journal entries and decryption entries)
 * and a letter grid for decoding. OnShow reads counts from PlayerStatistics and opens the
 * achievements tab. Each Show method sets currentDisplay first, hides the other two tabs, builds
 * its nodes through InitializeNodes when they are missing, and resets the scroll. Nodes hang under
 * nodeBind, so scrolling only moves nodeBind vertically, and HandleNodeVisibility hides nodes
 * scrolled past the top. Clicks arrive through OnProcessInput and right-button holds through
 * OnUpdateElement. requiresMouseUp holds back the decryption buttons until a mouse button is
 * released.
 */
using UnityEngine;
using System.Collections.Generic;
public class AchievementHub : UIElement {
	/// <summary>
	/// Its values double as indexes into upper_bounds_y, so the order of the three members matters.
	/// </summary>
	public enum CurrentDisplay { Achievements, Journal, Decryption }
	public Camera achievementCamera;

	/// <summary>
	/// Holds the nodes of whichever tab is showing; HandleNodeVisibility works on this array.
	/// </summary>
	private MonoBehaviour[] currentNodes;
	public GameObject currentTitle;

	public AchievementNode prefab_AchievementNode;
	private AchievementNode[] achievementNodes;

	/// <summary>
	/// Set by CompleteAchievement and kept until the hub finishes appearing, so OnEndState can mark
	/// its node; it is then cleared.
	/// </summary>
	private Achievement completedAchievement;

	public TextMesh text_achievementCount;

	public GameObject achievementTitle;

	/// <summary>
	/// jCount sets how many journal nodes are built; jTotal is only shown in the counter text.
	/// </summary>
	private int jCount;
	private int jTotal;

	/// <summary>
	/// dCount sets how many decryption nodes are built; dTotal is only shown in the counter text.
	/// </summary>
	private int dCount;
	private int dTotal;
	public JournalEntry prefab_JournalEntryNode;
	private JournalEntry[] journalEntryNodes;
	public TextMesh text_journalCount;
	public string dia_JournalEntries;
	public string stat_JournalCount;
	public string stat_JournalTotal;
	public GameObject journalTitle;

	public JournalEntry prefab_DecryptEntryNode;
	private JournalEntry[] decryptEntryNodes;
	public TextMesh text_decryptionCount;
	public string dia_DecryptEntries;
	public string stat_DecryptionCount;
	public string stat_DecryptionTotal;
	public GameObject decryptionTitle;

	public UIElement decryptionHub;
	public DecryptButton prefab_ButtonAlphabet;
	private DecryptButton[] button_Alphabets;
	public UIButton prefab_ButtonDecryptAlphabet;
	public UIButton prefab_ButtonResetAlphabet;
	private UIButton button_DecryptAlphabet;
	private UIButton button_ResetAlphabet;

	private string achieve_JournalComplete = "N2";
	private string achieve_DecryptComplete = "DC1";
	private string achieve_DecryptCollectComplete = "H2";
	private string stat_DecryptComplete = "Decryption_Complete";
	/// <summary>
	/// Holds the chosen letter for each of the 26 alphabet buttons, indexed like button_Alphabets.
	/// OnHide copies the buttons' choices here, and InitializeDecryptionButtons writes them back.
	/// </summary>
	private char[] alphabet = new char[]{'?','?','?','?',
		'?','?','?','?',
		'?','?','?','?',
		'?','?','?','?',
		'?','?','?','?',
		'?','?','?','?',
		'?','?'};

	public float decrypt_HorizontalSpacing;
	public float decrypt_VerticalSpacing;
	public float decrypt_zOffset;
	public int decryptColumns;

	public float scrollSpeed;

	public Transform nodeBind;
	CurrentDisplay currentDisplay;

	public float achievementInterval;
	public float journalInterval;
	public float decryptionInterval;
	public float upper_bound_y;
	/// <summary>
	/// Holds the scroll limit per tab, indexed by CurrentDisplay. InitializeNodes writes the slot
	/// of the current tab, and SetScroll copies that slot into upper_bound_y.
	/// </summary>
	private float[] upper_bounds_y = new float[3];
	public UIButton button_scrollUp;
	public UIButton button_scrollDown;
	public UIButton button_restart;
	public UIButton button_exit;
	public UIButton button_close;
	public UIButton button_achievements;
	public UIButton button_decryptEntries;
	public UIButton button_journalEntries;
	public UIButton audioToggle;
	public GameObject strikethrough;
	public float lower_ScrollBuffer;
	/// <summary>
	/// Set after every processed click and cleared in OnUpdateElement when mouse button 0 or 1 is
	/// released. While it is set, alphabet, decrypt and reset clicks and right-button holds are
	/// ignored.
	/// </summary>
	private bool requiresMouseUp =false;
	/// <summary>
	/// Fills the three counters and sets jCount and dCount, which the journal and decryption tabs
	/// use as entry counts. It must therefore run before those tabs build nodes, as OnShow
	/// arranges.
	/// </summary>
	void InitializeTotals()
	{

		int totalAchievements = PlayerStatistics.GetInstance().GetTrackableAchievementCount();
		int cAchievements = PlayerStatistics.GetInstance().GetAchievementsCompletedCount();
		text_achievementCount.text = cAchievements + "/" + totalAchievements;

		jCount = (int)PlayerStatistics.GetInstance().GetValue(this.stat_JournalCount);
		jTotal = PlayerStatistics.GetInstance().GetAchievement(stat_JournalCount, achieve_JournalComplete).achievementValue;
		// Once the journal achievement is complete the counter shows as full, for example 7/10
		// becomes 10/10, whatever the stored statistic says.
		if(PlayerStatistics.GetInstance().IsAchievementComplete(stat_JournalCount,achieve_JournalComplete))
		{
			jCount = jTotal;
		}
		text_journalCount.text = jCount + "/" + jTotal + "";

		dCount = (int)PlayerStatistics.GetInstance().GetValue(this.stat_DecryptionCount);
		dTotal = PlayerStatistics.GetInstance().GetAchievement(stat_DecryptionCount,achieve_DecryptCollectComplete).achievementValue;
		text_decryptionCount.text = dCount + "/" + dTotal;
	}

	/// <summary>
	/// currentDisplay is set before InitializeAchievements because nodeInterval and the
	/// upper_bounds_y slot both read it.
	/// </summary>
	public void ShowAchievements() {
		currentDisplay = CurrentDisplay.Achievements;
		HideDecrypt();
		HideJournal();
		this.currentTitle = this.achievementTitle;

		// Achievement nodes are built once and kept; hiding them only deactivates them.
		if(achievementNodes == null)
		{
			InitializeAchievements();
		} 
		currentNodes = this.achievementNodes;
		this.achievementTitle.SetActive(true);
		for(int i = 0; i < achievementNodes.Length; i++) 
		{
			this.achievementNodes[i].gameObject.SetActive(true);
		}

		for(int i = 0; i < achievementNodes.Length; i++)
		{
			this.achievementNodes[i].RefreshAchievementText();
		}

		RefreshAchievements();
		// Scrolls to the top: n of 0 puts nodeBind at y 0, which also shows the title.
		SetScroll(0.0f);
	}

	/// <summary>
	/// Finds each trackable achievement that HasBeenAchieved and calls CompleteAchievement on its
	/// node, located through Represents.
	/// </summary>
	private void RefreshAchievements()
	{
		Achievement[] a = PlayerStatistics.GetInstance().GetTrackableAchievements();

		for(int i = 0; i < a.Length; i++)
		{
			if(a[i].HasBeenAchieved())
			{
				GetNodeForAchievement(a[i]).CompleteAchievement();
			}
		}
	}

	public void HideAchievements() {
		this.achievementTitle.SetActive(false);
		if(this.achievementNodes == null) { return; }
		for(int i = 0; i < achievementNodes.Length; i++) {
			achievementNodes[i].gameObject.SetActive(false);
		}
	}

	public void ShowJournal() {
		currentDisplay = CurrentDisplay.Journal;
		HideAchievements();
		HideDecrypt();



		currentTitle = journalTitle;
		if(journalEntryNodes == null)
		{
			InitializeJournalEntries();
		} 
		currentNodes = this.journalEntryNodes;
		
		this.journalTitle.SetActive(true);
		for(int i = 0; i < journalEntryNodes.Length; i++) {
			this. journalEntryNodes[i].gameObject.SetActive(true);
		}

		SetScroll(0.0f);
	}

	/// <summary>
	/// Unlike HideAchievements, this destroys the journal nodes and nulls the array, so the next
	/// ShowJournal rebuilds them from the current jCount.
	/// </summary>
	public void HideJournal() {
		this.journalTitle.SetActive(false);
		if(this.journalEntryNodes == null) { return; }
		for(int i = 0; i < journalEntryNodes.Length; i++) {
			journalEntryNodes[i].gameObject.SetActive(false);
			Destroy(journalEntryNodes[i].gameObject);
		}
		this.journalEntryNodes = null;
	}

	public void InitializeJournalEntries()
	{
		
		UIJournalEntry[] journalEntries = GetAllEntriesFor(dia_JournalEntries, jCount, UIJournalEntry.EntryType.Cube);
		this.journalEntryNodes = InitializeNodes<UIJournalEntry, JournalEntry>(journalEntries, this.prefab_JournalEntryNode.gameObject);
	}
	

	/// <summary>
	/// Builds upperBound entries, one for each dialogue index from 0 to upperBound-1 under
	/// dialogueKey. An upperBound of 0 gives an empty array and so a tab with no nodes.
	/// </summary>
	private UIJournalEntry[] GetAllEntriesFor(string dialogueKey, int upperBound, UIJournalEntry.EntryType entryType)
	{
		UIJournalEntry[] returnEntries = new UIJournalEntry[upperBound];
		for(int i = 0; i < upperBound; i++) {
			returnEntries[i] = new UIJournalEntry(DialogueManager.GetInstance().GetDialogueEntry(dialogueKey, i), i, entryType);
		}
		return returnEntries;
	}

	/// <summary>
	/// Stores the chosen letters before hiding, then destroys the decryption and journal nodes so
	/// they are rebuilt on the next show. The alphabet buttons and achievement nodes are kept.
	/// </summary>
	public override void OnHide(bool immediately)
	{

		if(button_Alphabets != null)
		{
			for(int i = 0; i < this.button_Alphabets.Length; i++)
			{
				this.alphabet[i] = button_Alphabets[i].GetChosenLetter();
			}
		}
		decryptionHub.Hide ();
		if(this.decryptEntryNodes != null)
		{
			for(int i = 0; i < decryptEntryNodes.Length; i++)
			{
				Destroy(this.decryptEntryNodes[i].gameObject);
			}
		}
		this.decryptEntryNodes = null;

		if(this.journalEntryNodes != null)
		{
			for(int i = 0; i < journalEntryNodes.Length; i++)
			{
				Destroy(this.journalEntryNodes[i].gameObject);
			}
		}
		this.journalEntryNodes = null;
	
		base.OnHide(immediately);
	}

	/// <summary>
	/// Hides the letter grid once decryption is complete. Otherwise it creates the 26 letter
	/// buttons plus the decrypt and reset buttons on first use. It then gives each button its
	/// chosen letter from alphabet and its target letter from the standard alphabet at the same
	/// index.
	/// </summary>
	void InitializeDecryptionButtons()
	{
		if(PlayerStatistics.GetInstance().GetValue(stat_DecryptComplete) == 1.0f)
		{
			decryptionHub.Hide (true);
			return;
		}
		decryptionHub.gameObject.SetActive (true);
		// INITIALIZE IF NEED BE
		if(button_Alphabets == null || button_Alphabets.Length == 0)
		{
			button_Alphabets = new DecryptButton[26];
			float width = decryptColumns * decrypt_HorizontalSpacing;
			// Row count is 26 / decryptColumns plus one, truncated; with 7 columns that is about
			// 4.71, giving 4 rows.
			float height  = (int)(26.0f / decryptColumns + 1.0f) * decrypt_VerticalSpacing;

			float xOffset = (width * 0.5f);
			float yOffset = (height * 0.5f);
			Vector3 scale = this.prefab_ButtonAlphabet.transform.localScale;
			for(int i = 0; i < 26; i++)
			{
				DecryptButton db = Instantiate(prefab_ButtonAlphabet) as DecryptButton;
				button_Alphabets[i] = db;
				int x = i % decryptColumns;
				int y = i / decryptColumns;

				// Centres the grid on the hub: with 7 columns the x offsets run from -3 to +3
				// spacings before the vector is negated.
				float xP = x * decrypt_HorizontalSpacing - xOffset + decrypt_HorizontalSpacing * 0.5f;
				float yP = y * decrypt_VerticalSpacing - yOffset + decrypt_VerticalSpacing * 0.5f;
				// Multiplying by -1 mirrors the layout through the hub origin and places the
				// buttons at +decrypt_zOffset.
				Vector3 lp = new Vector3(xP, yP, -decrypt_zOffset) * -1.0f;
				db.buttonTransform.parent = decryptionHub.transform;
				db.buttonTransform.localPosition = lp;
				db.buttonTransform.localScale = scale;
			}

			// DECRYPT BUTTON AND RESET
			float xP2 = xOffset - decrypt_HorizontalSpacing * 0.5f;
			float yP2 = yOffset - decrypt_VerticalSpacing * 0.5f;
			this.button_DecryptAlphabet = Instantiate(prefab_ButtonDecryptAlphabet) as UIButton;
			this.button_DecryptAlphabet.buttonTransform.parent = this.decryptionHub.transform;
			button_DecryptAlphabet.buttonTransform.localPosition = new Vector3(xP2, yP2, -decrypt_zOffset) * -1.0f;
			button_DecryptAlphabet.buttonTransform.localScale = scale;

			button_ResetAlphabet = Instantiate(prefab_ButtonResetAlphabet) as UIButton;
			button_ResetAlphabet.buttonTransform.parent = this.decryptionHub.transform;
			button_ResetAlphabet.buttonTransform.localPosition = new Vector3(xP2 - decrypt_HorizontalSpacing, yP2, -decrypt_zOffset) * -1.0f;
			button_ResetAlphabet.buttonTransform.localScale = scale;
		}

		List<char> chars = JournalEntry.GetStandardAlphabet();
		for(int i = 0; i < button_Alphabets.Length; i++)
		{
			button_Alphabets[i].SetChosenLetter(alphabet[i]);
			button_Alphabets[i].SetDecryptLetter(chars[i]);

		}
	}

	private void ResetAllEntries()
	{
		for(int i = 0; i < decryptEntryNodes.Length; i++)
		{
			decryptEntryNodes[i].Reset();
		}
	}

	/// <summary>
	/// Reads each button's chosen letter. Decryption counts as complete only if every button
	/// reports IsMatched. On completion it shows an announcement, stores 1 in the completion
	/// statistic, switches the tab's fonts and hides the grid. In every case, each entry node then
	/// decodes itself with the chosen letters.
	/// </summary>
	void ProcessDecryption()
	{
		char[] chosenLetters = new char[26];
		bool decryptionComplete = true;
		string chosenLetterList = "";
		for(int i = 0; i < button_Alphabets.Length; i++)
		{
			chosenLetters[i] = button_Alphabets[i].GetChosenLetter();
			if(!button_Alphabets[i].IsMatched()) 
				decryptionComplete = false;
			chosenLetterList += chosenLetters[i] + ",";
		}
		Debug.Log(chosenLetterList);
		if(decryptionComplete)
		{
			uiLayout.ShowAnnouncementHub(DialogueManager.GetInstance().GetDialogue("DECRYPT_COMPLETE").dialogueEntry);
			// Setting this statistic to 1 makes later calls hide the grid, build entries as Cube
			// instead of TinyThing, and use the standard font.
			PlayerStatistics.GetInstance().SetValue(stat_DecryptComplete,1.0f);

			RefreshTinyThingsLanguage();
			decryptionHub.Hide ();
		}

		for(int i = 0; i < decryptEntryNodes.Length; i++)
		{
			decryptEntryNodes[i].Decode(chosenLetters);
		}
	}
	/// <summary>
	/// Only after decryption is complete, this switches the decryption tab button and the title
	/// text to the layout's standard font and material.
	/// </summary>
	void RefreshTinyThingsLanguage()
	{
		if(PlayerStatistics.GetInstance().GetValue(stat_DecryptComplete) == 1.0f)
		{
			TextMesh text = this.button_decryptEntries.GetComponentInChildren<TextMesh>();
			if(text != null)
			{
				text.font = uiLayout.standardFont;
				text.renderer.material = uiLayout.standardFontMaterial;
			}
			TextMesh[] texts = this.decryptionTitle.GetComponentsInChildren<TextMesh>();
			for(int i = 0; i < texts.Length; i++)
			{
				texts[i].font = uiLayout.standardFont;
				texts[i].renderer.material = uiLayout.standardFontMaterial;
			}
		}
	}
	/// <summary>
	/// currentDisplay is set before entries are built so nodeInterval and upper_bounds_y use the
	/// decryption slot. InitializeDecryptionButtons runs after the hub is shown because it hides
	/// the hub again when decryption is complete.
	/// </summary>
	public void ShowDecrypt() {
		currentDisplay = CurrentDisplay.Decryption;
		HideAchievements();
		HideJournal();
		currentTitle = decryptionTitle;

		if(this.decryptEntryNodes == null)
		{
			InitializeDecryptionEntries();
		} 
		decryptionHub.Show (-2.0f,false);
		currentNodes = this.decryptEntryNodes;

		this.decryptionTitle.SetActive(true);
		for(int i = 0; i < decryptEntryNodes.Length; i++) {
			this.decryptEntryNodes[i].gameObject.SetActive(true);
		}

		InitializeDecryptionButtons();
		SetScroll(0.0f);
	}

	/// <summary>
	/// Deactivates the entry nodes without destroying them; OnHide is what destroys them.
	/// </summary>
	public void HideDecrypt() {
		this.decryptionTitle.SetActive(false);
		if(this.decryptEntryNodes == null) { return; }
		for(int i = 0; i < this.decryptEntryNodes.Length; i++) {
			decryptEntryNodes[i].gameObject.SetActive(false);
		}
		decryptionHub.Hide ();
	}

	/// <summary>
	/// Entries use the TinyThing type until decryption is complete and Cube after it; the number of
	/// entries comes from dCount.
	/// </summary>
	public void InitializeDecryptionEntries()
	{
		UIJournalEntry.EntryType entryType = UIJournalEntry.EntryType.TinyThing;
		if(PlayerStatistics.GetInstance().GetValue(stat_DecryptComplete) == 1.0f)
		{
			entryType = UIJournalEntry.EntryType.Cube;
		}
		UIJournalEntry[] decryptEntries = GetAllEntriesFor(dia_DecryptEntries, dCount, entryType);
		this.decryptEntryNodes = InitializeNodes<UIJournalEntry, JournalEntry>(decryptEntries, this.prefab_DecryptEntryNode.gameObject);
	}

	/// <summary>
	/// Gives the vertical spacing between nodes for the tab in currentDisplay, so its value changes
	/// when the tab switches.
	/// </summary>
	public float nodeInterval
	{
		get
		{
			switch(currentDisplay)
			{
			case CurrentDisplay.Achievements:
				return this.achievementInterval;
			case CurrentDisplay.Journal:
				return this.journalInterval;
			case CurrentDisplay.Decryption:
				return this.decryptionInterval;
			default:
				return this.achievementInterval;
			}
		}
	}
	

	
	public void EnableStrikeThrough()
	{
		strikethrough.SetActive(true);
	}
	
	public void DisableStrikeThrough()
	{
		strikethrough.SetActive(false);
	}
	
	public override void OnShow(float lifeTime)
	{
		RefreshTinyThingsLanguage();
		InitializeTotals();
		ShowAchievements();
		InitializeAudio();
		base.OnShow(lifeTime);
	}
	
	/// <summary>
	/// Shows the strike-through while audio is disabled and hides it while audio is enabled.
	/// </summary>
	void InitializeAudio()
	{
		if(AudioManager.GetInstance().IsEnabled())
		{
			DisableStrikeThrough();
		} else {
			EnableStrikeThrough();
		}
	}
	
	/// <summary>
	/// Handles one click. A click on the map indicator is checked first and wins. Otherwise the
	/// object under the pointer is found with achievementCamera and tried against the decryption
	/// buttons, unless a release is still pending. It is then tried against the hub buttons in an
	/// else-if chain, so at most one of them acts. The method returns true on every path.
	/// </summary>
	public override bool OnProcessInput(Vector2 inputPosition, GameObject clickObject) {
		
		if(!GameController.GetInstance().RequiresMouseUp())
		{
			if(CaS_UILayout.GetInstance().mapIndicator.ProcessClick(clickObject))
			{
				CaS_UILayout.GetInstance().ShowMapDisplay();
				return true;
			}
		}

		
		InitializeAudio();
		// GET THE OBJECT THAT WAS CLICKED
		clickObject = GetClickObject(achievementCamera, inputPosition);
		
		// DETERMINE IF THE OBJECT WAS ONE OF THE BUTTONS

		if(!requiresMouseUp)
		{
			// Each letter button is passed the clicked object.
			if(button_Alphabets != null)
			{
				for(int i = 0; i < this.button_Alphabets.Length; i++)
				{
					button_Alphabets[i].ProcessClick(clickObject);
				}
			}
			// With no decryption entries built there is nothing to decode, so an announcement is
			// shown instead.
			if(this.button_DecryptAlphabet != null && clickObject == button_DecryptAlphabet.gameObject)
			{
				if(this.decryptEntryNodes == null || this.decryptEntryNodes.Length == 0)
				{
					uiLayout.ShowAnnouncementHub(DialogueManager.GetInstance().GetDialogue("CANNOT_DECRYPT").dialogueEntry);
				} else 
				{
					ProcessDecryption();
				}
			}
			if(this.button_ResetAlphabet != null && clickObject == button_ResetAlphabet.gameObject)
			{
				ResetAllEntries();
			}
		}

		requiresMouseUp =true;


		if(button_close.ProcessClick(clickObject))
		{
			decryptionHub.Hide ();
			uiLayout.HideAchievementHub();
		}
		else if(button_scrollDown.ProcessClick(clickObject))
		{
			ScrollAchievements(1, Time.deltaTime);
		}
		else if(button_scrollUp.ProcessClick(clickObject))
		{
			ScrollAchievements(-1, Time.deltaTime);
		}
		else if(button_restart.ProcessClick(clickObject))
		{
			CaS_UILayout.GetInstance().ShowPrompt(DialogueManager.GetInstance().GetDialogue("Restart").dialogueEntry, PromptHub.PromptType.Restart);
			return true;
		}
		else if(button_exit.ProcessClick(clickObject))
		{
			CaS_UILayout.GetInstance().ShowPrompt(DialogueManager.GetInstance().GetDialogue("Exit").dialogueEntry, PromptHub.PromptType.Exit);
			return true;
		}
		else if(audioToggle.ProcessClick(clickObject) && !GameController.GetInstance().RequiresMouseUp())
		{
			AudioManager.GetInstance().ToggleAudio();
			InitializeAudio();
		} else if(!GameController.GetInstance().RequiresMouseUp() && button_journalEntries.ProcessClick(clickObject))
		{
			ShowJournal();
		} else if(!GameController.GetInstance().RequiresMouseUp() && button_achievements.ProcessClick(clickObject))
		{
			ShowAchievements();
		} else if(!GameController.GetInstance().RequiresMouseUp() && button_decryptEntries.ProcessClick(clickObject))
		{
			ShowDecrypt();
		}
		requiresMouseUp = true;
		return true;
		
	}
	
	/// <summary>
	/// Places nodeBind at fraction n of the current tab's scroll range, for example n 0.25 with a
	/// limit of 8 gives y 2. It also makes upper_bound_y the current tab's limit, which
	/// ScrollAchievements then uses.
	/// </summary>
	private void SetScroll(float n) {
		upper_bound_y = upper_bounds_y[(int)currentDisplay];
		float y = Mathf.Lerp(0, upper_bound_y, n);
		Vector3 nodeBindPosition = new Vector3(0, y, 0);
		nodeBind.localPosition = nodeBindPosition;
		
		HandleNodeVisibility();
	}
	
	/// <summary>
	/// Moves nodeBind by scrollSpeed times deltaTime; a direction of 1, from the scroll-down
	/// button, increases y. A step that would leave the range 0 to upper_bound_y is dropped rather
	/// than clamped: at y 7.9 with a limit of 8, a step of 0.2 is skipped.
	/// </summary>
	private void ScrollAchievements(int direction, float deltaTime) {
		float scrollDistance = direction * (scrollSpeed * deltaTime);
		
		float sum =  nodeBind.localPosition.y + scrollDistance;
		if (sum < 0.0f)
		{
			scrollDistance = 0.0f;
		}
		else if (sum > upper_bound_y)
		{
			scrollDistance = 0.0f;
		}
		Vector3 nodeBindPosition = new Vector3(0, nodeBind.localPosition.y + scrollDistance, 0);
		nodeBind.localPosition = nodeBindPosition;
		
		HandleNodeVisibility();
	}
	
	
	/// <summary>
	/// Hides nodes scrolled above the top. With y 2.5 and an interval of 1 the index is 2.5, so
	/// nodes 0 and 1 are hidden and the rest are shown. The title shows only while the index is at
	/// most 0.2.
	/// </summary>
	private void HandleNodeVisibility() {
		
		float y = nodeBind.localPosition.y;
		float achievementIndex = y / nodeInterval;
		int before = (int)achievementIndex;
		if(achievementIndex > 0.2f)
		{
			this.currentTitle.SetActive(false);
		} else {
			this.currentTitle.SetActive(true);
		}
		if(currentNodes.Length == 0)
		{
			return;
		}
		for(int i = 0; i < currentNodes.Length; i++) {
			if(i < before)
			{

				currentNodes[i].gameObject.SetActive(false);
			} else {

				currentNodes[i].gameObject.SetActive(true);
			}
		}
		
		
	}
	public void InitializeAchievements() {
		InitializeAchievements(PlayerStatistics.GetInstance().GetAchievements());
	}
	public void InitializeJournals()
	{
		
	}

	public void InitializeDecryptions()
	{

	}
	
	/// <summary>
	/// Builds nodes only for achievements whose trackAchievement is set, keeping their given order.
	/// </summary>
	public void InitializeAchievements(Achievement[] achievements) {
		List<Achievement> a = new List<Achievement>();
		for(int i = 0; i < achievements.Length; i++)
		{
			if(achievements[i].trackAchievement)
			{
				a.Add(achievements[i]);
			}
		}
		this.achievementNodes = InitializeNodes<Achievement, AchievementNode>(a.ToArray(), this.prefab_AchievementNode.gameObject);
		
	}

	/// <summary>
	/// Creates one node per root under nodeBind, spaced nodeInterval apart downwards from y 0 and
	/// turned 180 degrees about Y. Each node is initialized with its index and root and left
	/// inactive. The scroll limit is the list height plus lower_ScrollBuffer, but no less than the
	/// camera's visible height at depth 1. For example, 4 nodes at 1.5 with a buffer of 2 give 8,
	/// raised to 10 if the screen spans 10. The limit goes into the current tab's slot, so
	/// currentDisplay must already be set.
	/// </summary>
	private T1[] InitializeNodes<T, T1>(T[] nodeRoots, GameObject prefab) where T1 : MonoBehaviour, IUINode
	{
		T1[] nodes = new T1[nodeRoots.Length];
		float sWorldSpaceHeight = 0.0f;
		
		Vector3 topLeft = achievementCamera.ScreenToWorldPoint(new Vector3(0, Screen.height, 1.0f));
		Vector3 botLeft = achievementCamera.ScreenToWorldPoint(new Vector3(0, 0, 1.0f));
		sWorldSpaceHeight = Mathf.Abs(topLeft.y - botLeft.y);
		
		
		for(int i = 0; i < nodeRoots.Length; i++) {
			// SPACE THEM OUT ACCORDING TO THE SPACING VARIABLE
			
			GameController.PushLanguageOverride();
			GameObject obj = Instantiate(prefab) as GameObject;
			// The component is looked up on the instance's root and its children.
			T1 ai = obj.GetComponentInChildren<T1>();
			Transform trans = obj.transform;
			trans.parent = this.nodeBind;
			trans.localPosition = new Vector3(0, -i * nodeInterval, 0);
			trans.localRotation = Quaternion.Euler(new Vector3(0,180,0));
			
			nodes[i] = ai;
			nodes[i].Initialize(i, nodeRoots[i], true);
			
			nodes[i].gameObject.SetActive(false);
			GameController.PopLanguageOverride();
		}

		upper_bound_y = ((nodeInterval * nodeRoots.Length) + lower_ScrollBuffer);
		if(upper_bound_y < sWorldSpaceHeight)
		{
			upper_bound_y = sWorldSpaceHeight;
		}
		upper_bounds_y[(int)currentDisplay] = upper_bound_y;

		return nodes;
	}
	
	/// <summary>
	/// Builds achievement nodes straight from prefab_AchievementNode with the same spacing and
	/// limit as InitializeNodes. It leaves the nodes active and does not store the limit in
	/// upper_bounds_y.
	/// </summary>
	private void InitializeAchievementNodes(Achievement[] achievements) {
		achievementNodes = new AchievementNode[achievements.Length];
		float sWorldSpaceHeight = 0.0f;
		
		Vector3 topLeft = achievementCamera.ScreenToWorldPoint(new Vector3(0, Screen.height, 1.0f));
		Vector3 botLeft = achievementCamera.ScreenToWorldPoint(new Vector3(0, 0, 1.0f));
		sWorldSpaceHeight = Mathf.Abs(topLeft.y - botLeft.y);
		
		
		for(int i = 0; i < achievements.Length; i++) {
			// SPACE THEM OUT ACCORDING TO THE SPACING VARIABLE
			
			AchievementNode ai = Instantiate(prefab_AchievementNode) as AchievementNode;
			Transform trans = ai.transform;
			trans.parent = this.nodeBind;
			trans.localPosition = new Vector3(0, -i * nodeInterval, 0);
			trans.localRotation = Quaternion.Euler(new Vector3(0,180,0));
			
			achievementNodes[i] = ai;
			achievementNodes[i].Initialize(i, achievements[i], true);
		}
		
		upper_bound_y = ((nodeInterval * achievements.Length) + lower_ScrollBuffer);
		if(upper_bound_y < sWorldSpaceHeight)
		{
			upper_bound_y = sWorldSpaceHeight;
		}
	}
	
	/// <summary>
	/// Remembers the achievement for OnEndState. If the achievements tab is visible, it scrolls to
	/// the node's fraction of the list, for example index 3 of 12 gives 0.25. It does nothing
	/// before achievement nodes exist.
	/// </summary>
	public void CompleteAchievement(Achievement achievement) {
		if(this.achievementNodes == null)
		{
			return;
		}
		this.completedAchievement = achievement;
		int nodeIndex = 0;
		for(int i = 0; i < achievementNodes.Length; i++) {
			if(achievementNodes[i].achievement == achievement) {
				nodeIndex = i;
				break;
			}
		}

		if(IsVisible() && currentDisplay == CurrentDisplay.Achievements)
		{
			if(this.currentNodes != null)
			{
				float normalized = (float)nodeIndex / achievementNodes.Length;
				SetScroll(normalized);
			}
		}
	}

	/// <summary>
	/// Returns the first node whose Represents accepts the achievement, or null.
	/// </summary>
	private AchievementNode GetNodeForAchievement(Achievement achievement)
	{
		for(int i = 0; i < achievementNodes.Length; i++)
		{
			if(this.achievementNodes[i].Represents(achievement))
			{
				return achievementNodes[i];
			}
		}
		return null;
	}
	
	
	/// <summary>
	/// The camera runs from the start of appearing and is turned off only on entering Inactive;
	/// other states leave it as it is.
	/// </summary>
	public override void OnBeginState(LayoutState state) {
		// IN THE CASE THAT THE HUB IS DOING ITS TRANSITION, TURN ON THE CAMERA
		if(state == LayoutState.Inactive) {
			achievementCamera.enabled = false;
		} else if(state == LayoutState.Appearing) {
			achievementCamera.enabled = true;
		}
	}
	/// <summary>
	/// When appearing ends, marks the node of the achievement stored by CompleteAchievement, then
	/// clears it so it is not marked again.
	/// </summary>
	public override void OnEndState(LayoutState state) {
		base.OnEndState(state);
		// IF ITS ASSIGNED AN ACHIEVEMENT AND IT'S DONE COMING IN, GLOW THE ACHIEVEMENT
		if (state == LayoutState.Appearing) {
			AchievementNode ach = null;
			if(completedAchievement != null) {
				ach = GetNodeForAchievement(completedAchievement);
				
				if(ach != null) {
					ach.CompleteAchievement();
				}
			}
			completedAchievement = null;
		}
	}
	
	
	/// <summary>
	/// Releasing either mouse button clears requiresMouseUp. Holding the right button while the hub
	/// is visible passes the object under the pointer to each letter button with true as the second
	/// argument. This happens once per press, because requiresMouseUp is then set.
	/// </summary>
	public override void OnUpdateElement(float deltaTime) {
		if(Input.GetMouseButtonUp(0))
		{

			requiresMouseUp = false;
		}
		if(Input.GetMouseButtonUp(1))
		{
			requiresMouseUp = false;
			
		}
		if(IsVisible() && Input.GetMouseButton(1) && !requiresMouseUp)
		{
			GameObject clickObject = GetClickObject(achievementCamera, Input.mousePosition);
			if(button_Alphabets != null)
			{
				for(int i = 0; i < button_Alphabets.Length; i++)
				{
					button_Alphabets[i].ProcessClick(clickObject, true);
				}
			}
			requiresMouseUp = true;
		}
		
		base.OnUpdateElement(deltaTime);
	}
	
	/// <summary>
	/// Back does nothing here; Start restarts the game.
	/// </summary>
	public override void OnHandleSpecialInput(CaS_UILayout.SpecialInput input) {
		switch(input) {
		case CaS_UILayout.SpecialInput.BackButton:
			break;
		case CaS_UILayout.SpecialInput.StartButton:
			GameController.GetInstance().SetState(GameController.GamePhase.Restarting);
			break;
		}
	}
	
}
