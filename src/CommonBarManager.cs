using System;
using UnityEngine;
using UnityEngine.UI;
using Generic.Display;
using LocalExt;

/// <summary>
/// 画面の上下に出る共通バー。上のバーに今の画面のタイトル、下のバーに閉じるボタン。
/// InAnime slides both bars in from where the prefab lays them out (off screen), OutAnime slides
/// them back. The close button runs OnTojiru, which each screen sets to its own close.
/// </summary>
public class CommonBarManager : LocalMono
{
	public enum TitleId
	{
		Menu,
		Kounyuu,
		Tenshoku,
		Shuukei,
		Shikaku,
		Zukan,
		ShouhinKairyou,
	}

	public RectTransform Up;		// 上のバー
	public RectTransform Down;		// 下のバー
	public Image Title;				// タイトル画像
	public Sprite[] TitleSpriteList = new Sprite[7];	// TitleId順
	public ImgButton TojiruButton;	// 閉じるボタン（下のバー）
	public Canvas Cv;

	/// <summary>
	/// 閉じるボタンで呼ばれる。画面ごとに差し替える
	/// </summary>
	public Action OnTojiru = () => { };

	float defaultUpY, defaultDownY;
	float upGoal;
	readonly float inFrame = DefineValues.UI.InFrame;

	protected override void onStart()
	{
		// The prefab lays both bars out off screen; those are the out positions.
		defaultUpY = Up.anchoredPosition.y;
		defaultDownY = Down.anchoredPosition.y;
		upGoal = defaultUpY - Up.sizeDelta.y - SpecialDisplayHelper.GetSpecialOffsetForHeight(Cv).x;

		TojiruButton.GetComponent<Button>().onClick.AddListener(onTojiruButton);

		Up.gameObject.SetActive(false);
		Down.gameObject.SetActive(false);
	}

	private void onTojiruButton()
	{
		OnTojiru();
	}

	/// <summary>
	/// 下のバーが入った時の高さ（広告枠のすぐ上）
	/// </summary>
	public float GetDownGoal()
	{
		return SpecialDisplayHelper.GetAdHeight() + SpecialDisplayHelper.GetSpecialOffsetForHeight(Cv).y;
	}

	/// <summary>
	/// タイトルを差し替えてバーを入れる。閉じるボタンはisAddCloseButtonの時だけ出す
	/// </summary>
	public void InAnime(TitleId id, Action onFinish, bool isAddCloseButton)
	{
		Title.sprite = TitleSpriteList[(int)id];
		Title.SetNativeSize();
		TojiruButton.gameObject.SetActive(isAddCloseButton);

		Up.gameObject.SetActive(true);
		Down.gameObject.SetActive(true);
		float downGoal = GetDownGoal();
		Up.StartMoveAnimationY(this, upGoal - defaultUpY, new AnimationNumber(defaultUpY, upGoal, inFrame), () =>
		{
		}, GameObjectHelper.MotionType.EaseOut);
		Down.StartMoveAnimationY(this, downGoal - defaultDownY, new AnimationNumber(defaultDownY, downGoal, inFrame), () =>
		{
			onFinish();
		}, GameObjectHelper.MotionType.EaseOut);
	}

	/// <summary>
	/// バーを画面外へ出す
	/// </summary>
	public void OutAnime(Action onFinish)
	{
		float downGoal = GetDownGoal();
		Up.StartMoveAnimationY(this, defaultUpY - upGoal, new AnimationNumber(upGoal, defaultUpY, inFrame), () =>
		{
			Up.gameObject.SetActive(false);
		}, GameObjectHelper.MotionType.EaseIn);
		Down.StartMoveAnimationY(this, defaultDownY - downGoal, new AnimationNumber(downGoal, defaultDownY, inFrame), () =>
		{
			Down.gameObject.SetActive(false);
			onFinish();
		}, GameObjectHelper.MotionType.EaseIn);
	}

	/// <summary>
	/// 上下のバーの複製をparentの下に置く（その画面のキャンバスの描画順で見せるため）。
	/// The copy's close button runs the same OnTojiru as the real one.
	/// </summary>
	public void DuplicateUpAndDown(Transform parent)
	{
		Instantiate(Up.gameObject, parent);
		GameObject down = Instantiate(Down.gameObject, parent);
		Button btn = down.GetComponentInChildren<ImgButton>(true).GetComponent<Button>();
		btn.onClick.RemoveAllListeners();
		btn.onClick.AddListener(onTojiruButton);
	}
}
