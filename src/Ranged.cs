using UnityEngine;

/// <summary>
/// Picks which hand the sibling AI swings with and opens each arm animator only when its rays see
/// the target and no other AI.
/// </summary>
public class Ranged : MonoBehaviour
{
    AI ai;

    public Animator rightArm;
    public Animator leftArm;
    public RalnoVex.CustomRaycast[] rightArmRays;
    public RalnoVex.CustomRaycast[] leftArmRays;

    private void Awake()
    {
        ai = GetComponent<AI>();
    }

    void Update()
    {
        // Hands and arms are cleared every frame first, so any early return below leaves both hands
        // unused and both arms closed.
        DisableHands();
        rightArm.SetBool("Enable", false);
        leftArm.SetBool("Enable", false);

        // Within first layer;
        if (ai.Dead)
            return;

        // Within first layer;
        if (ai.brain == null)
            return;

        // Within first layer;
        if (ai.brain.target == null)
            return;

        // Within first layer;
        if (!ai.brain.ThreatDetected)
            return;

        // Within focus distance;
        float distanceLeft = Vector3.Distance(ai.leftHand._unitPart.transform.position, ai.brain.target.position);
        // Distances are taken from each hand, not the body, so the nearer hand wins; on a tie the
        // right hand is used.
        float distanceRight = Vector3.Distance(ai.rightHand._unitPart.transform.position, ai.brain.target.position);
        if ((distanceLeft < ai.focusDistance) || (distanceRight < ai.focusDistance))
        {
            // Left Arm is closer;
            if (distanceLeft < distanceRight)
                ai.useLeftHand = true;
            // Right arm is closer;
            else
                ai.useRightHand = true;
        }
        else
        {
            DisableHands();
        }

        // Runs only once the target checks above have passed; until then the arms stay closed.
        if (!ai.Dead)
        {
            // Check for line of sight;
            rightArm.SetBool("Enable", ValidateArm(rightArmRays));
            leftArm.SetBool("Enable", ValidateArm(leftArmRays));
        }
    }

    /// <summary>
    /// True only if some hitting ray touches the target and no hitting ray touches anything tagged
    /// "AI"; an empty ray array gives false.
    /// </summary>
    bool ValidateArm(RalnoVex.CustomRaycast[] arm)
    {
        // Validate a target on the raycast;
        bool resValidate = false;
        for (int rayIndex = 0; rayIndex < arm.Length; rayIndex++)
        {
            if (!arm[rayIndex].IsHitting)
                continue;

            // Compares against the ray's hit transform, so a hit on a child collider of the target
            // does not count.
            if (ai.brain.target == arm[rayIndex].Touching)
            {
                resValidate = true;
                break;
            }
        }

        // Eliminate wrong targets in range;
        for (int rayIndex = 0; rayIndex < arm.Length; rayIndex++)
        {
            if (!arm[rayIndex].IsHitting)
                continue;

            // Hit another AI;
            if (arm[rayIndex].Touching.CompareTag("AI"))
            {
                // Any AI in the line of fire vetoes the arm, even if another ray sees the target.
                resValidate = false;
                break;
            }
        }

        return resValidate;
    }

    void DisableHands()
    {
        ai.useLeftHand = false;
        ai.useRightHand = false;
    }
}
