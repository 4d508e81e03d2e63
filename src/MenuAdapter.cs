/*
 * Renders a SharePoint AspMenu as nested unordered lists with its own class names when the page's
 * master page file name ends in "Branorex.master", and falls back to the standard
 * WebControlAdapter output otherwise. RenderBeginTag, RenderContents and RenderEndTag each test
 * the master page on their own, so the outer ul they open and close stays balanced. Top-level
 * items get an anchor with three spans, and deeper levels are plain anchors built recursively by
 * RenderChildren.
 */
using System;

using System.Web.UI.WebControls;
using Microsoft.SharePoint.WebControls;

namespace Branorex.Branding
{
	public class MenuAdapter : System.Web.UI.WebControls.Adapters.WebControlAdapter
	{
		protected override void RenderBeginTag(System.Web.UI.HtmlTextWriter writer)
		{
			if (Page.MasterPageFile.EndsWith ("Branorex.master"))
			{
				AspMenu menu = this.Control as AspMenu;
				string cssClass = menu.Orientation == Orientation.Horizontal ? "art-hmenu" : "art-vmenu";
				writer.AddAttribute ("class", cssClass);

				writer.RenderBeginTag (System.Web.UI.HtmlTextWriterTag.Ul);
			}
			else
			{
				base.RenderBeginTag (writer);
			}
		}

		protected override void RenderEndTag (System.Web.UI.HtmlTextWriter writer)
		{
			if (Page.MasterPageFile.EndsWith ("Branorex.master"))
				writer.RenderEndTag ();
			else
				base.RenderEndTag (writer);
		}

		protected override void RenderContents (System.Web.UI.HtmlTextWriter writer)
		{
			if (Page.MasterPageFile.EndsWith ("Branorex.master"))
			{
				AspMenu menu = this.Control as AspMenu;
				foreach (MenuItem item in menu.Items)
				{
					RenderItem (writer, item);
				}
			}
			else
			{
				base.RenderContents (writer);
			}
		}

		private void RenderItem (System.Web.UI.HtmlTextWriter writer, MenuItem item)
		{
			AspMenu menu = this.Control as AspMenu;

			writer.RenderBeginTag (System.Web.UI.HtmlTextWriterTag.Li);

			// The "active" attribute is added after the li is opened, so HtmlTextWriter applies it
			// to the next tag opened, the anchor, along with href. Only horizontal menus mark the
			// current item or an ancestor of it.
			if (menu.Orientation == Orientation.Horizontal && (Selected (item) || HasSelectedChild (item)))
				writer.AddAttribute ("class", "active");

			writer.AddAttribute ("href", item.NavigateUrl);
			writer.RenderBeginTag (System.Web.UI.HtmlTextWriterTag.A);

			// The empty "l" and "r" spans come before the "t" span that holds the encoded text,
			// and all three are closed before the anchor closes.
			writer.AddAttribute ("class", "l");
			writer.RenderBeginTag (System.Web.UI.HtmlTextWriterTag.Span);
			writer.RenderEndTag ();

			writer.AddAttribute ("class", "r");
			writer.RenderBeginTag(System.Web.UI.HtmlTextWriterTag.Span);
			writer.RenderEndTag();

			writer.AddAttribute ("class", "t");
			writer.RenderBeginTag (System.Web.UI.HtmlTextWriterTag.Span);
			writer.WriteEncodedText (item.Text);
			writer.RenderEndTag ();
			writer.RenderEndTag ();            

			if (item.ChildItems.Count > 0)
			{
				RenderChildren (item, writer);
			}
			writer.RenderEndTag ();
		}

		/// <summary>
		/// Nested levels are plain li and anchor pairs with no spans and no active marking, and the
		/// recursion follows ChildItems to any depth.
		/// </summary>
		private static void RenderChildren (MenuItem parent, System.Web.UI.HtmlTextWriter writer)
		{
			writer.RenderBeginTag (System.Web.UI.HtmlTextWriterTag.Ul);
			foreach (MenuItem item in parent.ChildItems)
			{
				writer.RenderBeginTag (System.Web.UI.HtmlTextWriterTag.Li);
				writer.AddAttribute ("href", item.NavigateUrl);
				writer.RenderBeginTag (System.Web.UI.HtmlTextWriterTag.A);
				writer.WriteEncodedText (item.Text);
				writer.RenderEndTag ();
				if (item.ChildItems.Count > 0)
				{
					RenderChildren (item, writer);
				}
				writer.RenderEndTag ();
			}
			writer.RenderEndTag ();
		}

		private bool Selected (System.Web.UI.WebControls.MenuItem item)
		{
			// Matches when the item URL, resolved against the control and lowercased, equals the
			// request's URL server variable lowercased, so case differences are ignored.
			return this.Control.ResolveUrl (item.NavigateUrl).ToLowerInvariant () == this.Page.Request.ServerVariables ["URL"].ToLowerInvariant ();
		}

		private bool HasSelectedChild (System.Web.UI.WebControls.MenuItem item)
		{
			// Depth-first search that returns true as soon as a descendant at any depth is
			// selected.
			if (item.ChildItems.Count == 0) return false;
			foreach (MenuItem child in item.ChildItems)
			{
				if (Selected (child) || HasSelectedChild (child))
					return true;
			}
			return false;
		}

	}

}
