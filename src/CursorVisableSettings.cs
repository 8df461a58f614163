/*
 * Shows the mouse cursor whenever the mouse moves and restarts cursorVisableTimer; EnableCursor
 * sets visibility directly.
 */
using RalnoVex;
using UnityEngine;

public class CursorVisableSettings : MonoBehaviour
{
    public Timer cursorVisableTimer;
    private void Start()
    {

    }
    // Update is called once per frame
    private void Update()
    {
        // Movement in either direction on either axis counts, so any nonzero delta triggers this.
        if (Input.GetAxis("Mouse X") < 0 || Input.GetAxis("Mouse X") > 0 || Input.GetAxis("Mouse Y") < 0 || Input.GetAxis("Mouse Y") > 0)
        {
            Cursor.visible = true;
            cursorVisableTimer.Reset();
            cursorVisableTimer.StartTimer();
        }
    }
    public void EnableCursor(bool enable)
    {
        Cursor.visible = enable;
    }
}
