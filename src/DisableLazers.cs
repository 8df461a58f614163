/*
 * Hotkey that hides or shows every Lazer's beam. The setter finds all Lazer objects in the scene
 * and switches the line renderer on each target, and all of that target's children, off or on
 * together.
 */
using UnityEngine;

public class DisableLazers : MonoBehaviour
{
    public KeyCode toggleLazers = KeyCode.Home;

    private bool noLazers;
    public bool NoLazers
    {
        get { return noLazers; }
        set
        {
            noLazers = value;
            Lazer[] lazers = FindObjectsOfType<Lazer>();
            for (int i = 0; i < lazers.Length; i++)
            {
                lazers[i].target.GetComponent<LineRenderer>().enabled = !noLazers;
                for(int x = 0; x < lazers[i].target.childCount; x++)
                {
                    lazers[i].target.GetChild(x).gameObject.SetActive(!noLazers);
                }
                
            }
        }
    }

    void Update()
    {
        if (Input.GetKeyUp(toggleLazers))
        {
            NoLazers = !NoLazers;
        }

    }
}
