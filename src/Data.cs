/*
 * Holds the current run's counters and the player's saved progress, and moves progress between
 * memory and storage through EncryptedPlayerPrefs and PreviewLabs PlayerPrefs. CheckPrefs either
 * loads an existing save, filling keys that older saves lack, or writes a default one. During
 * play, the counters feed CheckScore and CountPoint, the Check methods compare results with bests
 * and the rank lists in memory, and the Save methods write chosen keys and flush them. Init must
 * have sized the rank lists before LoadData or the ranking checks index them. Awake must have
 * fetched the game before any method reads the asset count or social access.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Linq;
using System.Collections.Generic;
using UnityEngine.Analytics;

public class Data : MonoBehaviour {

	/// <summary>
	/// Set in Awake, so every method that reads the asset count or social access depends on Awake
	/// having run.
	/// </summary>
	GameCube game;
	public int ringCounter;
	public int rotCombo;
	public int rotBonus;
	public int score;
	public int gamelevelNum;
	public int getPoint;
	public int point;
	public int selectPlayer;
    public bool isBuyShield;
	public bool isShield;
	public int bestRing;
	public int bestScore;
	public int bestLevel;
	/// <summary>
	/// Length kept by both rank lists; ranking loops and ranking keys run from index 0 to
	/// rankingNum - 1.
	/// </summary>
	public int rankingNum = 3;
	public List<int> scoreRankList;
	public List<int> ringRankList;
	public List<int> buyPlayerList;
	public bool isReadRules;
	public bool is10Rot;
	public int playingNum;
	public int previousPoint;

	void Awake () {
		game = GameCube.GetGame ();
	}

	/// <summary>
	/// Builds a list of maxNum copies of num; zero gives an empty list and a negative count makes
	/// Enumerable.Range throw.
	/// </summary>
	List<T> ListInit<T>(T num, int maxNum){
		List<T> buyList = new List<T> ();
		foreach (var i in Enumerable.Range(0, maxNum)) {
			buyList.Add(num);
		}
		return buyList;
	}

	//セーブデータの存在を調べる
	public void CheckPrefs(){

		// The "saveData" key, written by MakeSaveData and SaveData, marks an existing save.
		if(PreviewLabs.PlayerPrefs.HasKey("saveData"))
			LoadData();
		else
			MakeSaveData();
    }

	//ベストスコアの更新を調べる
	public bool CheckBestScore(int score){
		// Uses >= so an equal score still counts as a new best, while the ring and level checks
		// below need a strictly higher value.
		if (score >= bestScore) {
			bestScore = score;
			return true;
		}
		return false;
	}

	//ベストリングの更新を調べる
	public bool CheckBestRing(int ringNum){
		if (ringNum > bestRing) {
			bestRing = ringNum;
			return true;
		}
		return false;
	}

	//ベストレベルの更新を調べる
	public bool CheckBestLevel(int levelNum){
		if (levelNum > bestLevel) {
			bestLevel = levelNum;
			return true;
		}
		return false;
	}

	//スコアランキング入りの確認をする
	public int CheckScoreRankIn(int score){
		// Finds the first slot the score reaches, inserts there and drops the last entry so the
		// list stays rankingNum long. With [500, 300, 100] and 300, it inserts at 1 above the tied
		// entry, drops 100 and returns 1; a score below every entry returns -1.
		for (int i = 0; i < rankingNum; i++) {
			if (score >= scoreRankList [i]) {
				scoreRankList.Insert (i, score);
				scoreRankList.RemoveAt(rankingNum);
				return i;
			}
		}
		return -1;
	}

	//リングランキング入りの確認をする
	public int CheckRingRankIn(int ringNum){
		// Same insertion as the score ranking, applied to ring counts.
		for (int i = 0; i < rankingNum; i++) {
			if (ringNum >= ringRankList [i]) {
				ringRankList.Insert (i, ringNum);
				ringRankList.RemoveAt(rankingNum);
				return i;
			}
		}
		return -1;
	}

	//獲得ポイントの計算
	public int CountPoint(int score){
		// Earns a tenth of the score, truncated: 1234 gives 123.4 and adds 123 points;
		// previousPoint keeps the total from before the addition.
		float addPoint = score / 10f;
		previousPoint = point;
		point += (int)addPoint;
		getPoint = (int)addPoint;
		return getPoint;
	}

	//セーブデータの読み込み
	void LoadData(){

		//古いバージョンのセーブデータ対応
		if (!PreviewLabs.PlayerPrefs.HasKey ("readRules")) {
			// Keys missing from an older save get the same defaults MakeSaveData writes, so the
			// reads below find a value.
			EncryptedPlayerPrefs.SetBool ("readRules", false);
			PreviewLabs.PlayerPrefs.Flush ();
		}
		if (!PreviewLabs.PlayerPrefs.HasKey ("bestLevel")) {
			EncryptedPlayerPrefs.SetInt ("bestLevel", 1);
			PreviewLabs.PlayerPrefs.Flush ();
		}
		if (!PreviewLabs.PlayerPrefs.HasKey ("point")) {
			EncryptedPlayerPrefs.SetInt ("point", 500);
			PreviewLabs.PlayerPrefs.Flush ();
		}
		if (!PreviewLabs.PlayerPrefs.HasKey ("selectPlayer")) {
			EncryptedPlayerPrefs.SetInt ("selectPlayer", 0);
			PreviewLabs.PlayerPrefs.Flush ();
		}
        if (!PreviewLabs.PlayerPrefs.HasKey ("buyShield")) {
			EncryptedPlayerPrefs.SetBool ("buyShield", false);
			PreviewLabs.PlayerPrefs.Flush ();
		}
		// Only buyPlayer0 is tested; if it is absent, every character slot is written, with slot 0
		// owned and the rest not.
		if (!PreviewLabs.PlayerPrefs.HasKey ("buyPlayer0")) {
			for (int i = 0; i < game.playerAssetManager.GetAssetNum (); i++) {
				string buyPlayer = "buyPlayer" + i.ToString ();
				if (i == 0) {
					EncryptedPlayerPrefs.SetInt (buyPlayer, 1);
					buyPlayerList.Add (1);
				} else {
					EncryptedPlayerPrefs.SetInt (buyPlayer, 0);
					buyPlayerList.Add (0);
				}
			}
			PreviewLabs.PlayerPrefs.Flush ();
		}

		//セーブデータの読み込み
		isReadRules = PreviewLabs.PlayerPrefs.GetBool ("readRules"); 
		bestRing = PreviewLabs.PlayerPrefs.GetInt ("bestRing");
		bestScore = PreviewLabs.PlayerPrefs.GetInt ("bestScore");
		bestLevel = PreviewLabs.PlayerPrefs.GetInt ("bestLevel");
		point = PreviewLabs.PlayerPrefs.GetInt ("point");
		selectPlayer = PreviewLabs.PlayerPrefs.GetInt ("selectPlayer");
        isBuyShield = PreviewLabs.PlayerPrefs.GetBool ("buyShield");
		// isMute is set to the inverse of the stored flag before ToggleMute runs, so these two
		// lines must stay in this order.
		SoundManager.isMute = !PreviewLabs.PlayerPrefs.GetBool ("soundMute");
		SoundManager.ToggleMute();

		// Assigns by index, so both rank lists must already hold rankingNum entries, as Init
		// creates them.
		for (int i = 0; i < rankingNum; i++) {
			scoreRankList [i] = EncryptedPlayerPrefs.GetInt ("scoreRanking" + i);
			ringRankList [i] = EncryptedPlayerPrefs.GetInt ("ringRanking" + i);
		}

		// A new list sized to the asset count replaces any entries added during backfill, then
		// each slot is read from its buyPlayer key.
		buyPlayerList = ListInit<int>(0, game.playerAssetManager.GetAssetNum ());
		for (int i = 0; i < game.playerAssetManager.GetAssetNum (); i++) {
			buyPlayerList [i] = EncryptedPlayerPrefs.GetInt ("buyPlayer" + i);
		}
		Debug.Log ("DataLoad!!");
	}

	//セーブデータの生成
	void MakeSaveData(){ 

		//ベストリング　ベストスコア　音量
		EncryptedPlayerPrefs.SetString("saveData", "saveData");
		EncryptedPlayerPrefs.SetInt("bestRing", bestRing);
		EncryptedPlayerPrefs.SetBool ("soundMute", SoundManager.isMute);
		EncryptedPlayerPrefs.SetInt ("bestLevel", 1);

		//ポイント
		EncryptedPlayerPrefs.SetInt ("point", 500);
		// The field is set along with the stored value, because a newly created save is not read
		// back.
		point = 500;
		EncryptedPlayerPrefs.SetInt ("selectPlayer", 0);
		EncryptedPlayerPrefs.SetBool ("readRules", false);
        EncryptedPlayerPrefs.SetBool ("buyShield", false);

		//ランキング
		for(int i = 0; i < rankingNum; i ++){//ランキング
			string ringRanking = "ringRanking" + i.ToString ();
			EncryptedPlayerPrefs.SetInt (ringRanking, 0);
			string scoreRanking = "scoreRanking" + i.ToString ();
			EncryptedPlayerPrefs.SetInt (scoreRanking, 0);
		}

		//プレイヤーデータ
		for (int i = 0; i < game.playerAssetManager.GetAssetNum (); i++) {
			string buyPlayer = "buyPlayer"+i.ToString();
			if (i == 0) {
				EncryptedPlayerPrefs.SetInt (buyPlayer, 1);
				buyPlayerList.Add (1);
			} else {
				EncryptedPlayerPrefs.SetInt (buyPlayer, 0);
				buyPlayerList.Add (0);
			}
		}

		PreviewLabs.PlayerPrefs.Flush ();
		Debug.Log ("MakeSaveData!!");
	}

	//セーブデータのセーブ
	public void SaveData(){
		// Rewrites the marker key with the bests, points and both rankings; purchases, selection,
		// rules, shield and mute each have their own save method below.
		EncryptedPlayerPrefs.SetString("saveData", "saveData");
		EncryptedPlayerPrefs.SetInt("bestRing", bestRing);
		EncryptedPlayerPrefs.SetInt("bestScore", bestScore);
		EncryptedPlayerPrefs.SetInt ("point", point);
		EncryptedPlayerPrefs.SetInt ("bestLevel", bestLevel);
		//ランキングセーブ
		for(int i = 0; i < rankingNum; i ++){
			EncryptedPlayerPrefs.SetInt ("scoreRanking" + i, scoreRankList [i]);
			EncryptedPlayerPrefs.SetInt ("ringRanking" + i, ringRankList [i]);
		}
		PreviewLabs.PlayerPrefs.Flush ();		
	}

	//音量のセーブ
	public void SaveMute(){
		EncryptedPlayerPrefs.SetBool ("soundMute", SoundManager.isMute);
		PreviewLabs.PlayerPrefs.Flush ();
	}

	//購入情報のセーブ
	public void BuyPlayerSave(){
		// Expects buyPlayerList to hold at least the asset count, as LoadData or MakeSaveData
		// leave it.
		for (int i = 0; i < game.playerAssetManager.GetAssetNum (); i++) {
			EncryptedPlayerPrefs.SetInt ("buyPlayer" + i, buyPlayerList [i]);
		}
		PreviewLabs.PlayerPrefs.Flush ();
	}

	//選択キャラクターのセーブ
	public void SaveSelectPlayer(){
		EncryptedPlayerPrefs.SetInt ("selectPlayer", selectPlayer);
		PreviewLabs.PlayerPrefs.Flush ();
	}

	//ルール読了のセーブ
	public void SaveReadRules(){
		isReadRules = true;
		EncryptedPlayerPrefs.SetBool ("readRules", isReadRules);
		PreviewLabs.PlayerPrefs.Flush ();
	}

	//シールドの購入のセーブ
	public void SaveBuyShield(){
		EncryptedPlayerPrefs.SetBool ("buyShield", isBuyShield);
		PreviewLabs.PlayerPrefs.Flush ();
	}

	//ポイントのセーブ
	public void SavePoint(){
		EncryptedPlayerPrefs.SetInt ("point", point);
		PreviewLabs.PlayerPrefs.Flush ();
	}

	//アナリティクス
	public void UpAnalytics(){
		// Sends a Unity Analytics custom event named GameOver with the run's level, ring count and
		// score.
		string gameEvent = "GameOver";
		Dictionary<string, object> EventDict=new Dictionary<string, object>();
		EventDict.Add("Level", gamelevelNum);
		EventDict.Add("Ring", ringCounter);
		EventDict.Add("Score", score);
		Analytics.CustomEvent(gameEvent,EventDict);
	}

	//スコアランキングへUP
	public void UpScore(){
		// Leaderboard index 0 takes the score and index 1 takes the ring count; both calls pass
		// empty callbacks, so their results are ignored.
		game.socialAccess.UpLeaderboardData (score, 0, ()=>{}, ()=>{});
	}

	//リングランキングへUP
	public void UpRing(){
		game.socialAccess.UpLeaderboardData(ringCounter, 1, ()=>{}, ()=>{});
	}

	//ランキングへUP
	public void UpLeaderboard(){
		UpScore ();
		UpRing ();
	}

	//スコアの計算
	public int CheckScore(){
		// For example, 50 rings with a rotBonus of 300 gives 1300; the return value is capped at
		// 9999999 while the field keeps the uncapped sum.
		score = ringCounter * 20 + rotBonus;
		return score < 9999999 ? score : 9999999;
	}

	//アチーブメント解除
	public void ClearAchievement(){

		//2レベルごとに取得
		if (gamelevelNum >= 2)
			game.socialAccess.ClearAchievement(10000, 0, ()=>{}, ()=>{});
		// The level checks are independent, so level 7 requests indexes 0, 1 and 2 on every call,
		// and index 5 is requested on every call whatever the level.
		if (gamelevelNum >= 4)
			game.socialAccess.ClearAchievement(10000, 1, ()=>{}, ()=>{});
		if (gamelevelNum >= 6)
			game.socialAccess.ClearAchievement(10000, 2, ()=>{}, ()=>{});
		if (gamelevelNum >= 8)
			game.socialAccess.ClearAchievement(10000, 3, ()=>{}, ()=>{});
		if (gamelevelNum >= 10)
			game.socialAccess.ClearAchievement(10000, 4, ()=>{}, ()=>{});

		//10回転でねジャンプして取得
		if(is10Rot)
			game.socialAccess.ClearAchievement(10000, 6, ()=>{}, ()=>{});

		//1回通過で取得
		game.socialAccess.ClearAchievement(1, 5, ()=>{}, ()=>{});

	}

	//ゲームオーバー時の初期化
	public void Init(){
		// Clears the run counters and also the bests, rebuilding both rank lists as rankingNum
		// zeros.
		ringCounter = 0;
		rotCombo = 0;
		rotBonus = 0;
		score = 0;
		bestRing = 0;
		bestScore = 0;
		gamelevelNum = 0;
		getPoint = 0;
		previousPoint = 0;
		scoreRankList = ListInit<int>(0, rankingNum);
		ringRankList = ListInit<int>(0, rankingNum);
	}

	//プレイ時の初期化
	public void GameInit(){
		// Starts a run at level 1 and counts it in playingNum, leaving bests, points and rankings
		// untouched.
		gamelevelNum = 1;
		ringCounter = 0;
		rotCombo = 0;
		rotBonus = 0;
		score = 0;
		getPoint = 0;
		previousPoint = 0;
		playingNum++;
	}
}
