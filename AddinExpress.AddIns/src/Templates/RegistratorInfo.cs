/*
 * Carries product details and an optional object to trialForm, which formats its labels with
 * ProductName, opens the page and address fields through Process.Start, and queries Obj by
 * reflection.
 */
namespace AddinExpress.AddIns.Templates
{
	/// <summary>
	/// suppoertted structure for registration
	/// </summary>
	public struct RegistratorInfo
	{
		public string ProductName;
		public string SupportMailAddress;
		public string ProductHomePage;
		public string ProductBuyPage;
		public string ProductVersion;
		public string ProductHelpString;
		/// <summary>
		/// trialForm reads Property4 and Property7 from this object and calls its Method2; when
		/// null, its trial and key buttons are disabled.
		/// </summary>
		public object Obj;
		public bool IsFree;

		/// <summary>
		/// Takes AInfo as Obj and leaves IsFree false.
		/// </summary>
		public RegistratorInfo(string productName, string supportMailAddress,
			string productHomePage, string productBuyPage, string productVersion,
			string productHelpString, object AInfo)
		{
			this.Obj = AInfo;
			this.ProductName = productName;
			this.SupportMailAddress = supportMailAddress;
			this.ProductHomePage = productHomePage;
			this.ProductBuyPage = productBuyPage;
			this.ProductVersion = productVersion;
			this.ProductHelpString = productHelpString;
			this.IsFree = false;
		}

		/// <summary>
		/// Sets Obj to null and IsFree to true.
		/// </summary>
		public RegistratorInfo(string productName, string supportMailAddress,
			string productHomePage, string productBuyPage, string productVersion,
			string productHelpString)
		{
			this.Obj = null;
			this.ProductName = productName;
			this.SupportMailAddress = supportMailAddress;
			this.ProductHomePage = productHomePage;
			this.ProductBuyPage = productBuyPage;
			this.ProductVersion = productVersion;
			this.ProductHelpString = productHelpString;
			this.IsFree = true;
		}



	}
}
