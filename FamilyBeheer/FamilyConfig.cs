/*
 * Holds per-user folder settings for the family tools. One shared, synchronized instance is
 * exposed through Default. Each property reads or writes its value by key through the base indexer
 * and yields the declared default until another value is saved.
 */
using System.CodeDom.Compiler;
using System.Configuration;
using System.Diagnostics;
using System.Runtime.CompilerServices;

namespace FamilyBeheer
{
	// ---------------------------------------------------------------------------
	[CompilerGenerated, GeneratedCode("Microsoft.VisualStudio.Editors.SettingsDesigner.SettingsSingleFileGenerator", "15.5.0.0")]
	internal sealed partial class FamilyConfig : ApplicationSettingsBase
	{
		/// <summary>
		/// Synchronized wraps the instance so calls from several threads go through a lock, and
		/// every caller shares this one object.
		/// </summary>
		private static FamilyConfig defaultInstance = (FamilyConfig)Synchronized(new FamilyConfig());
		public static FamilyConfig Default
		{
			get
			{
				return defaultInstance;
			}
		}

		// ---------------------------------------------------------------------------
		[UserScopedSetting, DebuggerNonUserCode, DefaultSettingValue("Families")]
		public string Families
		{
			get
			{
				// The default is a relative name; FamilyDocBeheer combines it with the plugin base
				// folder to find the family library.
				return (string)this["Families"];
			}
			set
			{
				this["Families"] = value;
			}
		}

		[UserScopedSetting, DebuggerNonUserCode, DefaultSettingValue("temp\\Materials")]
		public string Materialen
		{
			get
			{
				return (string)this["Materialen"];
			}
			set
			{
				this["Materialen"] = value;
			}
		}

		[UserScopedSetting, DebuggerNonUserCode, DefaultSettingValue("temp\\Dhg")]
		public string DhGeometrie
		{
			get
			{
				return (string)this["DhGeometrie"];
			}
			set
			{
				this["DhGeometrie"] = value;
			}
		}

		[UserScopedSetting, DebuggerNonUserCode, DefaultSettingValue("Family Templates")]
		public string Templates
		{
			get
			{
				return (string)this["Templates"];
			}
			set
			{
				this["Templates"] = value;
			}
		}
	}
}
