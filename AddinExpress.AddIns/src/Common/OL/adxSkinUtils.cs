namespace AddinExpress.AddIns.Common.OL {
	/// <summary> skin utilities </summary>
	public static class adxSkinUtils {
		//embedded skin names
		public static class SkinNames {
			public const string Black = "Ixnenex_Black1";
			public const string Gray = "Ixnenex_Gray1";
			public const string Blue = "Ixnenex_Blue1";
			public const string Default = "Ixnenex_Blue1";
		}
		/// <summary> get DevExpress.LookAndFeel skin name based on current theme </summary>
		public static string GetSkinName(MSO.OfficeColorScheme theme) {
			string skinName = SkinNames.Blue;
			switch (theme) {
				case MSO.OfficeColorScheme.Black:
					skinName = SkinNames.Black;
					break;
				case MSO.OfficeColorScheme.Silver:
					skinName = SkinNames.Gray;
					break;
				default:
					skinName = SkinNames.Blue;
					break;
			}
			return skinName;
		}
	}	
}
