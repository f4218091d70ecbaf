/*
 * Fades a UI Image's alpha toward a target by a fixed step per update, then runs completion
 * callbacks. Each Prepare method sets the target through a Set*Params method, activates this
 * object and Poly, and starts fading. Each onUpdate then adds diff to currentAlpha, clamps it at
 * EndAlpha and marks the fade finished. On the next onUpdate the callbacks queued by AddOnFinished
 * run once, in order, and are cleared. After them onLateFinished runs; it stays set until a
 * Prepare call replaces it.
 */
using System;
using System.Collections;
using UnityEngine;



public class FadeManager : LocalMono
{
	public UnityEngine.UI.Image Poly;
	public float BeginAlpha = 0f;
	public float EndAlpha;
	public float FadingFrames = 4.0f;
	/// <summary>
	/// Starts as a no-op so OnFinished can call it without a null check.
	/// </summary>
	private Action onLateFinished = () => { };
	private ArrayList onFinisheds;

	#region pravate fields
	private float currentAlpha;
	private float diff;
	private bool fading = false;
	private bool isFinished = false;
	#endregion

	public FadeManager()
	{
		this.onFinisheds = new ArrayList();
	}

	public void PrepareFadeOutState(Action a = null)
	{
		// currentAlpha is not reset here, so the fade starts from the current alpha rather than BeginAlpha.
		SetFadingOutParams();
		if (a != null)
		{
			// A null argument keeps whatever callback an earlier Prepare call stored.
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
		// Queued as a one-shot so Poly is hidden only after the alpha reaches 0, while this object
		// stays active.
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
		// Clearing isFinished keeps a fade that ended on the last frame from firing its callbacks
		// later.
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
		// Step per update: with FadingFrames 4, a fade out gets (1 - 0) / 4 = 0.25 and reaches 1
		// after four updates. With FadingFrames 0 the step stays 0.
		if (FadingFrames != 0.0f) diff = (EndAlpha - BeginAlpha) / FadingFrames;
		isFinished = false;
	}

	public void SetFadingInParams()
	{
		isFinished = false;
		BeginAlpha = 1;
		EndAlpha = 0;
		if (FadingFrames != 0.0f) diff = (EndAlpha - BeginAlpha) / FadingFrames;
	}

	public void SetFadingInParamsFromBlack()
	{
		var col = Poly.color;
		col.a = 1.0f;
		Poly.color = col;

		// The fade-in setters leave currentAlpha as is, so it is forced to 1 to start from opaque.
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
		if (isFinished)
		{
			OnFinished();
			isFinished = false;
		}

		if (fading && Application.isPlaying)
		{
			currentAlpha += diff;

			// Either direction clamps the overshoot of the last step to EndAlpha. With diff 0
			// neither branch ends the fade, so fading stays true.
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
