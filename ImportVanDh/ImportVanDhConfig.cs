using System.Configuration;
using System.Diagnostics;

namespace ImportVanDh
{
	/// <summary>
	/// The folders of the family import under the plug-in folder (PluginBasisFolder.Pad): the family
	/// templates, the families made, and the family information.
	/// </summary>
	internal sealed class ImportVanDhConfig : ApplicationSettingsBase
	{
		private static ImportVanDhConfig defaultInstance = (ImportVanDhConfig)Synchronized(new ImportVanDhConfig());
		public static ImportVanDhConfig Default
		{
			get
			{
				return defaultInstance;
			}
		}

		[UserScopedSetting, DebuggerNonUserCode, DefaultSettingValue("Family Templates")]
		public string Templates
		{
			get { return (string)this["Templates"]; }
			set { this["Templates"] = value; }
		}

		[UserScopedSetting, DebuggerNonUserCode, DefaultSettingValue("Families")]
		public string Families
		{
			get { return (string)this["Families"]; }
			set { this["Families"] = value; }
		}

		[UserScopedSetting, DebuggerNonUserCode, DefaultSettingValue("FamilyInfo")]
		public string FamilyInfo
		{
			get { return (string)this["FamilyInfo"]; }
			set { this["FamilyInfo"] = value; }
		}
	}
}
