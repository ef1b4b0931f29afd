/*
 * Builds AssetInfo records from four parallel inspector lists, where index i of each list
 * describes one asset. Awake records the count and calls SetInfo, which asserts that the lists are
 * equal in length and then combines them. GetAssetInfoList and GetAssetNum expose the result.
 */
using UnityEngine;
using System.Collections.Generic;

public class AssetInfo
{
    public int num;

    public string name;

    public int point;

    public int matType;

    public Sprite icon;

    public AssetInfo(int n,string na, int p,int mt,Sprite ic)
    {
        num = n;
        name=na;
        point=p;
        matType=mt;
        icon=ic;
    }
}

public class PlayerAssetManager : MonoBehaviour {

    public List<string> nameList = new List<string>();
    public List<int> pointList = new List<int>();
    public List<int> matTypeList = new List<int>();
    public List<Sprite> iconList = new List<Sprite>();
    List<AssetInfo> assetInfoList = new List<AssetInfo>();

    private int assetNum;

    void Awake()
    {
        assetNum = nameList.Count;

        SetInfo();

    }

    // 初期セット
    public void SetInfo()
    {
        // The loop is bounded by nameList.Count alone, so each other list must hold at least that
        // many entries. SetInfo is public, and each call appends another full set of records.
        DebugCommon.Assert(nameList.Count == pointList.Count, "名前とポイント情報の数に差があります。\u3000");
        DebugCommon.Assert(nameList.Count == matTypeList.Count, "名前とマテリアル情報の数に差があります。");
        DebugCommon.Assert(nameList.Count == iconList.Count, "名前とアイコンの数に差があります。");

        for(int i = 0; i < nameList.Count; i++)
        {
            AssetInfo assets = new AssetInfo(i, nameList[i], pointList[i],matTypeList[i],iconList[i]);
            assetInfoList.Add(assets);
        }
    }

    public List<AssetInfo> GetAssetInfoList()
    {
        // Returns the stored list itself, so changes made by a caller are seen here.
        return assetInfoList;
    }

    //===================================================================================
    // ゲッター
    //===================================================================================
    public int GetAssetNum()
    {
        return assetNum;
    }
}
