/*
 * Keeps one copy of each particle effect under this object and plays it on request through static
 * events. Start passes each prefab to GameObjectCommon.InstSetParent, hides the result and
 * subscribes the private handlers. Each static trigger raises its event, and the handler
 * re-enables the effect, positions or tints it, gives most callbacks to its ParticleBase, and
 * plays it. The triggers invoke the events without a null check, so they need an EffectManager to
 * have run Start, or they throw NullReferenceException.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
public class EffectManager : MonoBehaviour
{
	public GameObject touchEffectPre;
	public GameObject playerBreakPre;
	public GameObject rotBonusPre;
	public GameObject rotBonus2Pre;
	public GameObject shieldBreakPre;
	public GameObject enemyBreakRingPre;
	/// <summary>
	/// The position of a prefab in this list is the type number passed to EnemyBreakEvent.
	/// </summary>
	public List<GameObject> enemyBreakPreList;
	private ParticleSystem touchEffect;
	private ParticleSystem playerBreak;
	private ParticleSystem rotBonus;
	private ParticleSystem rotBonus2;
	private ParticleSystem shieldBreak;
	private ParticleSystem enemyBreakRing;
	List<ParticleSystem> enemyBreakList;
	private Transform touchEffectTransform;
	private Transform playerBreakTransform;
	private Transform rotBonusTransform;
	private Transform rotBonus2Transform;
	private Transform rotBonusRotTransform;
	private Transform shieldBreakTransform;
	private Transform enemyBreakRingTransform;
	List<Transform> enemyBreakTransformList;
	public delegate void EnemyBreakDelegate (Vector3 pos, Quaternion rot, Color color, int type, Action callback);
	private EnemyBreakDelegate enemyBreakDelegate;
	public static event Action<Vector3, Action> playerBreakEvent;
	public static event Action<Vector3> touchEffectEvent;
	public static event Action<float, int, Action> rotBonusEffectEvent;
	public static event Action<Action> rotBonus2EffectEvent;
	public static event Action<Vector3, Action> shieldBreakEffectEvent;
	public static event EnemyBreakDelegate enemyBreakEvent;

	//エフェクトの初期化

	// Use this for initialization
	void Start ()
	{
		// These lists are created before SetEffect because SetEffect appends to them.
		enemyBreakList = new List<ParticleSystem> ();
		enemyBreakTransformList = new List<Transform> ();
		SetEffect ();
		playerBreakEvent += PlayerBreak;		//キューブを壊れたときのエフェクト
		touchEffectEvent += TouchEffect;		//画面タップしたときのエフェクト
		rotBonusEffectEvent += RotBonus;		//回転がが成功したときのエフェクト
		rotBonus2EffectEvent += RotBonus2;
		enemyBreakEvent += EnemyBreak;		//敵凶作かかったときのエフェクト
		shieldBreakEffectEvent += ShieldBreak;		//シールドが壊れたときのエフェクト
	}

	private void SetEffect ()
	{
		playerBreak = GameObjectCommon.InstSetParent (playerBreakPre, gameObject, false).GetComponent<ParticleSystem> ();
		touchEffect = GameObjectCommon.InstSetParent (touchEffectPre, gameObject, false).GetComponent<ParticleSystem> ();
		rotBonus = GameObjectCommon.InstSetParent (rotBonusPre, gameObject, false).GetComponentInChildren<ParticleSystem> ();
		rotBonus2 = GameObjectCommon.InstSetParent (rotBonus2Pre, gameObject, false).GetComponent<ParticleSystem> ();
		shieldBreak = GameObjectCommon.InstSetParent (shieldBreakPre, gameObject, false).GetComponent<ParticleSystem> ();
		enemyBreakRing = GameObjectCommon.InstSetParent (enemyBreakRingPre, gameObject, false).GetComponent<ParticleSystem> ();
		rotBonusTransform = rotBonus.transform;
		// The bonus effect is offset by -4 on Y and then parented under a separate BonusRot
		// object. Rotating BonusRot around Z in RotBonus therefore swings the effect around that
		// pivot instead of spinning it in place.
		rotBonusTransform.SetPositionY (-4);
		rotBonusRotTransform = GameObjectCommon.InstSetParent (new GameObject ("BonusRot"), gameObject, false).transform;
		rotBonusTransform.SetParent (rotBonusRotTransform);		
		playerBreakTransform = playerBreak.transform;
		touchEffectTransform = touchEffect.transform;
		rotBonus2Transform = rotBonus2.transform;
		shieldBreakTransform = shieldBreak.transform;
		enemyBreakRingTransform = enemyBreakRing.transform;
		playerBreak.gameObject.SetActive (false);
		touchEffect.gameObject.SetActive (false);
		rotBonus.gameObject.SetActive (false);
		rotBonus2.gameObject.SetActive (false);
		shieldBreak.gameObject.SetActive (false);
		enemyBreakRing.gameObject.SetActive (false);
		// Effects are appended in prefab order, which keeps enemyBreakList and
		// enemyBreakTransformList index-aligned with enemyBreakPreList.
		for (int i = 0; i < enemyBreakPreList.Count; i++) {
			enemyBreakList.Add (GameObjectCommon.InstSetParent (enemyBreakPreList [i], gameObject, false).GetComponent<ParticleSystem> ());
			enemyBreakTransformList.Add (enemyBreakList [i].transform);
			enemyBreakList [i].gameObject.SetActive (false);
		}
	}

	public static void PlayerBreakEvent (Vector3 pos, Action callback)
	{
		playerBreakEvent (pos, callback);
	}

	public static void TouchEffectEvent (Vector3 pos)
	{
		touchEffectEvent (pos);
	}

	public static void RotBonusEvent (float rotZ, int num, Action callback)
	{
		rotBonusEffectEvent (rotZ, num, callback);
	}

	public static void RotBonus2Event (Action callback)
	{
		rotBonus2EffectEvent (callback);
	}
	public static void ShieldBreakEvent (Vector3 pos, Action callback)
	{
		shieldBreakEffectEvent (pos, callback);
	}

	public static void EnemyBreakEvent (Vector3 pos, Quaternion rot, Color color, int type, Action callback)
	{
		enemyBreakEvent (pos, rot, color, type, callback);
	}

	/// <summary>
	/// Raises every effect except the enemy break once, at the world origin with a zero angle and
	/// empty callbacks.
	/// </summary>
	public static void AllPlay ()
	{
		playerBreakEvent (Vector3.zero, () => {
		});
		touchEffectEvent (Vector3.zero);
		rotBonusEffectEvent (0, 0, () => {
		});
		rotBonus2EffectEvent (() => {
		});
		shieldBreakEffectEvent (Vector3.zero, () => {
		});	//シールドが壊れたときのエフェクト
	}

	/// <summary>
	/// type indexes the enemy-break lists, so it must be from 0 to enemyBreakPreList.Count - 1, or
	/// the list access throws ArgumentOutOfRangeException. The shared ring plays with every type
	/// and takes the same color and rotation.
	/// </summary>
	private void EnemyBreak (Vector3 pos, Quaternion rot, Color color, int type, Action callback)
	{
		enemyBreakList [type].gameObject.SetActive (true);
		enemyBreakRing.gameObject.SetActive (true);
		enemyBreakTransformList [type].position = pos;
		var particle = enemyBreakList [type].gameObject.GetComponent<ParticleBase> ();
		enemyBreakList [type].GetComponent<Renderer> ().material.SetColor ("_TintColor", color);
		// Index 1 requires at least two entries in particle.p for this prefab.
		particle.p [1].startColor = color;
		enemyBreakRing.startColor = color;
		enemyBreakTransformList [type].rotation = rot;
		enemyBreakRingTransform.rotation = rot;
		// Unlike the other handlers, this one adds the callback to endParticleFunc with += instead
		// of assigning it, so delegates already on it are not replaced.
		particle.endParticleFunc += callback;
		enemyBreakList [type].Play ();
		enemyBreakRing.Play ();
	}

	private void PlayerBreak (Vector3 pos, Action callback)
	{
		// SetEffect deactivated every effect object, so each handler re-enables its object before
		// calling Play.
		playerBreak.gameObject.SetActive (true);
		playerBreakTransform.position = pos;
		var particle = playerBreak.gameObject.GetComponent<ParticleBase> ();
		foreach (var item in particle.p) {
			item.Simulate (0f);
		}
		particle.endParticleFunc = callback;
		playerBreak.Play ();
	}

	private void RotBonus (float rotZ, int num, Action callback)
	{
		rotBonus.gameObject.SetActive (true);
		rotBonusRotTransform.SetLocalEulerAnglesZ (rotZ);
		// The as-cast yields null if the component is not a RotBonusPt, so the rotBonus prefab
		// must carry one for the following lines to run.
		var particle = rotBonus.gameObject.GetComponent<ParticleBase> () as RotBonusPt;
		foreach (var item in particle.p) {
			item.Simulate (0f);
		}
		particle.endParticleFunc = callback;
		particle.InitPt ();
		rotBonus.Play ();
	}

	private void RotBonus2 (Action callback)
	{
		rotBonus2.gameObject.SetActive (true);
		// This effect always plays at the world origin.
		rotBonus2Transform.position = Vector3.zero;
		var particle = rotBonus2.gameObject.GetComponent<ParticleBase> ();
		particle.endParticleFunc = callback;
		rotBonus2.Play ();
	}

	private void ShieldBreak (Vector3 pos, Action callback)
	{
		shieldBreak.gameObject.SetActive (true);
		shieldBreakTransform.position = pos;
		var particle = shieldBreak.gameObject.GetComponent<ParticleBase> ();
		foreach (var item in particle.p) {
			item.Simulate (0f);
		}
		particle.endParticleFunc = callback;
		shieldBreak.Play ();
	}

	/// <summary>
	/// The touch effect takes no callback; it only moves and replays.
	/// </summary>
	private void TouchEffect (Vector3 pos)
	{
		touchEffect.gameObject.SetActive (true);
		touchEffectTransform.position = pos;
		touchEffect.Play ();
	}

	private void OnDestroy ()
	{
		// The events are static, so without removal they would keep invoking this destroyed
		// component.
		touchEffectEvent -= TouchEffect;
		playerBreakEvent -= PlayerBreak;
		rotBonusEffectEvent -= RotBonus;
		rotBonus2EffectEvent -= RotBonus2;
		enemyBreakEvent -= EnemyBreak;
		shieldBreakEffectEvent -= ShieldBreak;
	}
}
