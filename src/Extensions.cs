/*
 * Extension helpers for strings, bools and numbers. ToIntArray and ToBoolArray read back the
 * formats written by Main.Join and Main.ToString, and Round passes straight to Main.Round.
 */
using UnityEngine;

public static class Extensions {

	/// <summary>
	/// An empty text gives an empty array.
	/// </summary>
	public static int[] ToIntArray(this string text, char separator){
		// Whitespace-only text also gives an empty array. An empty field between separators makes
		// int.Parse throw.
		if(text.Trim().Length == 0)
			return new int[0];
		return System.Array.ConvertAll(text.Split(separator), int.Parse);
	}

	/// <summary>
	/// Reads back Main.ToString: '1' is true.
	/// </summary>
	public static bool[] ToBoolArray(this string text){
		return System.Array.ConvertAll(text.ToCharArray(), sign => sign == '1');
	}

	public static int ToInt(this bool value){
		return value ? 1 : 0;
	}

	public static float Abs(this float value){
		return Mathf.Abs(value);
	}

	/// <summary>
	/// -1, 0 or 1.
	/// </summary>
	public static float Normalize(this float value){
		// Mathf.Sign returns 1 for zero, so zero is handled first.
		return value == 0 ? 0 : Mathf.Sign(value);
	}

	public static Vector2 Round(this Vector2 vector){
		return Main.Round(vector);
	}

	public static Vector3 OnlyZ(this Vector3 vector){
		return new Vector3(0, 0, vector.z);
	}

	public static string CheckForNull(this string text){
		return text ?? string.Empty;
	}

	public static int CountChar(this string text, char sign){
		int count = 0;
		foreach(char element in text)
			if(element == sign)
				count++;
		return count;
	}
}
