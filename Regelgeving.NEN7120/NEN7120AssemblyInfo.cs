using System;
using System.Resources;
using System.Runtime.CompilerServices;

[assembly: NeutralResourcesLanguageAttribute("")]

namespace Regelgeving.NEN7120
{
    public class NEN7120AssemblyInfo
    {
        #region Public Constants

        public const string Configuration = "Release";
        public const string Company = "QuaveNo";
        public const string Product = "NEN 7120";
        public const string Copyright = "Copyright © 2024 QuaveNo Automatisering BV";
        public const string Trademark = "";
        public const string Culture = "";
        public const string Version = "6.1.1";

        #endregion
    }
}
