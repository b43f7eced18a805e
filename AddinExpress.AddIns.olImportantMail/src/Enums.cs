/*
 * The add-in's enumerations: the seasonal edition read from the registry, the skin images that
 * ResourcesManager loads, the named pieces cut out of them, and the two tabs of the pane.
 */
namespace AddinExpress.AddIns.olImportantMail
{
	/// <summary>
	/// Stored in the registry as a DWORD, so the values are those of the underlying int.
	/// </summary>
	public enum Editions
	{
		None = 0,
		Halloween,
		NewYear
	}

	public enum Skins
	{
		Black,
		Yellow,
		Halloween,
		HalloweenYellow,
		NewYear,
		NewYearYellow
	}

	public enum SkinParts
	{
		TopLeftMinimized,
		CenterLeftMinimized,
		BottomLeftMinimized,
		TopCenterMinimized,
		CenterCenterMinimized,
		BottomCenterMinimized,
		TopRightMinimized,
		CenterRightMinimized,
		BottomRightMinimized,
		CloseButton,
		CloseButtonOver,
		CloseButtonClicked,
		MinimizeButton,
		MinimizeButtonOver,
		MinimizeButtonClicked,
		MaximizeButton,
		MaximizeButtonOver,
		MaximizeButtonClicked,
		IconImage,
		Separator,
		TopLeft,
		CenterLeft,
		Center2Left,
		BottomLeft,
		TopCenter,
		CenterCenter,
		Center2Center,
		BottomCenter,
		TopRight,
		CenterRight,
		Center2Right,
		BottomRight,
		NodeLeft,
		NodeCenter,
		NodeRight,
		FocusedNodeLeft,
		FocusedNodeCenter,
		FocusedNodeRight,
		UnreadNodeLeft,
		UnreadNodeCenter,
		UnreadNodeRight,
		DeleteRowIco,
		DeleteRowIcoOver,
		ReadNodeIco,
		UnreadNodeIco,
		TopLeftTabBg,
		CenterLeftTabBg,
		BottomLeftTabBg,
		TopCenterTabBg,
		CenterCenterTabBg,
		BottomCenterTabBg,
		TopRightTabBg,
		CenterRightTabBg,
		BottomRightTabBg,
		TopLeftTab,
		CenterLeftTab,
		BottomLeftTab,
		TopCenterTab,
		CenterCenterTab,
		BottomCenterTab,
		TopRightTab,
		CenterRightTab,
		BottomRightTab,
		TopLeftTabActive,
		CenterLeftTabActive,
		BottomLeftTabActive,
		TopCenterTabActive,
		CenterCenterTabActive,
		BottomCenterTabActive,
		TopRightTabActive,
		CenterRightTabActive,
		BottomRightTabActive,
		BottomTabBg,
		YellowGradient,
		CloseButtonYellow,
		CloseButtonOverYellow,
		CloseButtonClickedYellow,
		MinimizeButtonYellow,
		MinimizeButtonOverYellow,
		MinimizeButtonClickedYellow,
		MaximizeButtonYellow,
		MaximizeButtonOverYellow,
		MaximizeButtonClickedYellow,
		IconImageYellow,
		SeparatorYellow
	}

	internal enum TabPages
	{
		Alerts,
		Rules
	}
}
