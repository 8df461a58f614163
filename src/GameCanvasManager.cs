/*
 * Runs the in-game pause and end-of-match menu. The MenuActive setter shows the panel, slows time
 * to 0.05, chooses which button gets focus, fills in the winner text by game mode and turns off
 * the main camera's highlighting renderer; closing the menu restores time to 1.0. LateUpdate
 * toggles the menu on a start-button or Escape release and applies toggles that button clicks have
 * deferred. A game-state event hides the resume button once there is a winner.
 */
using System.Collections.Generic;
using UnityEngine;
using Rewired;
using System.Linq;
using UnityEngine.UI;
using TMPro;
using UnityEngine.EventSystems;

public class GameCanvasManager : MonoBehaviour
{
	/// <summary>
	/// Assigned in Awake with no duplicate check, so the last component to awake wins.
	/// </summary>
	protected static GameCanvasManager instance = null;
	public static GameCanvasManager Instance { get { return instance; } }

	public GameObject menuPanel = null;
	public TextMeshProUGUI menuHelpText = null;

	public GameObject loadingPanel = null;
	public TextMeshProUGUI[] PlayersText = null;

	public Button resumeButton = null;
	public Button rematchButton = null;

	private bool menuActive = false;
	private List<Rewired.Player> mainRewiredPlayers;
	public bool MenuActive
	{
		get
		{
			return menuActive;
		}

		set
		{
			
			menuActive = value;

			if (menuActive)
			{
				menuPanel.SetActive(true);
				if (GameManager.Instance != null)
					GameManager.Instance.SetTimeScale(0.05f);

				// Clearing the selection first makes the following Select call change the
				// EventSystem selection even if that button was already selected.
				EventSystem.current.SetSelectedGameObject(null);

				if (GameManager.Instance._gameState == GameManager.GameState.Winner)
				{
					rematchButton.Select();

					switch (GameManager.Instance._gameProfile.gameMode)
					{
						case GameProfile.GameMode.None:
							break;
						case GameProfile.GameMode.FreeForAll:
							// WinnerIndex is zero-based, so index 1 shows "Player 2 Wins!".
							menuHelpText.text = string.Format("Player {0} Wins!", (GameManager.Instance.WinnerIndex + 1));
							menuHelpText.color = GameManager.Instance.playerProfiles[GameManager.Instance.WinnerIndex]._unitProfile.primaryColor;
							break;
						case GameProfile.GameMode.Teams:
							menuHelpText.text = string.Format("Team {0} Wins!", (GameManager.Instance.WinnerIndex + 1));
							break;
						case GameProfile.GameMode.Survival:
							// Without a spawner, the help text keeps its previous contents.
							if(SurvivalAIUnitSpawner.Instance != null)
								menuHelpText.text = string.Format("You survived to Wave {0}!", SurvivalAIUnitSpawner.Instance.Wave);
							break;
						default:
							break;
					}
				}
				else
				{
					resumeButton.Select();
					menuHelpText.text = string.Empty;
				}
				
			}
			else
			{
				menuPanel.SetActive(false);
				if(GameManager.Instance != null)
					GameManager.Instance.SetTimeScale(1.0f);
			}

			if(Camera.main != null)
			{
				var highlight = Camera.main.GetComponent<HighlightingSystem.HighlightingRenderer>();
				
				if(highlight != null)
				{
					highlight.enabled = !menuActive;
				}
			}
		}
	}

	private void Awake()
	{
		instance = this;

		mainRewiredPlayers = new List<Rewired.Player>();

		loadingPanel.SetActive(false);

		// Running the setter here hides the panel and resets the time scale before the first
		// frame.
		MenuActive = false;
	}

	// Start is called before the first frame update
	private void Start()
    {
        GameManager.OnGameStateEvent += GameManager_OnGameStateEvent;

        // Fixed at Rewired player ids 0 to 3, so the list always has four entries.
        mainRewiredPlayers.Add(ReInput.players.GetPlayer(0));
        mainRewiredPlayers.Add(ReInput.players.GetPlayer(1));
        mainRewiredPlayers.Add(ReInput.players.GetPlayer(2));
        mainRewiredPlayers.Add(ReInput.players.GetPlayer(3));
    }

	private void OnDestroy()
	{
		GameManager.OnGameStateEvent -= GameManager_OnGameStateEvent;
	}

	private void GameManager_OnGameStateEvent()
	{
		if (GameManager.Instance._gameState == GameManager.GameState.Winner)
		{
			resumeButton.gameObject.SetActive(false);
			
			EventSystem.current.SetSelectedGameObject(null);

			rematchButton.Select();
		}
		else
		{
			resumeButton.gameObject.SetActive(true);
			
			EventSystem.current.SetSelectedGameObject(null);

			resumeButton.Select();
		}
	}

	/// <summary>
	/// A click only records the wanted state, and the next LateUpdate applies it.
	/// </summary>
	bool updateMenuActiveFlag = false;
	bool updateMenuActive = false;
	private void LateUpdate()
	{
		if(updateMenuActiveFlag)
		{
			MenuActive = updateMenuActive;
			updateMenuActiveFlag = false;
		}

		bool toggleMenu = false;
		for(int i = 0; i < mainRewiredPlayers.Count; i++)
		{
			// Escape is tested inside the loop, so it only counts while the list has entries.
			if (mainRewiredPlayers[i].GetButtonUp(Player.buttonStart) || Input.GetKeyUp(KeyCode.Escape))
			{
				toggleMenu = true;
				break;
			}
		}

		if(toggleMenu)
			MenuActive = !MenuActive;
	}

	public void MenuResumeButtonEvent()
	{
		// Computed at click time. With the menu open, a click stores false and the next LateUpdate
		// closes the menu.
		updateMenuActive = !MenuActive;
		updateMenuActiveFlag = true;
	}

	public void MenuRematchButtonEvent()
	{
		GameManager.Instance.RestartScene();
	}

	public void MenuMainMenuButtonEvent()
	{
		GameManager.Instance.LoadScene(0);
	}
}
