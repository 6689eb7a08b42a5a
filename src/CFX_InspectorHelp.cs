/*
 * Holds inspector help text and a lock flag that a context-menu item clears.
 */
using UnityEngine;

public class CFX_InspectorHelp : MonoBehaviour {

	public bool Locked;
	
	public string Title;
	public string HelpText;
	
	public int MsgType = 0;
	
	[ContextMenu("Unlock editing")]
	private void Unlock() {
		Locked = false;
	}
}
