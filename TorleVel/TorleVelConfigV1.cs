using System;
using System.Xml;
using TorleVel.Properties;

namespace TorleVel
{
   internal partial class DhKleurenConfig
   {
      // Versie 1 van het configuratiebestand bestaat (nog) niet: cLaatsteVersie is 0, dus Load komt hier niet.
      private static DhKleurenConfig ReadV1(XmlDocument Doc)
      {
         throw new Exception(Resources.excIllegalVersion);
      }

      private static DhKleurenConfig UpgradeToV1(DhKleurenConfig Config)
      {
         throw new Exception(Resources.excIllegalVersion);
      }
   }
}
