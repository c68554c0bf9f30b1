/*
 * Returns the target's existing component of type T, adding one only when none is found.
 */
using UnityEngine;

public static class GameObjectExtension  {    

	public static T GetOrAddComponent<T>(this GameObject target) where T : Component
	{
		T t = target.GetComponent<T>();
		if (t != null){
			return t;
		}
		return target.AddComponent<T>();
	}
}
