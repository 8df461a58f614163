// Stand-in for Rewired (ReInput): one Player per id; the host sets the device state by action name.
using System.Collections.Generic;

namespace Rewired
{
    public static class ReInput
    {
        #region Public

        public static PlayerHelper players { get; } = new PlayerHelper();

        #endregion

        #region Host-side entry

        /// <summary>
        /// Presses or releases a button action of a player: the change belongs to the next frame.
        /// </summary>
        public static void SetButton(int player, string action, bool down)
        {
            players.GetPlayer(player).Set(action, down ? 1f : 0f);
        }

        /// <summary>
        /// Sets an axis action of a player (-1..1): the change belongs to the next frame.
        /// </summary>
        public static void SetAxis(int player, string action, float value)
        {
            players.GetPlayer(player).Set(action, value);
        }

        /// <summary>
        /// Releases every action of every player, with no edges; the Player objects stay the same.
        /// </summary>
        public static void Reset()
        {
            foreach (Player player in players.all.Values)
                player.Clear();
        }

        #endregion

        public sealed class PlayerHelper
        {
            internal readonly Dictionary<int, Player> all = new Dictionary<int, Player>();

            public Player GetPlayer(int playerId)
            {
                if (!all.TryGetValue(playerId, out Player player))
                {
                    player = new Player(playerId);
                    all[playerId] = player;
                }
                return player;
            }
        }
    }
}
