using UnityEngine;

namespace RalnoVex
{
    /// <summary>
    /// While Enable is on, moves and turns this object toward TargetTransform (plus PositionOffset,
    /// in the target's axes when UseLocalOffset) or toward TargetVector. UpdateType.Transform moves
    /// the transform; Rigidbody moves the body's pose the same way and, with DisableVelocity /
    /// DisableAngularVelocity, clears the velocity the body gathers meanwhile; Physics steers the
    /// body's velocity and angular velocity, and VelocityDamping / AngularVelocityDamping say how
    /// much of the body's own velocity is dropped each step (1 replaces it, 0 only adds the pull).
    /// The object is pulled to MarginDistance from the target and stops when within StopDistance of
    /// that. It turns to the target's rotation, or with VectorAlignment (always for a vector target)
    /// turns its AlignDirection side toward the target point (the offset point with
    /// UsePositionOffsetWithRotate).
    /// </summary>
    public class Follow : MonoBehaviour
    {
        public enum TranslateType { Both, Position, Rotation }
        public enum TargetType { Transform, Vector }
        public enum UpdateType { Transform, Rigidbody, Physics }
        public enum UpdateOn { Update, FixedUpdate }
        public enum AlignDirection { Forward, Back, Left, Right, Up, Down }

        #region Fields
        [SerializeField]
        private bool enable = true;
        [SerializeField, Header("Target Properties")]
        private TranslateType translateType;
        [SerializeField]
        private TargetType targetType;
        [SerializeField]
        private Transform targetTransform;
        [SerializeField]
        private Vector3 targetVector;
        [SerializeField]
        private Vector3 positionOffset;
        [SerializeField]
        private bool useLocalOffset;
        [SerializeField, Header("Update Properties")]
        private UpdateType updateType;
        [SerializeField]
        private UpdateOn updateOn;
        [SerializeField, Tooltip("Transform and Rigidbody: ease in by distance instead of moving at a constant MoveSpeed")]
        private bool interpolation = true;
        [SerializeField, Header("Move Properties")]
        private float moveSpeed = 1f;
        [SerializeField]
        private float stopDistance;
        [SerializeField]
        private float marginDistance;
        [SerializeField]
        private float velocityDamping = 1f;
        [SerializeField]
        private bool disableVelocity;
        [SerializeField, Header("Rotate Properties")]
        private float rotateSpeed = 1f;
        [SerializeField]
        private float angularVelocityDamping = 1f;
        [SerializeField]
        private bool disableAngularVelocity;
        [SerializeField]
        private bool vectorAlignment;
        [SerializeField]
        private AlignDirection alignDirection;
        [SerializeField]
        private bool usePositionOffsetWithRotate;

        private Rigidbody rigid;
        #endregion

        #region Properties
        public bool Enable { get { return enable; } set { enable = value; } }
        public TranslateType _translateType { get { return translateType; } set { translateType = value; } }
        public TargetType _targetType { get { return targetType; } set { targetType = value; } }
        public Transform TargetTransform { get { return targetTransform; } set { targetTransform = value; } }
        public Vector3 TargetVector { get { return targetVector; } set { targetVector = value; } }
        public Vector3 PositionOffset { get { return positionOffset; } set { positionOffset = value; } }
        public bool UseLocalOffset { get { return useLocalOffset; } set { useLocalOffset = value; } }
        public UpdateType _updateType { get { return updateType; } set { updateType = value; } }
        public UpdateOn _updateOn { get { return updateOn; } set { updateOn = value; } }
        public bool Interpolation { get { return interpolation; } set { interpolation = value; } }
        public float MoveSpeed { get { return moveSpeed; } set { moveSpeed = value; } }
        public float StopDistance { get { return stopDistance; } set { stopDistance = value; } }
        public float MarginDistance { get { return marginDistance; } set { marginDistance = value; } }
        public float VelocityDamping { get { return velocityDamping; } set { velocityDamping = value; } }
        public bool DisableVelocity { get { return disableVelocity; } set { disableVelocity = value; } }
        public float RotateSpeed { get { return rotateSpeed; } set { rotateSpeed = value; } }
        public float AngularVelocityDamping { get { return angularVelocityDamping; } set { angularVelocityDamping = value; } }
        public bool DisableAngularVelocity { get { return disableAngularVelocity; } set { disableAngularVelocity = value; } }
        public bool VectorAlignment { get { return vectorAlignment; } set { vectorAlignment = value; } }
        public AlignDirection _alignDirection { get { return alignDirection; } set { alignDirection = value; } }
        public bool UsePositionOffsetWithRotate { get { return usePositionOffsetWithRotate; } set { usePositionOffsetWithRotate = value; } }
        #endregion

        #region Event Methods
        private void Awake()
        {
            // Rigidbody and Physics need a Rigidbody on this object.
            rigid = GetComponent<Rigidbody>();
        }

        private void Update()
        {
            if (_updateOn == UpdateOn.Update)
                FollowTarget(Time.deltaTime);
        }

        private void FixedUpdate()
        {
            if (_updateOn == UpdateOn.FixedUpdate)
                FollowTarget(Time.fixedDeltaTime);
        }
        #endregion

        #region Custom Methods
        private void FollowTarget(float deltaTime)
        {
            // A transform target that is missing or destroyed leaves the object alone.
            if (!Enable || (_targetType == TargetType.Transform && TargetTransform == null))
                return;

            Vector3 point = _targetType == TargetType.Transform ? TargetTransform.position : TargetVector;
            Vector3 offsetPoint = point + (UseLocalOffset && _targetType == TargetType.Transform ? TargetTransform.TransformDirection(PositionOffset) : PositionOffset);

            if (_translateType != TranslateType.Rotation)
                MoveToward(offsetPoint, deltaTime);
            if (_translateType != TranslateType.Position)
                TurnToward(UsePositionOffsetWithRotate ? offsetPoint : point, deltaTime);
        }

        private void MoveToward(Vector3 point, float deltaTime)
        {
            Vector3 toPoint = point - transform.position;
            float distance = toPoint.magnitude;
            float reach = distance - MarginDistance;
            Vector3 direction = reach > StopDistance ? toPoint / distance : Vector3.zero;

            if (_updateType == UpdateType.Physics)
            {
                // The pull grows with the distance left: with MoveSpeed 100 at 50 steps a second,
                // 2 units a second for each unit away.
                rigid.velocity = rigid.velocity * (1f - VelocityDamping) + direction * reach * MoveSpeed * deltaTime;
                return;
            }

            if (Interpolation)
                transform.position += direction * reach * Mathf.Clamp(MoveSpeed * deltaTime, 0f, 1f);
            else
                transform.position += direction * Mathf.Clamp(MoveSpeed * deltaTime, 0f, reach);

            if (_updateType == UpdateType.Rigidbody && DisableVelocity && rigid != null)
                rigid.velocity = Vector3.zero;
        }

        private void TurnToward(Vector3 point, float deltaTime)
        {
            Quaternion goal;
            if (VectorAlignment || _targetType == TargetType.Vector)
            {
                Vector3 toPoint = point - transform.position;
                if (toPoint == Vector3.zero)
                    return;
                goal = Quaternion.FromToRotation(AlignAxis(), toPoint) * transform.rotation;
            }
            else
            {
                goal = TargetTransform.rotation;
            }

            if (_updateType == UpdateType.Physics)
            {
                // Turns about the axes that carry forward and up onto the goal's, harder the
                // farther off they are.
                Vector3 turn = Vector3.Cross(transform.forward, goal * Vector3.forward) + Vector3.Cross(transform.up, goal * Vector3.up);
                rigid.angularVelocity = rigid.angularVelocity * (1f - AngularVelocityDamping) + turn * RotateSpeed;
                return;
            }

            transform.rotation = Quaternion.Slerp(transform.rotation, goal, Mathf.Clamp(RotateSpeed * deltaTime, 0f, 1f));

            if (_updateType == UpdateType.Rigidbody && DisableAngularVelocity && rigid != null)
                rigid.angularVelocity = Vector3.zero;
        }

        private Vector3 AlignAxis()
        {
            switch (_alignDirection)
            {
                case AlignDirection.Back:
                    return -transform.forward;
                case AlignDirection.Left:
                    return -transform.right;
                case AlignDirection.Right:
                    return transform.right;
                case AlignDirection.Up:
                    return transform.up;
                case AlignDirection.Down:
                    return -transform.up;
                default:
                    return transform.forward;
            }
        }
        #endregion
    }
}
