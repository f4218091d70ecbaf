/*
 * Plays jingles, sound effects, BGM, ambient loops and runtime-loaded effects through AudioSource
 * children that Awake gathers by name. All of this lives on one object, which TryLoad finds by
 * name and which survives scene loads. Update rewrites every source's volume each frame from
 * seVolume, or from bgmVolume times bgmVolRate for BGM, so a volume set elsewhere lasts only until
 * the next Update. PlayJNG, PlaySE, StopSE and PlayBGM take numbers starting at 1. The stop,
 * query, fade, ambient, add-SE and PlaySEUwagaki methods take list indexes starting at 0.
 * currentBgm keeps the 1-based number from PlayBGM, or -1 after a StopBGM.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using LocalExt;

/// <summary>
/// Entry of the jump sound stock used by PlayJumpSE. curTime is set to the clip length when an
/// entry starts playing, and volume is capped there.
/// </summary>
public class SEInfo
{
	// 残り時間
	public float curTime;
	// 音量
	public float volume;
	// インデックス
	public int index = -1;
}


public class AppAudioMasterComponent : MonoBehaviour
{
	/// <summary>
	/// Zero-based index into as_ses, so the jump sound uses the second SE source.
	/// </summary>
	private const int JumpSeId = 1;
    private AudioClipInfo aciJump;
	
	// SE以下を鳴らす最大ch数
	public const int seNumMax = 100;
	public const int jngNumMax = 100;
	public const int bgmNumMax = 100;
	public const int ambNumMax = 100;

	public const string AppAudioMasterName = "_AppAudioMaster";

	List<AudioSource> as_jngs;
	List<AudioSource> as_ses;
	List<AudioSource> as_bgms;
	List<AudioSource> as_ambs;	
	List<AudioSource> add_ses;
	List<GameObject> add_ses_go;

	/// <summary>
	/// Multiplier that Update applies to BGM only; downBgmVolWhileJng holds it at 0.5 while a
	/// jingle plays.
	/// </summary>
	float bgmVolRate = 1.0f;
	
	float bgmVolume = 1.0f;
	float seVolume = 1.0f;
	
	/// <summary>
	/// ChangeBGM pushes the number playing before the switch and RestoreBGM pops it. Pop on an
	/// empty stack throws InvalidOperationException.
	/// </summary>
	Stack<int> bgmStc = new Stack<int>();

	/// <summary>
	/// Saved by PauseBGM and replayed by CancelPauseBGM. pausingBgm is 1-based like currentBgm, and
	/// pausingAmb is 0-based like currentAmb.
	/// </summary>
	int pausingBgm = -1;
	int pausingAmb = -1;
	
	int currentAmb = -1;
	int currentBgm = -1;

	int addSeNumMax = 100;

	// bgmを一時的に止めたときに再生してたbgmのindex
	int suspendBGMNo = -1;
	
	/// <summary>
	/// GameObject.Find returns null when no object has this name, and the GetComponent call then
	/// throws.
	/// </summary>
	public static AppAudioMasterComponent TryLoad()
	{
		GameObject soundController = GameObject.Find(AppAudioMasterName);
		return soundController.GetComponent<AppAudioMasterComponent>();
	}


	void Awake()
	{
		GameObject.DontDestroyOnLoad(gameObject);
		as_jngs = new List<AudioSource>();
		as_ses = new List<AudioSource>();
		as_bgms = new List<AudioSource>();
		as_ambs = new List<AudioSource>();
		add_ses = new List<AudioSource>();
		add_ses_go = new List<GameObject>();
		// LoadAddSe fills these slots; PlayAddSE and setVolume skip the empty ones.
		for (int i = 0; i < addSeNumMax; i++)
		{
			add_ses.Add(null);
			add_ses_go.Add(null);
		}
		// Each loop stops at the first missing name, so child names must run without gaps. Ambient
		// names start at AudioAMB00 with two digits; the others start at 1 with no padding.
		for (int i = 0; i < seNumMax; i++)
		{
			AudioSource audioSource = this.GetComponentFromChildren<AudioSource>(string.Format("AudioAMB{0:D2}", i));
			if (audioSource == null)
			{
				break;
			}
			audioSource.playOnAwake = false;
			as_ambs.Add(audioSource);
		}
		for (int i = 0; i < jngNumMax; i++)
		{
			int number = i + 1;
			AudioSource audioSource = this.GetComponentFromChildren<AudioSource>("AudioJNG" + number);
			if (audioSource == null)
			{
				break;
			}
			audioSource.playOnAwake = false;
			as_jngs.Add(audioSource);
		}
		for (int i = 0; i < seNumMax; i++)
		{
			int number = i + 1;
			AudioSource audioSource = this.GetComponentFromChildren<AudioSource>("AudioSE" + number);
			if (audioSource == null)
			{
				break;
			}
			audioSource.playOnAwake = false;
			as_ses.Add(audioSource);
		}
		for (int i = 0; i < bgmNumMax; i++)
		{
			int number = i + 1;
			AudioSource audioSource = this.GetComponentFromChildren<AudioSource>("AudioBGM" + number);
			if (audioSource == null)
			{
				break;
			}
			audioSource.loop = true;
			audioSource.playOnAwake = false;
			as_bgms.Add(audioSource);
		}
	}

	void Start()
	{
	}
	
	public void Update()
	{
		setVolume(as_jngs, seVolume);
		setVolume(as_ses, seVolume);
		setVolume(add_ses, seVolume);		
		setVolume(as_bgms, bgmVolume * this.bgmVolRate);
		setVolume(as_ambs, bgmVolume);
	}

	/// <summary>
	/// The index is a slot below addSeNumMax. Example: 3 gives the name "AddSE03".
	/// </summary>
	public void LoadAddSe(int addSeNameNumber, AudioClip clip)
	{
		string AddSeName = string.Format ("AddSE{0:00}",addSeNameNumber);

		// addSeNameNumber must be below addSeNumMax, or the list indexer throws
		// ArgumentOutOfRangeException.
		add_ses_go[addSeNameNumber] = new GameObject(AddSeName);
		add_ses_go[addSeNameNumber].AddComponent<AudioSource>();
		var audioSource = add_ses_go[addSeNameNumber].GetComponent<AudioSource>();
		audioSource.playOnAwake = false;
		audioSource.clip = clip;
		add_ses [addSeNameNumber] = audioSource;

		// Parenting under this object keeps the new source alive across scene loads together with
		// its parent.
		add_ses_go[addSeNameNumber].transform.parent = this.transform;
	}

	/// <summary>
	/// Converts a frame count at 30 per second into a wait; 15 gives 0.5 s.
	/// </summary>
	private static WaitForSeconds wait(float frame)
	{
		return new WaitForSeconds(frame / 30f);
	}
	
	public void PlayAddTestSe()
	{
		PlayAddSE(0);
	}
	
	public void PlaySe00()
	{
		PlaySE(1);
	}
	public void PlaySe01()
	{
		PlaySE(2);
	}
	
	public void PlayBgm00()
	{
		PlayBGM(1);
	}
	/// <summary>
	/// StopBGM is 0-based, so 0 stops the same source that PlayBgm00 starts with 1.
	/// </summary>
	public void StopBgm00()
	{
		StopBGM(0);
	}
	
	public bool IsPlayingBgm00()
	{
		return IsPlayingBGM(0);
	}

	public void FadeOutBgm00()
	{
		FadeOutBGM(0);
	}
	
	public void PlayJingle00()
	{
		PlayJNG(1);
	}

	//ジングル再生中はBGM音量が下がる処理をする.
	public void PlayJNGStopBgm(int i)
	{
		if (i < 0) { return; }
		if (i >= this.as_jngs.Count) { return; }

		as_jngs[i].Play();
		this.StartDownBgmVolWhileJng(i);
	}

	//Jngが必要な場合はこちらを利用
	public void PlayJNG(int i)
	{
		if (i < 1) { return; }
		if (i > as_jngs.Count) { return; }
		
		as_jngs[i-1].Play();
	}
	
	public void PlaySE(int i)
	{
		if (i < 1) { return; }
		if (i > as_ses.Count) { return; }
		
		as_ses[i-1].Play();
	}
	
	public void StopSE(int i)
	{
        if (i < 1) { return; }
		if (i > as_ses.Count) { return; }
		
		as_ses[i-1].Stop();
	}

    public void PlayJumpSE()
    {
        var clipLength = aciJump.clip.length;

        // Does nothing when the stock is empty. Otherwise it moves the first stock entry to
        // playingList, caps its volume at initVolume and plays the clip as a one-shot, so
        // overlapping jumps do not cut each other off.
        if (aciJump.stockList.Count > 0)
        {
            var seInfo = aciJump.stockList.Values[0];
            seInfo.curTime = clipLength;
            aciJump.playingList.Add(seInfo);
            aciJump.stockList.Remove(seInfo.index);

            Debug.Log("150629_seInfo.volume = " + seInfo.volume);
            if (seInfo.volume > aciJump.initVolume)
            {
                seInfo.volume = aciJump.initVolume;
            }

            // SE2の場合は固定
            as_ses[JumpSeId].PlayOneShot(aciJump.clip, seInfo.volume);
        }
    }

	/// <summary>
	/// Stops and then plays, so the 0-based source restarts from the beginning.
	/// </summary>
	public void PlaySEUwagaki(int i)
	{
		if (i < 0) { return; }
		if (i >= as_ses.Count) { return; }
		as_ses[i].Stop ();
		as_ses[i].Play();
	}
	
	public void PlayAddSE(int i)
	{
		Debug.Log ("140217_PlayAddSe_1()");
		if (i < 0) { return; }
		Debug.Log ("140217_PlayAddSe_2()");
		if (i >= add_ses.Count) { return; }
		Debug.Log ("140217_PlayAddSe_3()");
		if (add_ses [i] == null) { return; }
		Debug.Log ("140217_PlayAddSe_4()");
		add_ses[i].Play();
	}
	
	
	/// <summary>
	/// Stopping all BGM first leaves one track playing. It resets currentBgm to -1 before the new
	/// number is stored, and the pitch goes back to 1.
	/// </summary>
	public void PlayBGM(int i)
	{
		if (i < 1) { return; }
		if (i > as_bgms.Count) { return; }
		StopBgmAll();
		as_bgms[i-1].pitch = 1.0f;//ピッチ操作用
		as_bgms[i-1].Play();
		currentBgm = i;
	}
	
	/// <summary>
	/// Takes a 0-based index without a range check; the next PlayBGM resets the pitch.
	/// </summary>
	public void SetBGMPitch(int i,float pitch)
	{
		as_bgms [i].pitch = pitch;		
	}
	
	public void FadeOutBGM(int i)
	{
		if (i < 0) { return; }
		if (i >= as_bgms.Count) { return; }
		StartCoroutine (fadeoutBgm (i));
	}
	public void FadeOutJNG(int i)
	{
		if (i < 0) { return; }
		if (i >= as_jngs.Count) { return; }
		StartCoroutine (fadeoutJng (i));
	}

	IEnumerator fadeoutBgm(int bgmNo)
	{
		// Update sets every volume again each frame, so the fade keeps its own volume and stops
		// the source at the end.
		float vol = as_bgms [bgmNo].volume;
		// Example: from volume 1.0 this takes 20 frames at 0.05 per frame. The jingle fade below
		// uses 0.01 and so takes 100 frames.
		while (vol > 0) {
			vol -= 0.05f;
			as_bgms [bgmNo].volume = vol;
			yield return null;
		}
		as_bgms [bgmNo].volume = 0;		
		as_bgms [bgmNo].Stop();
	}
	
	IEnumerator fadeoutJng(int jngNo)
	{
		float vol = as_jngs [jngNo].volume;
		while (vol > 0) {
			vol -= 0.01f;
			as_jngs [jngNo].volume = vol;
			yield return null;
		}
		as_jngs [jngNo].volume = 0;		
		as_jngs [jngNo].Stop();
	}
	
	/// <summary>
	/// BGMにスイッチするときに、直前のBGMを記録する
	/// </summary>
	/// <param name="i"></param>
	public void ChangeBGM(int i)
	{
		// currentBgm may be -1. RestoreBGM then passes -1 to PlayBGM, which ignores numbers below
		// 1 and leaves the current track playing.
		bgmStc.Push(currentBgm);
		PlayBGM(i);
	}
	/// <summary>
	/// BGMを一時停止する
	/// </summary>
	public void SuspendBGM()
	{
		// With nothing playing, the saved number is -1 and ResumeBGM then does nothing.
		suspendBGMNo = currentBgm;
		StopBgmAll ();
	}

	/// <summary>
	/// BGMを再開する
	/// </summary>
	public void ResumeBGM()
	{
		PlayBGM (suspendBGMNo);
	}

	/// <summary>
	/// ユーザーデータからマップにあったBGMに切り替える
	/// </summary>
	public void ChangeMapBGM(UserData ud)
	{
		ChangeBGM(getMapBgmIndex(ud));
	}
	
	/// <summary>
	/// 直前のBGMに復元する
	/// </summary>
	public void RestoreBGM()
	{
		PlayBGM(bgmStc.Pop());				
	}

	public bool IsPlayingBGM(int i)
	{
        if (i < 0) { return false; }
        if (i >= as_bgms.Count) { return false; }
		return as_bgms[i].isPlaying;
	}
	
	public bool IsPlayingMapBGM()
	{
		// currentBgm holds 1-based numbers or -1, so this is true while BGM 1 to 4 is the current
		// one.
		if (0<=currentBgm && currentBgm<=4) {
			return true;
		} else {
			return false;
		}
	}
	
	public void StopBGM(int i)
	{
		if (i < 0) { return; }
        if (i >= as_bgms.Count) { return; }

        as_bgms[i].Stop();
        // Any stop resets currentBgm, even for a source that is not the current one, so StopBgmAll
        // leaves it at -1 whenever a BGM source exists.
        currentBgm = -1;
	}
	
	public void StopBgmAll()
	{
		for (int i=0; i<as_bgms.Count; i++) {
			StopBGM(i);
		}
	}
	
	public int GetCurrentAMB()
	{
		return currentAmb;
	}
	
	public void PlayAMB(int i)
	{
		if (i < 0) { return; }
		if (i >= as_ambs.Count) { return; }
		// Replaying the current index skips the stop and just calls Play again. With nothing
		// current, StopAmb(-1) returns at once.
		if (i != currentAmb) {
			StopAmb(currentAmb);
		}
		as_ambs[i].Play();
		currentAmb = i;
	}
	
	public bool IsPlayingAMB(int i)
	{
		if (i < 0) { return false; }
		if (i >= as_ambs.Count) { return false; }
		return as_ambs[i].isPlaying;
	}
	
	public void StopAmb(int i)
	{
		if (i < 0) { return; }
		if (i >= as_ambs.Count) { return; }
		as_ambs[i].Stop();
		currentAmb = -1;
	}

	public void StopAmbAll()
	{
		for (int i=0; i<as_ambs.Count; i++) {
			StopAmb(i);
		}
	}

	private void setVolume(List<AudioSource> sources, float vol)
	{
		if (sources == null) { return; }
		
		foreach (AudioSource source in sources) {
			if (source == null) { continue; }
			source.volume = vol;
		}
		
	}
	
	public void SetBGMVolume(float vol)
	{
		this.bgmVolume = vol;
	}
	public void SetSEVolume(float vol)
	{
		seVolume = vol;
	}
	
	public float GetBGMVolume()
	{
		return this.bgmVolume;
	}
	public float GetSEVolume()
	{
		return this.seVolume;
	}
	
	private float getVolumeFromMemori(int i)
	{
		float getVol =0;
		// Positions 0 to 3 give 0.25, 0.5, 0.75 and 1.0; any other value gives 0.
		switch (i) {
		case 0:
			getVol = 0.25f;
			break;
		case 1:
			getVol = 0.5f;
			break;
		case 2:
			getVol = 0.75f;
			break;
		case 3:
			getVol = 1.0f;
			break;
			
		}
		return getVol;
	}
	
	public void SetVolumeFromUserData(UserData userData)
	{
		SetBGMVolume(getVolumeFromMemori(userData.BgmVolumePos));
		SetSEVolume(getVolumeFromMemori(userData.SeVolumePos));
		
		
		// The on/off flags are applied after the slider positions, so they take precedence.
		if (userData.BgmOnFlg == false) {
			SetBGMVolume(0f);
		}
		if (userData.SeOnFlg == false) {
			SetSEVolume(0f);
		}
	}
	
	public void SetVolBgm(UserData userData,float vol)
	{
		if (currentBgm < 1) { return; }
		SetVolBgm(userData, currentBgm - 1, vol);
	}
	public void SetVolBgm(UserData userData,int i,float vol)
	{
		// The index is used as-is with no range check. The overload above passes the index of
		// currentBgm, which PlayBGM stores 1-based and stops reset to -1.
		as_bgms[i].volume = vol;
	}
	
	private int getMapBgmIndex(UserData userData)
	{
		return 0;
	}

	public bool IsJngPlaying(int i)
	{
		return as_jngs [i].isPlaying;
	}
	
	public bool IsSePlaying(int i)
	{
		return as_ses [i].isPlaying;
	}

	public void StartDownBgmVolWhileJng(int jngNo)
	{
		//配列外参照を防ぐ
		if (currentBgm < 0) { return; }
		if (currentBgm > as_bgms.Count) { return; }

		float vol = as_bgms [currentBgm - 1].volume;
		StartCoroutine (downBgmVolWhileJng (jngNo, vol));
	}

	IEnumerator downBgmVolWhileJng(int jngNo, float vol)
	{
		// Sets the rate again each frame so Update keeps applying half volume until the 0-based
		// jingle stops. The rate returns to 1.0 one second later, or at once when no BGM is
		// current.
		while (IsJngPlaying(jngNo))
		{
			this.bgmVolRate = 0.5f;
			yield return null;
		}

		if (currentBgm < 0) { this.bgmVolRate = 1.0f; yield break; }
		if (currentBgm > as_bgms.Count) { yield break; }

		//ジングル終了後1秒待ってから音量を元に戻す
		yield return new WaitForSeconds (1.0f);
		this.bgmVolRate = 1.0f;
	}


	//ジングルとbgmが同時に鳴らないように
	public void PlayJngAndBgm(int jngNo,int bgmNo)
	{
		// jngNo is 1-based here. PlayJNG subtracts 1 itself, and WaitJngFinish subtracts 1 before
		// calling IsJngPlaying, which is 0-based.
		PlayJNG (jngNo);
		StartCoroutine(
			this.WaitJngFinish(jngNo, () =>
			{
				PlayBGM(bgmNo);
			})
		);
	}
	IEnumerator WaitJngFinish(int jngNo, System.Action onFinish)
	{
		while (IsJngPlaying(jngNo - 1))
		{
			yield return null;
		}

		onFinish();
	}

	public void PauseBGM()
	{
		this.pausingBgm = this.currentBgm;
		this.pausingAmb = this.currentAmb;
		StopBgmAll ();
		StopAmbAll ();
	}
	
	public void CancelPauseBGM()
	{
		// Restores each saved track through PlayBGM and PlayAMB, which ignore -1 when nothing was
		// playing at pause time.
		PlayBGM (this.pausingBgm);
		PlayAMB (this.pausingAmb);
	}
}
