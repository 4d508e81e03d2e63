/*
 * Calls Program.Feature directly, as a command line does, on two new temporary zone folders, and
 * checks that activation puts the resource and browser files into each zone and that deactivation
 * leaves both folders empty.
 */
using System;
using System.IO;
using Branorex.Example;
using Xunit;

namespace Branorex.Branding.Tests
{
	public class FeatureTests
	{
		/// <summary>
		/// xUnit makes a new instance for each test, so each test gets its own pair; Feature maps
		/// index 0 to SPUrlZone.Default and 1 to Intranet.
		/// </summary>
		readonly string [] zones = { Zone (), Zone () };

		static string Zone ()
		{
			string zone = Path.Combine (Path.GetTempPath (), Guid.NewGuid ().ToString ());
			// Both folders exist beforehand, so deactivation is judged by their being empty, not
			// removed.
			Directory.CreateDirectory (Path.Combine (zone, "App_GlobalResources"));
			Directory.CreateDirectory (Path.Combine (zone, "App_Browsers"));
			return zone;
		}

		[Fact]
		public void ActivationCopiesTheFilesIntoEveryZone ()
		{
			Program.Feature (true, zones);
			foreach (string zone in zones)
			{
				Assert.True (File.Exists (Path.Combine (zone, "App_GlobalResources", "Branorex.Branding.resx")));
				Assert.True (File.Exists (Path.Combine (zone, "App_Browsers", "Branorex.browser")));
			}
		}

		[Fact]
		public void DeactivationRemovesThemFromEveryZone ()
		{
			Program.Feature (true, zones);
			Program.Feature (false, zones);
			foreach (string zone in zones)
			{
				Assert.Empty (Directory.GetFiles (Path.Combine (zone, "App_GlobalResources")));
				Assert.Empty (Directory.GetFiles (Path.Combine (zone, "App_Browsers")));
			}
		}
	}
}
