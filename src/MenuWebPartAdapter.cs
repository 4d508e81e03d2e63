/*
 * Wraps SharePoint web parts and zones in markup fragments read from global resources when the
 * page's master page file name ends in "Branorex.master" and the web part manager is not in a
 * page-design mode. WebPartAdapter handles web parts that sit outside any zone: BeginRender and
 * EndRender write head and tail fragments, and Render writes a title and content block.
 * WebPartZoneAdapter handles zones and sends each part through a new PostChrome. Every fragment
 * comes from ResourceHelper.GetHtml, so the resource entries must pair up into well-formed markup.
 */
using System;
using System.Web;

using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;

using Microsoft.SharePoint;
using Microsoft.SharePoint.WebControls;
using Microsoft.SharePoint.WebPartPages;

namespace Branorex.Branding
{
	public class WebPartAdapter : System.Web.UI.Adapters.ControlAdapter
	{
		protected override void BeginRender (System.Web.UI.HtmlTextWriter writer)
		{
			Microsoft.SharePoint.WebPartPages.WebPart wp = this.Control as Microsoft.SharePoint.WebPartPages.WebPart;
			SPWebPartManager spmanager = (SPWebPartManager) WebPartManager.GetCurrentWebPartManager (Page);

			// Render and EndRender repeat this same condition, so the BlockHead written here is
			// closed by BlockTail. If any test fails, all three methods use the default rendering.
			if ((wp != null) && (wp.Zone == null) && (spmanager != null) &&
				(!spmanager.DisplayMode.AllowPageDesign) && (Page.MasterPageFile.EndsWith ("Branorex.master")))
			{
				string html = ResourceHelper.GetHtml ("BlockHead");
				writer.Write (html);
			}
			else
			{
				base.BeginRender (writer);
			}
		}

		protected override void Render (System.Web.UI.HtmlTextWriter writer)
		{
			Microsoft.SharePoint.WebPartPages.WebPart wp = this.Control as Microsoft.SharePoint.WebPartPages.WebPart;
			SPWebPartManager spmanager = (SPWebPartManager) WebPartManager.GetCurrentWebPartManager (Page);

			if ((wp != null) && (wp.Zone == null) && (spmanager != null) &&
				(!spmanager.DisplayMode.AllowPageDesign) && (Page.MasterPageFile.EndsWith ("Branorex.master")))
			{
				// With a null or empty title the title fragments are skipped and only the content
				// block is written.
				if (!string.IsNullOrEmpty (wp.Title))
				{
					string html = ResourceHelper.GetHtml ("BlockTitleHead");
					writer.Write (html);				
					writer.WriteEncodedText (wp.Title);
					html = ResourceHelper.GetHtml ("BlockTitleTail");
					writer.Write (html);
				}
				writer.Write (ResourceHelper.GetHtml ("BlockContentHead"));
				// RenderChildren writes the web part's child controls directly rather than calling
				// the part's own Render.
				base.RenderChildren (writer);
				writer.Write (ResourceHelper.GetHtml ("BlockContentTail"));
			}
			else
			{
				base.Render (writer);
			}						
		}

		protected override void EndRender (System.Web.UI.HtmlTextWriter writer)
		{
			Microsoft.SharePoint.WebPartPages.WebPart wp = this.Control as Microsoft.SharePoint.WebPartPages.WebPart;
			SPWebPartManager spmanager = (SPWebPartManager) WebPartManager.GetCurrentWebPartManager (Page);

			if ((wp != null) && (wp.Zone == null) && (spmanager != null) &&
				(!spmanager.DisplayMode.AllowPageDesign) && (Page.MasterPageFile.EndsWith ("Branorex.master")))
			{		                											
				string html = ResourceHelper.GetHtml ("BlockTail");
				writer.Write (html);				
			}
			else
			{
				base.EndRender (writer);
			}
		}
	}

	public class PostChrome : System.Web.UI.WebControls.WebParts.WebPartChrome
	{
		public PostChrome (WebPartZoneBase zone, WebPartManager manager) : base (zone, manager)
		{ 
		}

		private static void RenderHeader (System.Web.UI.HtmlTextWriter writer, System.Web.UI.WebControls.WebParts.WebPart webPart)
		{
			string html = ResourceHelper.GetHtml ("PostTitleHead");
			// The PostTitleHead resource is a String.Format pattern whose {0} receives the root
			// web URL of the current site collection, so any literal braces in it must be doubled.
			writer.Write (String.Format (html, SPContext.Current.Site.RootWeb.Url));
			writer.WriteEncodedText (webPart.Title);

			html = ResourceHelper.GetHtml ("PostTitleTail");
			writer.Write (html);
		}

		private void RenderContents (System.Web.UI.HtmlTextWriter writer, System.Web.UI.WebControls.WebParts.WebPart webPart)
		{
			string html = ResourceHelper.GetHtml ("PostContentHead");
			writer.Write (html);

			base.RenderPartContents (writer, webPart);

			html = ResourceHelper.GetHtml ("PostContentTail");
			writer.Write (html);
		}

		public override void RenderWebPart (System.Web.UI.HtmlTextWriter writer, System.Web.UI.WebControls.WebParts.WebPart webPart)
		{
			// Parts on other master pages get the standard WebPartChrome rendering.
			if (!webPart.Page.MasterPageFile.EndsWith ("Branorex.master"))
			{
				base.RenderWebPart (writer, webPart);
			}
			else
			{
				// Output order is PostHead, then the title fragments around the encoded title,
				// then the content fragments around the part contents, then PostTail.
				string html = ResourceHelper.GetHtml ("PostHead");
				writer.Write (html);
				RenderHeader (writer, webPart);
				RenderContents (writer, webPart);
				html = ResourceHelper.GetHtml ("PostTail");
				writer.Write (html);
			}
		}
	}

	public class WebPartZoneAdapter : System.Web.UI.WebControls.Adapters.WebControlAdapter
	{
		protected override void Render (System.Web.UI.HtmlTextWriter writer)
		{
			System.Web.UI.WebControls.WebParts.WebPartZone zone = this.Control as System.Web.UI.WebControls.WebParts.WebPartZone;
			SPWebPartManager spmanager =
			(SPWebPartManager) System.Web.UI.WebControls.WebParts.WebPartManager.GetCurrentWebPartManager (this.Page);

			// An empty zone, design mode, a missing web part manager, or a null or empty master
			// page file each fall back to the base rendering.
			if ((zone != null && zone.WebParts.Count != 0) &&
			 (!string.IsNullOrEmpty (this.Page.MasterPageFile))
			 && (this.Page.MasterPageFile.EndsWith ("Branorex.master")) &&
				(spmanager != null) && (!spmanager.DisplayMode.AllowPageDesign))
			{
				writer.RenderBeginTag (System.Web.UI.HtmlTextWriterTag.Div);
				if (zone.WebParts.Count > 0)
				{
					foreach (System.Web.UI.WebControls.WebParts.WebPart item in zone.WebParts)
					{
						(new PostChrome (zone,
							System.Web.UI.WebControls.WebParts.WebPartManager.GetCurrentWebPartManager (this.Control.Page))).RenderWebPart (writer, item);
					}
				}
				writer.RenderEndTag ();
			}
			else
			{
				base.Render (writer);
			}
		}
	}

	internal class ResourceHelper
	{
		public static string GetHtml (string part)
		{
			// Looks up the entry named by part in the "Branorex.Branding" global resource class.
			// The entry holds HTML-encoded markup, which is decoded here before the callers write
			// it raw.
			string html = HttpContext.GetGlobalResourceObject ("Branorex.Branding", part) as string;
            html = HttpUtility.HtmlDecode (html);
			return html;
		}
	}

}
