using System;
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Base for sortable interface.
/// </summary>
public class BaseHierarchySort : IComparer<GameObject>
{
	/// <summary>
	/// Implementation of IComparer.
	/// </summary>
	/// <param name="lhs">The left-hand.</param>
	/// <param name="rhs">The right-hand.</param>
	public virtual Int32 Compare( GameObject lhs, GameObject rhs )
	{
		// Treats all objects as equal; subclasses override to give a real order.
		return 0;
	}
	
	/// <summary>
	/// Content for the menu.
	/// </summary>
	public virtual GUIContent content
	{
		get
		{
			// No label or icon unless a subclass overrides it.
			return GUIContent.none;
		}
	}
}
