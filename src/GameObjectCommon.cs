/*
 * Wrappers around Object.Instantiate that give the clone the original's name rather than Unity's
 * default clone name, optionally with a position, rotation and parent. The parenting overloads
 * build on the naming overloads, then call SetParent and set the name again.
 */
using UnityEngine;

/// <summary>
/// GameObject補助用クラス
/// </summary>
public static class GameObjectCommon
{
	/// <summary>
	/// [名前付き] オブジェクトを複製する
	/// </summary>
	public static GameObject Instantiate( Object original )
	{
		// original must be a GameObject: for any other Object the as-cast yields null and the name
		// assignment then throws.
		GameObject instanced 	= Object.Instantiate( original ) as GameObject;
		instanced.transform.name= original.name;
		return instanced;
	}	
	
	/// <summary>
	/// [名前付き] オブジェクトを複製する
	/// </summary>
	public static GameObject Instantiate( GameObject original, Vector3 position )
	{
		// Rotation is fixed to Quaternion.identity, so the clone starts unrotated in world space
		// at position.
		GameObject instanced 	= Object.Instantiate( original, position, Quaternion.identity ) as GameObject;
		instanced.transform.name= original.name;
		return instanced;
	}	
	
	/// <summary>
	/// [名前付き] オブジェクトを複製する
	/// </summary>
	public static GameObject Instantiate( GameObject original, Vector3 position, Quaternion rotation )
	{
		GameObject instanced 	= Object.Instantiate( original, position, rotation ) as GameObject;
		instanced.transform.name= original.name;
		return instanced;
	}	

	/// <summary>
	/// [名前付き] オブジェクトを複製し親を設定する
	/// </summary>
	public static GameObject InstSetParent( GameObject original, Transform parent, bool isWorldPosStays = false )
	{
		// With isWorldPosStays at its default of false, the clone keeps its local position,
		// rotation and scale, now read relative to parent, instead of its world placement.
		GameObject instanced = GameObjectCommon.Instantiate( original );
		instanced.transform.SetParent( parent, isWorldPosStays );
		instanced.transform.name = original.name;
		return instanced;
	}	
	
	/// <summary>
	/// [名前付き] オブジェクトを複製し親を設定する
	/// </summary>
	public static GameObject InstSetParent( GameObject original, GameObject parent, bool isWorldPosStays = false )
	{
		GameObject instanced = GameObjectCommon.Instantiate( original );
		// Unlike the Transform overload, a null parent here throws, because parent.transform is
		// read before SetParent.
		instanced.transform.SetParent( parent.transform, isWorldPosStays );
		instanced.transform.name = original.name;
		return instanced;
	}	
	
	/// <summary>
	/// [名前付き] オブジェクトを複製し親を設定する
	/// </summary>
	public static GameObject InstSetParent( GameObject original, Vector3 position, GameObject parent, bool isWorldPosStays = false )
	{
		// position is world space at creation; with isWorldPosStays false it becomes the local
		// position under parent, so a position of (1,0,0) under a parent at (5,0,0) ends near
		// (6,0,0) when the parent is unrotated and unscaled.
		GameObject instanced = GameObjectCommon.Instantiate( original, position, Quaternion.identity );
		instanced.transform.SetParent( parent.transform, isWorldPosStays );
		instanced.transform.name = original.name;
		return instanced;
	}	
	
	/// <summary>
	/// [名前付き] オブジェクトを複製し親を設定する
	/// </summary>
	public static GameObject InstSetParent( GameObject original, Vector3 position, Quaternion rotation, GameObject parent, bool isWorldPosStays = false )
	{
		GameObject instanced = GameObjectCommon.Instantiate( original, position, rotation );
		instanced.transform.SetParent( parent.transform, isWorldPosStays );
		instanced.transform.name = original.name;
		return instanced;
	}	
}
