/*
 * Runs a character selection screen in which each configured player joins, steps through
 * characters and readies up with Rewired input. Picks are recorded in GameManager's game profile
 * by setting each playable character's PlayerID and IsActive, and a character counts as free while
 * its PlayerID is None. The screen resets everything whenever its UIWindow changes state, and it
 * reads input only while that window is active. Changes to a nested PlayerSelectionProfile push
 * state to its avatar and call back through the static Instance into CheckWarmupTimer, which
 * starts or stops the warmup timer. The SetGameMode_ methods store a mode and show its content.
 */
using System.Linq;
using RalnoVex;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class CharacterSelection : MonoBehaviour
{
    /// <summary>
    /// Set in Awake and read by the PlayerSelectionProfile setters, so an awake CharacterSelection
    /// must exist before their IsActive or IsReady change; with several instances the last to wake
    /// wins.
    /// </summary>
    protected static CharacterSelection instance;

    public static CharacterSelection Instance
    {
        get
        {
            return instance;
        }
    }

    public UIWindow uiWindow;
    public PlayerSelectionProfile[] playerSelectionProfiles;

    public Timer warmupTimer;

    [UnityEngine.SerializeField]
    [ReadOnly]
    private bool isActive;

    /// <summary>
    /// Setting this always resets the whole selection, even when the value is unchanged.
    /// </summary>
    public bool IsActive
    {
        get
        {
            return isActive;
        }
        set
        {
            isActive = value;
            SyncIsActive();
        }
    }

    public GameObject FreeForAllContent;
    public GameObject TeamsContent;
    public GameObject SurvivalContent;

    private void Awake()
    {
        instance = this;

        // The event is static and raised by every UIWindow, so the handler filters by uiWindow;
        // OnDestroy unsubscribes so a destroyed screen is not called back.
        UIWindow.OnStateChangeEvent += UIWindow_OnStateChangeEvent;
    }

    private void OnDestroy()
    {
        UIWindow.OnStateChangeEvent -= UIWindow_OnStateChangeEvent;
    }

    // Start is called before the first frame update
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {
        if(IsActive)
        {
            for (int i = 0; i < playerSelectionProfiles.Length; i++)
            {
                // GetButtonUp reports the release, so one press acts once.
                if (playerSelectionProfiles[i].Rewired.GetButtonUp(Player.buttonSelect))
                {
                    // Until the window's opening timeline has reached its full duration, a select
                    // press ends the whole Update for this frame, skipping later players and the
                    // cycling loop.
                    if(uiWindow.activePlayableDirector.duration != uiWindow.activePlayableDirector.time)
					{
                        return;
					}

                    if (!playerSelectionProfiles[i].IsActive)
                    {
                        // Joining takes the first free character in profile order, so at least one
                        // character must have PlayerID None. The IsActive setter shows the avatar
                        // and rechecks the timer before the character is assigned.
                        playerSelectionProfiles[i].IsActive = true;

                        GameProfile.PlayableCharacter[] availableCharacters = FindAvailableProfiles();

                        availableCharacters[0].PlayerID = playerSelectionProfiles[i].PlayerID;
                        availableCharacters[0].IsActive = true;
					
                        playerSelectionProfiles[i]._playerAvatar.SetupProfile(availableCharacters[0].Charater, playerSelectionProfiles[i].PlayerProfile);
                    }
                    else
                    {
                        // A second select readies the player; the setter syncs the avatar and
                        // timer only when the value changes.
                        playerSelectionProfiles[i].IsReady = true;
                    }
                }

                if (playerSelectionProfiles[i].Rewired.GetButtonUp(Player.buttonBack))
                {
                    // Back undoes one step per press: ready goes back to joined, and joined goes
                    // back to not joined.
                    if (playerSelectionProfiles[i].IsActive && playerSelectionProfiles[i].IsReady)
                    {
                        playerSelectionProfiles[i].IsReady = false;
                    }
                    else if (playerSelectionProfiles[i].IsActive && !playerSelectionProfiles[i].IsReady)
                    {
                        playerSelectionProfiles[i].IsActive = false;


                        // Frees every character holding this player's ID so it returns to the free
                        // list for other players.
                        for (int j = 0; j < GameManager.Instance._gameProfile.playableCharacters.Length; j++)
                        {
                            if (GameManager.Instance._gameProfile.playableCharacters[j].PlayerID == playerSelectionProfiles[i].PlayerID)
                            {
                                GameManager.Instance._gameProfile.playableCharacters[j].PlayerID = GameManager.Players.None;
                                GameManager.Instance._gameProfile.playableCharacters[j].IsActive = false;
                            }
                        }

                        // The same join prompt that SyncIsActive sets.
                        playerSelectionProfiles[i]._playerAvatar.statusText.text = "Press <size=125%><sprite=0 tint=1>";
                    }
                }
            }

			// Runs after the select and back loop, so a player who joined this frame can already
			// cycle; ready players cannot cycle until they back out.
			for (int i = 0; i < playerSelectionProfiles.Length; i++)
			{
                if (playerSelectionProfiles[i].IsActive && !playerSelectionProfiles[i].IsReady)
                {
                    if (playerSelectionProfiles[i].Rewired.GetButtonUp(Player.buttonMoveHorizontal))
                    {
                        // The current character is freed before the free list is built, so the
                        // list contains it and its index marks where to step from; characters held
                        // by other players are absent and get skipped.
                        GameProfile.PlayableCharacter playerCharacter = null;

                        for (int j = 0; j < GameManager.Instance._gameProfile.playableCharacters.Length; j++)
                        {
                            if (playerSelectionProfiles[i].PlayerID == GameManager.Instance._gameProfile.playableCharacters[j].PlayerID)
                            {
                                playerCharacter = GameManager.Instance._gameProfile.playableCharacters[j];

                                playerCharacter.PlayerID = GameManager.Players.None;
                                playerCharacter.IsActive = false;

                                break;
                            }
                        }

                        // A player without a character has nothing to step from and keeps none.
                        if(playerCharacter != null)
						{
                            int foundIndex = -1;

                            GameProfile.PlayableCharacter[] availableCharacters = FindAvailableProfiles();

                            for (int j = 0; j < availableCharacters.Length; j++)
                            {
                                if(availableCharacters[j] == playerCharacter)
								{
                                    foundIndex = j;
                                    break;
								}
                            }

							if (foundIndex != -1)
							{
                                // Example: four characters, another player on index 2 and this one
                                // on index 1 give the free list [0, 1, 3]; foundIndex is 1, so
                                // index 3 is taken, and the next press wraps from the end back to
                                // index 0.
                                if(foundIndex + 1 < availableCharacters.Length)
								{
                                    availableCharacters[foundIndex + 1].PlayerID = playerSelectionProfiles[i].PlayerID;
                                    availableCharacters[foundIndex + 1].IsActive = true;

                                    playerSelectionProfiles[i]._playerAvatar.SetupProfile(availableCharacters[foundIndex + 1].Charater, playerSelectionProfiles[i].PlayerProfile);
                                }
                                else
								{
                                    availableCharacters[0].PlayerID = playerSelectionProfiles[i].PlayerID;
                                    availableCharacters[0].IsActive = true;

                                    playerSelectionProfiles[i]._playerAvatar.SetupProfile(availableCharacters[0].Charater, playerSelectionProfiles[i].PlayerProfile);
                                }

                                // A new pick clears the avatar's ready look.
                                playerSelectionProfiles[i]._playerAvatar.Ready(false);

                                playerCharacter = null;
                            }
                        }
                    }

                    if (playerSelectionProfiles[i].Rewired.GetNegativeButtonUp(Player.buttonMoveHorizontal))
                    {
                        GameProfile.PlayableCharacter playerCharacter = null;

                        for (int j = 0; j < GameManager.Instance._gameProfile.playableCharacters.Length; j++)
                        {
                            if (playerSelectionProfiles[i].PlayerID == GameManager.Instance._gameProfile.playableCharacters[j].PlayerID)
                            {
                                playerCharacter = GameManager.Instance._gameProfile.playableCharacters[j];

                                playerCharacter.PlayerID = GameManager.Players.None;
                                playerCharacter.IsActive = false;

                                break;
                            }
                        }

                        if (playerCharacter != null)
                        {
                            int foundIndex = -1;

                            GameProfile.PlayableCharacter[] availableCharacters = FindAvailableProfiles();

                            for (int j = 0; j < availableCharacters.Length; j++)
                            {
                                if (availableCharacters[j] == playerCharacter)
                                {
                                    foundIndex = j;
                                    break;
                                }
                            }

                            if (foundIndex != -1)
                            {
								// Stepping left from the first free entry wraps to the last one.
								if (foundIndex == 0)
								{
                                    availableCharacters[availableCharacters.Length - 1].PlayerID = playerSelectionProfiles[i].PlayerID;
                                    availableCharacters[availableCharacters.Length - 1].IsActive = true;

                                    playerSelectionProfiles[i]._playerAvatar.SetupProfile(availableCharacters[availableCharacters.Length - 1].Charater, playerSelectionProfiles[i].PlayerProfile);
                                }
                                else
								{
                                    availableCharacters[foundIndex - 1].PlayerID = playerSelectionProfiles[i].PlayerID;
                                    availableCharacters[foundIndex - 1].IsActive = true;

                                    playerSelectionProfiles[i]._playerAvatar.SetupProfile(availableCharacters[foundIndex - 1].Charater, playerSelectionProfiles[i].PlayerProfile);
                                }

                                playerSelectionProfiles[i]._playerAvatar.Ready(false);

                                playerCharacter = null;
                            }
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// IsActive becomes whether the window is now Active; the reset in SyncIsActive runs on both
    /// opening and closing, so each visit starts with no picks.
    /// </summary>
    private void UIWindow_OnStateChangeEvent(UIWindow uiWindow)
    {
        if (this.uiWindow == uiWindow)
        {
            IsActive = uiWindow._state == UIWindow.State.Active;
            SyncIsActive();
        }
    }
    private void SyncIsActive()
	{
        if(GameManager.Instance != null)
        {
            // Clears every pick in the game profile first, so leftovers from a previous visit or
            // from FillInActiveProfiles do not hold characters.
            for (int i = 0; i < GameManager.Instance._gameProfile.playableCharacters.Length; i++)
            {
                GameManager.Instance._gameProfile.playableCharacters[i].PlayerID = GameManager.Players.None;
                GameManager.Instance._gameProfile.playableCharacters[i].IsActive = false;
            }
        }

        for (int i = 0; i < playerSelectionProfiles.Length; i++)
        {
            // This setter runs the profile's own SyncIsActive, which hides the avatar and calls
            // CheckWarmupTimer.
            playerSelectionProfiles[i].IsActive = false;

            playerSelectionProfiles[i].IsReady = false;

            playerSelectionProfiles[i]._playerAvatar.statusText.text = "Press <size=125%><sprite=0 tint=1>";

            playerSelectionProfiles[i]._playerAvatar.gameObject.SetActive(false);

            // Stopped here because CheckWarmupTimer returns early while no one has joined and
            // would not stop it.
            warmupTimer.StopTimer();
        }

        if (IsActive)
        {
            for (int i = 0; i < playerSelectionProfiles.Length; i++)
            {
                // Binds each slot to the Rewired player whose id is the integer value of its
                // PlayerID; this happens only when the screen becomes active.
                playerSelectionProfiles[i].Rewired = Rewired.ReInput.players.GetPlayer((int)playerSelectionProfiles[i].PlayerID);
            }
        }
    }

    public GameProfile.PlayableCharacter[] FindAvailableProfiles()
	{
        // Builds a new array on each call, in game profile order; that order decides how
        // horizontal input steps through characters.
        return GameManager.Instance._gameProfile.playableCharacters.Where(item => item.PlayerID == GameManager.Players.None).ToArray();
    }

    public void CheckWarmupTimer()
	{
        var activeProfiles = playerSelectionProfiles.Where(item => item.IsActive).ToArray();
        var activeReady = playerSelectionProfiles.Where(item => item.IsReady).ToArray();

        // With no one joined the timer is left as it is.
        if(activeProfiles.Length == 0)
		{
            return;
		}

        // The number of ready players must be greater than this.
        int countMin = 0;

		switch (GameManager.Instance._gameProfile.gameMode)
		{
			case GameProfile.GameMode.None:
                countMin = 0;
                break;
			case GameProfile.GameMode.FreeForAll:
                countMin = 1;
                break;
			case GameProfile.GameMode.Teams:
                countMin = 2;
                break;
			case GameProfile.GameMode.Survival:
                countMin = 0;
                break;
			default:
				break;
		}

		// Every joined player must be ready and the ready count must exceed countMin: FreeForAll
		// needs two, Teams three, Survival and None one. Example: three joined in Teams, all
		// ready, gives 3 > 2 and starts the timer; one player unreadying stops it.
		if (activeProfiles.Length == activeReady.Length && activeReady.Length > countMin)
		{
            warmupTimer.StartTimer();
        }
		else
		{
            warmupTimer.StopTimer();
        }
	}

    public void FillInActiveProfiles()
	{
        // Gives each slot no player joined a random free character, leaving that character's
        // IsActive false, unlike the picks made in Update.
        var inactiveProfiles = playerSelectionProfiles.Where(item => !item.IsActive).ToArray();

		for (int i = 0; i < inactiveProfiles.Length; i++)
		{
            // Rebuilt for each slot because the previous assignment took a character out of the
            // free list; there must be at least as many free characters as unjoined slots.
            var availableCharacters = FindAvailableProfiles();

            // With ints Random.Range excludes the maximum, so rand runs from 0 to Length - 1.
            int rand = Random.Range(0, availableCharacters.Length);

            availableCharacters[rand].PlayerID = inactiveProfiles[i].PlayerID;
            availableCharacters[rand].IsActive = false;

            inactiveProfiles[i]._playerAvatar.SetupProfile(availableCharacters[rand].Charater, inactiveProfiles[i].PlayerProfile);
        }
	}

    /// <summary>
    /// Serialized per-slot state: which player, unit profile and avatar the slot drives, whether
    /// the player has joined and readied, and its Rewired input.
    /// </summary>
    [System.Serializable]
    public class PlayerSelectionProfile
    {
        [UnityEngine.SerializeField]
        private GameManager.Players playerID;
        public GameManager.Players PlayerID
        {
            get { return playerID; }
            set { playerID = value; }
        }

        [UnityEngine.SerializeField]
        private UnitProfile playerProfile;
        public UnitProfile PlayerProfile
        {
            get { return playerProfile; }
            set { playerProfile = value; }
        }

        [UnityEngine.SerializeField]
        private PlayerAvatar playerAvatar;
        public PlayerAvatar _playerAvatar
        {
            get { return playerAvatar; }
            set { playerAvatar = value; }
        }

        [UnityEngine.SerializeField]
        [ReadOnly]
        private bool isActive;

        public bool IsActive
        {
            get
            {
                return isActive;
            }
            set
            {
                // Unlike IsReady, this syncs on every assignment, including repeats of the same
                // value.
                isActive = value;
                SyncIsActive();
            }
        }

        [UnityEngine.SerializeField]
        [ReadOnly]
        private bool isReady;

        public bool IsReady
        {
            get
            {
                return isReady;
            }
            set
            {
                // Syncing only on change keeps repeated select presses from rechecking the timer.
                bool oldValue = isReady;
                isReady = value;

				if (oldValue != isReady)
				{
                    SyncIsReady();
                }
            }
        }

        [UnityEngine.SerializeField]
        [ReadOnly]
        private Rewired.Player rewired;
        public Rewired.Player Rewired
        {
            get { return rewired; }
            set { rewired = value; }
        }

        public void SyncIsActive()
		{
            // Shows the avatar only while joined and reapplies its ready state, then rechecks the
            // timer through the static Instance.
            _playerAvatar.gameObject.SetActive(IsActive);

            _playerAvatar.Ready(IsReady);

            CharacterSelection.Instance.CheckWarmupTimer();
        }

        public void SyncIsReady()
		{
            _playerAvatar.Ready(IsReady);

            CharacterSelection.Instance.CheckWarmupTimer();
        }
    }

    //GameMode

    public void SetGameMode_FreeForAll()
	{
        // Parameterless entry points, one per mode, each forwarding to SyncModeContent.
        SyncModeContent(GameProfile.GameMode.FreeForAll);
    }

    public void SetGameMode_Teams()
    {
        SyncModeContent(GameProfile.GameMode.Teams);
    }

    public void SetGameMode_Survival()
    {
        SyncModeContent(GameProfile.GameMode.Survival);
    }

    private void SyncModeContent(GameProfile.GameMode mode)
	{
        // Stored in the game profile, where CheckWarmupTimer reads it to pick the minimum ready
        // count.
        GameManager.Instance._gameProfile.gameMode = mode;

        // Shows only the content object for the chosen mode; None hides all three.
        switch (GameManager.Instance._gameProfile.gameMode)
        {
            default:
                break;
            case GameProfile.GameMode.None:
                FreeForAllContent.SetActive(false);
                TeamsContent.SetActive(false);
                SurvivalContent.SetActive(false);
                break;
            case GameProfile.GameMode.FreeForAll:
                FreeForAllContent.SetActive(true);
                TeamsContent.SetActive(false);
                SurvivalContent.SetActive(false);
                break;
            case GameProfile.GameMode.Teams:
                FreeForAllContent.SetActive(false);
                TeamsContent.SetActive(true);
                SurvivalContent.SetActive(false);
                break;
            case GameProfile.GameMode.Survival:
                FreeForAllContent.SetActive(false);
                TeamsContent.SetActive(false);
                SurvivalContent.SetActive(true);
                break;
        }
    }
}
