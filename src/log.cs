/*
 * Writes any values to the Unity console, separated by single spaces.
 */
using UnityEngine;

public static class log {

	public static void a(params object[] values){
		Debug.Log(string.Join(" ", values));
	}
}
