/*
 * Pulls the live particles of the RBPT_CubePt and RBPT_Pt types toward targetPos once they have
 * been shown for 0.35 seconds, ending each particle that comes close enough. InitPt must run first
 * to size the particle buffers and reset the timers. LateUpdate then reads the particles each
 * frame, moves them with SmoothDamp and writes them back.
 */
using UnityEngine;

public class RotBonusPt : ParticleBase
{   
	//　リザルトのステータスにぶつける座標.
	public Vector3 targetPos;

	//　パーティクルの配列.
	ParticleSystem.Particle [] cubePt;
	/// <summary>
	/// Reused buffers for GetParticles, which reads only as many particles as the array can hold.
	/// </summary>
	ParticleSystem.Particle [] pt;

	//　コルーチンを開始するタイミング.
	float timer = 0.0f;

	//　パーティクル挙動用のタイマー.
	float ptTimer = 0.0f;

	//　方向転換する座標からの度合い用.
	float counter = 0.0f;

	//　カメラの回転座標補正用.
	bool isStartPosCheck = false;

	//　DampのsmoothTimeの定数.
	private float smoothTime = 0.2f;

	//　パーティクル座標用.
	System.Collections.Generic.List<Vector3> cubePtStartPosList;
	System.Collections.Generic.List<Vector3> ptStartPosList;

	//　パーティクルを初期化する.
	public void InitPt()
	{
		// Reallocates only when a buffer is missing or smaller than maxParticles, so repeat calls
		// reuse the existing arrays.
		if( cubePt == null || cubePt.Length < p[ RotBonusPtPref.E_RotBonusPtType.RBPT_CubePt ].maxParticles )
		{
			cubePt	= new ParticleSystem.Particle[ p[ RotBonusPtPref.E_RotBonusPtType.RBPT_CubePt ].maxParticles ];
		}
		
		if( pt == null || pt.Length < p[ RotBonusPtPref.E_RotBonusPtType.RBPT_Pt ].maxParticles )
		{
			pt 		= new ParticleSystem.Particle[ p[ RotBonusPtPref.E_RotBonusPtType.RBPT_Pt ].maxParticles ];
		}

		timer		= 0.0f;
		ptTimer 	= 0.0f;
		counter 	= 0.0f;	
	}

	// Update is called once per frame
	void LateUpdate () 
	{
		//　表示されてからコルーチンを開始する.
		timer += Time.deltaTime;

		// パーティクルの取得.
		System.Int32 partCubeNum 	= p[ RotBonusPtPref.E_RotBonusPtType.RBPT_CubePt ].GetParticles( cubePt );
		System.Int32 partPtNum 		= p[ RotBonusPtPref.E_RotBonusPtType.RBPT_Pt ].GetParticles( pt );
		//　パーティクルが再生中なら.
		if( p[ RotBonusPtPref.E_RotBonusPtType.RBPT_CubePt ].isPlaying 
			|| p[ RotBonusPtPref.E_RotBonusPtType.RBPT_Pt ].isPlaying )
		{
			//　ディレイさせる.
			if( timer < 0.35f )
			{
				// During the delay the particles are read but not written back, so they move under
				// their own simulation.
				return;
			}

			// パーティクルの方向転換.
			for( System.Int32 loop = 0 ; loop < partCubeNum ; loop++ )
			{
				// The velocity given to SmoothDamp is rebuilt each frame from counter, so the pull
				// grows over time: after 0.1 seconds of pulling the starting speed is 10 units per
				// second toward the target.
				Vector3 velocity = Vector3.Normalize( targetPos - cubePt[ loop ].position ) * counter * 100.0f;
				cubePt[ loop ].position = Vector3.SmoothDamp( cubePt[ loop ].position, targetPos, ref velocity, smoothTime );
				float distance = Vector3.Distance( targetPos, cubePt[ loop ].position );
				// Zero lifetime makes the system remove the particle; cube particles end within
				// 0.1 of the target and plain particles within 0.05.
				if( distance <= 0.1f )
				{
					cubePt[ loop ].lifetime = 0.0f;
				}				
			}

			// パーティクルの方向転換.
			for( System.Int32 loop = 0 ; loop < partPtNum ; loop++ )
			{
				Vector3 velocity = Vector3.Normalize( targetPos - pt[ loop ].position ) * counter * 100.0f;
				pt[ loop ].position = Vector3.SmoothDamp( pt[ loop ].position, targetPos, ref velocity, smoothTime );
				float distance = Vector3.Distance( targetPos, pt[ loop ].position );
				if( distance <= 0.05f )
				{
					pt[ loop ].lifetime = 0.0f;
				}				
			}	

			// Only the counts that were read are written back, so slots past them stay out of the
			// system.
			p[ RotBonusPtPref.E_RotBonusPtType.RBPT_CubePt ].SetParticles( cubePt, partCubeNum );			
			p[ RotBonusPtPref.E_RotBonusPtType.RBPT_Pt ].SetParticles( pt, partPtNum );

			// counter advances only after the delay and while a system plays, so it measures pull
			// time, not display time.
			ptTimer 	+= Time.deltaTime;		
			counter 	+= Time.deltaTime;	
		}
	}
}
