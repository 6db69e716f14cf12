/*
 * Draws a label and an editable text field stacked down the screen's right edge each GUI pass,
 * keeping the typed text between frames.
 */
using System;
using UnityEngine;

[Serializable]
public partial class ExampleBoo : MonoBehaviour {
	public int posY;
	public int width;
	public int height;
	public int padding;
	public string text;
	
	public ExampleBoo() {
		posY = 250;
		width = 180;
		height = 20;
		padding = 10;
		text = "Boo Text";
	}
	
	public void OnGUI() {
		// Right-aligns the box: with a 1920-pixel screen, x = 1920 - (180 + 10) = 1730.
		Rect rect = new Rect((Screen.width - (width + padding)), posY, width, height);
		GUI.Label(rect, "Boo Example");
		rect.y += (rect.height + padding);
		// The returned string is stored back into text, so each edit shows on the next pass.
		text = GUI.TextField(rect, text);
		rect.y += (rect.height + padding);
	}
}
