using UnityEngine;
using System;
using System.Linq;

namespace HierarchyWindowExtension
{
	/// <summary>
	/// Can mark any target, but its constructor stores none of its arguments, so it carries no
	/// data.
	/// </summary>
	[AttributeUsage(AttributeTargets.All)]
	public class Icon : System.Attribute
	{
		public Icon(string path, System.Type inspectedType, int priority = 0)
		{
		}
	}
}
