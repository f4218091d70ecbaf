// The engine's part of the start: the objects of the system scene that the scripts find by name or
// hold in serialized fields, and the prefabs its first steps load (the scene files and prefabs
// themselves are not part of the sources).
using System.IO;
using UnityEngine;
using UnityEngine.UI;
using Game.HanyouScene;
using Game.Title;

public static class SystemSceneBuilder
{
	public static readonly string[] Suffixes = { "_jp", "_cn", "_zn" };

	/// <summary>Sets the device's data folder and the states the missing animator controllers enter on each trigger.</summary>
	public static void Device(string dataFolder)
	{
		Directory.CreateDirectory(dataFolder);
		Application.persistentDataPath = dataFolder;
		Host.AnimatorRules["open"] = "WaitClosing";
		Host.AnimatorRules["close"] = "InitializeAndWaitOpening";
	}

	/// <summary>The system scene; SystemScene wakes last, as its Awake finds the others.</summary>
	public static SystemScene Build()
	{
		new GameObject("ForCoroutine").AddComponent<ForCoroutine>();
		var audio = new GameObject(AppAudioMasterComponent.AppAudioMasterName);
		audio.SetActive(false);
		AddSources(audio, "AudioSE{0}", 1, 60);
		AddSources(audio, "AudioJNG{0}", 1, 10);
		AddSources(audio, "AudioBGM{0}", 1, 40);
		AddSources(audio, "AudioAMB{0:D2}", 0, 3);
		audio.AddComponent<AppAudioMasterComponent>();
		audio.SetActive(true);
		var cam = new GameObject("Main Camera").AddComponent<Camera>();
		cam.tag = "MainCamera";

		var sys = Proto.Scene<SystemScene>("SystemScene");
		sys.PositionAdjust = new GameObject("PositionAdjust");
		sys.MainCamera = cam;
		sys.FadeMng = Proto.Child<FadeManager>(sys, "FadeMng");
		sys.CommonFadeMng = Proto.Child<FadeManager>(sys, "CommonFadeMng");
		sys.DbgDisp = Proto.Child<DebugDisplay>(sys, "DebugDisplay");
		sys.LineTextWindow = Proto.Child<LineTextWindowManager>(sys, "LineTextWindow");
		sys.ShitajiManager = Proto.Child<ShitajiBlackManager>(sys, "ShitajiBlack");
		sys.ShitajiManager.Black.Add(Proto.Child(sys.ShitajiManager, "Black"));
		sys.ShitajiManager.CanvasObj.Add(Proto.Child<Canvas>(sys.ShitajiManager, "BlackCanvas"));
		sys.ShitajiManager.Black.Add(Proto.Child(sys.ShitajiManager, "Black1"));	// the settings window's layer (id 1)
		sys.ShitajiManager.CanvasObj.Add(Proto.Child<Canvas>(sys.ShitajiManager, "BlackCanvas1"));
		sys.BlurManager = Proto.Child<OneShotRender>(sys, "Blur");
		sys.BlurManager.ForOneShot.gameObject.SetActive(false);
		sys.BlurManager.ForMainCamera = cam;
		sys.CommonBar = Proto.Child<CommonBarManager>(sys, "CommonBar");
		sys.CommonBar.TojiruButton.transform.SetParent(sys.CommonBar.Down, false);	// the close button sits in the lower bar
		sys.gameObject.SetActive(true);
		return sys;
	}

	static void AddSources(GameObject parent, string format, int first, int count)
	{
		for (int i = first; i < first + count; i++)
		{
			var s = Proto.Child(parent, string.Format(format, i)).AddComponent<AudioSource>();
			s.clip = AudioClip.Create(string.Format(format, i), 44100, 1, 44100, false);
		}
	}

	/// <summary>The prefabs that the start and the system dialogs load.</summary>
	public static void RegisterPrefabs()
	{
		Proto.Prefab<GameDataInstance>("GameDataInstance");
		Proto.Prefab<VALVIDORUnityNativeBridge.Scripts.CloudSave.CloudSaveProcess>("Prefabs/CloudSave/CloudSaveBridge");
		Proto.Prefab<SystemTextWindowComponent>("GameScene/SystemTextWindowScene" + Suffixes[0], Localized("GameScene/SystemTextWindowScene"));
		Proto.Prefab<SystemImageWindowComponent>("GameScene/SystemImageWindowScene" + Suffixes[0], Localized("GameScene/SystemImageWindowScene"));
	}

	/// <summary>The title screen prefab.</summary>
	public static TitleScene RegisterTitle()
	{
		Proto.Parts.Add(typeof(TitleOptionBlinkButton));
		Proto.Parts.Add(typeof(LangSettingUIRoot));
		Proto.Parts.Add(typeof(RiyouKiyakuUIRoot));
		var title = Proto.Prefab<TitleScene>("GameScene/TitleScene" + Suffixes[0], Localized("GameScene/TitleScene"));
		title.LangButtonSprites = Proto.Many<Sprite>(title, "lang", 6);
		title.SoundButtonSprites = Proto.Many<Sprite>(title, "sound", 2);
		return title;
	}

	static string[] Localized(string path) => new[] { path + Suffixes[1], path + Suffixes[2] };
}
