namespace CentralSAT.Properties
{
    /// <summary>
    /// Typed access to the images of Resources.resx (blank placeholders).
    /// </summary>
    internal class Resources
    {
        private static global::System.Resources.ResourceManager resourceMan;
        private static global::System.Globalization.CultureInfo resourceCulture;

        internal static global::System.Resources.ResourceManager ResourceManager
        {
            get
            {
                if (resourceMan == null)
                    resourceMan = new global::System.Resources.ResourceManager("CentralSAT.Properties.Resources", typeof(Resources).Assembly);
                return resourceMan;
            }
        }

        internal static System.Drawing.Bitmap delete
        {
            get { return (System.Drawing.Bitmap)ResourceManager.GetObject("delete", resourceCulture); }
        }

        internal static System.Drawing.Bitmap disk_blue_ok
        {
            get { return (System.Drawing.Bitmap)ResourceManager.GetObject("disk_blue_ok", resourceCulture); }
        }

        internal static System.Drawing.Bitmap gear
        {
            get { return (System.Drawing.Bitmap)ResourceManager.GetObject("gear", resourceCulture); }
        }
    }
}
