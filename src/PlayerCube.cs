/*
 * Player cube behaviour. Loads the selected player's mesh and material onto itself and onto its
 * after-image particle system, then keeps those particles playing, paused or turned outward to
 * match the game state. On hitting a wall it either spends the shield or hides the player, plays
 * the break effect and switches to GameOver. The game over screen appears when that effect
 * finishes.
 */
using UnityEngine;
using DG.Tweening;

public class PlayerCube : MonoBehaviour {

	public RotController rotController;

	Transform _transform;
	Transform playerTransform;

	GameCube game;

	public float m_Drift = 0.01f;

	public ParticleSystem playerAfterImage;
	ParticleSystem.Particle[] m_Particles;

	public MeshFilter meshFilter;
	public MeshRenderer meshRenderer;

	public GameObject Shield;

	void Start () {
		game = GameCube.GetGame();
		// GetAsset reads game.data and playerAssetManager, so GameCube must have set data before
		// this Start runs.
		GetAsset();
		InitPt();
		_transform = this.transform;
		playerTransform = rotController.transform;
	}

	void Update() {
		if(game.gameState == GameCube.GameState.Title || game.gameState == GameCube.GameState.GameOver) {
			playerAfterImage.startRotation = 0;
		}

	}

	void LateUpdate() {
		if(game.gameState == GameCube.GameState.Pause) {
			PausePt();
		} else if(game.gameState == GameCube.GameState.Game || game.gameState == GameCube.GameState.Count) {
			PlayPt();
			// Each particle is turned to face away from the centre. A particle at (0,1) has an
			// angle of 90 degrees, so its rotation becomes 180.
			int particlesNum = playerAfterImage.GetParticles(m_Particles);
			for(int i = 0; i < particlesNum; ++i) {
				float rad = Mathf.Atan2(m_Particles[i].position.y, m_Particles[i].position.x);
				m_Particles[i].rotation = rad * Mathf.Rad2Deg + 90;
			}
			playerAfterImage.SetParticles(m_Particles, particlesNum);
		} else {
			PlayPt();
		}
	}

	void PausePt() {
		if(!playerAfterImage.isPaused) {
			playerAfterImage.Pause();
		}
	}

	void PlayPt() {
		if(playerAfterImage.isPaused) {
			playerAfterImage.Play();
		}
	}

	void InitPt() {
		// The buffer grows only when maxParticles exceeds its length, so GetParticles can copy
		// every live particle.
		if(m_Particles == null || m_Particles.Length < playerAfterImage.maxParticles) {
			m_Particles = new ParticleSystem.Particle[playerAfterImage.maxParticles];
		}
	}

	void OnTriggerEnter(Collider other) {
		if(other.gameObject.layer == 9/*"Wall"*/) {

			// A shield absorbs one wall hit and the player survives.
			if(game.data.isShield) {
				SetShield(false);
				EffectManager.ShieldBreakEvent(_transform.position, () => {
					;
				});
				SoundManager.PlayShieldBreakSound();
				game.data.isShield = false;
			} else {
				this.gameObject.SetActive(false);

				//爆発エフェクトの生成
				EffectManager.PlayerBreakEvent(_transform.position, SetGameOverUI);
				SoundManager.PlayPlayerBreakSound();
				game.ChangeGameState(GameCube.GameState.GameOver);
				rotController.SetActiveLine(false);
				// The screenshot is taken 0.1 seconds later, after the player has been hidden.
				Invoke("ScreenShot", 0.1f);
			}
		}
	}

	void SetGameOverUI() {
		game.SetGameOver();

		GameEventManager.BgPtStop();
	}

	public Vector3 GetPlayerPosition() {
		return _transform.position;
	}

	public void ScreenShot() {
		Application.CaptureScreenshot( "screenshot.png" );
	}

	public void SetShield(bool value) {
		Shield.SetActive(value);
		// Turning the shield on also clears isBuyShield and saves it. Turning it off only clears
		// isShield.
		if(value) {
			game.data.isShield = value;
			game.data.isBuyShield = !value;
			game.data.SaveBuyShield();
		} else {
			game.data.isShield = value;
		}
	}

    public void GetAsset()
    {
        int num = game.data.selectPlayer;

        var assetList = game.playerAssetManager.GetAssetInfoList();
        // num picks the model file, while the material number comes from that player's asset
        // entry. For example, num 3 loads Player03.
        Mesh m = Resources.Load<Mesh>("Player/Models/Player" + num.ToString("00"));
        Material mat = Resources.Load< Material>("Player/Materials/PlayerCube" + assetList[num].matType.ToString("00"));
        SetMesh(m, mat);

    }

    public void SetMesh(Mesh mesh, Material mat)
    {
        meshFilter.mesh = mesh;
        meshRenderer.material = mat;

        ParticleSystemRenderer psRender = playerAfterImage.gameObject.GetComponent<ParticleSystemRenderer>();
        psRender.mesh = mesh;
        psRender.material = mat;
    }


}
