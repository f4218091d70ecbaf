/*
 * Shows a text window with scale animations: Open sets the message, activates the window and
 * scales it from 0.01 to 1, showing the text only once that finishes; Close scales it back to
 * 0.01, then calls OnClosed and destroys the window.
 */
using UnityEngine;
using System;
using UnityEngine.UI;
using LocalExt;

public class TextWindowManager : LocalMono {
	public GameObject TextWindow;
	LocalState state;
	public Action OnClosed;

	public enum LocalState {
		None,
		Closed,
		Opening,
		Opened,
		Closing,
	}

	[SerializeField] public Text Message;

	protected override void onAwake() {

	}

	protected override void onStart() {
		this.state = LocalState.Closed;
		this.Message.gameObject.SetActive( false );
	}

	protected override void onUpdate() {

	}

	public void Open( string text ) {
		this.Message.text = text;
		this.TextWindow.SetActive( true );
		this.TextWindow.StartScaleAnimation( this, new AnimationNumber( 0.01f, 1.0f, 1.0f ), () => {
			this.Message.gameObject.SetActive( true );
		}, GameObjectHelper.MotionType.Liner );
	}

	public void Close() {
		this.TextWindow.StartScaleAnimation( this, new AnimationNumber( 1.0f, 0.01f, 1.0f ), () => {
			// Invoked directly, so OnClosed must be assigned before Close runs.
			this.OnClosed();
			destroySafety( this.TextWindow.gameObject );
		}, GameObjectHelper.MotionType.Liner );
	}
}
