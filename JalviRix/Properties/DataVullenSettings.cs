/*
 * Holds the user settings of the filling program on ApplicationSettingsBase. Each property reads
 * and writes the base indexer under its own name, and all callers share the one Default instance.
 */
using System.Collections.Specialized;
using System.Configuration;

namespace JalviRix.Properties
{
    /// <summary>
    /// Gebruikersinstellingen van het vulprogramma (de vorm van een gegenereerde .settings klasse).
    /// </summary>
    internal sealed class DataVullenSettings : ApplicationSettingsBase
    {
        /// <summary>
        /// Synchronized wraps the instance so that access from several threads is locked. The
        /// instance is created once, when the type is initialised.
        /// </summary>
        public static DataVullenSettings Default { get; } = (DataVullenSettings)Synchronized(new DataVullenSettings());

        /// <summary>
        /// An XML-serialized empty string array. Used as a default, it makes each StringCollection
        /// setting start as an empty collection rather than null.
        /// </summary>
        const string LeegLijst = "<?xml version=\"1.0\" encoding=\"utf-16\"?><ArrayOfString xmlns:xsi=\"http://www.w3.org/2001/XMLSchema-instance\" xmlns:xsd=\"http://www.w3.org/2001/XMLSchema\" />";

        /// <summary>
        /// nameof keeps each stored key equal to its property name. Renaming a property therefore
        /// also changes its key, and a value saved under the old key is no longer read.
        /// </summary>
        [UserScopedSetting, DefaultSettingValue("True")]
        public bool UpgradeNodig { get => (bool)this[nameof(UpgradeNodig)]; set => this[nameof(UpgradeNodig)] = value; }

        [UserScopedSetting, DefaultSettingValue("True")]
        public bool InstantieerDefaultOpbouw { get => (bool)this[nameof(InstantieerDefaultOpbouw)]; set => this[nameof(InstantieerDefaultOpbouw)] = value; }

        [UserScopedSetting, DefaultSettingValue("True")]
        public bool StatusBalk { get => (bool)this[nameof(StatusBalk)]; set => this[nameof(StatusBalk)] = value; }

        /// <summary>
        /// The empty default gives callers an empty string, not null, until a value is saved.
        /// </summary>
        [UserScopedSetting, DefaultSettingValue("")]
        public string LaatsteBOT { get => (string)this[nameof(LaatsteBOT)]; set => this[nameof(LaatsteBOT)] = value; }

        [UserScopedSetting, DefaultSettingValue("")]
        public string BouwDatabaseLokatie { get => (string)this[nameof(BouwDatabaseLokatie)]; set => this[nameof(BouwDatabaseLokatie)] = value; }

        [UserScopedSetting, DefaultSettingValue(LeegLijst)]
        public StringCollection LaatstePad { get => (StringCollection)this[nameof(LaatstePad)]; set => this[nameof(LaatstePad)] = value; }

        [UserScopedSetting, DefaultSettingValue(LeegLijst)]
        public StringCollection LaatsteEigenschappen { get => (StringCollection)this[nameof(LaatsteEigenschappen)]; set => this[nameof(LaatsteEigenschappen)] = value; }

        [UserScopedSetting, DefaultSettingValue(LeegLijst)]
        public StringCollection LaatsteZoekFilter { get => (StringCollection)this[nameof(LaatsteZoekFilter)]; set => this[nameof(LaatsteZoekFilter)] = value; }

        [UserScopedSetting, DefaultSettingValue(LeegLijst)]
        public StringCollection LaatsteZoekPopulariteitFilter { get => (StringCollection)this[nameof(LaatsteZoekPopulariteitFilter)]; set => this[nameof(LaatsteZoekPopulariteitFilter)] = value; }
    }
}
