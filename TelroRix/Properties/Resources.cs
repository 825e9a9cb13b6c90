/*
 * Gives typed access to the images and icons embedded in the assembly's Resources resource set.
 * Each property loads its entry by name through one shared ResourceManager and casts it to Bitmap
 * or Icon.
 */
using System.Drawing;
using System.Globalization;
using System.Resources;

namespace TelroRix.Properties
{
    /// <summary>
    /// De ingebedde bronnen van TelroRix (Resources.resx): de pictogrammen van de foutmeldingen.
    /// </summary>
    internal class Resources
    {
        private static ResourceManager resourceMan;

        internal static ResourceManager ResourceManager
        {
            get
            {
                // Created on the first access and reused by all later lookups.
                if (resourceMan == null)
                    resourceMan = new ResourceManager("TelroRix.Properties.Resources", typeof(Resources).Assembly);
                return resourceMan;
            }
        }

        /// <summary>
        /// While this is null, GetObject picks the resource set by the current UI culture.
        /// </summary>
        internal static CultureInfo Culture { get; set; }

        /// <summary>
        /// Each access calls GetObject again. A missing name yields null, and an entry of another
        /// type makes the cast throw.
        /// </summary>
        internal static Bitmap Critical => (Bitmap)ResourceManager.GetObject("Critical", Culture);
        internal static Bitmap Fout => (Bitmap)ResourceManager.GetObject("Fout", Culture);
        internal static Bitmap Informatie => (Bitmap)ResourceManager.GetObject("Informatie", Culture);
        internal static Bitmap Waarschuwing => (Bitmap)ResourceManager.GetObject("Waarschuwing", Culture);
        internal static Icon error32 => (Icon)ResourceManager.GetObject("error32", Culture);
        internal static Icon info32 => (Icon)ResourceManager.GetObject("info32", Culture);
        internal static Icon warning32 => (Icon)ResourceManager.GetObject("warning32", Culture);
    }
}
