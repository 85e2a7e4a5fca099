/*
 * Starts the game, drives each frame and tracks the current game phase. Start loads the world,
 * builds the map window and shows the HUD. Each Update advances time, routes input and updates the
 * map, unless a restart is pending. A restart wipes saved preferences and reloads the scene.
 * Arrow-key moves pass only while playing, with input unlocked, no front UI element and a player
 * able to move. A cinematic switches the phase, prints dialogue and keeps a callback that runs
 * when it ends.
 */
using UnityEngine;

public class GameController : MonoBehaviour
{
	private static GameController instance = null;
	private static int languageOverrides = 0;

	public enum GamePhase
	{
		Playing,
		Cinematic,
		Restarting,
		GameOver
	}

	public GamePhase currentPhase;
	private OnEventCompleted cinematicCompleted;
	private bool inputLocked;
	private bool requiresMouseUp;

	public static GameController GetInstance()
	{
		if(instance == null)
		{
			// Cached after the first lookup; while no GameController is in the scene the result is
			// null and the search repeats on the next call.
			instance = FindObjectOfType(typeof(GameController)) as GameController;
		}
		return instance;
	}

	public static void PushLanguageOverride()
	{
		languageOverrides++;
	}

	public static void PopLanguageOverride()
	{
		languageOverrides--;
	}

	void Start()
	{
		// The world must be loaded before BuildMap reads the player start and cells from it.
		WorldMap.GetInstance().LoadWorld();
		GameMap.GetInstance().BuildMap();
		CaS_UILayout.GetInstance().ShowHUD();
		CaS_UILayout.GetInstance().ShowSpecials();
		CaS_UILayout.GetInstance().initializationHub.Hide();
		currentPhase = GamePhase.Playing;
		inputLocked = false;
	}

	void Update()
	{
		if(currentPhase == GamePhase.Restarting)
		{
			// Restart reloads the scene, so the rest of this frame is skipped.
			Restart();
			return;
		}

		TimeSystem.GetInstance().UpdateTime(Time.deltaTime);
		HandleInput();
		GameMap.GetInstance().UpdateMap(Time.deltaTime);
	}

	private void HandleInput()
	{
		CaS_UILayout layout = CaS_UILayout.GetInstance();
		if(Input.GetMouseButton(0))
		{
			layout.HandleInput(Input.mousePosition);
			// Read through RequiresMouseUp: true on each frame the left button is down, false once
			// it is released.
			requiresMouseUp = true;
		}
		else
		{
			requiresMouseUp = false;
		}

		if(Input.GetKeyDown(KeyCode.Escape))
		{
			// Escape opens the achievement hub only during play with nothing in front; otherwise
			// it acts as Back for the front UI.
			if(currentPhase == GamePhase.Playing && layout.GetFrontElement() == null)
			{
				layout.ShowAchievementHub();
			}
			else
			{
				layout.HandleSpecialInput(CaS_UILayout.SpecialInput.BackButton);
			}
		}
		else if(Input.GetKeyDown(KeyCode.Return))
		{
			layout.HandleSpecialInput(CaS_UILayout.SpecialInput.StartButton);
		}

		PlayerObject player = GameMap.GetInstance().GetPlayer();
		// UI input is handled above first, so menus keep responding while player movement is
		// blocked.
		if(currentPhase != GamePhase.Playing || inputLocked || layout.GetFrontElement() != null || !player.CanMove())
		{
			return;
		}

		// One direction per frame; when several arrows are held, up wins, then down, left and
		// right.
		if(Input.GetKey(KeyCode.UpArrow))
		{
			player.BeginMove(new Vector2(0, 1));
		}
		else if(Input.GetKey(KeyCode.DownArrow))
		{
			player.BeginMove(new Vector2(0, -1));
		}
		else if(Input.GetKey(KeyCode.LeftArrow))
		{
			player.BeginMove(new Vector2(-1, 0));
		}
		else if(Input.GetKey(KeyCode.RightArrow))
		{
			player.BeginMove(new Vector2(1, 0));
		}
	}

	public bool RequiresMouseUp()
	{
		return requiresMouseUp;
	}

	public void SetState(GamePhase phase)
	{
		currentPhase = phase;
		if(phase == GamePhase.GameOver)
		{
			CaS_UILayout.GetInstance().ShowGameOverHub();
		}
	}

	private void Restart()
	{
		// Saved preferences are deleted before the scene reloads.
		PreviewLabs.PlayerPrefs.DeleteAll();
		Application.LoadLevel(Application.loadedLevel);
	}

	public void BeginCinematic(TileBoundObject tbo, Cinematic cinematic, GamePhase phase, OnEventCompleted onCompleted)
	{
		// With no cinematic, the callback runs at once and the phase is left as it was.
		if(cinematic == null)
		{
			if(onCompleted != null)
			{
				onCompleted();
			}
			return;
		}

		currentPhase = phase;
		cinematicCompleted = onCompleted;
		Dialogue.DialogueEntry entry;
		// An empty key falls back to the object's default dialogue.
		if(string.IsNullOrEmpty(cinematic.dialogueKey))
		{
			entry = DialogueManager.GetInstance().GetDialogue(tbo);
		}
		else
		{
			entry = DialogueManager.GetInstance().GetDialogue(cinematic.dialogueKey, tbo);
		}
		CaS_UILayout.GetInstance().dialogueHub.PrintDialogue(entry.dialogueEntry, entry.dialogueColor, null);
	}

	public void EndCurrentCinematic()
	{
		CaS_UILayout.GetInstance().dialogueHub.Hide();
		currentPhase = GamePhase.Playing;
		// The callback is cleared before it runs, so a callback that starts another cinematic
		// keeps that cinematic's new callback.
		OnEventCompleted completed = cinematicCompleted;
		cinematicCompleted = null;
		if(completed != null)
		{
			completed();
		}
	}

	public void LockInput()
	{
		inputLocked = true;
	}

	public void UnlockInput()
	{
		inputLocked = false;
	}

	void OnApplicationQuit()
	{
		// Saves the map window, the player and the world on quit.
		GameMap.GetInstance().SaveAll();
	}
}
