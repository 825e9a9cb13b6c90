/*
 * Keeps the dialog's last location, size and window state per user through
 * ApplicationSettingsBase. Each typed property reads and writes the setting of its own name.
 */
using System.Configuration;
using System.Drawing;
using System.Windows.Forms;

namespace AlbeNia.Properties
{
    /// <summary>
    /// Gebruikersinstellingen: de laatste afmeting, locatie en staat van het afdrukvoorbeeld.
    /// </summary>
    internal sealed class PersistenceSettings : ApplicationSettingsBase
    {
        /// <summary>
        /// Synchronized wraps the single instance, so Default can be used from several threads.
        /// </summary>
        private static PersistenceSettings mDefault = (PersistenceSettings)Synchronized(new PersistenceSettings());

        public static PersistenceSettings Default
        {
            get { return mDefault; }
        }

        /// <summary>
        /// The default string applies until a saved user value exists. The settings system converts
        /// "100, 100" to a Point.
        /// </summary>
        [UserScopedSetting]
        [DefaultSettingValue("100, 100")]
        public Point Dialooglocatie
        {
            get { return (Point)this["Dialooglocatie"]; }
            set { this["Dialooglocatie"] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("800, 600")]
        public Size Dialoogafmeting
        {
            get { return (Size)this["Dialoogafmeting"]; }
            set { this["Dialoogafmeting"] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("Normal")]
        public FormWindowState Dialoogstaat
        {
            get { return (FormWindowState)this["Dialoogstaat"]; }
            set { this["Dialoogstaat"] = value; }
        }
    }
}
