/*
 * Turns the first touch into SendMessage calls on every object hit by a ray from the main camera.
 * MouseProcess maps the touch phase to a KeyState. getCurrentHits stores the touch position and
 * ray in the public static fields and raycasts, and SendMessages delivers methodName to each hit
 * transform.
 */
using UnityEngine;

public static class UserInput
{
    /// <summary>
    /// MouseProcess never sends None.
    /// </summary>
    public enum KeyState { None = -1, Down = 1, Up = 3, Button = 2 };
    
    //====================================================
    public static Vector3 MousePosition;
    public static Ray MousePositionRay;


    private static RaycastHit[] getCurrentHits(Camera camera)
    {
        MousePosition = Input.touches[0].position;
        MousePositionRay = camera.ScreenPointToRay(MousePosition);
        // RaycastAll returns every collider along the ray in no guaranteed order, so all stacked
        // objects receive the message.
        return Physics.RaycastAll(camera.ScreenPointToRay(MousePosition));
    }

    private static void SendMessages(RaycastHit[] hits, string methodName, params object[] args)
    {
        foreach (var hit in hits)
        {
            if(hit.transform == null)
            {
                continue;
            }
            // Objects without a matching method are skipped without error.
            hit.transform.SendMessage(methodName, args, SendMessageOptions.DontRequireReceiver);
        }
    }

    //シーンゲーム上の１つの人機体に対して操作を与えます。
    public static void MouseProcess(string methodName, params object[] args)
    {
        var camera = Camera.main;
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
                    var hits = getCurrentHits(camera);
                    // The receiver gets a single parameter: an object[] whose first element is the
                    // KeyState and whose second is the caller's whole args array.
                    SendMessages(hits, methodName, KeyState.Down, args);
                }
                break;
            case TouchPhase.Moved:
            case TouchPhase.Stationary:
                {
                    RaycastHit[] hits = getCurrentHits(camera);
                    SendMessages(hits, methodName, KeyState.Button, args);
                }
                break;
            case TouchPhase.Ended:
            case TouchPhase.Canceled:
                {
                    var hits = getCurrentHits(camera);
                    SendMessages(hits, methodName, KeyState.Up, args);
                }
                break;
            default:
                break;
        }
    }
}
