using System.Configuration;
using System.Diagnostics;

namespace SharedParameters
{
	/// <summary>
	/// Settings of the shared parameter files. BCBSharedParamFolder holds the full path of the BCB file;
	/// empty, the file in the local application data folder is used. The RevitGG file lies in the
	/// company data folder, in RevitGGDataFolder.
	/// </summary>
	internal sealed class SharedParamConfig : ApplicationSettingsBase
	{
		private static SharedParamConfig defaultInstance = (SharedParamConfig)Synchronized(new SharedParamConfig());
		public static SharedParamConfig Default
		{
			get
			{
				return defaultInstance;
			}
		}

		[UserScopedSetting, DebuggerNonUserCode, DefaultSettingValue("")]
		public string BCBSharedParamFolder
		{
			get { return (string)this["BCBSharedParamFolder"]; }
			set { this["BCBSharedParamFolder"] = value; }
		}

		[UserScopedSetting, DebuggerNonUserCode, DefaultSettingValue("RevitGG")]
		public string RevitGGDataFolder
		{
			get { return (string)this["RevitGGDataFolder"]; }
			set { this["RevitGGDataFolder"] = value; }
		}

		[UserScopedSetting, DebuggerNonUserCode, DefaultSettingValue("RevitGG_Bouwkundig_shared_parameters.txt")]
		public string RevitGGBouwkundigFileNaam
		{
			get { return (string)this["RevitGGBouwkundigFileNaam"]; }
			set { this["RevitGGBouwkundigFileNaam"] = value; }
		}
	}
}
