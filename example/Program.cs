// Example host: does SharePoint's part for Branorex.Branding. It activates or deactivates the feature on
// the example site, whose folder is the web application's zone, and serves the site's pages through
// Mono's ASP.NET, printing their HTML.
using System;
using System.IO;
using System.Reflection;
using System.Web;
using System.Web.Configuration;
using System.Web.Hosting;
using System.Xml.Linq;

using Microsoft.SharePoint;
using Microsoft.SharePoint.Administration;

namespace Branorex.Example
{
	public class Program
	{
		/// <summary>
		/// example activate|deactivate|PAGE[?QUERY] [SITE]; SITE is example/site by default.
		/// </summary>
		public static void Main (string [] args)
		{
			string site = Path.GetFullPath (args.Length > 1 ? args [1] : "example/site");
			if (args [0] == "activate" || args [0] == "deactivate")
			{
				Feature (args [0] == "activate", site);
				return;
			}
			// The host type must load in the site's app domain, which probes the site's bin, so
			// both assemblies are copied there, overwriting older copies.
			string bin = Directory.CreateDirectory (Path.Combine (site, "bin")).FullName;
			foreach (Type type in new Type [] { typeof (Program), typeof (SPContext) })
				File.Copy (type.Assembly.Location, Path.Combine (bin, Path.GetFileName (type.Assembly.Location)), true);
			// This creates a separate app domain rooted at the site, so Host comes back as a
			// proxy.
			Host host = (Host) ApplicationHost.CreateApplicationHost (typeof (Host), "/", site);
			// Text after a second '?' is dropped, and with no '?' the query is empty.
			string [] page = args [0].Split ('?');
			Console.Write (host.Process (page [0], page.Length > 1 ? page [1] : ""));
		}

		/// <summary>
		/// Activates or deactivates the feature, through the receiver that feature.xml names, on a site of a
		/// web application whose zones are the given folders, as a command line does: with no SPContext.
		/// </summary>
		public static void Feature (bool activate, params string [] zones)
		{
			SPWebApplication application = new SPWebApplication ();
			// Folders map to zones in enum order: the first is Default, the second Intranet.
			for (int i = 0; i < zones.Length; i++)
				application.IisSettings [(SPUrlZone) i] = new SPIisSettings { Path = new DirectoryInfo (zones [i]) };

			// feature.xml is read from a feature folder beside the executable, not from the site.
			string root = Path.Combine (AppDomain.CurrentDomain.BaseDirectory, "feature");
			XElement definition = XElement.Load (Path.Combine (root, "feature.xml"));
			Assembly assembly = Assembly.Load ((string) definition.Attribute ("ReceiverAssembly"));
			SPFeatureReceiver receiver = (SPFeatureReceiver) Activator.CreateInstance (assembly.GetType ((string) definition.Attribute ("ReceiverClass")));
			SPFeatureReceiverProperties properties = new SPFeatureReceiverProperties ();
			properties.Feature = new SPFeature { Definition = new SPFeatureDefinition { RootDirectory = root } };
			// Parent is a site, so the receiver reaches the zones through its web application.
			properties.Feature.Parent = new SPSite { WebApplication = application };
			if (activate)
				receiver.FeatureActivated (properties);
			else
				receiver.FeatureDeactivating (properties);
		}
	}

	/// <summary>
	/// Runs in the site's ASP.NET app domain, where SharePoint would set its context for each request.
	/// </summary>
	public class Host : MarshalByRefObject
	{
		public string Process (string page, string query)
		{
			// RootWebUrl comes from the site's web.config; if it is missing, the web's Url is
			// null.
			SPWeb web = new SPWeb { Url = WebConfigurationManager.AppSettings ["RootWebUrl"] };
			SPContext.Current = new SPContext { Site = new SPSite { RootWeb = web } };
			HttpCapabilitiesBase.BrowserCapabilitiesProvider = new Capabilities ();
			StringWriter writer = new StringWriter ();
			HttpRuntime.ProcessRequest (new Request (page, query, writer));
			return writer.ToString ();
		}
	}

	class Request : SimpleWorkerRequest
	{
		public Request (string page, string query, TextWriter output) : base (page, query, output)
		{
		}

		public override string GetKnownRequestHeader (int index)
		{
			// SimpleWorkerRequest gives no headers, so a user agent is supplied for the browser
			// definitions to match against.
			return index == HeaderUserAgent ? "Mozilla/5.0" : base.GetKnownRequestHeader (index);
		}
	}

	/// <summary>
	/// Keeps the control adapters of App_Browsers, which Mono's default provider drops.
	/// </summary>
	class Capabilities : HttpCapabilitiesProvider
	{
		public override HttpBrowserCapabilities GetBrowserCapabilities (HttpRequest request)
		{
			return (HttpBrowserCapabilities) HttpCapabilitiesBase.GetConfigCapabilities (null, request);
		}
	}
}
