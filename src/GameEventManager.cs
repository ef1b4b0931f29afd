/*
 * Static event hub: each static method raises its matching static event for every subscribed
 * handler, such as EnemyController's color handlers, with no instance state.
 */
using UnityEngine;

public class GameEventManager : MonoBehaviour {
    // カメラ震わす
    public static event System.Action cameraShake;
    // 色変え用
    public static event System.Action changeColor;
    public static event System.Action resetColor;
    // BGM再生
    public static event System.Action bgPtPlay;
    public static event System.Action bgPtStop;
    // ボーナス表示
    public static event System.Action<int> showBonusNum;

    // 色変え用
    public static void ChangeColor()
    {
        // The event is invoked without a null check, so calling while nothing is subscribed throws
        // NullReferenceException.
        changeColor();
    }

    public static void ResetColor()
    {
        resetColor();
    }

    // BGM再生
    public static void BgPtPlay()
    {
        bgPtPlay();
    }

    // BGM停止
    public static void BgPtStop()
    {
        bgPtStop();
    }

    // シェイクカメラ
    public static void CameraShake()
    {
        cameraShake();
    }

    // ボーナス表示
    public static void ShowBonusNum(int num)
    {
        showBonusNum(num);
    }
}
