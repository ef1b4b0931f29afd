/*
 * Builds one store row per character in Start and sells characters and the shield for points kept
 * in Data. A purchase deducts the points, marks the item and saves both; a character is then
 * selected and the player cube reloads its asset. ResetStoreButton rewrites the point total and
 * every row label. CloseButton fades out, restores previousState and refreshes the points on the
 * game-over screen.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class StoreUI : UIBase {
  public Text point;
  public Text shieldText;
  public int shieldPoint;
  public GameObject playerRowObject;
  public GameObject rowParent;
  public GameCube.GameState previousState;

  List<Text> rowText;

  void Start() {
    SetUIBase();

    // キャラクターごとに行を作る
    rowText = new List<Text>();
    List<AssetInfo> assetList = game.playerAssetManager.GetAssetInfoList();
    for(int i = 0; i < assetList.Count; i ++){
      // Rows step 120 units down from -40, so row 0 sits at -40, row 1 at -160 and row 2 at -280.
      Vector3 tPos = new Vector3(0f, (i*-120 - 40), 0f);
      GameObject inst = GameObjectCommon.InstSetParent(playerRowObject, tPos, rowParent, false);
      inst.name = assetList[i].name;
      inst.GetComponentInChildren<Image>().sprite = assetList[i].icon;
      // num is a fresh copy for each pass, so every listener keeps its own index. Capturing i
      // directly would give every row the loop's final value.
      int num = i;
      inst.GetComponentInChildren<Button>().onClick.AddListener(() => PlayerButton(num));
      rowText.Add(inst.GetComponentInChildren<Text>());
    }
  }

  public void ResetStoreButton() {
    Data data = game.data;
    point.text = data.point.ToString("0000000");
    List<AssetInfo> assetList = game.playerAssetManager.GetAssetInfoList();
    // Loops over rowText, so it must run after Start. Index i of buyPlayerList matches row i, and
    // 0 means not bought.
    for(int i = 0; i < rowText.Count; i ++){
      // For example, an unbought Ball shows "Ball 300pt", and a bought Ball that is selected shows
      // "Ball SELECTED".
      if(data.buyPlayerList[i] == 0) rowText[i].text = assetList[i].name + " " + assetList[i].point + "pt";
      else if(data.selectPlayer == i) rowText[i].text = assetList[i].name + " SELECTED";
      else rowText[i].text = assetList[i].name + " OWNED";
    }
    shieldText.text = data.isBuyShield ? "SHIELD SOLD" : "SHIELD " + shieldPoint + "pt";
  }

  public void PlayerButton(int i) {
    Data data = game.data;
    AssetInfo asset = game.playerAssetManager.GetAssetInfoList()[i];
    if(data.buyPlayerList[i] == 1) {
      SelectPlayer(i);
    } else if(data.point >= asset.point) {
      data.point -= asset.point;
      data.buyPlayerList[i] = 1;
      data.BuyPlayerSave();
      data.SavePoint();
      SelectPlayer(i);
    }
    ResetStoreButton();
  }

  void SelectPlayer(int i) {
    game.data.selectPlayer = i;
    game.data.SaveSelectPlayer();
    game.playerCube.GetAsset();
  }

  public void ShieldButton() {
    Data data = game.data;
    // If the shield is already bought or the points are short, nothing is charged and nothing is
    // redrawn.
    if(data.isBuyShield || data.point < shieldPoint) return;
    data.point -= shieldPoint;
    data.isBuyShield = true;
    data.SaveBuyShield();
    data.SavePoint();
    SoundManager.PlayBuyShieldSound();
    ResetStoreButton();
  }

  public void CloseButton() {
    StartFadeOut(() => {
      game.ChangeGameState(previousState);
      uiCont.gameOverUI.SetPoint(game.data.point);
      uiCont.gameOverUI.SetBlink(game.data.point);
    });
  }

  // 未購入のキャラクターかシールドが買えるか
  public bool CheckCanBuyItem(int p) {
    // True if any unbought character costs at most p, or if the shield is unbought and costs at
    // most p. With p 300 and Ball unbought, it is true.
    List<AssetInfo> assetList = game.playerAssetManager.GetAssetInfoList();
    for(int i = 0; i < assetList.Count; i ++){
      if(game.data.buyPlayerList[i] == 0 && assetList[i].point <= p) return true;
    }
    return !game.data.isBuyShield && shieldPoint <= p;
  }
}
