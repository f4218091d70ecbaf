/*
 * Holds per-stage counters and results as plain fields; destruction points use BigInteger so they
 * are not capped by int or long range, and both lists start empty rather than null.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Numerics;

public class StageUserData {
	public int ErasedBlockNum;
	public int BlockNumForModoki;
	public BigInteger Np = 0; // 破壊ポイント
	public int GuestNum; // 集客数
	public List<int> Rewards = new List<int>(); // 到達したゴール番号のリスト
	public int Moke;	// ゴールのもけ獲得数
	public int OoMoke;	// ゴールのおおもけ獲得数
	public int MouretsuMoke;	// ゴールのもうれつもけ獲得数
	public int RestNorma; // 残りノルマ
	public long SeisansuuSum; // 集計用生産数合計
	public int FeverNum;	// フィーバーした回数

	// クラゲ
	public List<int> NamekoKinds = new List<int>();
	public List<bool> KareFlag = new List<bool>();
}
