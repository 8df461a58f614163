// Example host: stands in for a grid wall's animation clips (clips are art assets, not here): while
// the Animator's bool parameter is on, the raise clip holds the wall's door shut (the wall in
// place); otherwise the lower clip holds it open (the wall slid away), as the clips' curves would.
using UnityEngine;

public class WallAnimation : MonoBehaviour
{
    public string parameter = "Enable";

    private Animator animator;
    private DynamicWall wall;

    private void Awake()
    {
        animator = GetComponent<Animator>();
        wall = GetComponent<DynamicWall>();
    }

    private void Update()
    {
        wall.toggleTransform.Enable = !animator.GetBool(parameter);
    }
}
