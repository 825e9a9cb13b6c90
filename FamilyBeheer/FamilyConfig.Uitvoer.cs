using System.Configuration;
using System.Diagnostics;

namespace FamilyBeheer
{
	internal sealed partial class FamilyConfig
	{
		/// <summary>
		/// The folder FamilyExport writes the parameter lists to; it must end in a backslash.
		/// </summary>
		[UserScopedSetting, DebuggerNonUserCode, DefaultSettingValue("d:\\revit\\Revit GG template uitvoer\\")]
		public string FamilyInfoUitvoer
		{
			get
			{
				return (string)this["FamilyInfoUitvoer"];
			}
			set
			{
				this["FamilyInfoUitvoer"] = value;
			}
		}
	}
}
