/*
 * Static helpers for placing UI children, formatting time, serialising arrays and cleaning lists.
 * ToString writes bool arrays as '1'/'0' text for Extensions.ToBoolArray to read back.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Small helpers used by the UI, the editor and the map code.
/// </summary>
public static class Main {

	public static Transform CanvasChildNew(Transform parent, GameObject child, Vector2 position){
		Transform transform = child.transform;
		transform.SetParent(parent, false);
		transform.localPosition = position;
		return transform;
	}

	public static string CzasMinuty(float seconds){
		int value = Mathf.Max(0, (int)seconds);
		// Negatives clamp to 0 and fractions are dropped, e.g. 125.7 seconds gives "2:05".
		return value / 60 + ":" + (value % 60).ToString("00");
	}

	public static string Join(int[] array, string separator){
		return string.Join(separator, array);
	}

	public static void RemoveNull<T>(List<T> list) where T : Object {
		// Unity's bool conversion also removes destroyed objects, not only null ones.
		list.RemoveAll(element => !element);
	}

	public static Vector2 Round(Vector2 vector){
		return new Vector2(Mathf.Round(vector.x), Mathf.Round(vector.y));
	}

	public static void SwitchVariable<T>(T a, T b, out T x, out T y){
		x = b;
		y = a;
	}

	public static string ToString(bool[] array){
		string text = string.Empty;
		// E.g. {true, false, true} gives "101".
		foreach(bool value in array)
			text += value.ToInt();
		return text;
	}
}
