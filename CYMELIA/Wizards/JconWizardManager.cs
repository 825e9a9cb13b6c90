/*
 * Holds plain data classes that carry wizard properties, values, ranges and lists, plus a static
 * registry of wizards read from a wizards.xml file in the project's wizard folder.
 * WizardEigenschapBereiken flattens DhBereik range objects into WizardBereikRegel entries and
 * display strings. LegacyWizardManager must be set up once with InitieerWizards; its other public
 * members throw until then. After setup it keeps the valid wizards both as a list and in a
 * dictionary keyed by lower-cased name. Running a wizard means finding it by name and passing it
 * to the callback given at setup.
 */
using System.Collections.Generic;
using System.Xml;
using System.IO;
using LorsaLin;
using DhDocument;
using DhObject;
using GalreLin;
using System;
using DhGebouwModel;
using System.Security.Policy;
using System.Drawing;
using System.Windows.Forms;
using System.Collections.ObjectModel;
using System.Diagnostics;

namespace CYMELIA.Wizards
{
  public class LijstElement
  {
    public int Index;
    public string Waarde = "";
    public LijstElement()
    {
    }
  }

  public class Eigenschap
  {
    public string Id = "";
    public string Naam = "";
    public string Eenheid = "";
    public LorsaLin.eItemWaardeType Type;

    public override string ToString()
    {
      // The name is wrapped in a fixed text, so Naam "Dikte" gives {Wizards.Eigenschap: Dikte}.
      return "{Wizards.Eigenschap: " + Naam + "}";
    }
  }

  public class WizardEigenschap : Eigenschap
  {
    public object Waarde { get; set; }
    public object DefaultWaarde { get; set; }
    public object ForfaitaireWaarde { get; set; }
    public object WaardeStatus { get; set; }
    public string Kleur { get; set; }
    public bool Bepalend { get; set; }
    public bool Wijzigbaar { get; set; }
    public WizardEigenschapBereiken Bereiken { get; set; }
    public override string ToString()
    {
      return "{Wizards.WizardEigenschap: " + Naam + "}";
    }
  }
  /// <summary>
  /// A flat copy of one range rule. Type "interval" fills Minimum, Maximum and the two inclusion
  /// flags, and Type "lijst" fills Waarden; the fields of the other kind stay null.
  /// </summary>
  public class WizardBereikRegel
  {
    public string Type = "";

    public object Minimum;
    public object Maximum;
    public object InclusiefMinimum;
    public object InclusiefMaximum;


    public List<object> Waarden;
  }

  public class WizardEigenschapBereiken
  {
    public List<WizardBereikRegel> WizardAbsoluutBereikRegels = new List<WizardBereikRegel>();
    public List<WizardBereikRegel> WizardBouwkundigBereikRegels = new List<WizardBereikRegel>();
    public List<WizardBereikRegel> WizardDynamischBereikRegels = new List<WizardBereikRegel>();
    public List<WizardBereikRegel> WizardCourantBereikRegels = new List<WizardBereikRegel>();
    public WizardEigenschapBereiken()
    {
    }

    /// <summary>
    /// A null range leaves its rule list empty and its display string null. Each non-null range
    /// gets both its flattened rules and its BereikToString text for the property name, and a null
    /// or empty name is passed on as an empty string.
    /// </summary>
    public WizardEigenschapBereiken(string NaamEigenschap, DhBereik AbsoluutBereik, DhBereik BouwkundigBereik, DhBereik CourantBereik, DhBereik DynamischBereik)
    {
      if (string.IsNullOrEmpty(NaamEigenschap)) NaamEigenschap = "";
      if (AbsoluutBereik != null)
      {
        this.WizardAbsoluutBereikRegels = this.ConverteerNaarWizardBereik(AbsoluutBereik);
        this.AbsoluutBereik = AbsoluutBereik.BereikToString(NaamEigenschap);
      }
      if (BouwkundigBereik != null)
      {
        this.WizardBouwkundigBereikRegels = this.ConverteerNaarWizardBereik(BouwkundigBereik);
        this.BouwkundigBereik = BouwkundigBereik.BereikToString(NaamEigenschap);
      }
      if (CourantBereik != null )
      {
        this.WizardCourantBereikRegels = this.ConverteerNaarWizardBereik(CourantBereik);
        this.CourantBereik = CourantBereik.BereikToString(NaamEigenschap);
      }
      if (DynamischBereik != null)
      {
        this.WizardDynamischBereikRegels = this.ConverteerNaarWizardBereik(DynamischBereik);
        this.DynamischBereik = DynamischBereik.BereikToString(NaamEigenschap);
      }
    }

    /// <summary>
    /// Gives one entry per rule, in the range's order. A rule that is neither an interval nor a
    /// list still gets an entry, with Type left empty and every value field null.
    /// </summary>
    private List<WizardBereikRegel> ConverteerNaarWizardBereik(DhBereik bereik)
    {
      List<WizardBereikRegel> lijst = new List<WizardBereikRegel>();
      foreach (DhBereikRegel regel in bereik)
      {
        WizardBereikRegel wizbereik = new WizardBereikRegel();
        lijst.Add(wizbereik);
        if (regel is DhBereikInterval)
        {
          wizbereik.Type = "interval";
          wizbereik.Minimum = (regel as DhBereikInterval).Minimum;
          wizbereik.Maximum = (regel as DhBereikInterval).Maximum;
          wizbereik.InclusiefMinimum = (regel as DhBereikInterval).InclusiefMinimum;
          wizbereik.InclusiefMaximum = (regel as DhBereikInterval).InclusiefMaximum;
        }
        else if (regel is DhBereikLijst)
        {
          wizbereik.Type = "lijst";
          // A new list is built, but it holds the same value objects as the source rule.
          wizbereik.Waarden = new List<object>();
          foreach (object waarde in (regel as DhBereikLijst).Waarden)
          {
            wizbereik.Waarden.Add(waarde);
          }

        }

      }
      return lijst;
    }
    public string AbsoluutBereik {get;set;}
    public string BouwkundigBereik {get;set;}
    public string DynamischBereik {get;set;}
    public string CourantBereik {get;set;}
  }

  public class EBOLijst
  {
    public List<LijstElement> Elementen = new List<LijstElement>();
    public int GevondenResultaten = 0;
    public string LijstNaam = "";
  }

  public class WizardDOInfo
  {
    public string DOType = "";
    public string DONaam = "";
    public System.Guid DOTypeGUID = System.Guid.Empty;
    public System.Guid DONaamGUID = System.Guid.Empty;
  }

  public class WizardEBO
  {
    public List<WizardDOInfo> DOs;
    public string Naam = "";
    public string EBONaam = "";
  }

  public class WizardOpbouwEBOInstantieInfo
  {
    public string InstantieNaam = "";
    public string ProductBestandPad = "";
    public string BedrijfsLogoBestandPad = "";
  }

  public class WizardOpbouwEigenschap : Eigenschap
  {
    public List<WizardEBO> EBOs;
    public int VolgNummer = 0;
    public bool MeerMag = false;
  }
  public class InstantieResultaat
  {
    public List<LijstElement> EBOs;
    public List<LijstElement> Kenmerken;
    public int EBOGeselecteerd = 0;
    public int KenmerkGeselecteerd = 0;
    public List<EBOVerzInfo> EBOsNietKenmerk;
    public List<EBOVerzInfo.EBOInfo> EBOKenmerk;

    public DOSel doSel;
    public EBOVerzInfo.EBOInfo EBOInfo;
  }
  public class Filter
  {
    public string Eigenschap;
    public string Bot;
    public string Van;
    public string Tot;
    public bool VanInclusief;
    public bool TotInclusief;
  }

  public static class LegacyWizardManager
  {
    /// <summary>
    /// Filled by InitieerWizards. mWizardBijLCNaam holds the same wizards keyed by lower-cased
    /// name, so lookups ignore case.
    /// </summary>
    private static List<LegacyWizardInfo> mWizardLijst = new List<LegacyWizardInfo>();
    private static readonly Dictionary<string, LegacyWizardInfo> mWizardBijLCNaam = new Dictionary<string, LegacyWizardInfo>();
    /// <summary>
    /// The callback that actually runs a wizard. When it is null, VoerWizardUit returns without
    /// doing anything.
    /// </summary>
    private static Action<LegacyWizardInfo, bool /* CreeerInstantie */> mVoerWizardUit = null;
    private static bool mIsGeinitieerd = false;
    private const string cWizardsXmlBestand = "wizards.xml";

    /// <param name="VoerWizardUit">Wanneer Null, zullen de wizards niet kunnen worden geactiveerd.</param>
    public static void InitieerWizards(Action<LegacyWizardInfo, bool> VoerWizardUit)
    {
      // Any later call returns here, so the first callback and the first wizard list stay in
      // force.
      if (mIsGeinitieerd)
        return;
      // The flag is set before reading, so an exception from LeesWizardXML still leaves the
      // manager marked as set up.
      mIsGeinitieerd = true;

      mVoerWizardUit = VoerWizardUit;

      mWizardLijst = new List<LegacyWizardInfo>();
      var WizLijstTmp = LeesWizardXML();
      if (WizLijstTmp != null)
        mWizardLijst.AddRange(WizLijstTmp);
      // Two wizards whose names differ only in case give the same key, and Add then throws.
      foreach (var wiz in mWizardLijst)
        mWizardBijLCNaam.Add(wiz.Naam.ToLowerInvariant(), wiz);
    }

    /// <returns>Een lijst met geldige wizards.</returns>
    private static List<LegacyWizardInfo> LeesWizardXML()
    {
      // The XML is looked up at project level, and each wizard's Pad inside it is relative to this
      // folder.
      var WizardMap = DhConfiguratie.GeefWizardsPad(DhConfiguratie.NivoType.Project);
      var WizxmlPad = Path.Combine(WizardMap, cWizardsXmlBestand);

      var WizardLijst = new List<LegacyWizardInfo>();
      // Every failure inside, including a wrong root element, is rethrown wrapped in one exception
      // that names the file.
      try
      {
        var doc = DhBestandsSysteem.LeesXmlBestand(WizxmlPad, true);
        if (doc.DocumentElement == null || doc.DocumentElement.Name != "Wizards")
          throw new Exception("Bestand \"" + WizxmlPad + "\" is geen wizard-lijst.");

        foreach (XmlNode node in doc.DocumentElement.ChildNodes)
        {
          if (node.Name != "Wizard")
            continue;

          var wiz = new LegacyWizardInfo();

          // Child elements with other names are ignored. When an element repeats, its last value
          // wins.
          foreach (XmlNode WizNode in node.ChildNodes)
          {
            string waarde = WizNode.InnerText;
            switch (WizNode.Name)
            {
              case "Naam":
                wiz.Naam = waarde;
                break;
              case "Pad":
                wiz.Pad = waarde;
                break;
              case "EntryPoint":
                wiz.EntryPoint = waarde;
                break;
              case "Image":
                wiz.Image = waarde;
                break;
              case "Icon":
                wiz.Icon = waarde;
                break;
              case "WindowWidth":
                int intWindowWidth = 951;
                int.TryParse(waarde, out intWindowWidth);
                wiz.WindowWidth = intWindowWidth;
                break;
              case "WindowHeight":
                int intWindowHeight = 641;
                int.TryParse(waarde, out intWindowHeight);
                wiz.WindowHeight = intWindowHeight;
                break;
            }
          }
          // A wizard is kept only when its name, path and entry point are non-blank and its entry
          // file exists. For example, Pad "opbouw" with EntryPoint "index.htm" needs
          // WizardMap\opbouw\index.htm; entries that fail this are dropped without an error.
          if (!string.IsNullOrWhiteSpace(wiz.Naam) && !string.IsNullOrWhiteSpace(wiz.Pad)
            && !string.IsNullOrWhiteSpace(wiz.EntryPoint)
            && DhBestandsSysteem.BestandBestaat(Path.Combine(WizardMap, wiz.Pad, wiz.EntryPoint)))
          {
            WizardLijst.Add(wiz);
          } 
        }
      }
      catch (Exception Ex )
      {
        throw new Exception("Wizard-lijst \"" + WizxmlPad + "\" kon niet ingelezen worden.", Ex);
      }
      return WizardLijst;
    }

    /// <param name="WizardNaam">De naam van een wizard uit de wizards.xml bestand.</param>
    public static bool BestaatWizard(string WizardNaam)
    {
      if (!mIsGeinitieerd)
        throw new Exception("Wizard-manager is niet geïnitieerd.");
      if (string.IsNullOrWhiteSpace(WizardNaam))
        return false;
      // Lower-casing with the invariant culture matches how the keys were built, so "Opbouw" and
      // "OPBOUW" both find the key "opbouw".
      return mWizardBijLCNaam.ContainsKey(WizardNaam.ToLowerInvariant());
    }

    /// <param name="WizardNaam">De naam van een wizard uit de wizards.xml bestand.</param>
    /// <returns>Null als de wizard niet bestaat.</returns>
    public static LegacyWizardInfo GeefWizard(string WizardNaam)
    {
      if (!mIsGeinitieerd)
        throw new Exception("Wizard-manager is niet geïnitieerd.");
      if (string.IsNullOrWhiteSpace(WizardNaam))
        return null;

      LegacyWizardInfo wiz = null;
      mWizardBijLCNaam.TryGetValue(WizardNaam.ToLowerInvariant(), out wiz); // Geeft null terug als de sleutel niet bestaat.
      return wiz;
    }

    /// <returns>Een read-only-collectie met geldige wizards.</returns>
    public static ReadOnlyCollection<LegacyWizardInfo> GeefWizards()
    {
      if (!mIsGeinitieerd)
        throw new Exception("Wizard-manager is niet geïnitieerd.");
      // The wrapper reads the live list, so callers cannot change it but still see every wizard it
      // holds.
      return mWizardLijst.AsReadOnly();
    }

    public static void VoerWizardUit(LegacyWizardInfo Wiz, bool CreeerInstantie)
    {
      if (!mIsGeinitieerd)
        throw new Exception("Wizard-manager is niet geïnitieerd.");
      // A null wizard, such as one from an unknown name through the string overload, returns
      // without calling the callback.
      if (Wiz == null)
        return;

      if (mVoerWizardUit != null)
        mVoerWizardUit(Wiz, CreeerInstantie);
    }

    public static void VoerWizardUit(string WizardNaam, bool CreeerInstantie)
    {
      if (!mIsGeinitieerd)
        throw new Exception("Wizard-manager is niet geïnitieerd.");
      // The name is resolved through GeefWizard, so an unknown or blank name ends as a silent
      // no-op.
      VoerWizardUit(GeefWizard(WizardNaam), CreeerInstantie);
    }
  }

  /// <summary>
  /// The debugger shows the wizard's name.
  /// </summary>
  [DebuggerDisplay("Legacy wizard-info {Naam}")]
  public class LegacyWizardInfo
  {
    public string Naam { get; set; }
    public string Pad { get; set; }
    public string EntryPoint { get; set; }

    public string Image { get; set; }

    /// <summary>
    /// These stay 0 when the wizard's XML entry has no WindowWidth or WindowHeight element.
    /// </summary>
    public int WindowWidth { get; set; }
    public int WindowHeight { get; set; }

    public string Icon { get; set; }
  }
}
