/*
 * Collects text messages posted through static ShowMessage calls and draws them in OnGUI as a
 * column of labels, placed by fractions of the screen size.
 */
using System.Collections.Generic;
using AwesomeEngine.Core.Managers;
using UnityEngine;

public class DebugGui : Manager<DebugGui>
{
	private bool dumpMessages = false;

    public GUIStyle style;

    /**
     *  The position of the DebugGUI on the screen as viewport points.
     */
	public Vector2 viewportPosition = new Vector2(0.02f, 0.02f);
	
	/**
	 * The size of the debug label.
	 */ 
	public Vector2 viewportSize = new Vector2(1, 1);
	
	/**
	 * How far apart the messages are.
	 */
	public float lineSpacing = 0.05f;
	
	private List<DebugGuiMessage> messages = new List<DebugGuiMessage>();
	
	public static void ShowMessage(DebugGuiMessage message)
	{
		if(Manager<DebugGui>.Instance.dumpMessages)
		{
			Manager<DebugGui>.Instance.messages.Clear();
			// LateUpdate sets this flag, so the first message posted in a later frame clears the
			// previous frame's messages; if nothing new is posted, the old messages keep showing.
			Manager<DebugGui>.Instance.dumpMessages = false;
		}

		Manager<DebugGui>.Instance.messages.Add(message);
	}

    private void LateUpdate()
    {
        dumpMessages = true;
    }

    public static void ShowMessage(string msg)
	{
		DebugGuiMessage message = new DebugGuiMessage()
		{
			text = msg,
			color = Color.white
		};
		
		ShowMessage(message);
	}
	
	public static void ShowMessage(string msg, Color color)
	{
		DebugGuiMessage message = new DebugGuiMessage()
		{
			text = msg,
			color = color
		};
		
		ShowMessage(message);
	}

	void OnGUI()
	{
		if(messages.Count > 20)
        {
            Debug.LogWarning("Displaying too many DebugGuiMessages!");
        }

		Vector2 resolution = new Vector2(Screen.width, Screen.height);

		// Example at 1920 by 1080 with the defaults: the first label starts at (38.4, 21.6), and
		// its box may span the full screen size.
		Rect pos = new Rect(resolution.x * viewportPosition.x, resolution.y * viewportPosition.y, viewportSize.x * resolution.x, viewportSize.y * resolution.y);

		foreach(DebugGuiMessage message in messages)
		{
            // The shared style's text colour is changed for each message before its label is
            // drawn.
            style.normal.textColor = message.color;
            GUI.Label(pos, message.text, style);

            int nLines = message.text.Split('\n').Length;

            // Each message moves the next one down by its line count; with spacing 0.05 at height
            // 1080, a two-line message moves the next one 108 pixels.
            pos.y += lineSpacing * resolution.y * nLines;
		}
	}
}
