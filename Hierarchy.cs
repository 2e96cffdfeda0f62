/*
 * Returns the first component of a given type on an object or its nearest ancestor, checking the
 * object itself first, or null if none up to the root has one.
 */
using System;
using UnityEngine;

public class Hierarchy: MonoBehaviour
{
	public static Component FindComponentInNearestAncestor( GameObject g, Type type )
	{
		Transform t = g.transform;

		do {
			Component c = t.GetComponent( type );
			if (c!=null) {
				return c;
			}
			t = t.parent;
		} while (t!=null);
		return null;
	}

	public static Component FindComponentInNearestAncestor( Component c, Type type )
	{
		return FindComponentInNearestAncestor( c.gameObject, type );
	}
}
