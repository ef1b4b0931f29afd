/*
 * Assertion helpers that throw a plain Exception when a condition is false; the three overloads
 * differ only in how the failure message is supplied.
 */
using System;

/// <summary>
/// 他機能の補助・デバッグ用クラス
/// </summary>
public static class DebugCommon
{
	/// <summary>
	/// 条件がfalseでエラーを返す
	/// </summary>
	public static void Assert( bool condition )
	{
		if( condition == false )
		{
			throw new Exception();
		}
	}

	/// <summary>
	/// メッセージ付き条件がfalseでエラーを返す
	/// </summary>
	public static void Assert( bool condition, string message )
	{
		if( condition == false )
		{
			throw new Exception( message );
		}
	}

	/// <summary>
	/// 遅延メッセージ付き条件がfalseでエラーを返す
	/// </summary>
	public static void Assert( bool condition, Func<string> getMessage )
	{
		// The message delegate runs only on failure, so building the text costs nothing while the
		// condition holds.
		if( condition == false )
		{
			throw new Exception( getMessage() );
		}
	}
}
