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

        private List<GameObject> list;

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

        public FollowArea()
        {
            list = new List<GameObject>();
        }

        private bool _enable;
        private bool _enableFlag;

        private void OnTriggerStay(Collider other)
        {
            if (Enable)
            {
                GameObject test = other.gameObject;

                // Duplicate guard: OnTriggerStay fires every physics step while the collider stays
                // inside, so without this check a new Follow would be added each step.
                if (!list.Any(x => x == test))
                {
                    Follow follow = test.AddComponent<Follow>();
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

                    // Only objects recorded here lose their Follow in CleanUp; an object that
                    // leaves the trigger keeps following until the zone is switched off.
                    list.Add(test);
                }
            }
        }

        void Start()
        {
            // Seeds the comparison value so a zone that starts disabled does not run CleanUp on
            // its first frame.
            _enable = Enable;
        }

        void Update()
        {
            ToggleFollowAreaSync();
        }

        private void ToggleFollowAreaSync()
        {
            // Edge detection on Enable: CleanUp runs once on a true-to-false change, not every
            // frame while the zone stays off.
            if (_enable != Enable)
            {
                if(Enable == false && _enableFlag == false)
                {
                    CleanUp();
                    _enableFlag = true;
                }                
                if(Enable == true && _enableFlag == true)
                {
                    _enableFlag = false;
                }

                _enable = Enable;
            }
        }

        /// <summary>
        /// Removes only the Follow component; the GameObjects stay in the scene, and those destroyed
        /// meanwhile are passed over. Clearing the list lets the same objects be picked up again
        /// once the zone is re-enabled.
        /// </summary>
        private void CleanUp()
        {
            foreach (GameObject gameObject in list)
            {
                if (gameObject != null)
                    Destroy(gameObject.GetComponent<Follow>());
            }
            list.Clear();
        }
    }
}
