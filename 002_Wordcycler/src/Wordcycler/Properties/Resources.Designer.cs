namespace Wordcycler.Properties
{
    /// <summary>
    /// Strongly typed access to Resources.resx: the default settings files and the tray icons
    /// </summary>
    internal class Resources
    {
        private static System.Resources.ResourceManager resourceMan;

        /// <summary>
        /// Resource manager over this assembly's Wordcycler.Properties.Resources
        /// </summary>
        internal static System.Resources.ResourceManager ResourceManager
        {
            get
            {
                if (resourceMan == null)
                {
                    resourceMan = new System.Resources.ResourceManager("Wordcycler.Properties.Resources", typeof(Resources).Assembly);
                }
                return resourceMan;
            }
        }

        /// <summary>
        /// Tray icon at rest
        /// </summary>
        internal static System.Drawing.Bitmap book
        {
            get
            {
                return (System.Drawing.Bitmap)ResourceManager.GetObject("book");
            }
        }

        /// <summary>
        /// Tray icon while syncing
        /// </summary>
        internal static System.Drawing.Bitmap book_open
        {
            get
            {
                return (System.Drawing.Bitmap)ResourceManager.GetObject("book_open");
            }
        }

        /// <summary>
        /// Default options.xml written on first run
        /// </summary>
        internal static string options
        {
            get
            {
                return ResourceManager.GetString("options");
            }
        }

        /// <summary>
        /// Default syncdata.xml written on first run
        /// </summary>
        internal static string syncdata
        {
            get
            {
                return ResourceManager.GetString("syncdata");
            }
        }
    }
}
