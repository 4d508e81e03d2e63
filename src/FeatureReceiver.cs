using System.IO;

using Microsoft.SharePoint;
using Microsoft.SharePoint.Administration;

namespace Branorex.Branding
{
	/// <summary>
	/// This class handles events generated when the feature is installed or uninstalled.
	/// </summary>
	class ArtBrandingFeatureReceiver : SPFeatureReceiver
	{
		/// <summary>
		/// This method is called after an uninstaller feature is activated.
		/// </summary>
		/// <param name="properties">Properties of the feature being activated.</param>
		public override void FeatureActivated(SPFeatureReceiverProperties properties)
		{
			CopyResourceFiles (properties.Feature);
			CopyBrowserFiles(properties.Feature);
		}

		/// <summary>
		/// This method is called before an installer feature is deactivated.
		/// </summary>
		/// <param name="properties">Properties of the feature being deactivated.</param>
		public override void FeatureDeactivating(SPFeatureReceiverProperties properties)
		{
			RemoveResourceFiles (properties.Feature);
			RemoveBrowserFiles (properties.Feature);
		}

		/// <summary>
		/// This method is called after the installer feature files are copied.
		/// </summary>
		/// <param name="properties">Properties of the feature being installed.</param>
		public override void FeatureInstalled(SPFeatureReceiverProperties properties)
		{
						
		}

		/// <summary>
		/// This method is called before an installer feature is uninstalled.
		/// </summary>
		/// <param name="properties">Properties of the feature being uninstaller.</param>
		public override void FeatureUninstalling(SPFeatureReceiverProperties properties)
		{						
		}

		private static void CopyResourceFiles (SPFeature feat)
		{
			string sourcePath = Path.Combine (feat.Definition.RootDirectory, "Resources");
			// Throws if the Resources folder is missing, which fails activation; if no file
			// matches, nothing is copied.
			string [] sourceFiles = Directory.GetFiles (sourcePath, "Branorex.Branding*.resx");        
			// Each IIS zone of the web application has its own virtual directory, so the files are
			// copied into every one. The parent cast means the feature must be site scoped; any
			// other scope throws.
			foreach (SPUrlZone zone in ((SPSite) feat.Parent).WebApplication.IisSettings.Keys)
			{
				SPIisSettings zoneSettings = ((SPSite) feat.Parent).WebApplication.IisSettings[zone];
				foreach (string fileName in sourceFiles)
				{
					string file = Path.GetFileName (fileName);
					string destPath = Path.Combine (zoneSettings.Path.ToString (), "App_GlobalResources");
					// Overwrite is on so that activating again replaces earlier copies instead of
					// throwing.
					File.Copy (fileName, Path.Combine (destPath, file), true);
				}
			}
		}

		private static void CopyBrowserFiles (SPFeature feat)
		{
			string sourcePath = Path.Combine (feat.Definition.RootDirectory, "Browser");
			string [] sourceFiles = Directory.GetFiles (sourcePath, "Branorex*.browser");        
			foreach (SPUrlZone zone in ((SPSite) feat.Parent).WebApplication.IisSettings.Keys)
			{
				SPIisSettings zoneSettings = ((SPSite) feat.Parent).WebApplication.IisSettings[zone];
				foreach (string fileName in sourceFiles)
				{
					string file = Path.GetFileName (fileName);
					string destPath = Path.Combine (zoneSettings.Path.ToString (), "App_Browsers");
					File.Copy (fileName, Path.Combine (destPath, file), true);
				}
			}
		}

        private static void RemoveResourceFiles(SPFeature feat)
        {
            // Every error is swallowed so deactivation always completes; a failure stops the loop,
            // leaving the remaining zones and files in place.
            try
            {
                foreach (SPUrlZone zone in ((SPSite) feat.Parent).WebApplication.IisSettings.Keys)
                {
                    SPIisSettings zoneSettings = ((SPSite) feat.Parent).WebApplication.IisSettings[zone];
                    string path = Path.Combine(zoneSettings.Path.ToString(), "App_GlobalResources");
                    // Deletes every matching file in the folder, including any this feature did
                    // not copy.
                    string[] files = Directory.GetFiles(path, "Branorex.Branding*.resx");
                    foreach (string file in files)
                    {
                        File.Delete(file);
                    }
                }
            }
            catch
            {
            }
        }

        private static void RemoveBrowserFiles(SPFeature feat)
        {
            try
            {
                foreach (SPUrlZone zone in ((SPSite) feat.Parent).WebApplication.IisSettings.Keys)
                {
                    SPIisSettings zoneSettings = ((SPSite) feat.Parent).WebApplication.IisSettings[zone];
                    string path = Path.Combine(zoneSettings.Path.ToString(), "App_Browsers");
                    // This pattern is wider than the resource one: any .browser file whose name
                    // starts with Branorex is removed.
                    string[] files = Directory.GetFiles(path, "Branorex*.browser");
                    foreach (string file in files)
                    {
                        File.Delete(file);
                    }
                }
            }
            catch
            {
            }
        }
	}
}
