/*
 * Test hooks: Initialize passes five sample job entries to Target, then makes cell button taps log
 * the id they report. The open and close methods start Target's animations and log when their
 * callbacks run.
 */
using System.Collections.Generic;
using UnityEngine;
using Game.ShikakuScene.ShikakuGetAndShoukyuu;

public class Shikaku_Get_And_ShoukyuuTest : MonoBehaviour {
	public ShikakuGetAndShoukyuuScene Target;
	public void Initialize () {

		var jobs = new List<JobEntry>();
		// The samples cover both button types, one Special cell among Normal ones, stars 1 through
		// 5, and descriptions split by \r\n into three lines each.
		jobs.Add(new JobEntry(){ Text = "バトルマスター士", Descrption = "つよい\r\nすごい\r\nうまい", Stars = 1, IconId = 1, 
			EntryButtonType = JobEntry.ButtonType.Get, EntryCellType = JobEntry.CellType.Normal });
		jobs.Add(new JobEntry(){ Text = "デイトレイダー士", Descrption = "今度の仮想通貨は\r\n絶対行ける\r\nアツい", Stars = 3, IconId = 3,
			EntryButtonType = JobEntry.ButtonType.Shoukyuu, EntryCellType = JobEntry.CellType.Normal});
		jobs.Add(new JobEntry(){ Text = "秒速一億円士", Descrption = "考えるより先に\r\nNPを稼ぐ\r\nヨザー", Stars = 2, IconId = 6,
			EntryButtonType = JobEntry.ButtonType.Get, EntryCellType = JobEntry.CellType.Special});
		jobs.Add(new JobEntry(){ Text = "戦士", Descrption = "たたかう\r\nぼうぎょ\r\nどうぐ", Stars = 4, IconId = 10,
			EntryButtonType = JobEntry.ButtonType.Shoukyuu, EntryCellType = JobEntry.CellType.Normal});
		jobs.Add(new JobEntry(){ Text = "ヤポンスキー士", Descrption = "これは\r\nもじれつの\r\nテスト", Stars = 5, IconId = 15,
			EntryButtonType = JobEntry.ButtonType.Get, EntryCellType = JobEntry.CellType.Normal});

		Target.ApplyDocuments(jobs);

		// Assigned after ApplyDocuments, so taps are only logged once Initialize has finished.
		this.Target.OnCellButtonTapped = (i) => 
		{
			Debug.Log(string.Format("ID: {0} のボタンが押されました", i));
		};
	}
	
	public void TestOnOpen() {
		Target.FireStartAnime(b =>
			{
				Debug.Log("Openしました");
			});
	}

	public void TestOnClose() {
		Target.FireCloseAnime(b =>
			{
				Debug.Log("Closeしました");
			});
	}
}
