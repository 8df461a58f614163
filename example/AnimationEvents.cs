// Example host: stands in for an animation clip's events (clips are art assets, not here): while the
// Animator's bool parameter is on, the clip's event calls the method every interval seconds.
using UnityEngine;

public class AnimationEvents : MonoBehaviour
{
    public string parameter = "Enable";
    public string method = "ShootGun";
    public float interval = 0.25f;

    private Animator animator;
    private float untilNext;

    private void Awake()
    {
        animator = GetComponent<Animator>();
    }

    private void Update()
    {
        if (!animator.GetBool(parameter))
        {
            untilNext = 0f;
            return;
        }

        untilNext -= Time.deltaTime;
        if (untilNext <= 0f)
        {
            untilNext += interval;
            SendMessage(method, SendMessageOptions.DontRequireReceiver);
        }
    }
}
