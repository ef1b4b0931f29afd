/*
 * Plays BGM and sound effects, each through its own AudioSource. The static Play methods raise
 * static events that Start subscribes this instance's handlers to and OnDestroy removes, so
 * callers need no reference to the manager. Stopping BGM fades it out over one second with
 * DOTween, then stops it and restores the volume captured in Start. Mute flips a static flag and
 * applies it to every AudioSource under this object.
 */
using UnityEngine;
using DG.Tweening;

public class SoundManager : MonoBehaviour {

    public AudioClip MainBGM;

    public AudioClip playerBreak;

    public AudioClip playerPass;

    public AudioClip levelUp;

    public AudioClip rotBonus;

    public AudioClip buyShield;

    public AudioClip shieldBreak;

    public AudioClip click;

    //=================================================
    // オーディオソース
    //=================================================

    // BGM用
    public AudioSource BGMSource;

    // プレイヤー破壊音
    public AudioSource playerBreakSource;

    // プレイヤー通過音
    public AudioSource playerPassSource;

    // レベルアップ音
    public AudioSource levelUpSource;

    // 回転ボーナス音
    public AudioSource rotBonusSource;

    // シールド購入音
    public AudioSource buyShieldSource;

    // シールド壊し音
    public AudioSource shieldBreakSource;

    // クリック音
    public AudioSource clickSource;

    // デフォのbgmボリューム
    private float initBgmVolume;

    // ミュートステート
    public static bool isMute = false;

    //=================================================
    // イベント
    //=================================================
    // ミュート

    public static event System.Action mute;

    // bgm再生
    public static event System.Action<bool> playBGM;

    // プレイヤーブレイク
    public static event System.Action playPlayerBreakSound;

    // プレイヤーパス
    public static event System.Action playPlayerPassSound;

    // レベルアップ
    public static event System.Action playLevelUpSound;

    // 回転ボーナス
    public static event System.Action<int> playRotBonusSound;

    // シールド購入
    public static event System.Action playBuyShieldSound;

    // シールド壊し
    public static event System.Action playShieldBreakSound;

    // クリック音
    public static event System.Action playClickSound;

    void Start()
    {
        mute += Mute;
        playBGM += BGM;
        playPlayerBreakSound += PlayerBreakSound;
        playPlayerPassSound += PlayerPassSound;
        playLevelUpSound += LevelUpSound;
        playRotBonusSound += RotBonusSound;
        playBuyShieldSound += BuyShieldSound;
        playShieldBreakSound += ShieldBreakSound;
        playClickSound += ClickSound;

        // The volume is read before any fade runs, giving SetBGM a level to restore.
        initBgmVolume = BGMSource.volume;
    }
    //=================================================
    // 音重複再生回避のためのメソッド群
    //=================================================

    // ミュート切り替え
    public static void ToggleMute()
    {
        // The null-conditional call does nothing while no SoundManager is subscribed, for example
        // before Start or after OnDestroy.
        mute?.Invoke();
    }
    // BGM再生
    public static void PlayBGM(bool value)
    {
        playBGM?.Invoke(value);
    }

    // プレイヤー壊し
    public static void PlayPlayerBreakSound()
    {
        playPlayerBreakSound?.Invoke();
    }

    // プレイヤー通過
    public static void PlayPlayerPassSound()
    {
        playPlayerPassSound?.Invoke();
    }

    // レベルアップ
    public static void PlayLevelUpSound()
    {
        playLevelUpSound?.Invoke();
    }

    // シールド購入
    public static void PlayBuyShieldSound()
    {
        playBuyShieldSound?.Invoke();
    }

    public static void PlayShieldBreakSound()
    {
        playShieldBreakSound?.Invoke();
    }

    // 回転ボーナス
    public static void PlayRotBonusSound(int rotNum)
    {
        playRotBonusSound?.Invoke(rotNum);
    }

    // クリック音
    public static void PlayClickSound()
    {
        playClickSound?.Invoke();
    }

    //=================================================
    // 各オーディオ制御
    //=================================================

    // BGM制御
    private void BGM(bool value)
    {
        if (value)
        {
            BGMSource.Play();
        }
        else
        {
            // DOFade takes the volume to 0 over one second and then calls SetBGM.
            BGMSource.DOFade(0, 1).OnComplete(SetBGM);
        }
    }

    // BGM開始位置リセット かつ再生できない様にorボリュームもとに戻す
    private void SetBGM()
    {
        BGMSource.Stop();
        // Restoring the volume lets the next PlayBGM(true) start at the normal level.
        BGMSource.volume = initBgmVolume;
    }

    // Break
    private void PlayerBreakSound()
    {
        // PlayOneShot lets repeated plays of the same clip overlap on one source.
        playerBreakSource.PlayOneShot(playerBreak);
    }

    // Pass
    private void PlayerPassSound()
    {
        playerPassSource.PlayOneShot(playerPass);
    }

    // LevelUp
    private void LevelUpSound()
    {
        levelUpSource.PlayOneShot(levelUp);
    }

    // 回転数に応じてボーナス音を再生
    private void RotBonusSound(int rotNum)
    {
        // ボーナスにより音程を変える
        float pit = 0.9f + rotNum / 20f;
        // Pitch rises 0.05 per combo step from 0.9: combo 1 gives 0.95 and combo 10 gives 1.4.
        // From combo 16 upward it stays at 1.7.
        rotBonusSource.pitch = pit < 1.7f ? pit : 1.7f;
        rotBonusSource.PlayOneShot(rotBonus);
    }

    // シールド購入
    private void BuyShieldSound()
    {
        buyShieldSource.PlayOneShot(buyShield);
    }

    // シールド壊し
    private void ShieldBreakSound()
    {
        shieldBreakSource.PlayOneShot(shieldBreak);
    }

    // クリック音
    private void ClickSound()
    {
        clickSource.PlayOneShot(click);
    }

    // ミュート
    private void Mute()
    {
        // This includes sources on this object and its active children; inactive ones are skipped
        // and keep their mute setting.
        AudioSource[] sources = this.gameObject.GetComponentsInChildren<AudioSource>();
        // The flag is static and starts false, so each call flips it and two calls restore sound.
        isMute = !isMute;
        // ミュートフラグがオンだったらだめ
        if (isMute)
        {
            foreach (AudioSource source in sources)
            {
                source.mute = true;
            }
        }
        else
        {
            foreach (AudioSource source in sources)
            {
                source.mute = false;
            }
        }
    }

    void OnDestroy()
    {
        mute -= Mute;
        playBGM -= BGM;
        playPlayerBreakSound -= PlayerBreakSound;
        playPlayerPassSound -= PlayerPassSound;
        playLevelUpSound -= LevelUpSound;
        playRotBonusSound -= RotBonusSound;
        playBuyShieldSound -= BuyShieldSound;
        playShieldBreakSound -= ShieldBreakSound;
        playClickSound -= ClickSound;
    }
}
