/*
 * Shows a level-up alert whose TextMesh label reads the level, and moves the pooled alert along
 * local Z with DOTween. Init nudges it back, and MoveAlert sends it forward over the enemy move
 * time. On completion the alert returns to the pool and clears the enemy controller's isLevelAlert
 * flag. _transform is set only in Start, so Init, KillMove and MoveAlert need Start to have run
 * first.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using cs = GameObjectCommon;
using System.Text;

public class Alert : MonoBehaviour {

    public Text levelText;
    public TextMesh levelTextMesh;
    [HideInInspector] public GameCube game;
    [HideInInspector] public float zPos;
    Transform _transform;
    bool isFirstAlert;

    StringBuilder sb;

    void Awake(){
        sb = new StringBuilder();
    }

	public void Init() {
		_transform.DOLocalMoveZ(_transform.localPosition.z - 0.5f, 0.1f);
	}

	public void KillMove() {
		_transform.DOKill();
	}

	void Start () {
		_transform = this.gameObject.transform;
    }

    public void SetText(int num){
        if(num < 10){
            // The one builder is reused, so its length is reset before each label is built.
            sb.Length = 0;
            sb.Append("Level");
            // Levels below 10 are padded to two digits, so 3 gives Level03. Any value from 10 up
            // shows LevelMAX instead.
            sb.Append(num.ToString("00"));
            levelTextMesh.text = sb.ToString();
        }else{
            levelTextMesh.text = "LevelMAX";
        }
    }

	public void MoveAlert() {
		// Moves zPos in the enemies' move time, then returns to the pool and clears isLevelAlert.
		_transform.DOLocalMoveZ(_transform.localPosition.z + zPos, game.enemyCont.moveTime).SetEase(Ease.Linear).OnComplete(Comp);
	}

	void Comp() {
		ObjectPool.instance.ReleaseGameObject(this.gameObject);
		game.enemyCont.isLevelAlert = false;
	}

	void OnDisable() {
	}

	void OnEnable() {
		DOTween.Init();
	}
}
