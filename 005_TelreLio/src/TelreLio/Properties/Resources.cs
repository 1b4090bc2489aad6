/*
 * Loads embedded resources by name through one shared ResourceManager.
 */
using System.Drawing;
using System.Resources;

namespace TelreLio.Properties
{
    /// <summary>
    /// The program's embedded resources (Properties/Resources.resx).
    /// </summary>
    internal class Resources
    {
        private static ResourceManager resourceMan;

        internal static ResourceManager ResourceManager
        {
            get
            {
                // The manager is created on first use and then reused. This check takes no lock.
                if (resourceMan == null)
                    resourceMan = new ResourceManager("TelreLio.Properties.Resources", typeof(Resources).Assembly);
                return resourceMan;
            }
        }

        /// <summary>
        /// The settings menu's background skin.
        /// </summary>
        internal static Bitmap main_light_bkg_top123
        {
            // GetObject returns null for a missing name, and the cast lets that null through.
            get { return (Bitmap)ResourceManager.GetObject("main_light_bkg_top123"); }
        }
    }
}
