/*
 * Spawns enemies and warning markers on a timer while the game is in its Game state, taking every
 * object from an object pool. Start builds the pool. For each enemy prefab it fetches poolNum
 * instances, adds an EnemyCube to each and indexes it by instance ID in poolEnemyCubeDic, then
 * fetches one alert object. Update advances spawnTimer and, once it passes spawnTime, calls
 * CountAlert and then SpawnEnemy. SpawnEnemy picks a prefab index by level and looks up the pooled
 * EnemyCube by the returned object's ID. Static color events shift or restore the enemy material's
 * tint, and Init and DeleteEnemy release every pooled object.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

public class EnemyController : MonoBehaviour {

    // 敵のプレハブ
    public GameObject enemyCube;
    // 敵の親オブジェクト
    public GameObject enemyParent;
    // 敵の種類のプレハブ群を格納
    public List<GameObject> enemyObjectPre;
    // プールキューブ権利者の辞書型
    public Dictionary<int, EnemyCube> poolEnemyCubeDic;
    // プール数
    public int poolNum;
    // アラートのプレハブ
    public GameObject alertPre;
    // 敵の移動する円の半径
    public float radius;
    // スポーン位置
    public Vector3 spawnPoint;
    // スポーン時間
    public float spawnTime;
    // デスポイント
    public float destroyPoint;
    // 移動時間
    public float moveTime;
    // 色変え用のマテリアル
    public Material enemyMat;
    // 筒用のマテリアル
    public Material tubeMat;

    // オレンジのトリガーオブジェクト
    private Alert alert;
    // 初期化色
    private Color initColor;
    // 変化色
    private Color changeColor;
    // 初期化移動時間
    private float initMoveTime;
    // 初期化スポーン時間
    private float initSpawnTime;
    // スポーン時間を測る
    private float spawnTimer;
    // ゲームクラス(リザルト表示用)
    private GameCube game;
    // 前回のゲームステート
    private int previousLevel;
    // 前回の周回数
    private int previousRingCounter;
    // スポーンしたかチェックする。たまにゴールへ行くかチェックするために使う。
    private int spawnCounter;
    // オレンジのトリガーのカウンター
    private int alertCounter;

    // 各タイミングで、アラートを鳴らすか指定する
    [HideInInspector]
    public bool isLevelAlert;
    // 色変化させるか指定
    [HideInInspector]
    public bool isColorChange;

    //====================================================================
    //　スタート
    //====================================================================
    void Start()
    {
        // When no parent is assigned, a new empty GameObject named Enemy is created, so
        // enemyParent is never null when the pool component is added to it.
        if (enemyParent == null)
        {
            // 敵の親オブジェクトがアタッチされていない場合（検証時）は
            // 親オブジェクトを作る
            enemyParent = new GameObject("Enemy");
        }
        // 上記で判定して作ったオブジェクトにオブジェクトプールスクリプトをアタッチ
        // 以下の文を先に実行するとObjectPoolのほうが先に実行されてqueueの中身がnullになる
        poolEnemyCubeDic = new Dictionary<int, EnemyCube>();
        // PoolObject, called at the end of Start, fetches every pooled object through
        // ObjectPool.instance.
        enemyParent.AddComponent<ObjectPool>();

        // ゲームクラス取得
        game = GameCube.GetGame();
        // マテリアルから変更用のカラーを取得しておく
        changeColor = initColor = enemyMat.GetColor("_TintColor");
        // 前回の状態
        previousLevel = -1;
        previousRingCounter = -1;
        // スポーンしたかチェックする
        spawnCounter = 0;
        // Both counters start at zero, so the first call to CountAlert takes its first branch and
        // raises an alert on the very first spawn.
        alertCounter = 0;
        // 敵の動く早さを初期化しておく
        initMoveTime = moveTime;
        // スポーン時間を初期化しておく
        initSpawnTime = spawnTime;
        // 敵生成スクリプトを動かす
        PoolObject();

        // イベントリスナー
        GameEventManager.changeColor += ChangeColor;
        // Both handlers are removed again in OnDestroy, so the static events stop calling into
        // this controller once it is destroyed.
        GameEventManager.resetColor += ResetColor;
    }
    //====================================================================
    //　更新
    //====================================================================
    void Update()
    {
        // Outside the Game state nothing spawns and spawnTimer stays frozen. Inside it the
        // comparison is strict and the timer still gets this frame's deltaTime after being reset
        // to zero. With spawnTime 2, a spawn fires on the first frame the timer exceeds 2, and the
        // next count starts from that frame's deltaTime.
        if (game.gameState != GameCube.GameState.Game)
        {
            return;
        }

        // 敵を生成するスクリプト
        if (spawnTimer > spawnTime)
        {
            // アラートオブジェクトを出す
            CountAlert();

            // 敵をスポーン
            {
                // スポーン
                SpawnEnemy();

                // スポーンカウンター加算
                spawnCounter++;

                // タイマーをリセット
                spawnTimer = 0;
            }
        }
        // タイマー加算
        spawnTimer += Time.deltaTime;
    }

    // 色変え
    private void ChangeColor()
    {
        // Each event adds game.addHueNum to the current hue, so shifts build up until ResetColor.
        // For a hue strictly between 200 and 360, the current saturation is kept and brightness
        // becomes the initial value plus game.addBrightnessNum plus 10. Any other hue takes the
        // initial saturation and brightness. For example, a current hue of 190 plus 20 gives 210,
        // which takes the first branch.
        int hue = changeColor.h() + game.addHueNum;
        int v = initColor.v();
        if(hue > 200 && hue < 360)
        {
            changeColor = ColorHSV.FromHsv(hue, changeColor.s(), v + game.addBrightnessNum + 10);
        }
        else
        {
            changeColor = ColorHSV.FromHsv(hue, initColor.s(), v );
        }

        // Writing to enemyMat changes every renderer that uses this material; SpawnEnemy also
        // passes changeColor to each new enemy.
        enemyMat.SetColor("_TintColor", changeColor);
    }
    // レベルち直す
    private void ResetParameter()
    {
        previousLevel = -1;
    }

    private void ResetColor()
    {
        // The tint goes back to the color read in Start, so the next ChangeColor again starts
        // shifting from the initial hue.
        previousLevel = -1;
        changeColor = initColor;
        enemyMat.SetColor("_TintColor", initColor);
    }

    // 各タイミングで、そのレベルになった最初の一回だけアラートを出す
    private void CountAlert()
    {
        // ゲームスタートから1レベルの時
        if (spawnCounter == 0 && !isLevelAlert)
        {
            // Every branch requires isLevelAlert to be false and then sets it, so once one alert
            // fires no more are raised until the flag is cleared; in this class only Init clears
            // it. spawnCounter is read before Update increments it, so it equals the number of
            // earlier spawns.
            alertCounter++;
                // アラートを立てる
                isLevelAlert = true;
                // アラート発射
                SpawnAlert();
        }
        // 2～
        else if (game.gameLevel < GameCube.GameLevel.l4 && game.gameLevel >= GameCube.GameLevel.l1 && spawnCounter % 5 == 0 && !isLevelAlert)
        {
            // Covers levels l1 to l3 on every fifth spawn. At l3 with spawnCounter 10, both this
            // branch and the next match, and this one runs because it comes first.
            alertCounter++;
                // アラートを立てる
                isLevelAlert = true;
                // アラート発射
                SpawnAlert();
        }
        // レベル3～
        else if (game.gameLevel > GameCube.GameLevel.l2 && spawnCounter % 10 == 0 && !isLevelAlert && alertCounter < 10)
        {
            // alertCounter is increased by all three branches, so this branch stops once ten
            // alerts in total have been raised.
            alertCounter++;
                // アラートを立てる
                isLevelAlert = true;
                // アラート発射
                SpawnAlert();
        }
        // レベル10～
        else if (game.gameLevel >= GameCube.GameLevel.l10)
        {
            // At l10 and above, when no earlier branch matched, the method only returns and no
            // alert is raised.
            return;
        }
    }

    // アラートを生成
    void SpawnAlert()
    {
            // スポーン位置設定
            Vector3 tmpVec = new Vector3(0f, 0f, spawnPoint.z);

            // オレンジの警告を生成
            GameObject markerObject = ObjectPool.instance.GetGameObject(alertPre, tmpVec, Quaternion.identity);
            // 円周上の移動座標を設定
            alert.zPos = -spawnPoint.z - destroyPoint - 2;
            // The alert configured here is the one fetched in PoolObject. Its z target lies 2
            // units further along negative z than the enemies' target, and it displays the current
            // alertCounter.
            alert.SetText(alertCounter);
            // 移動
            alert.MoveAlert();
    }

    // 敵を生成
    public void SpawnEnemy()
    {
            // 無作為に角度を指定
            float angle = Random.Range(0f, 360f);

            // スポーン位置設定
            Vector3 tmpVec = new Vector3(0f, 0f, spawnPoint.z);

            // One index chooses both the prefab taken from the pool and the enemyType stored on
            // its EnemyCube.
            int selectObjNum = SelectObject();

            // 敵の団子を生成
            GameObject enemyObject = ObjectPool.instance.GetGameObject(enemyObjectPre[selectObjNum], tmpVec, Quaternion.identity);
            // The lookup works only for instances that PoolObject registered; an unregistered
            // instance ID throws KeyNotFoundException.
            EnemyCube enemyCube = poolEnemyCubeDic[enemyObject.GetInstanceID()];
            // 回転させる
            enemyObject.transform.rotation = Quaternion.Euler(0f, 0f, angle);
            // The random angle is applied both to the transform's z rotation and to the EnemyCube.
            // zPos is set on each spawn to the same target PoolObject uses.
            enemyCube.enemyType = selectObjNum;
            // 敵に角度を登録する
            enemyCube.angle = angle;
            // 円周上の移動座標を設定
            enemyCube.zPos = -spawnPoint.z - destroyPoint;
            // 敵にベースの色を
            enemyCube.SetColor(changeColor);
            // 移動
            enemyCube.MoveCube(moveTime);
    }

    /// <summary>
    /// Random.Range on ints excludes its upper bound: l1 gives 0 or 1, l5 gives 2 to 4, and l9 and
    /// l10 give 5 up to enemyObjectPre.Count minus 1. Any other level leaves 0. Because SpawnEnemy
    /// indexes enemyObjectPre with the result, the list needs at least 8 prefabs for l8 and more
    /// than 5 for l9 and l10.
    /// </summary>
    private int SelectObject()
    {
        int selectObjNum = 0;

        switch (game.gameLevel)
        {
            case GameCube.GameLevel.l1:
                selectObjNum = Random.Range(0, 2);              
                break;
            case GameCube.GameLevel.l2:
                selectObjNum = Random.Range(0, 3);
                break;
            case GameCube.GameLevel.l3:
                selectObjNum = Random.Range(1, 3);
                break;
            case GameCube.GameLevel.l4:
                selectObjNum = Random.Range(1, 4);
                break;
            case GameCube.GameLevel.l5:
                selectObjNum = Random.Range(2, 5);
                break;
            case GameCube.GameLevel.l6:
                selectObjNum = Random.Range(3, 6);
                break;
            case GameCube.GameLevel.l7:
                selectObjNum = Random.Range(4, 7);
                break;
            case GameCube.GameLevel.l8:
                selectObjNum = Random.Range(4, 8);
                break;
            case GameCube.GameLevel.l9:
                selectObjNum = Random.Range(5, enemyObjectPre.Count);
                break;
            case GameCube.GameLevel.l10:
                selectObjNum = Random.Range(5, enemyObjectPre.Count);
                break;
            default:
                break;
        }

        return selectObjNum;
    }

    private void PoolObject()
    {
       GameObject enemy = null;
        // Pooling places objects at y -1000, which SetParent with worldPositionStays false keeps
        // as the local position under enemyParent. The loops register prefab count times poolNum
        // enemies, for example 6 prefabs and poolNum 10 give 60 entries.
        Vector3 tmpVec = new Vector3(0f, -1000f, 0f);

        for (int i = 0; i < enemyObjectPre.Count; i++)
        {
            for (int j = 0; j < poolNum; j++)
            {
                enemy = ObjectPool.instance.GetGameObject(enemyObjectPre[i], tmpVec, Quaternion.identity);
                enemy.transform.SetParent(enemyParent.transform, false);

                // EnemyCubeスクリプト取得
                EnemyCube enemyCube = enemy.AddComponent<EnemyCube>();
                // Each EnemyCube gets its shared references and its own GameObject before
                // SetParameter is called.
                enemyCube.tubeMat = this.tubeMat;
                enemyCube.game = game;
                enemyCube.zPos = -spawnPoint.z - destroyPoint;
                enemyCube.angle = 0;
                enemyCube.enemyObject = enemy;
                enemyCube.SetParameter();
                // Keying by instance ID lets SpawnEnemy reach the component with a dictionary
                // lookup.
                poolEnemyCubeDic.Add(enemy.GetInstanceID(), enemyCube);
            }
        }

        enemy = ObjectPool.instance.GetGameObject(alertPre, tmpVec, Quaternion.identity);
        enemy.transform.SetParent(enemyParent.transform, false);
        // Unlike the enemies, the alert uses the Alert component already on its prefab, and
        // SpawnAlert works through this reference.
        alert = enemy.GetComponent<Alert>();
        alert.game = game;
    }

    // 削除処理
    public void DeleteEnemy()
    {
        // Releases every pooled object, leaving counters, timer and speeds unchanged.
        ObjectPool.instance.AllReleaseGameObject();
    }

    // 初期化
    public void Init()
    {
        // Clearing isLevelAlert and spawnCounter lets the first-spawn alert fire again. moveTime
        // and spawnTime return to the values captured in Start, while spawnTimer keeps whatever it
        // held.
        isLevelAlert = false;
        previousLevel = -1;
        spawnCounter = 0;
        alertCounter = 0;
        moveTime = initMoveTime;
        spawnTime = initSpawnTime;

        ObjectPool.instance.AllReleaseGameObject();
    }

    // 現在配置されている敵を初期位置(画面中央)に戻す
    public void AllEnemyPosInit()
    {
        // enemyObjectParent以下のEnemyCubeスクリプトを持つ追加されているオブジェクトを取得する
        EnemyCube[] enemyCubeObjArray = enemyParent.transform.GetComponentsInChildren<EnemyCube>();
        // GetComponentsInChildren returns an empty array rather than null when nothing matches and
        // skips inactive children by default. The local alert here hides the field of the same
        // name.
        Alert alert = enemyParent.transform.GetComponentInChildren<Alert>();

        // 配列がnullじゃない＝追加されているオブジェクトが存在する
        // 全てを初期位置に戻す。
        if (enemyCubeObjArray != null)
        {
            foreach (var item in enemyCubeObjArray)
            {
                // Each found enemy, and then the alert, is reset with Init followed by KillMove.
                item.Init();
                item.KillMove();
            }
        }

        if(alert != null)
        {
            alert.Init();
            alert.KillMove();
        }

    }

    void OnDestroy()
    {
        // イベントリスナー
        GameEventManager.changeColor -= ChangeColor; 
        GameEventManager.resetColor -= ResetColor;
    }
}
