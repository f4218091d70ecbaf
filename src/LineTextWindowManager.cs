/*
 * Shows queued one-line messages one at a time in a window that scales open, stays for 1.5
 * seconds, scales shut, and then shows the next message or hides. AddMessage only queues text, and
 * nothing appears until Open is called. The callback chain then drains the queue, one message per
 * open and close cycle.
 */
using System.Collections;
using System.Collections.Generic;

using Local;
using LocalExt;

using UnityEngine;
using UnityEngine.UI;

/// <seealso cref="LocalMono" />
public class LineTextWindowManager : LocalMono
{
    public enum LocalState
    {
        None,
        Closed,
        Opening,
        Opened,
        Closing
    }

    public GameObject LineTextWindow;

    public Text Message;
    
    LocalState state;

    Queue<string> messageQueue = new Queue<string>();

    protected override void onAwake()
    {
    }

    protected override void onStart()
    {
        this.state = LocalState.Closed;
    }

    protected override void onUpdate()
    {
    }

    public void AddMessage(string msg)
    {
        this.messageQueue.Enqueue(msg);
    }

    public void Open()
    {
        // With an empty queue this returns without touching the window.
        if (this.messageQueue.Count == 0)
        {
            return;
        }

        this.LineTextWindow.SetActive(true);
        this.Message.text = this.messageQueue.Dequeue();

        // If Open is called while a message is still held, the pending close wait is cancelled
        // before the new open animation starts.
        if (this.prevLocalWaiter != null)
        {
            this.prevLocalWaiter.Cancel();
        }
        
        this.LineTextWindow.StartScaleAnimationY(
            this,
            new AnimationNumber(0.01f, 1f, 0.3f),
            () =>
            {
                // The waiter is stored so that a later Open can cancel it.
                this.prevLocalWaiter = this.Wait(1.5f, () => 
                {
                    this.LineTextWindow.StartScaleAnimationY(
                        this,
                        new AnimationNumber(1f, 0.1f, 0.3f),
                        () =>
                        {
                            // A recursive Open continues the chain; only an empty queue
                            // deactivates the window.
                            if (this.messageQueue.Count > 0)
                            {
                                this.Open();
                            }
                            else
                            {
                                this.LineTextWindow.SetActive(false);
                            }
                        },
                        LocalExt.GameObjectHelper.MotionType.EaseIn);
                });
            },
            LocalExt.GameObjectHelper.MotionType.EaseOut);
    }

    /// <summary>
    /// Null until the first open animation finishes.
    /// </summary>
    LocalWaiter prevLocalWaiter = null;
}
