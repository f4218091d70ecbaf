using UnityEngine;

public static class UserInput
{
    public enum KeyState { None = -1, Down = 1, Up = 3, Button = 2 };
    
    //====================================================
    public static Vector3 MousePosition;
    public static Ray MousePositionRay;


    /// <summary>
    /// Uses only the first touch, and the caller must ensure at least one touch exists.
    /// </summary>
    private static RaycastHit[] getCurrentHits(Camera c)
    {
        MousePosition = Input.touches[0].position;
        MousePositionRay = c.ScreenPointToRay(MousePosition);
        var raycastHits = Physics.RaycastAll(c.ScreenPointToRay(MousePosition));
        return raycastHits;
    }

    private static void SendMessages(RaycastHit[] hits, string methodName, params object[] ps)
    {
        foreach (var hit in hits)
        {
            if(hit.transform == null)
            {
                continue;
            }
            // The arguments arrive as a single object[]; receivers that need no argument are
            // skipped without error.
            hit.transform.SendMessage(methodName, ps, SendMessageOptions.DontRequireReceiver);
        }
    }

    //シーンゲーム上の１つの人機体に対して操作を与えます。
    public static void MouseProcess(string methodName, params object[] p)
    {
        // Camera.main is required whenever a touch is present.
        var g = Camera.main;
        //コントローラー発動
        if (Input.touchCount == 0)
        {
            return;
        }

        var touch = Input.touches[0];
        switch (touch.phase)
        {
            case TouchPhase.Began:
                {
                    var hits = getCurrentHits(g);
                    SendMessages(hits, methodName, KeyState.Down, p);
                }
                break;
            case TouchPhase.Moved:
            case TouchPhase.Stationary:
                {
                    RaycastHit[] hits = getCurrentHits(g);
                    SendMessages(hits, methodName, KeyState.Button, p);
                }
                break;
            case TouchPhase.Ended:
            case TouchPhase.Canceled:
                {
                    var hits = getCurrentHits(g);
                    SendMessages(hits, methodName, KeyState.Up, p);
                }
                break;
            default:
                break;
        }
    }
}
