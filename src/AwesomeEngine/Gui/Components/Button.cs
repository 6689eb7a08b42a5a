namespace AwesomeEngine.Gui.Components
{
	/// <summary>
	/// A pressable GUI component; menus and HUD parts hook its OnClicked, OnPressedDown and OnPressedUp.
	/// </summary>
	public class Button : GuiComponent
	{
	}
}
