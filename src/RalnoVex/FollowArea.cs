/*
 * Turns any collider that lingers inside this object's trigger into a follower of Target by
 * attaching a Follow component, set to move its rigidbody in FixedUpdate with fixed margin and
 * speeds. Each object is configured once and remembered in the followers list, so later
 * trigger-stay calls skip it. Update watches the Enable flag, and only the switch from enabled to
 * disabled does work: it strips the Follow components and forgets the objects. While Enable is
 * false, OnTriggerStay adds nothing, and Follow components already added keep the Transform that
 * Target held when they were attached.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace RalnoVex
{
    public class FollowArea : MonoBehaviour
    {
        [SerializeField]
        private Transform Target;

        [SerializeField]
        private bool Enable = true;

        private List<GameObject> followers;

        public bool enable
        {
            get { return Enable; }
            set { Enable = value; }
        }
        public Transform target
        {
            get { return Target; }
            set { Target = value; }
        }

        /// <summary>
        /// The list is built in the constructor so it exists before the first trigger callback.
        /// </summary>
        public FollowArea()
        {
            followers = new List<GameObject>();
        }

        /// <summary>
        /// wasEnabled is the Enable value seen on the last Update, and cleanedUp records whether
        /// the last disable has already been handled.
        /// </summary>
        private bool wasEnabled;
        private bool cleanedUp;

        private void OnTriggerStay(Collider other)
        {
            if (Enable)
            {
                GameObject otherObject = other.gameObject;

                // Unity's == is used, so a follower that has been destroyed never matches a live
                // object, and the scan grows with the list.
                if (!followers.Any(x => x == otherObject))
                {
                    Follow follow = otherObject.AddComponent<Follow>();
                    follow._translateType = Follow.TranslateType.Both;
                    follow._targetType = Follow.TargetType.Transform;
                    follow.TargetTransform = Target;
                    follow._updateType = Follow.UpdateType.Rigidbody;
                    follow.DisableVelocity = true;
                    follow.DisableAngularVelocity = true;
                    follow._updateOn = Follow.UpdateOn.FixedUpdate;
                    follow.MarginDistance = 2;
                    follow.MoveSpeed = 8;
                    follow.RotateSpeed = 4;

                    followers.Add(otherObject);
                }
            }
        }

        void Start()
        {
            // Seeding wasEnabled here means the inspector value is not counted as a change on the
            // first Update.
            wasEnabled = Enable;
        }

        void Update()
        {
            ToggleFollowAreaSync();
        }

        private void ToggleFollowAreaSync()
        {
            // A change is noticed at most one frame late, and flipping Enable twice within one
            // frame goes unseen.
            if (wasEnabled != Enable)
            {
                // For example, going from true to false runs CleanUp once and sets cleanedUp, and
                // the following frames see no difference, so they do nothing.
                if(Enable == false && cleanedUp == false)
                {
                    CleanUp();
                    cleanedUp = true;
                }                
                // Re-enabling only resets the guard, and objects are picked up again through
                // OnTriggerStay.
                if(Enable == true && cleanedUp == true)
                {
                    cleanedUp = false;
                }

                wasEnabled = Enable;
            }
        }

        /// <summary>
        /// Removes only the Follow component; the GameObjects stay in the scene, and those destroyed
        /// meanwhile are passed over. Clearing the list lets the same objects be picked up again
        /// once the zone is re-enabled.
        /// </summary>
        private void CleanUp()
        {
            foreach (GameObject follower in followers)
            {
                if (follower != null)
                    Destroy(follower.GetComponent<Follow>());
            }
            followers.Clear();
        }
    }
}
