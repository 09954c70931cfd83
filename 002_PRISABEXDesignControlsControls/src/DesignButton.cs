namespace PRISABEX.DesignControls.Controls
{
	/// <summary>
	/// Colour and drop-down skins a skinned button can take.
	/// </summary>
	public enum DesignButtonStyle
	{
		White,
		Gray, 
		DarkGray,
		Blue,
		Green,
		Red,
		Yellow,
		DropDown,
		DroppedDown,
		DropDownBlue,
		DroppedDownBlue
	};

	public enum DesignButtonMode
	{
		Default,
		Switch,
		Manual,
	}
}
