/*
 * Holds profile data as a ScriptableObject asset: a version string, graphics option settings, the
 * playable character slots and flags for the current game. Option settings are saved to and loaded
 * from PlayerPrefs as JSON under one key. The JSON helpers turn any exception into a null result.
 * InitializeJsonSettings loads the saved settings, or writes the current ones when none can be
 * read. Both loading and saving act on the profile held by GameManager.Instance, not necessarily
 * on this asset.
 */
using System;
using UnityEngine;
using UnityEngine.Rendering;
using Newtonsoft.Json;

[CreateAssetMenu(menuName = "ScriptableObject/PlayableCharacterProfile", order = 999)]
public class GameProfile : ScriptableObject
{
    /// <summary>
    /// PlayerPrefs key under which the option settings JSON is stored.
    /// </summary>
    public static string playerPrefsProfile = "PLAYERPREFS_PROFILE";

    [SerializeField][Header("Application Properties")]
    private string version;

    [SerializeField][Header("Option Properties")]
    public OptionSettings optionSettings;

    [SerializeField][Header("Character Properties")]
    public PlayableCharacter[] playableCharacters;

    [SerializeField][Header("Current Game Properties")]
    public bool mainmenuViewed;
    public GameMode gameMode;
    public bool zombieMode;

    public string _version
    {
        get { return version; }
        set { version = value; }
    }

    public System.Version GetVersion()
    {
        // System.Version needs two to four dot-separated numbers, such as 1.2.3; any other string
        // makes the constructor throw.
        return new System.Version(_version);
    }

    public enum GameMode { None, FreeForAll, Teams, Survival }

    [Serializable]
    public class PlayableCharacter
    {
        [SerializeField]
        private UnitProfile charater;

        /// <summary>
        /// Read-only in the inspector and set through PlayerID; the lookup methods below compare it
        /// as an int.
        /// </summary>
        [SerializeField] [ReadOnly]
        private GameManager.Players playerID;

        [SerializeField] [ReadOnly]
        private bool isActive;

        public UnitProfile Charater
        {
            get { return charater; }
            set { charater = value; }
        }
        public GameManager.Players PlayerID
        {
            get { return playerID; }
            set { playerID = value; }
        }
        public bool IsActive
        {
            get { return isActive; }
            set { isActive = value; }
        }
    }

    [Serializable]
    public class OptionSettings
    {
        [SerializeField][Header("Graphic Settings Properties")]
        public GraphicSettings graphicSettings;

        [Serializable]
        public class GraphicSettings
        {
            [SerializeField]
            private int antiAliasing = 1;
            [SerializeField]
            private bool ambientOcclusion;
            [SerializeField]
            private bool bloom;
            [SerializeField]
            private bool colorGrading;
            [SerializeField]
            private bool depthOfField;
            [SerializeField]
            private bool motionBlur;
            [SerializeField]
            private bool reflections;
            [SerializeField]
            private bool shadows;

            public int AntiAliasing
            {
                get { return antiAliasing; }
                set { antiAliasing = value; }
            }
            public bool AmbientOcclusion
            {
                get { return ambientOcclusion; }
                set { ambientOcclusion = value; }
            }
            public bool Bloom
            {
                get { return bloom; }
                set { bloom = value; }
            }
            public bool ColorGrading
            {
                get { return colorGrading; }
                set { colorGrading = value; }
            }
            public bool DepthOfField
            {
                get { return depthOfField; }
                set { depthOfField = value; }
            }
            public bool MotionBlur
            {
                get { return motionBlur; }
                set { motionBlur = value; }
            }
            public bool Reflections
            {
                get { return reflections; }
                set { reflections = value; }
            }
            public bool Shadows
            {
                get { return shadows; }
                set { shadows = value; }
            }
        }
    }

    /// <summary>
    /// Returns true if any slot with this player ID is active, so with duplicate IDs one active
    /// slot is enough; an unknown ID gives false.
    /// </summary>
    public bool CheckIfPlayerIDIsActive(int id)
    {
        for (int i = 0; i < playableCharacters.Length; i++)
        {
            if ((int)playableCharacters[i].PlayerID == id)
            {
                if (playableCharacters[i].IsActive)
                {
                    return true;
                }
            }
        }

        return false;
    }

    /// <summary>
    /// Returns the first slot whose player ID matches, or -1, which callers must check before
    /// indexing playableCharacters.
    /// </summary>
    public int GetPlayerIDIndex(int id)
    {
        for (int i = 0; i < playableCharacters.Length; i++)
        {
            if ((int)playableCharacters[i].PlayerID == id)
            {
                return i;
            }
        }

        return -1;
    }

    public static OptionSettings DeserializeOptionSettings(string json)
    {
        try
        {
            // Malformed JSON or a type mismatch throws inside Newtonsoft and comes back as null,
            // so callers treat null as no usable settings.
            return JsonConvert.DeserializeObject<OptionSettings>(json);
        }
        catch (Exception)
        {
            return null;
        }
    }

    public static string SerializeOptionSettings(OptionSettings optionSettings)
    {
        try
        {
            // Failures are reported as null rather than as an exception.
            return JsonConvert.SerializeObject(optionSettings);
        }
        catch (Exception)
        {
            return null;
        }
    }

    public static string GetPlayerPrefsProfile()
    {
        // Falls back to string.Empty when no value is stored under the key.
        return PlayerPrefs.GetString(playerPrefsProfile, string.Empty);
    }

    public static void SetPlayerPrefsProfile(string text)
    {
        // Only writes the value into PlayerPrefs; nothing here calls PlayerPrefs.Save.
        PlayerPrefs.SetString(playerPrefsProfile, text);
    }

    public void InitializeJsonSettings()
    {
        // A null result, from a parse failure or from the deserializer itself, means there are no
        // usable saved settings.
        OptionSettings savedSettings = DeserializeOptionSettings(GetPlayerPrefsProfile());
        if (savedSettings == null)
        {
            // With nothing usable saved, the current in-memory settings are written out so a later
            // load finds them.
            SetPlayerPrefsProfile(SerializeOptionSettings(GameManager.Instance._gameProfile.optionSettings));
            return;
        }
        // Replaces the whole OptionSettings object on GameManager's profile with the loaded one.
        GameManager.Instance._gameProfile.optionSettings = savedSettings;
    }
    public void SaveJsonSettings()
    {
        SetPlayerPrefsProfile(SerializeOptionSettings(GameManager.Instance._gameProfile.optionSettings));
    }
}
