/*
 * Drives a robot AI from its brain on every frame. It enables follow components only while the
 * robot is alive and has a target. The move follows aim at the brain's position and the rotate
 * follows aim at the target. The animator's Fire flag is set when an eye ray sees the target and
 * no eye ray hits an object tagged "AI".
 */
using UnityEngine;
using RalnoVex;

public class Robot : AI
{
    public static string RobotAnimation_Active = "Active";
    public static string RobotAnimation_Fire = "Fire";
    public CustomRaycast[] robotEyes;

    [Header("Follow Properties")]
    public Follow[] moveFollow;
    public Follow[] rotateFollow;

    Animator anim;

    public override void Start()
    {
        base.Start();

        anim = GetComponent<Animator>();
    }

    public override void Update()
    {
        base.Update();

        // Followers are switched off while the robot is dead or has no target, so they stop
        // steering.
        for (int followIndex = 0; followIndex < moveFollow.Length; followIndex++)
            moveFollow[followIndex].Enable = ((!Dead) && (brain.target != null));

        for (int followIndex = 0; followIndex < rotateFollow.Length; followIndex++)
            rotateFollow[followIndex].Enable = ((!Dead) && (brain.target != null));

        // With no target, firing stops and the method returns before Active is updated.
        if ((brain != null) && (brain.target == null))
        {
            anim.SetBool(RobotAnimation_Fire, false);
            return;
        }

        // Movement follows the brain's position while rotation faces the target, so the body
        // trails its navigation agent.
        for (int followIndex = 0; followIndex < moveFollow.Length; followIndex++)
            moveFollow[followIndex].TargetVector = brain.transform.position;

        for (int followIndex = 0; followIndex < rotateFollow.Length; followIndex++)
            rotateFollow[followIndex].TargetVector = brain.target.position;

        // Stays false while the robot is dead, so a dead robot never fires.
        bool lookingAtTarget = false;
        if (!Dead)
        {
            for (int eyeIndex = 0; eyeIndex < robotEyes.Length; eyeIndex++)
            {
                if (!robotEyes[eyeIndex].IsHitting)
                    continue;

                if (brain.target == robotEyes[eyeIndex].Touching)
                {
                    lookingAtTarget = true;
                    break;
                }
            }

            // Eliminate wrong targets in range;
            for (int eyeIndex = 0; eyeIndex < robotEyes.Length; eyeIndex++)
            {
                if (!robotEyes[eyeIndex].IsHitting)
                    continue;

                // Hit another AI;
                if (robotEyes[eyeIndex].Touching.CompareTag("AI"))
                {
                    lookingAtTarget = false;
                    break;
                }
            }
        }

        anim.SetBool(RobotAnimation_Fire, lookingAtTarget);
        anim.SetBool(RobotAnimation_Active, !Dead);
    }
}
