/*
 * Spins rotObject around z. Its speed eases up to maxRotSpeed in the current direction and, on
 * reversal, first eases back down to zero. Update drives the left or right controller during the
 * Game or Count states. The static Change and Stop methods raise private static events that every
 * subscribed instance answers by flipping or stopping rotState. Only at full speed does
 * RoundOneCheck read sumRotZ; each full turn raises rotCombo and rotBonus and fires effect,
 * bonus-number and sound events. The combo line marks where a reversal finished braking.
 */
using UnityEngine;
using UnityEngine.UI;

public class RotController : MonoBehaviour {

    // 回転の状態
    public enum RotState
    {
        Left,
        Right,
        Stop
    }

    private const float PI = 3.1415927f;

    // 回転の状態
    public RotState rotState;
    [HideInInspector]
    public RotState previousRotState;

    // ゲームステート
    private GameCube game;

    // 回転させるオブジェクト
    public GameObject rotObject;
    private Transform _transform;

    // 角度
    private Vector3 rot;
    // 最大回転スピード
    public float maxRotSpeed;
    // 現在の回転速度
    public float currentRotSpeed;
    // 回転速度を乗算する
    public float rotSpeedScale;
    // イージング1の速さを調整する係数
    public float easeSpeed;
    // 減速させるとき用
    public float easeOutSpeed;
    // 加速させるときよう
    public float easeInSpeed;

    // 切り替え時の光演出オブジェクト
    public Transform comboLineTransform;

    // 合計回転数
    public float sumRotZ;
    private float subRotZ;

    // エフェクトの出現位置
    private Vector3 comboEffectPos;

    // 切り替え中かどうか
    private bool isTurn;

    // 切り替え時によばれる
    private static event System.Action change;
    // 切り替えストップ
    private static event System.Action stop;

    // ローテーションのステイト初期化
    void Start()
    {
        // Because the events are static, Change or Stop reaches every live instance; OnDestroy
        // removes these handlers.
        change += ChangeRot;
        stop += StopRot;

        sumRotZ = 0f;

        comboEffectPos = Vector3.zero;

        rotState = RotState.Right;
        previousRotState = RotState.Right;

        // maxRotSpeed is in degrees per second: a rotSpeedScale of 1.5 gives 540, one and a half
        // turns each second.
        _transform = rotObject.transform;
        // 最大回転速度
        maxRotSpeed = 360f * rotSpeedScale;
        // 初期化
        currentRotSpeed = 0f;

        if (game == null)
        {
            // ゲームステート取得
            game = GameCube.GetGame();
        }
    }

    // Update is called once per frame
    void Update()
    {
        // ロジック
        if (game.gameState == GameCube.GameState.Game || game.gameState == GameCube.GameState.Count)
        {
            switch (rotState)
            {
                case RotState.Left:
                    LeftRotCont(currentRotSpeed);
                    break;
                case RotState.Right:
                    RightRotCont(currentRotSpeed);
                    break;
                case RotState.Stop:
                    StopRotCont();
                    break;
                default:
                    break;
            }
        }
    }

    //=========================================================
    // 　回転関数
    //=========================================================

    public void StopRot()
    {
        rotState = RotState.Stop;
        // 前回の状態を格納する
        SetPreviousState(rotState);
    }

    /// <summary>
    /// Reversing clears sumRotZ and rotCombo, so a direction change breaks the combo. Leaving Stop
    /// resumes Right without clearing them. currentRotSpeed is not changed here, so the controllers
    /// ease the old speed down first.
    /// </summary>
    public void ChangeRot()
    {
        if (rotState == RotState.Left)
        {
            rotState = RotState.Right;
            // 合計回転数を初期化する
            sumRotZ = 0;
            game.data.rotCombo = 0;
            // 前回の状態を格納する
            SetPreviousState(rotState);
        }
        else if (rotState == RotState.Right)
        {
            rotState = RotState.Left;
            // 合計回転数を初期化する
            sumRotZ = 0;
            game.data.rotCombo = 0;
            // 前回の状態を格納する
            SetPreviousState(rotState);
        }
        else
        {
            rotState = RotState.Right;
            // 前回の状態を格納する
            SetPreviousState(rotState);
        }
    }

    public void StopRotCont()
    {
    }

    /// <summary>
    /// Left uses positive speed. While speed is still negative, it rises by maxRotSpeed times
    /// easeOutSpeed per second and is clamped at zero, where the combo line is placed. After that
    /// it grows by maxRotSpeed times easeInSpeed per second: with maxRotSpeed 360 and easeInSpeed
    /// 2, full speed takes half a second.
    /// </summary>
    public void LeftRotCont(float crs)
    {
        if (crs < 0)
        {
            isTurn = true;
            currentRotSpeed += Time.deltaTime * maxRotSpeed * easeOutSpeed;

            if (currentRotSpeed > 0f)
            {
                currentRotSpeed = 0f;
            }

            // Rotation done while braking is not added to sumRotZ.
            rot = new Vector3(0f, 0f, currentRotSpeed * Time.deltaTime);
            _transform.Rotate(rot);
            if (currentRotSpeed >= 0f)
            {
                SetComboLine();
                isTurn = false;
            }
        }
        else
        {
            // 切り替え中で行われる処理
            // 青い線が消える処理を実行する。
            if (isTurn)
            {
                // ここで切り替えエフェクトをセットする
                SetComboLine();
                // If isTurn is still set from braking that did not finish in a braking branch, the
                // combo line is placed here once.
                isTurn = false;

            }

            if (crs < maxRotSpeed)
            {
                currentRotSpeed += Time.deltaTime * maxRotSpeed * easeInSpeed;
                rot = new Vector3(0f, 0f, currentRotSpeed * Time.deltaTime);
                _transform.Rotate(rot);
                SumRot(rot.z);
            }
            else
            {
                // RoundOneCheck runs only at full speed, before this frame's rotation is added.
                RoundOneCheck(game.playerCube.GetPlayerPosition());
                rot = new Vector3(0f, 0f, maxRotSpeed * Time.deltaTime);
                _transform.Rotate(rot);
                SumRot(rot.z);
            }
        }

    }

    /// <summary>
    /// Mirrors LeftRotCont with negative speed.
    /// </summary>
    public void RightRotCont(float crs)
    {
        if (crs > 0)
        {
            isTurn = true;
            currentRotSpeed -= Time.deltaTime * maxRotSpeed * easeOutSpeed;

            if (currentRotSpeed < 0f)
            {
                currentRotSpeed = 0f;
            }

            rot = new Vector3(0f, 0f, currentRotSpeed * Time.deltaTime);
            _transform.Rotate(rot);
            if (currentRotSpeed <= 0f)
            {
                SetComboLine();
                isTurn = false;
            }
        }
        else
        {
            if (isTurn)
            {
                // ここで切り替えエフェクトをセットする
                SetComboLine();
                isTurn = false;
            }

            if (crs > -maxRotSpeed)
            {
                currentRotSpeed -= Time.deltaTime * maxRotSpeed * easeInSpeed;
                rot = new Vector3(0f, 0f, currentRotSpeed * Time.deltaTime);
                _transform.Rotate(rot);
                // rot.z is negative here, so negating it makes sumRotZ grow positive in both
                // directions.
                SumRot(-rot.z);
            }
            else
            {
                RoundOneCheck(game.playerCube.GetPlayerPosition());
                rot = new Vector3(0f, 0f, -maxRotSpeed * Time.deltaTime);
                _transform.Rotate(rot);
                SumRot(-rot.z);
            }
        }
    }

    private float DifferenceRot(float sum)
    {
        // Keeps the overshoot past a full turn: a sum of 365 becomes 5.
        return sum - 360f;
    }

    private void RoundOneCheck(Vector3 pPos)
    {
        // 1フレによる変位の分を超えていたら
        float dis = maxRotSpeed * Time.deltaTime;
        // The threshold subtracts one frame's travel. At maxRotSpeed 360 and 60 fps that travel is
        // 6, so a sum of 354 already counts as a turn and carries -6 into the next turn.
        if (sumRotZ >= 360f - dis && game.gameState == GameCube.GameState.Game)
        {
            // あまりの回転数をとっておく
            sumRotZ = DifferenceRot(sumRotZ);
            game.data.rotCombo++;    

            if (game.data.rotCombo >= 10)
            {
                game.data.is10Rot = true;
            }          
            
            // rotCombo is capped at 99, and each turn adds twice the combo to rotBonus: a third
            // straight turn adds 6.
            game.data.rotCombo = game.data.rotCombo < 99 ? game.data.rotCombo : 99;
            game.data.rotBonus += 2 * game.data.rotCombo;
            EffectManager.RotBonusEvent(comboLineTransform.eulerAngles.z- 90f, game.data.rotCombo, ()=>{ return; });
            EffectManager.RotBonus2Event( ()=> { return; });
            GameEventManager.ShowBonusNum(game.data.rotCombo);
            SoundManager.PlayRotBonusSound(game.data.rotCombo);
        }
        else
        {
            subRotZ = 0;
        }
    }

    public void SetComboLine()
    {
        comboEffectPos = game.playerCube.GetPlayerPosition();
        // The line is set 90 degrees past rotObject's world z angle; RoundOneCheck subtracts those
        // 90 again when it reports the line's angle to the effect.
        comboLineTransform.SetLocalEulerAnglesZ(_transform.eulerAngles.z + 90f);
    }

    public void SetActiveLine(bool active)
    {
        comboLineTransform.gameObject.SetActive(active);
    }

    private void SumRot(float rz)
    {
        // Only rotation during the Game state counts toward a turn; rotation during Count is not
        // added.
        if (game.gameState == GameCube.GameState.Game)
        {
            sumRotZ += rz;
        }
    }

    // 前回の状態を格納する
    private bool SetPreviousState(RotState cs)
    {
        // Returns true only when the state differs from the stored one.
        if (cs != previousRotState)
        {
            previousRotState = cs;
            return true;
        }
        return false;
    }

    // 初期化
    public void Init()
    {
        // currentRotSpeed and game.data.rotCombo are not reset here.
        SetActiveLine(false);
        comboEffectPos = Vector3.zero;
        rotState = RotState.Right;
        previousRotState = RotState.Right;
        sumRotZ = 0;
        subRotZ = 0;
        isTurn = false;
    }

    // ストップ
    public static void Stop()
    {
        // Raises the event directly, so at least one instance must be subscribed or the call
        // throws NullReferenceException.
        stop();
    }

    // 回転切り替え
    public static void Change()
    {
        change();
    }

    void OnDestroy()
    {
        change -= ChangeRot ;
        stop -= StopRot;
    }
}
