/*
 * Reads the optional TorleVel_config.xml from a folder into a DhKleurenConfig that holds the
 * update mechanism, the clock period, the trace level and the log-backup settings. Load resolves
 * the path and returns an all-defaults instance when the file is absent. Otherwise it reads the
 * version attribute on the root element and passes the document to a version-specific reader.
 * ReadV0 validates the document against the schema that the static constructor parsed once, then
 * copies each optional element into its matching field. Values the file leaves out keep the field
 * defaults, and the periods and the backup maximum go through setters that raise zero to one.
 * Every failure surfaces as an Exception whose message chain names the file.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Xml;
using System.Xml.Schema;
using TorleVel.Properties;

namespace TorleVel
{
   internal partial class DhKleurenConfig
   {
      /// <summary>
      /// Looked up directly inside the folder passed to Load; no other location is searched.
      /// </summary>
      private const string cConfigBestandsnaam = "TorleVel_config.xml";

      private const string cVersieAttrNaam = "versie";
      /// <summary>
      /// XPath that matches the root kleuren_config element only when it carries the versie
      /// attribute, so a root without it yields null in Load.
      /// </summary>
      private const string cVersieAttrSelector = "/kleuren_config[@versie]";

      /// <summary>
      /// Parsed once by the static constructor from an embedded resource and reused by every ReadV0
      /// call.
      /// </summary>
      private static readonly XmlSchema mConfigSchemaV0;

      /// <summary>
      /// Highest format version Load accepts; a file declaring a larger number is rejected before
      /// any reader runs.
      /// </summary>
      private const uint cLaatsteVersie = 0;

      /// <summary>
      /// Stays at the enum's default value unless the file has an actualisatie/mechanisme element.
      /// </summary>
      private DhKleurenDb.ActualisatieMechanisme mActualisatieMechanisme;
      internal DhKleurenDb.ActualisatieMechanisme ActualisatieMechanisme
      {
         get
         {
            return mActualisatieMechanisme;
         }
      }

      /// <summary>
      /// The default of 60 applies when the file is absent or omits actualisatie/periode; the
      /// private setter keeps the value at 1 or more.
      /// </summary>
      private uint mKlokPeriode = 60;
      public uint KlokPeriode
      {
         get
         {
            return mKlokPeriode;
         }
         private set
         {
            // Zero is raised to 1, so a configured periode of 0 is stored as 1; larger values pass
            // unchanged.
            mKlokPeriode = Math.Max(value, 1);
         }
      }

      /// <summary>
      /// Starts at Geen, the enum's first member, so logging counts as disabled unless the file
      /// sets a trace level.
      /// </summary>
      private DhKleurenLog.TraceLevel mMinTraceLevel;
      public DhKleurenLog.TraceLevel MinTraceLevel
      {
         get
         {
            return mMinTraceLevel;
         }
         set
         {
            mMinTraceLevel = value;
         }
      }
      public bool LoggingEnabled
      {
         // True for every level declared after Geen.
         get { return mMinTraceLevel > DhKleurenLog.TraceLevel.Geen; }
      }

      /// <summary>
      /// Backups are on by default and are turned off only by an explicit logging/backups/enabled
      /// value.
      /// </summary>
      private bool mBackupsEnabled = true;
      public bool BackupsEnabled
      {
         get { return mBackupsEnabled; }
      }

      /// <summary>
      /// The default of 28 applies when the element is absent; the setter clamps the value to at
      /// least 1.
      /// </summary>
      private uint mBackupsPeriode = 28;
      public uint BackupsPeriode
      {
         get { return mBackupsPeriode; }
         private set
         {
            mBackupsPeriode = Math.Max(value, 1);
         }
      }

      /// <summary>
      /// The default of 10 applies when the element is absent; the setter clamps the value to at
      /// least 1.
      /// </summary>
      private uint mBackupsMax = 10;
      public uint BackupsMax
      {
         get { return mBackupsMax; }
         private set
         {
            mBackupsMax = Math.Max(value, 1);
         }
      }

      /// <summary>
      /// Holds each value ReadV0 parsed, keyed by the XPath it came from; it stays null on
      /// instances created for a missing file.
      /// </summary>
      private Dictionary<string, object> mDict;

      private DhKleurenConfig()
      {
      }

      /// <summary>
      /// The handler throws on any schema event, so a broken embedded XSD makes the type unusable;
      /// the exception surfaces as a TypeInitializationException on first use.
      /// </summary>
      static DhKleurenConfig()
      {
         using (var s = new StringReader(Resources.TorleVel_config_v0_xsd))
         {
            var SyntaxHandler = new ValidationEventHandler((object sender, ValidationEventArgs e) =>
            {
               throw new Exception(Resources.excXsdSyntaxError, e.Exception);
            });
            mConfigSchemaV0 = XmlSchema.Read(s, SyntaxHandler);
         }
      }

      /// <summary>
      /// Map is the folder, not the file; GetFullPath resolves a relative folder against the
      /// current directory, and an invalid path is rethrown with the path in the message.
      /// </summary>
      public static DhKleurenConfig Load(string Map)
      {
         // Combineer bestandsnaam met pad.
         try
         {
            Map = Path.GetFullPath(Map);
         }
         catch (Exception Exc)
         {
            throw new Exception($"{Resources.excPathInvalid} : '{Map}'", Exc);
         }
         string Pad = Path.Combine(Map, cConfigBestandsnaam);

         // Controleer of bestand bestaat.
         if (!File.Exists(Pad))
         {
            // Geen bestand; geeft geen fout; gebruik default config.
            return new DhKleurenConfig();
         }

         // Open bestand in xml-document.
         var Doc = new XmlDocument();
         try
         {
            // Read failures, such as an unreadable file or malformed XML, are wrapped together
            // with the full file path.
            Doc.Load(Pad);
         }
         catch (Exception Exc)
         {
            throw new Exception($"{Resources.excIOReadError} : '{Pad}'", Exc);
         }

         // Bepaal versie en pas (mogelijk) deserilisatie toe.
         uint Versie = 0;
         try
         {
            var Node = Doc.SelectSingleNode(cVersieAttrSelector);
            if (Node == null)
            {
               throw new Exception("Attribute voor het formaatversienummer van het configuratiebestand niet aangetroffen.");
            }
            // The selector requires the attribute, so a matched node always has versie and this
            // lookup finds it.
            var Str = Node.Attributes[cVersieAttrNaam].Value;
            if (!uint.TryParse(Str, out Versie))
            {
               throw new Exception("Formaatversienummer van het configuratiebestand niet leesbaar.");
            }
            // For example, versie="0" passes and selects ReadV0, while versie="1" exceeds
            // cLaatsteVersie and is rejected here.
            if (Versie > cLaatsteVersie)
            {
               throw new Exception("Formaatversienummer van het configuratiebestand niet geldig.");
            }
         }
         catch (Exception Exc)
         {
            // A missing, unreadable or too-high version is wrapped here with the path; the inner
            // exception carries the specific reason.
            throw new Exception($"{Resources.excXmlWrongFormat} : '{Pad}'", Exc);
         }

         // Deserialiseer m.b.v. versie-specifieke XSD en eventueel upgrade de configuratie stapsgewijs naar nieuwste versie.
         DhKleurenConfig Config = null;
         try
         {
            // The check above has already limited Versie to at most cLaatsteVersie before this
            // dispatch runs.
            switch (Versie)
            {
               case 0:
                  Config = ReadV0(Doc);
                  break;
               case 1:
                  Config = ReadV1(Doc);
                  break;
               default:
                  throw new Exception(Resources.excIllegalVersion);
            }
         }
         catch (Exception Exc)
         {
            throw new Exception($"{Resources.excXmlWrongFormat} : '{Pad}'", Exc);
         }
         if (Config == null)
         {
            return new DhKleurenConfig();
         }
         // Raises the configuration one version per pass until it reaches cLaatsteVersie; for a
         // file already at the latest version the body does not run.
         while (Versie < cLaatsteVersie)
         {
            switch (Versie)
            {
               case 0:
                  break;
               case 1:
                  Config = UpgradeToV1(Config);
                  break;
               default:
                  throw new Exception(Resources.excIllegalVersion);
            }
            ++Versie;
         }

         return Config;
      }

      /// <summary>
      /// Validation runs before any value is read, so a structurally wrong file fails before any
      /// field is set.
      /// </summary>
      private static DhKleurenConfig ReadV0(XmlDocument Doc)
      {
         // Valideer document met v0-XSD.
         try
         {
            Doc.Schemas.Add(mConfigSchemaV0);
            var ValidationHandler = new ValidationEventHandler((object sender, ValidationEventArgs e) =>
            {
               // Throws on every validation event, warnings included, so any schema complaint
               // aborts the read.
               throw new Exception(Resources.excXsdValidationError + " : SchemaV0", e.Exception);
            });
            Doc.Validate(ValidationHandler);
         }
         catch
         {
            throw;
         }

         // Parse xml-document.
         var Config = new DhKleurenConfig();
         // Filled alongside the typed fields below; each XPath is added at most once per call
         // because each is read exactly once.
         Config.mDict = new Dictionary<string, object>();
         try
         {
            // The // prefix selects the first matching element anywhere in the document; when none
            // exists, the field keeps its default and nothing is added to the dictionary.
            string xpath = "//actualisatie/mechanisme";
            var Node = Doc.SelectSingleNode(xpath);
            if (Node != null)
            {
               DhKleurenDb.ActualisatieMechanisme VentMechanisme;
               // Enum.TryParse accepts a case-sensitive member name or a numeric string; anything
               // else throws with the XPath in the message.
               if (!Enum.TryParse(Node.InnerText, out VentMechanisme))
               {
                  throw new Exception($"{nameof(xpath)} = {xpath}");
               }
               Config.mDict.Add(xpath, VentMechanisme);
               Config.mActualisatieMechanisme = VentMechanisme;
            }

            xpath = "//actualisatie/periode";
            Node = Doc.SelectSingleNode(xpath);
            if (Node != null)
            {
               uint VentPeriode;
               if (!uint.TryParse(Node.InnerText, out VentPeriode))
               {
                  throw new Exception($"{nameof(xpath)} = {xpath}");
               }
               Config.mDict.Add(xpath, VentPeriode);
               // Goes through the clamping setter, so 0 in the file becomes 1.
               Config.KlokPeriode = VentPeriode;
            }

            xpath = "//logging/tracelevel";
            Node = Doc.SelectSingleNode(xpath);
            if (Node != null)
            {
               uint TraceLevel;
               if (!uint.TryParse(Node.InnerText, out TraceLevel))
               {
                  throw new Exception($"{nameof(xpath)} = {xpath}");
               }
               Config.mDict.Add(xpath, TraceLevel);
               // The number is cast straight to the log's TraceLevel, where 0 is Geen, 1 is Fout
               // and so on in declaration order; no range check is applied here.
               Config.MinTraceLevel = (DhKleurenLog.TraceLevel)TraceLevel;
            }

            xpath = "//logging/backups/enabled";
            Node = Doc.SelectSingleNode(xpath);
            if (Node != null)
            {
               bool BackupsEnabled;
               // bool.TryParse takes True or False in any letter case and ignores surrounding
               // whitespace.
               if (!bool.TryParse(Node.InnerText, out BackupsEnabled))
               {
                  throw new Exception($"{nameof(xpath)} = {xpath}");
               }
               Config.mDict.Add(xpath, BackupsEnabled);
               Config.mBackupsEnabled = BackupsEnabled;
            }

            xpath = "//logging/backups/periode";
            Node = Doc.SelectSingleNode(xpath);
            if (Node != null)
            {
               uint BackupsPeriode;
               if (!uint.TryParse(Node.InnerText, out BackupsPeriode))
               {
                  throw new Exception($"{nameof(xpath)} = {xpath}");
               }
               Config.mDict.Add(xpath, BackupsPeriode);
               Config.BackupsPeriode = BackupsPeriode;
            }

            xpath = "//logging/backups/max";
            Node = Doc.SelectSingleNode(xpath);
            if (Node != null)
            {
               uint BackupsMax;
               if (!uint.TryParse(Node.InnerText, out BackupsMax))
               {
                  throw new Exception($"{nameof(xpath)} = {xpath}");
               }
               Config.mDict.Add(xpath, BackupsMax);
               Config.BackupsMax = BackupsMax;
            }
         }
         catch (Exception Exc)
         {
            // Wrapped without the path; Load wraps it again with the path, so the chain reads
            // path, format error, then the failing XPath.
            throw new Exception(Resources.excXmlWrongFormat, Exc);
         }

         return Config;
      }
   }
}
