// Stand-in for Rewired (Player): the actions of one controller. A button is an action at 1 or 0, an
// axis an action from -1 to 1; its positive side counts as the button, its negative side as the
// negative button. A change set between frames belongs to the next frame (Time.frameCount + 1).
using System.Collections.Generic;
using UnityEngine;

namespace Rewired
{
    public class Player
    {
        #region Private

        private class Action
        {
            public float value;
            public float previous;
            public int changedFrame = -1;
        }

        private readonly Dictionary<string, Action> actions = new Dictionary<string, Action>();

        private Action Find(string actionName)
        {
            if (!actions.TryGetValue(actionName, out Action action))
            {
                action = new Action();
                actions[actionName] = action;
            }
            return action;
        }

        private bool ChangedThisFrame(Action action)
        {
            return action.changedFrame == Time.frameCount;
        }

        #endregion

        #region Public

        public int id { get; }

        internal Player(int id)
        {
            this.id = id;
        }

        public bool GetButton(string actionName)
        {
            return Find(actionName).value > 0f;
        }

        public bool GetButtonDown(string actionName)
        {
            Action action = Find(actionName);
            return ChangedThisFrame(action) && action.previous <= 0f && action.value > 0f;
        }

        public bool GetButtonUp(string actionName)
        {
            Action action = Find(actionName);
            return ChangedThisFrame(action) && action.previous > 0f && action.value <= 0f;
        }

        /// <summary>
        /// The frame the action leaves its negative side (was below 0, is now 0 or above).
        /// </summary>
        public bool GetNegativeButtonUp(string actionName)
        {
            Action action = Find(actionName);
            return ChangedThisFrame(action) && action.previous < 0f && action.value >= 0f;
        }

        public float GetAxis(string actionName)
        {
            return Find(actionName).value;
        }

        public float GetAxisRaw(string actionName)
        {
            return Find(actionName).value;
        }

        #endregion

        #region Host-side

        internal void Set(string actionName, float value)
        {
            Action action = Find(actionName);
            action.previous = action.value;
            action.value = value;
            action.changedFrame = Time.frameCount + 1;
        }

        internal void Clear()
        {
            actions.Clear();
        }

        #endregion
    }
}
