// Stand-in for the web-part classes of ASP.NET that Mono's System.Web lacks: only the members that
// src/ and the example site call.
using System.Collections;
using System.Linq;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace System.Web.UI.WebControls.WebParts
{
	public class WebPartManager : Control
	{
		public static WebPartManager GetCurrentWebPartManager (Page page)
		{
			return page.Items [typeof (WebPartManager)] as WebPartManager;
		}

		protected override void OnInit (EventArgs e)
		{
			base.OnInit (e);
			Page.Items [typeof (WebPartManager)] = this;
		}
	}

	public class WebPartDisplayMode
	{
		public WebPartDisplayMode (bool allowPageDesign)
		{
			AllowPageDesign = allowPageDesign;
		}

		public bool AllowPageDesign { get; private set; }
	}

	[ParseChildren (false)]
	public abstract class WebPartZoneBase : WebControl
	{
		protected WebPartZoneBase () : base (HtmlTextWriterTag.Div)
		{
		}

		public WebPartCollection WebParts
		{
			get { return new WebPartCollection (Controls.OfType<WebPart> ().ToList ()); }
		}
	}

	public class WebPartZone : WebPartZoneBase
	{
	}

	public class WebPartCollection : ReadOnlyCollectionBase
	{
		public WebPartCollection (ICollection webParts)
		{
			InnerList.AddRange (webParts);
		}
	}

	public class WebPartChrome
	{
		public WebPartChrome (WebPartZoneBase zone, WebPartManager manager)
		{
		}

		/// <summary>
		/// Writes only the part's own output; ASP.NET's WebPartChrome wraps each part with a title
		/// bar and verbs.
		/// </summary>
		public virtual void RenderWebPart (HtmlTextWriter writer, WebPart webPart)
		{
			RenderPartContents (writer, webPart);
		}

		protected virtual void RenderPartContents (HtmlTextWriter writer, WebPart webPart)
		{
			webPart.RenderControl (writer);
		}
	}
}
