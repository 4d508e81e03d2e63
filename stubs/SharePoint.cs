// Stand-in for SharePoint, which can't run here: only the members that src/ calls, set by the host
// (the example in example/) as SharePoint would set them.
using System.Collections.Generic;
using System.IO;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;

namespace Microsoft.SharePoint
{
	public abstract class SPFeatureReceiver
	{
		public abstract void FeatureActivated (SPFeatureReceiverProperties properties);
		public abstract void FeatureDeactivating (SPFeatureReceiverProperties properties);
		public abstract void FeatureInstalled (SPFeatureReceiverProperties properties);
		public abstract void FeatureUninstalling (SPFeatureReceiverProperties properties);
	}

	public class SPFeatureReceiverProperties
	{
		public SPFeature Feature { get; set; }
	}

	public class SPFeature
	{
		public SPFeatureDefinition Definition { get; set; }
		public object Parent { get; set; }
	}

	public class SPFeatureDefinition
	{
		public string RootDirectory { get; set; }
	}

	public class SPContext
	{
		/// <summary>
		/// Settable here, holding whatever the host assigns; SharePoint's SPContext.Current has
		/// only a getter and takes the context from the current HTTP request.
		/// </summary>
		public static SPContext Current { get; set; }
		public SPSite Site { get; set; }
	}

	public class SPSite
	{
		public Administration.SPWebApplication WebApplication { get; set; }
		public SPWeb RootWeb { get; set; }
	}

	public class SPWeb
	{
		public string Url { get; set; }
	}
}

namespace Microsoft.SharePoint.Administration
{
	public enum SPUrlZone { Default, Intranet, Internet, Custom, Extranet }

	public class SPWebApplication
	{
		public Dictionary<SPUrlZone, SPIisSettings> IisSettings { get; } = new Dictionary<SPUrlZone, SPIisSettings> ();
	}

	public class SPIisSettings
	{
		public DirectoryInfo Path { get; set; }
	}
}

namespace Microsoft.SharePoint.WebControls
{
	public class AspMenu : Menu
	{
	}
}

namespace Microsoft.SharePoint.WebPartPages
{
	public class WebPart : System.Web.UI.WebControls.WebParts.WebPart
	{
		public WebPartZoneBase Zone
		{
			get { return Parent as WebPartZoneBase; }
		}

		// Mono's WebControl.Render calls back into the adapter and its WebPart.Direction throws.
		protected override void Render (System.Web.UI.HtmlTextWriter writer)
		{
			writer.RenderBeginTag (System.Web.UI.HtmlTextWriterTag.Div);
			RenderChildren (writer);
			writer.RenderEndTag ();
		}
	}

	public class SPWebPartManager : WebPartManager
	{
		public WebPartDisplayMode DisplayMode
		{
			get { return new WebPartDisplayMode (Page.Request.QueryString ["DisplayMode"] == "Design"); }
		}
	}
}
