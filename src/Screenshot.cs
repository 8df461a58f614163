/*
 * Saves a screenshot on each press of the key, numbered from 0 for each session and upscaled by
 * sizeMultiplier.
 */
using UnityEngine;

public class Screenshot : MonoBehaviour
{
    public KeyCode keyCode = KeyCode.F12;
    public int sizeMultiplier = 2;

    private int index = 0;

    void Start()
    {
        
    }

    void Update()
    {
        if(Input.GetKeyDown(keyCode))
        {
            ScreenCapture.CaptureScreenshot("screenshot " + index + ".png", sizeMultiplier);
            index++;
        }
    }
}
