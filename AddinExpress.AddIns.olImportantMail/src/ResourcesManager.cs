/*
 * Loads six skin images from resources embedded in the assembly into shared static bitmaps, and
 * maps each named skin part to the pixel rectangle it occupies in a skin image. A painter combines
 * the two by calling GetSkinBmp for the image and GetSkinPart for the piece to cut out of it.
 * Initialize must run before GetSkinBmp can return anything but null. Dispose releases the bitmaps
 * and clears the fields, so a later Initialize can load them again. The Yellow skin is resolved
 * through the current add-in's Edition, so the seasonal editions swap the alert image while
 * callers keep asking for the same skin.
 */
using System.Drawing;
using System.IO;
using System.Reflection;

namespace AddinExpress.AddIns.olImportantMail
{
	public static class ResourcesManager
	{
		/// <summary>
		/// These fields are shared by every caller; they are null until Initialize runs and null
		/// again after Dispose. GetSkinBmp hands out these same instances rather than copies, so
		/// drawing onto or disposing a returned bitmap affects every user of that skin.
		/// </summary>
		public static Bitmap BlackSkinBmp;
		public static Bitmap YellowSkinBmp;
		public static Bitmap HalloweenSkinBmp;
		public static Bitmap HalloweenYellowSkinBmp;
		public static Bitmap NewYearSkinBmp;
		public static Bitmap NewYearYellowSkinBmp;

		/// <summary>
		/// Reads the edition from AddinModule.CurrentInstance on every call, so that instance must
		/// exist whenever a Yellow skin is requested, and any edition change takes effect on the
		/// next lookup.
		/// </summary>
		internal static Editions Edition { get { return AddinModule.CurrentInstance.Edition; } }

		public static void Initialize()
		{
			AddinExpress.OL.Log.AddMessage(" #### ResourcesManager.Initialize");
			// Each image follows the same sequence: open the embedded resource stream by its full
			// manifest name, decode it into a Bitmap, then dispose the stream and clear the local.
			System.Reflection.Assembly assembly = System.Reflection.Assembly.GetExecutingAssembly();
			// Manifest names are the default namespace plus the folder path joined with dots, so
			// renaming or moving a png under resources/skins requires changing the matching string
			// here.
			Stream fsMemory = assembly.GetManifestResourceStream("AddinExpress.AddIns.olImportantMail.resources.skins.black-skin.png");
			BlackSkinBmp = new Bitmap(fsMemory);
			if (fsMemory != null)
				fsMemory.Dispose();
			fsMemory = null;
			fsMemory = assembly.GetManifestResourceStream("AddinExpress.AddIns.olImportantMail.resources.skins.yellow-skin.png");
			YellowSkinBmp = new Bitmap(fsMemory);
			if (fsMemory != null)
				fsMemory.Dispose();
			fsMemory = null;
			fsMemory = assembly.GetManifestResourceStream("AddinExpress.AddIns.olImportantMail.resources.skins.black-skin-h.png");
			HalloweenSkinBmp = new Bitmap(fsMemory);
			if (fsMemory != null)
				fsMemory.Dispose();
			fsMemory = null;
			fsMemory = assembly.GetManifestResourceStream("AddinExpress.AddIns.olImportantMail.resources.skins.yellow-skin-h.png");
			HalloweenYellowSkinBmp = new Bitmap(fsMemory);
			if (fsMemory != null)
				fsMemory.Dispose();
			fsMemory = null;
			fsMemory = assembly.GetManifestResourceStream("AddinExpress.AddIns.olImportantMail.resources.skins.main-skin-ny.png");
			NewYearSkinBmp = new Bitmap(fsMemory);
			if (fsMemory != null)
				fsMemory.Dispose();
			fsMemory = null;
			fsMemory = assembly.GetManifestResourceStream("AddinExpress.AddIns.olImportantMail.resources.skins.alert-skin-ny.png");
			NewYearYellowSkinBmp = new Bitmap(fsMemory);
			if (fsMemory != null)
				fsMemory.Dispose();
			fsMemory = null;
			assembly = null;
			// Only the black, yellow and Halloween images have their default transparent colour
			// made transparent; the two New Year images keep every pixel as decoded.
			BlackSkinBmp.MakeTransparent();
			YellowSkinBmp.MakeTransparent();
			HalloweenSkinBmp.MakeTransparent();
			HalloweenYellowSkinBmp.MakeTransparent();
		}

		/// <summary>
		/// Each bitmap is disposed only if it was loaded, and its field is then set to null.
		/// Calling this twice, or before Initialize, therefore does nothing extra, and GetSkinBmp
		/// returns null afterwards.
		/// </summary>
		public static void  Dispose()
		{
			if (BlackSkinBmp != null)
				BlackSkinBmp.Dispose();
			BlackSkinBmp = null;

			if (YellowSkinBmp != null)
				YellowSkinBmp.Dispose();
			YellowSkinBmp = null;

			if (HalloweenSkinBmp != null)
				HalloweenSkinBmp.Dispose();
			HalloweenSkinBmp = null;

			if (HalloweenYellowSkinBmp != null)
				HalloweenYellowSkinBmp.Dispose();
			HalloweenYellowSkinBmp = null;

			if (NewYearSkinBmp != null)
				NewYearSkinBmp.Dispose();
			NewYearSkinBmp = null;

			if (NewYearYellowSkinBmp != null)
				NewYearYellowSkinBmp.Dispose();
			NewYearYellowSkinBmp = null;

		}

		/// <summary>
		/// Only Yellow depends on the edition. With Edition Halloween it returns
		/// HalloweenYellowSkinBmp, with NewYear it returns NewYearYellowSkinBmp, and otherwise
		/// YellowSkinBmp. The explicitly seasonal skins ignore the edition, and any Skins value not
		/// listed falls through to null.
		/// </summary>
		public static Bitmap GetSkinBmp(Skins Skin)
		{
			switch (Skin)
			{
				case Skins.Black:
					return BlackSkinBmp;
				case Skins.Yellow:
					if (Edition == Editions.Halloween)
						return HalloweenYellowSkinBmp;
					else if (Edition == Editions.NewYear)
						return NewYearYellowSkinBmp;
					else
						return YellowSkinBmp;
				case Skins.Halloween:
					return HalloweenSkinBmp;
				case Skins.HalloweenYellow:
					return HalloweenYellowSkinBmp;
				case Skins.NewYear:
					return NewYearSkinBmp;
				case Skins.NewYearYellow:
					return NewYearYellowSkinBmp;
			}
			return null;
		}

		/// <summary>
		/// Returns a new Rectangle giving the x, y, width and height in pixels of a piece inside a
		/// skin image. The rectangle carries no bitmap, so the caller picks the image to cut from.
		/// Any part not listed gets an empty rectangle at the origin.
		/// </summary>
		public static Rectangle GetSkinPart(SkinParts Part)
		{
			switch (Part)
			{
				// The minimized frame is a three-by-three grid with one-pixel gaps. Its columns
				// start at x 1, 7 and 13 (widths 5, 4 and 5) and its rows at y 1, 7 and 30
				// (heights 5, 21 and 5). For example, TopLeftMinimized covers x 1 to 5, so
				// TopCenterMinimized starts at 7.
				case SkinParts.TopLeftMinimized:
					return new Rectangle(1, 1, 5, 5);
				case SkinParts.CenterLeftMinimized:
					return new Rectangle(1, 7, 5, 21);
				case SkinParts.BottomLeftMinimized:
					return new Rectangle(1, 30, 5, 5);
				case SkinParts.TopCenterMinimized:
					return new Rectangle(7, 1, 4, 5);
				case SkinParts.CenterCenterMinimized:
					return new Rectangle(7, 7, 4, 21);
				case SkinParts.BottomCenterMinimized:
					return new Rectangle(7, 30, 4, 5);
				case SkinParts.TopRightMinimized:
					return new Rectangle(13, 1, 5, 5);
				case SkinParts.CenterRightMinimized:
					return new Rectangle(13, 7, 5, 21);
				case SkinParts.BottomRightMinimized:
					return new Rectangle(13, 30, 5, 5);
				// The button states sit side by side in one row. The close cells start at x 67, 79
				// and 91, each 11 wide, so each state lies 12 pixels right of the previous one.
				// Minimize and maximize use 9-pixel cells that step by 10, on rows y 28 and 38.
				case SkinParts.CloseButton:
					return new Rectangle(67, 18, 11, 9);
				case SkinParts.CloseButtonOver:
					return new Rectangle(79, 18, 11, 9);
				case SkinParts.CloseButtonClicked:
					return new Rectangle(91, 18, 11, 9);
				case SkinParts.MinimizeButton:
					return new Rectangle(67, 28, 9, 9);
				case SkinParts.MinimizeButtonOver:
					return new Rectangle(77, 28, 9, 9);
				case SkinParts.MinimizeButtonClicked:
					return new Rectangle(87, 28, 9, 9);
				case SkinParts.MaximizeButton:
					return new Rectangle(67, 38, 9, 9);
				case SkinParts.MaximizeButtonOver:
					return new Rectangle(77, 38, 9, 9);
				case SkinParts.MaximizeButtonClicked:
					return new Rectangle(87, 38, 9, 9);
				case SkinParts.IconImage:
					return new Rectangle(67, 1, 16, 16);
				case SkinParts.Separator:
					return new Rectangle(64, 1, 2, 22);
				// The full frame uses four rows, at y 1, 7, 33 and 40, against columns at x 19, 25
				// and 58. This gives it a second, 5-pixel middle band below the 24-pixel center
				// band.
				case SkinParts.TopLeft:
					return new Rectangle(19, 1, 5, 5);
				case SkinParts.CenterLeft:
					return new Rectangle(19, 7, 5, 24);
				case SkinParts.Center2Left:
					return new Rectangle(19, 33, 5, 5);
				case SkinParts.BottomLeft:
					return new Rectangle(19, 40, 5, 5);
				case SkinParts.TopCenter:
					return new Rectangle(25, 1, 31, 5);
				case SkinParts.CenterCenter:
					return new Rectangle(25, 7, 31, 24);
				case SkinParts.Center2Center:
					return new Rectangle(25, 33, 31, 5);
				case SkinParts.BottomCenter:
					return new Rectangle(25, 40, 31, 5);
				case SkinParts.TopRight:
					return new Rectangle(58, 1, 5, 5);
				case SkinParts.CenterRight:
					return new Rectangle(58, 7, 5, 24);
				case SkinParts.Center2Right:
					return new Rectangle(58, 33, 5, 5);
				case SkinParts.BottomRight:
					return new Rectangle(58, 40, 5, 5);
				// Row-background strips are 2 by 26 pixels. They come in three sets of left,
				// center and right pieces: normal rows at x 1 to 9, focused rows at x 14 to 22 and
				// unread rows at x 26 to 34.
				case SkinParts.NodeLeft:
					return new Rectangle(1, 46, 2, 26);
				case SkinParts.NodeCenter:
					return new Rectangle(5, 46, 2, 26);
				case SkinParts.NodeRight:
					return new Rectangle(9, 46, 2, 26);
				case SkinParts.FocusedNodeLeft:
					return new Rectangle(14, 46, 2, 26);
				case SkinParts.FocusedNodeCenter:
					return new Rectangle(18, 46, 2, 26);
				case SkinParts.FocusedNodeRight:
					return new Rectangle(22, 46, 2, 26);
				case SkinParts.UnreadNodeLeft:
					return new Rectangle(26, 46, 2, 26);
				case SkinParts.UnreadNodeCenter:
					return new Rectangle(30, 46, 2, 26);
				case SkinParts.UnreadNodeRight:
					return new Rectangle(34, 46, 2, 26);
				// These four 16-pixel icons sit on one row at y 103, spaced 17 pixels apart.
				case SkinParts.DeleteRowIco:
					return new Rectangle(1, 103, 16, 16);
				case SkinParts.DeleteRowIcoOver:
					return new Rectangle(18, 103, 16, 16);
				case SkinParts.ReadNodeIco:
					return new Rectangle(35, 103, 16, 16);
				case SkinParts.UnreadNodeIco:
					return new Rectangle(52, 103, 16, 16);
				case SkinParts.TopLeftTabBg:
					return new Rectangle(1, 73, 9, 8);
				case SkinParts.CenterLeftTabBg:
					return new Rectangle(1, 83, 9, 8);
				case SkinParts.BottomLeftTabBg:
					return new Rectangle(1, 93, 9, 9);
				case SkinParts.TopCenterTabBg:
					return new Rectangle(11, 73, 8, 9);
				case SkinParts.CenterCenterTabBg:
					return new Rectangle(11, 83, 8, 8);
				case SkinParts.BottomCenterTabBg:
					return new Rectangle(11, 93, 8, 9);
				case SkinParts.TopRightTabBg:
					return new Rectangle(21, 73, 9, 9);
				case SkinParts.CenterRightTabBg:
					return new Rectangle(21, 83, 9, 8);
				case SkinParts.BottomRightTabBg:
					return new Rectangle(21, 93, 9, 9);
				case SkinParts.TopLeftTab:
					return new Rectangle(31, 73, 6, 6);
				case SkinParts.CenterLeftTab:
					return new Rectangle(31, 80, 6, 14);
				case SkinParts.BottomLeftTab:
					return new Rectangle(31, 96, 6, 6);
				case SkinParts.TopCenterTab:
					return new Rectangle(38, 73, 5, 6);
				case SkinParts.CenterCenterTab:
					return new Rectangle(38, 80, 5, 14);
				case SkinParts.BottomCenterTab:
					return new Rectangle(38, 96, 5, 6);
				case SkinParts.TopRightTab:
					return new Rectangle(45, 73, 6, 6);
				case SkinParts.CenterRightTab:
					return new Rectangle(45, 80, 6, 14);
				case SkinParts.BottomRightTab:
					return new Rectangle(45, 96, 6, 6);
				// Unlike the inactive tab pieces, which are 5 to 14 pixels on each side, several
				// active tab pieces are a single pixel wide or tall.
				case SkinParts.TopLeftTabActive:
					return new Rectangle(52, 73, 6, 6);
				case SkinParts.CenterLeftTabActive:
					return new Rectangle(52, 80, 6, 1);
				case SkinParts.BottomLeftTabActive:
					return new Rectangle(52, 83, 6, 8);
				case SkinParts.TopCenterTabActive:
					return new Rectangle(59, 73, 1, 6);
				case SkinParts.CenterCenterTabActive:
					return new Rectangle(59, 80, 1, 1);
				case SkinParts.BottomCenterTabActive:
					return new Rectangle(59, 83, 1, 7);
				case SkinParts.TopRightTabActive:
					return new Rectangle(62, 73, 6, 6);
				case SkinParts.CenterRightTabActive:
					return new Rectangle(62, 80, 6, 1);
				case SkinParts.BottomRightTabActive:
					return new Rectangle(62, 83, 6, 8);
				case SkinParts.BottomTabBg:
					return new Rectangle(69, 51, 1, 50);
				// YellowGradient starts at (1, 1) just like TopLeftMinimized, so the same
				// coordinates name different pieces depending on which bitmap the caller pairs
				// them with.
				case SkinParts.YellowGradient:
					return new Rectangle(1, 1, 4, 29);
				//--Yellow skin
				case SkinParts.CloseButtonYellow:
					// The yellow button states repeat the black layout at other positions. The
					// close cells start at x 27, 39 and 51, stepping by 12, and minimize and
					// maximize sit at x 28, 40 and 52 on rows y 12 and 23.
					return new Rectangle(27, 1, 11, 9);
				case SkinParts.CloseButtonOverYellow:
					return new Rectangle(39, 1, 11, 9);
				case SkinParts.CloseButtonClickedYellow:
					return new Rectangle(51, 1, 11, 9);
				case SkinParts.MinimizeButtonYellow:
					return new Rectangle(28, 12, 9, 9);
				case SkinParts.MinimizeButtonOverYellow:
					return new Rectangle(40, 12, 9, 9);
				case SkinParts.MinimizeButtonClickedYellow:
					return new Rectangle(52, 12, 9, 9);
				case SkinParts.MaximizeButtonYellow:
					return new Rectangle(28, 23, 9, 9);
				case SkinParts.MaximizeButtonOverYellow:
					return new Rectangle(40, 23, 9, 9);
				case SkinParts.MaximizeButtonClickedYellow:
					return new Rectangle(52, 23, 9, 9);
				case SkinParts.IconImageYellow:
					return new Rectangle(10, 1, 16, 16);
				case SkinParts.SeparatorYellow:
					return new Rectangle(7, 1, 2, 22);
				default:
					return new Rectangle(0, 0, 0, 0);
			}
		}
	}

}
