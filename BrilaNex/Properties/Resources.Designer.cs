namespace BrilaNex.Properties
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
                    resourceMan = new global::System.Resources.ResourceManager("BrilaNex.Properties.Resources", typeof(Resources).Assembly);
                return resourceMan;
            }
        }

        internal static System.Drawing.Bitmap arrow_left_green1
        {
            get { return (System.Drawing.Bitmap)ResourceManager.GetObject("arrow_left_green1", resourceCulture); }
        }

        internal static System.Drawing.Bitmap book_blue_view
        {
            get { return (System.Drawing.Bitmap)ResourceManager.GetObject("book_blue_view", resourceCulture); }
        }

        internal static System.Drawing.Bitmap delete
        {
            get { return (System.Drawing.Bitmap)ResourceManager.GetObject("delete", resourceCulture); }
        }

        internal static System.Drawing.Bitmap delete24
        {
            get { return (System.Drawing.Bitmap)ResourceManager.GetObject("delete24", resourceCulture); }
        }

        internal static System.Drawing.Bitmap disk_blue24
        {
            get { return (System.Drawing.Bitmap)ResourceManager.GetObject("disk_blue24", resourceCulture); }
        }

        internal static System.Drawing.Bitmap disk_blue_ok
        {
            get { return (System.Drawing.Bitmap)ResourceManager.GetObject("disk_blue_ok", resourceCulture); }
        }

        internal static System.Drawing.Bitmap export1
        {
            get { return (System.Drawing.Bitmap)ResourceManager.GetObject("export1", resourceCulture); }
        }

        internal static System.Drawing.Bitmap gear
        {
            get { return (System.Drawing.Bitmap)ResourceManager.GetObject("gear", resourceCulture); }
        }

        internal static System.Drawing.Bitmap logoIxvinia
        {
            get { return (System.Drawing.Bitmap)ResourceManager.GetObject("logoIxvinia", resourceCulture); }
        }

        internal static System.Drawing.Bitmap printer
        {
            get { return (System.Drawing.Bitmap)ResourceManager.GetObject("printer", resourceCulture); }
        }

        internal static System.Drawing.Bitmap printer_add
        {
            get { return (System.Drawing.Bitmap)ResourceManager.GetObject("printer_add", resourceCulture); }
        }

        internal static System.Drawing.Bitmap printer_view
        {
            get { return (System.Drawing.Bitmap)ResourceManager.GetObject("printer_view", resourceCulture); }
        }

        internal static System.Drawing.Bitmap recycle1
        {
            get { return (System.Drawing.Bitmap)ResourceManager.GetObject("recycle1", resourceCulture); }
        }

        internal static System.Drawing.Bitmap user1_earth
        {
            get { return (System.Drawing.Bitmap)ResourceManager.GetObject("user1_earth", resourceCulture); }
        }
    }
}
