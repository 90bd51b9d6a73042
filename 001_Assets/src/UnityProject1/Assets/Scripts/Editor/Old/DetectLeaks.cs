/*
 * Each GUI pass counts every Texture and GameObject that Unity has loaded, including assets and
 * hidden objects, and shows the two totals as labels on buttons.
 */
using System;
using UnityEngine;

public class DetectLeaks : MonoBehaviour
{
	private void OnGUI()
	{
		// This full search runs on every OnGUI call, so it repeats several times per frame.
		UnityEngine.Object[] array = Resources.FindObjectsOfTypeAll(typeof(Texture));
        string text = "Textures " + array.Length;
		Rect position = new Rect(20f, 20f, 200f, 30f);
		GUI.Button(position, text);
		UnityEngine.Object[] array2 = Resources.FindObjectsOfTypeAll(typeof(GameObject));
        string text2 = "GameObjects " + array2.Length;
		Rect position2 = new Rect(60f, 60f, 200f, 30f);
		GUI.Button(position2, text2);
	}
}
