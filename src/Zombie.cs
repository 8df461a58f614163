/*
 * Sets a melee AI's hand-use flags on each physics step. Both hands are cleared first. If the
 * brain holds a threat within 2 units of either hand, only the hand nearer to it is used.
 */
using UnityEngine;
using RalnoVex;

public class Zombie : MonoBehaviour
{
    AI ai;

    private void Awake()
    {
        ai = GetComponent<AI>();
    }

    void FixedUpdate()
    {
        // Clearing first means any early return below leaves both hands unused.
        DisableHands();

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
        float distanceRight = Vector3.Distance(ai.rightHand._unitPart.transform.position, ai.brain.target.position);
        // A hand is used only if a hand is within 2 units. On equal distances the right hand is
        // chosen.
        if ((distanceLeft < 2) || (distanceRight < 2))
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
    }

    private void DisableHands()
    {
        ai.useLeftHand = false;
        ai.useRightHand = false;
    }
}
