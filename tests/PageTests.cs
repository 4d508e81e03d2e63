/*
 * Each test copies the built site into a new temporary folder, then starts Branorex.Example.exe
 * under mono once per step: first to activate or deactivate the feature, then to request a page
 * with its query. Run fails the test on a non-zero exit code and strips whitespace around tag
 * brackets, so expected HTML fits in single-line constants. Activated Default.aspx must show
 * branded menus, blocks and posts; design mode, another master page and deactivation must fall
 * back to plain zones.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Text.RegularExpressions;
using Xunit;

namespace Branorex.Branding.Tests
{
	/// <summary>
	/// Runs the example as a user would, on a copy of the example site, and reads the HTML it prints.
	/// </summary>
	public class PageTests
	{
		/// <summary>
		/// Home is the only item with class active, and Other's child News is a nested list whose
		/// ampersand is HTML-encoded.
		/// </summary>
		const string TopMenu = "<ul class=\"art-hmenu\"><li><a class=\"active\" href=\"/Default.aspx\"><span class=\"l\"></span><span class=\"r\"></span><span class=\"t\">Home</span></a></li>"
			+ "<li><a href=\"/Other.aspx\"><span class=\"l\"></span><span class=\"r\"></span><span class=\"t\">Other</span></a><ul><li><a href=\"/News.aspx\">News &amp; Events</a></li></ul></li></ul>";
		/// <summary>
		/// Same items as TopMenu in an art-vmenu list, with no active item.
		/// </summary>
		const string SideMenu = "<ul class=\"art-vmenu\"><li><a href=\"/Default.aspx\"><span class=\"l\"></span><span class=\"r\"></span><span class=\"t\">Home</span></a></li>"
			+ "<li><a href=\"/Other.aspx\"><span class=\"l\"></span><span class=\"r\"></span><span class=\"t\">Other</span></a><ul><li><a href=\"/News.aspx\">News &amp; Events</a></li></ul></li></ul>";
		/// <summary>
		/// Unbranded zone output: parts are bare divs, the Main zone keeps its generated id, and
		/// the Empty zone is an empty div.
		/// </summary>
		const string DefaultZones = "<div>Welcome text</div><div>Untitled text</div><div id=\"ctl00_PlaceHolderMain_Main\"><div>First post</div><div>Second post</div></div>"
			+ "<div id=\"ctl00_PlaceHolderMain_Empty\"></div>";

		// A zone with a web part of ASP.NET's own, not SharePoint's.
		const string PlainPage = "<%@ Page MasterPageFile=\"~/Branorex.master\" %><script runat=\"server\">"
			+ "class Note : System.Web.UI.WebControls.WebParts.WebPart { protected override void Render (HtmlTextWriter writer) { writer.Write (\"Note text\"); } }"
			+ "protected override void OnInit (EventArgs e) { base.OnInit (e); Main.Controls.Add (new Note { Title = \"Note\" }); }</script>"
			+ "<asp:Content ContentPlaceHolderID=\"PlaceHolderMain\" runat=\"server\"><WebParts:WebPartZone ID=\"Main\" runat=\"server\" /></asp:Content>";

		readonly string site = Path.Combine (Path.GetTempPath (), Guid.NewGuid ().ToString ());

		public PageTests ()
		{
			string source = Path.Combine (AppDomain.CurrentDomain.BaseDirectory, "site");
			foreach (string file in Directory.GetFiles (source, "*", SearchOption.AllDirectories))
			{
				// Keeps the path below source with its leading separator, so
				// source/App_Browsers/a.browser becomes site/App_Browsers/a.browser.
				string target = site + file.Substring (source.Length);
				Directory.CreateDirectory (Path.GetDirectoryName (target));
				File.Copy (file, target);
			}
		}

		string Run (string command)
		{
			string example = Path.Combine (AppDomain.CurrentDomain.BaseDirectory, "Branorex.Example.exe");
			// Each argument is quoted so a path with spaces stays one argument; order matches
			// Main: command first, site second.
			ProcessStartInfo start = new ProcessStartInfo ("mono", "\"" + example + "\" \"" + command + "\" \"" + site + "\"");
			start.UseShellExecute = false;
			start.RedirectStandardOutput = true;
			using (Process process = Process.Start (start))
			{
				// Reading to the end before WaitForExit keeps the child from blocking on a full
				// output pipe.
				string output = process.StandardOutput.ReadToEnd ();
				process.WaitForExit ();
				Assert.Equal (0, process.ExitCode);
				// Removes whitespace on both sides of every < and >, so "<li>\n  <a" becomes
				// "<li><a", while text such as "Welcome text" keeps its inner spaces.
				return Regex.Replace (output, @"\s*([<>])\s*", "$1");
			}
		}

		[Fact]
		public void ActivatedPageRendersMenusBlocksAndPosts ()
		{
			Run ("activate");
			string html = Run ("Default.aspx");
			Assert.Contains (TopMenu, html);
			Assert.Contains (SideMenu, html);
			// Parts of the first zone become art-block boxes, with a header only for the titled
			// Welcome part; parts of Main become art-post entries with encoded titles; the Empty
			// zone is unchanged.
			Assert.Contains ("<div class=\"art-block\"><div class=\"art-block-body\"><div class=\"art-blockheader\"><h3 class=\"t\">Welcome</h3></div>"
				+ "<div class=\"art-blockcontent\">Welcome text</div></div></div>"
				+ "<div class=\"art-block\"><div class=\"art-block-body\"><div class=\"art-blockcontent\">Untitled text</div></div></div>"
				+ "<div><div class=\"art-post\"><div class=\"art-post-body\"><h2 class=\"art-postheader\"><a href=\"http://localhost/\">Q&amp;A &lt;new&gt;</a></h2>"
				+ "<div class=\"art-postcontent\"><div>First post</div></div></div></div>"
				+ "<div class=\"art-post\"><div class=\"art-post-body\"><h2 class=\"art-postheader\"><a href=\"http://localhost/\">Second</a></h2>"
				+ "<div class=\"art-postcontent\"><div>Second post</div></div></div></div></div>"
				+ "<div id=\"ctl00_PlaceHolderMain_Empty\"></div>", html);
			// Added after activation without activating again, so the next run checks that
			// ASP.NET's own WebPart also gets post markup, with its Title as the header.
			File.WriteAllText (Path.Combine (site, "Plain.aspx"), PlainPage);
			Assert.Contains ("<div><div class=\"art-post\"><div class=\"art-post-body\"><h2 class=\"art-postheader\"><a href=\"http://localhost/\">Note</a></h2>"
				+ "<div class=\"art-postcontent\">Note text</div></div></div></div>", Run ("Plain.aspx"));
		}

		[Fact]
		public void DesignModeRendersPartsAndZonesByDefault ()
		{
			Run ("activate");
			// SPWebPartManager.DisplayMode reads this query value, and Design turns on page
			// design; menus stay branded while zones render as DefaultZones.
			string html = Run ("Default.aspx?DisplayMode=Design");
			Assert.Contains (TopMenu, html);
			Assert.Contains (SideMenu, html);
			Assert.Contains (DefaultZones, html);
		}

		[Fact]
		public void OtherMasterPageRendersByDefault ()
		{
			Run ("activate");
			// Activated, yet this page must show no branding.
			AssertDefault (Run ("Other.aspx"));
		}

		[Fact]
		public void DeactivatedPageRendersByDefault ()
		{
			Run ("activate");
			// Deactivation after activation must undo it fully, leaving the default rendering.
			Run ("deactivate");
			AssertDefault (Run ("Default.aspx"));
		}

		static void AssertDefault (string html)
		{
			// No art- class anywhere, so no branded menu, block or post is left.
			Assert.DoesNotContain ("art-", html);
			Assert.Contains ("<ul class=\"level1\">", html);
			Assert.Contains (DefaultZones, html);
		}
	}
}
