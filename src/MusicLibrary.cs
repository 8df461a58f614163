/*
 * A ScriptableObject asset, created from the "ScriptableObject/MusicLibrary" asset menu, that
 * holds an inspector-edited array of GroupTrack entries. Each entry bundles three AudioClips named
 * mild, medium and high. The nested class sits in a second part of the same partial class.
 */
using UnityEngine;

[CreateAssetMenu(menuName = "ScriptableObject/MusicLibrary", order = 999)]
public partial class MusicLibrary : ScriptableObject
{
    /// <summary>
    /// Filled in the inspector; the GroupTracks property exposes the same array, so changes made
    /// through it alter the asset's data.
    /// </summary>
    [SerializeField]
    private GroupTrack[] groupTracks;

    #region Getter/Setters

    public GroupTrack[] GroupTracks
    {
        set
        {
            groupTracks = value;
        }
        get
        {
            return groupTracks;
        }
    }
    #endregion
}

#region ClassDefinitions

public partial class MusicLibrary
{
    /// <summary>
    /// Serializable, so its three clip slots show up and are saved inside the library asset.
    /// </summary>
    [System.Serializable]
    public class GroupTrack
    {
        [SerializeField]
        private AudioClip mildTrack;
        [SerializeField]
        private AudioClip mediumTrack;
        [SerializeField]
        private AudioClip highTrack;

        #region Getter/Setters

        public AudioClip MildTrack
        {
            set
            {
                mildTrack = value;
            }

            get
            {
                return mildTrack;
            }
        }

        public AudioClip MediumTrack
        {
            set
            {
                mediumTrack = value;
            }

            get
            {
                return mediumTrack;
            }
        }

        public AudioClip HighTrack
        {
            set
            {
                highTrack = value;
            }

            get
            {
                return highTrack;
            }
        }

        #endregion
    }
}

#endregion
