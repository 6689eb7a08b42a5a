using UnityEngine;

/// <summary>
/// One line of text for DebugGui, drawn in its colour.
/// </summary>
public class DebugGuiMessage
{
	public string text;
	public Color color = Color.white;
}
