/*
 * Runs the same fixed-step alpha fade as FadeManager, but on a SpriteRenderer. The Prepare methods
 * set begin alpha, end alpha and the step through a Set*Params method, activate the objects and
 * start fading. Each onUpdate moves currentAlpha by diff until it reaches EndAlpha. The update
 * after that fires the one-shot callbacks from AddOnFinished, clears them, and then calls
 * onLateFinished.
 */
using System;
using System.Collections;
using UnityEngine;



public class FadeManagerSprite : LocalMono
{
	public SpriteRenderer Poly;
	public float BeginAlpha = 0f;
	public float EndAlpha;
	public float FadingFrames = 4.0f;
	/// <summary>
	/// No-op default, so OnFinished never needs to test it for null.
	/// </summary>
	private Action onLateFinished = () => { };
	private ArrayList onFinisheds;

	#region pravate fields
	private float currentAlpha;
	private float diff;
	private bool fading = false;
	private bool isFinished = false;
	#endregion

	public FadeManagerSprite()
	{
		this.onFinisheds = new ArrayList();
	}

	public void PrepareFadeOutState(Action a = null)
	{
		// currentAlpha is kept, so a fade begun midway continues from where it is.
		SetFadingOutParams();
		if (a != null)
		{
			// Only a non-null argument replaces the stored late callback.
			onLateFinished = a;
		}
		gameObject.SetActive(true);
		Poly.gameObject.SetActive(true);
		Debug.Log("_150917 FO active : true");
		PlayFading();
	}

	public void PrepareHalfFadeOutState(Action a = null)
	{
		SetHalfFadingOutParams();
		if (a != null)
		{
			onLateFinished = a;
		}
		gameObject.SetActive(true);
		Poly.gameObject.SetActive(true);
		Debug.Log("_150917 Half FO active : true");
		PlayFading();
	}

	public void PrepareFadeInState(Action a = null)
	{
		SetFadingInParams();
		if (a != null)
		{
			onLateFinished = a;
		}
		// Hides the sprite once it has faded to 0; the one-shot list is cleared right after this
		// runs.
		AddOnFinished(() =>
		{
			gameObject.SetActive(true);
			Poly.gameObject.SetActive(false);
		});
		gameObject.SetActive(true);
		Poly.gameObject.SetActive(true);
		PlayFading();
	}

	public void PlayFading()
	{
		fading = true;
	}

	public void StopFading()
	{
		// Resetting isFinished drops a completion that is already flagged, so its callbacks do not
		// run.
		isFinished = false;
		fading = false;
	}

	public void AddOnFinished(Action a)
	{
		onFinisheds.Add(a);
	}

	private void OnFinished()
	{
		foreach (var a in onFinisheds)
		{
			((Action)a)();
		}
		onFinisheds.Clear();

		onLateFinished();
	}

	public bool Fading
	{
		get { return fading; }
	}

	protected override void onAwake()
	{
		base.onAwake();
		currentAlpha = BeginAlpha;
		diff = 0f;
		if (FadingFrames != 0.0f) diff = (EndAlpha - BeginAlpha) / FadingFrames;
		isFinished = false;
	}

	public void SetFadingInParams()
	{
		isFinished = false;
		BeginAlpha = 1;
		EndAlpha = 0;
		// A fade in from 1 to 0 with FadingFrames 4 gives diff = (0 - 1) / 4 = -0.25. If
		// FadingFrames is 0, diff keeps its previous value.
		if (FadingFrames != 0.0f) diff = (EndAlpha - BeginAlpha) / FadingFrames;
	}

	public void SetFadingInParamsFromBlack()
	{
		var col = Poly.color;
		col.a = 1.0f;
		Poly.color = col;

		// Needed because SetFadingInParams does not touch currentAlpha.
		currentAlpha = 1;
		PrepareFadeInState(() => { });
	}

	public void SetFadingOutParams()
	{
		isFinished = false;
		BeginAlpha = 0;
		EndAlpha = 1;
		if (FadingFrames != 0.0f) diff = (EndAlpha - BeginAlpha) / FadingFrames;
	}

	public void SetHalfFadingOutParams()
	{
		isFinished = false;
		BeginAlpha = 0;
		// A half fade stops at 0.5: with FadingFrames 4, diff = 0.5 / 4 = 0.125, so it takes four
		// updates.
		EndAlpha = 0.5f;
		if (FadingFrames != 0.0f) diff = (EndAlpha - BeginAlpha) / FadingFrames;
	}

	protected override void onStart()
	{
		base.onStart();
	}

	//---------------------
	protected override void onUpdate()
	{
		// Finishing is deferred to the next update and handled before the new step.
		if (isFinished)
		{
			OnFinished();
			isFinished = false;
		}

		if (fading && Application.isPlaying)
		{
			currentAlpha += diff;

			if (diff > 0)
			{
				if (currentAlpha >= EndAlpha)
				{
					currentAlpha = EndAlpha;
					fading = false;
					isFinished = true;
				}
			}
			else if (diff < 0)
			{
				if (currentAlpha <= EndAlpha)
				{
					currentAlpha = EndAlpha;
					fading = false;
					isFinished = true;
				}
			}

			// Alpha is written only while the step is nonzero, so a zero step leaves the sprite's
			// colour untouched.
			if (diff != 0)
			{
				UnityEngine.Color col = Poly.color;
				col.a = currentAlpha;
				Poly.color = col;
			}
		}
		base.onUpdate();
	}
}//class Fade
