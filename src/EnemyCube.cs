/*
 * An enemy piece that SetParameter binds to its child object and MoveCube sends forward along
 * local Z. Depending on level and enemyType, it may also rotate during the trip. Its tint fades
 * from black toward its assigned color over about a second. After a level-up event it takes the
 * tube material's hue. When the trip ends it goes back to the pool and, during play, counts a
 * passed ring, plays sound and effect, and has the game check for a level change.
 */
using UnityEngine;
using DG.Tweening;

public class EnemyCube : MonoBehaviour {
	public GameCube game;

	public int enemyType;

	public float zPos;

	public float angle;

	/// <summary>
	/// This is the fade length in seconds, and it also scales each frame's color step. The tint
	/// ends near the full color only when this is 1.
	/// </summary>
	float colorChangeTime = 1;

	public GameObject enemyObject;

	GameObject lineObject;

	Transform _transform;

	[HideInInspector] public Material tubeMat;

	public Color color;
	Color changeColor;

	float timer;

	bool isChangeColor;

	public void SetParameter() {
		// Tweens act on the child enemyObject, not on this object. Call this before Init, KillMove
		// or MoveCube.
		_transform = this.enemyObject.transform;
	}

	public void SetColor(Color c) {
		this.color = c;
	}

	public void Init() {
		_transform.DOLocalMoveZ(_transform.localPosition.z - 0.5f, 0.1f);
	}
    
	public void KillMove() {
		_transform.DOKill();
	}

	public void MoveCube(float moveTime) {
		_transform.DOLocalMoveZ(_transform.localPosition.z + this.zPos, moveTime).SetEase(Ease.Linear).OnComplete(Comp);

		float baseAngle = 90;

		// Level 1 never rotates, levels 2 to 6 rotate only some enemy types, and levels 7 to 10
		// rotate every type with a growing extra angle.
		switch(game.gameLevel) {
		case GameCube.GameLevel.l1 :
			break;
		case GameCube.GameLevel.l2:
			if(enemyType == 0) {
				RotCube(baseAngle - 5, moveTime);
			}
			break;
		case GameCube.GameLevel.l3:
			if(enemyType == 1) {
				RotCube(baseAngle - 2, moveTime);
			}
			break;
		case GameCube.GameLevel.l4:
			if(enemyType == 1 ||enemyType == 2) {
				RotCube(baseAngle, moveTime);
			}
			break;
		case GameCube.GameLevel.l5:
			if(enemyType == 2 || enemyType == 3) {
				RotCube(baseAngle, moveTime);
			}
			break;
		case GameCube.GameLevel.l6:
			if(enemyType == 3 || enemyType == 4) {
				RotCube(baseAngle, moveTime);
			}
			break;
		case GameCube.GameLevel.l7 :
			RotCube(baseAngle + 3, moveTime);
			break;
		case GameCube.GameLevel.l8 :
			RotCube(baseAngle + 5, moveTime);
			break;
		case GameCube.GameLevel.l9 :
			RotCube(baseAngle + 10, moveTime);
			break;
		case GameCube.GameLevel.l10 :
			RotCube(baseAngle + 20, moveTime);
			break;
		default:
			break;
		}

		// The tint restarts at black and the timer at 0, so Update fades the color in again each
		// time the piece is reused from the pool.
		enemyObject.GetComponent<Renderer>().material.SetColor("_TintColor", Color.black);
		changeColor = Color.black;
		timer = 0;
	}

	void RotCube(float addRot, float moveTime) {
		int random = Random.Range(0, 2);
		// This maps 0 to -1 and keeps 1, so either direction is equally likely. For example, angle
		// 0 at level 9 ends at -100 or 100 degrees.
		random = random <= 0 ? random - 1 : random;

		_transform.DOLocalRotate(new Vector3(0, 0, angle + (addRot * random)), moveTime).SetEase(Ease.Linear);
	}

	void Update() {
		if(game.gameState != GameCube.GameState.Game) {
			return;
		}

		//--- 色変更
		if(timer < colorChangeTime) {
			changeColor.r += color.r * Time.deltaTime * colorChangeTime;
			changeColor.g += color.g * Time.deltaTime * colorChangeTime;
			changeColor.b += color.b * Time.deltaTime * colorChangeTime;
			enemyObject.GetComponent<Renderer>().material.SetColor("_TintColor", changeColor);
			timer += Time.deltaTime;
		}

		//---レベルアップ時に敵の色を変更させるスイッチ---
		if(isChangeColor) {
			// The tube hue overrides the tint only once the fade-in has finished. From then on it
			// is applied every frame.
			if(timer > colorChangeTime) {
				Color tubeColor = tubeMat.GetColor("_TintColor");
				changeColor = ColorHSV.FromHsv(tubeColor.h(), changeColor.s(), changeColor.v());
				enemyObject.GetComponent<Renderer>().material.SetColor("_TintColor", changeColor);
			}
		}
	}

	void ColorChangeSwitch() {
		isChangeColor = true;
	}

	void Comp() {
		// The piece is released first. Everything after that runs only during play, so pieces
		// finishing after game over add no ring and no effect.
		ObjectPool.instance.ReleaseGameObject(this.gameObject);
		if(game.gameState != GameCube.GameState.Game) {
			return;
		}

		// Once GameCube sees more than 999999 rings it sets this flag, and the counter stops
		// rising.
		if(!game.isRingCounterStop) {
			game.data.ringCounter++;
		}
		SoundManager.PlayPlayerPassSound();


		EffectManager.EnemyBreakEvent(_transform.position, _transform.rotation, changeColor, enemyType, () => {
			;
		});
		game.CheckChangeLevel();
	}

	void OnEnable() {
		isChangeColor = false;
	}

	void Awake() {
		// The subscription lasts from Awake to OnDestroy, so pooled pieces keep it while inactive.
		// OnEnable clears the flag again on reuse.
		GameEventManager.changeColor +=ColorChangeSwitch;
	}
	void OnDestroy() {
		GameEventManager.changeColor -= ColorChangeSwitch;
	}
}
