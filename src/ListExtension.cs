/*
 * List helpers for key-based in-place sorting, bulk overwrite, stack use of the list's tail, and
 * finding a free integer in a list of numbers; each one changes the list it is called on.
 */
using System.Collections.Generic;
using System.Linq;
using System;
using UnityEngine;

public static class ListExtension
{
	public static void Sort<TSource, TResult>(this List<TSource> self, Func<TSource, TResult> selector)
		where TResult : IComparable
	{
		// The selector runs twice per comparison, and List.Sort is not stable, so items with equal
		// keys may change order.
		self.Sort((x, y) => selector(x).CompareTo(selector(y)));
	}
	
	public static void Sort<TSource, TResult>(this List<TSource> self, Func<TSource, TResult> selector1, Func<TSource, TResult> selector2)
		where TResult : IComparable
	{
		self.Sort((x, y) => {
			// Ties on the first key fall back to the second, for example sorting by level and then
			// by id.
			var r = selector1(x).CompareTo(selector1(y));
			
			if (r == 0) {
				return selector2(x).CompareTo(selector2(y));
			}
			
			return r ;
		});
	}

	/// <summary>
	/// 全て同じ対象に書き換える.
	/// </summary>
	public static List<T> AllChange<T>( this List<T> list, T value )
	{
		for( System.Int32 loop = 0 ; loop < list.Count ; loop++ )
		{
			list[ loop ] = value;
		}

		return list;
	}

	/// <summary>
	///	Pop head to list
	/// </summary>
	public static T Pop<T>( this  List<T> theList )
	{
		// The tail is the top of the stack; popping an empty list throws
		// ArgumentOutOfRangeException.
		T head = theList[ theList.Count - 1 ];
		theList.RemoveAt( theList.Count - 1 );
		return head;
	}

	/// <summary>
	///	Push head to list
	/// </summary>
	public static void Push<T>( this  List<T> theList, T item )
	{
		theList.Add( item );
	}

	/// <summary>
	///	List内で空いている数値を検索する
	/// </summary>
	public static System.Int32 SearchIdleNumber( this List<System.Int32> list, System.Int32 startNum )
	{
		System.Int32 cnt 		= 0;
		System.Int32 retNum 	= 0;

		// Min and Max throw InvalidOperationException on an empty list, so the list needs at least
		// one number.
		System.Int32 minNum = list.Min();
		System.Int32 maxNum = list.Max();

		// Sorting changes the caller's order; the run scan below relies on ascending order.
		list.Sort();

		//　startNumがリストの最低値より大きかったら空きにできない.
		if( minNum < startNum )
		{
			// A start above the smallest entry is rejected with an error log and -1.
			Debug.LogError( "List MiniNumber Error" );
			return -1;
		}
		//　startNumがリストの最低値より小さかったらstartNumで返す.
		else if( minNum > startNum )
		{
			retNum = startNum;
		}
		else if( minNum == startNum )
		{
			// Tracks the end of the run in cnt; for {3,4,6} with startNum 3, cnt becomes 3 and
			// then 4, and 6 breaks the run, so 5 is returned.
			for( System.Int32 loop = 0 ; loop < list.Count ; loop++ )
			{
				//　startNumがある
				if( list[ loop ] == startNum )
				{
					cnt = list[ loop ];
				}
				//　連番
				else if( list[ loop ] == ( cnt + 1 ) )
				{
					cnt = list[ loop ];
				}
				//　連番じゃなかったから返す
				else
				{
					retNum = cnt + 1;
					break;
				}
			}
			//　リストの最大値をこえていたら.
			if( cnt == maxNum )
			{
				retNum = maxNum + 1;
			}
		}

		return retNum;
	}
}
