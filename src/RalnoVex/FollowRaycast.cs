/*
 * Places UsedTransform each frame where a ray meets a surface, taking either the hit reported by
 * the required CustomRaycast or a ray cast from the main camera through the mouse, limited by that
 * component's MaxDistance and layer mask. On a hit it shows UsedTransform, stores the hit point,
 * normal and this object's position, and can turn UsedTransform to match the surface. On a miss
 * UpdateLostRaycastHit applies the chosen LostHitType, and with None the transform simply stays
 * where it last was.
 */
using UnityEngine;

namespace RalnoVex
{
    /// <summary>
    /// RequireComponent makes Unity add a CustomRaycast when this component is added, so the lookup
    /// in Awake finds one.
    /// </summary>
    [RequireComponent(typeof(CustomRaycast))]
    public class FollowRaycast : MonoBehaviour
    {
        [SerializeField]
        private Transform usedTransform;
        [SerializeField]
        private bool rotateTransform;
        [SerializeField]
        private FollowType followType;
        [SerializeField]
        private LostHitType lostHitType;

        private CustomRaycast customRaycast;
        private RaycastHit mouseRaycastHit;
        private Ray mouseRay;
        private Vector3 lastPosition;
        private Vector3 lastNormal;
        /// <summary>
        /// This is the ray origin at the last hit, kept so LastDistance can rebuild that hit's
        /// distance after the surface is gone.
        /// </summary>
        private Vector3 lastTransformPosition;

        public enum FollowType
        {
            FromTransform, FromMouse
        }
        public enum LostHitType
        {
            None, Disable, LastDistance, MaxDistance
        }

        public Transform UsedTransform
        {
            get { return usedTransform; }
            set { usedTransform = value; }
        }
        public bool RotateTransform
        {
            get { return rotateTransform; }
            set { rotateTransform = value; }
        }
        public FollowType _followType
        {
            get { return followType; }
            set { followType = value; }
        }
        public LostHitType _lostHitType
        {
            get { return lostHitType; }
            set { lostHitType = value; }
        }

        void Awake()
        {
            customRaycast = GetComponent<CustomRaycast>();
        }

        void Start()
        {

        }

        void Update()
        {
            // With no UsedTransform assigned, nothing is moved and no mouse ray is cast.
            if (UsedTransform != null)
            {
                switch (_followType)
                {
                    case FollowType.FromTransform:

                        if (customRaycast.IsHitting)
                        {
                            // Reactivating on every hit undoes an earlier hide by the Disable
                            // mode.
                            UsedTransform.gameObject.SetActive(true);
                            lastTransformPosition = transform.position;
                            lastPosition = customRaycast.RaycastHitPostion;
                            lastNormal = customRaycast.RaycastHitNormal;
                            UsedTransform.position = lastPosition;
                            // FromToRotation from up to the negated normal points the transform's
                            // local up into the surface.
                            if (RotateTransform)
                                UsedTransform.rotation = Quaternion.FromToRotation(Vector3.up, -lastNormal);
                        }
                        else
                        {
                            UpdateLostRaycastHit();
                        }
                        break;

                    case FollowType.FromMouse:
                        // This relies on Camera.main, so the scene needs a camera tagged
                        // MainCamera.
                        mouseRay = Camera.main.ScreenPointToRay(Input.mousePosition);
                        if (Physics.Raycast(mouseRay, out mouseRaycastHit, customRaycast.MaxDistance, customRaycast._layerMask))
                        {
                            UsedTransform.gameObject.SetActive(true);
                            lastTransformPosition = transform.position;
                            lastPosition = mouseRaycastHit.point;
                            lastNormal = mouseRaycastHit.normal;
                            UsedTransform.position = lastPosition;
                            if (RotateTransform)
                                UsedTransform.rotation = Quaternion.FromToRotation(Vector3.up, -lastNormal);
                        }
                        else
                        {
                            UpdateLostRaycastHit();
                        }
                        break;
                }
            }
        }

        void UpdateLostRaycastHit()
        {
            // In FromMouse mode only the Disable setting has any effect, and the distance modes
            // leave the transform in place.
            Vector3 directionVector = Vector3.zero;

            switch (_lostHitType)
            {
                case LostHitType.Disable:
                    UsedTransform.gameObject.SetActive(false);
                    break;

                case LostHitType.LastDistance:
                    switch (_followType)
                    {
                        case FollowType.FromTransform:
                            directionVector = transform.TransformDirection(Vector3.forward);
                            // For example, if the last hit was 5 units from where this object
                            // stood then, the transform is put 5 units along its current forward,
                            // even if it has moved or turned since.
                            UsedTransform.position = transform.position + (directionVector * (Vector3.Distance(lastTransformPosition, lastPosition)));
                            break;
                        case FollowType.FromMouse:
                            break;
                    }
                    break;

                case LostHitType.MaxDistance:
                    switch (_followType)
                    {
                        case FollowType.FromTransform:
                            directionVector = transform.TransformDirection(Vector3.forward);
                            // The transform goes to the farthest point the raycast could reach,
                            // for example 20 units ahead when MaxDistance is 20.
                            UsedTransform.position = transform.position + (directionVector * customRaycast.MaxDistance);
                            break;
                        case FollowType.FromMouse:

                            break;
                    }
                    break;
                default:
                    break;
            }
        }
    }
}
