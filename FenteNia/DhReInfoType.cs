/*
 * Implements named info operations that read ("Geef") or write ("Zet") one property of the value
 * held in a recipe variable. Each DhReInfoType pairs a keyword with an optional indexer flag and a
 * flag saying whether writing is allowed. IsInfoType decides whether a request string belongs to
 * that handler, and VoerGeefUit or VoerZetUit then does the work. Every override first checks the
 * runtime type of InfoVar.Waarde, then reads or writes the property. A read stores its answer into
 * ResultaatVar through ControleerEnZetWaarde. On failure a method returns a DhResultaat with
 * Resultaat false and a Melding; on success it returns a freshly constructed DhResultaat left
 * untouched.
 */
using System;
using LorsaLin;
using DhObject;
using DhGeometrie;
using TorleVel;
using DhDocument;
using DhAlfaGeometrie;

namespace FenteNia
{
  /// <summary>
  /// Base handler. Subclasses override only the directions they support, and the other direction
  /// falls back to the failing base implementation.
  /// </summary>
  public class DhReInfoType
  {
    /// <summary>
    /// Keyword matched against the request string. For indexed types it includes the bracket pair,
    /// as in "Default[]".
    /// </summary>
    private string mSleutelwoord;
    /// <summary>
    /// When true, IsInfoType matches on a prefix instead of the whole string, so one handler serves
    /// every index value.
    /// </summary>
    private bool mMetIndexer;
    /// <summary>
    /// Only exposed through ZettenMag. None of the VoerZetUit methods in this file check it
    /// themselves.
    /// </summary>
    private bool mZettenMag;

    /// <summary>
    /// Empty keyword with exact matching, so IsInfoType only succeeds for an empty request string.
    /// </summary>
    public DhReInfoType()
    {
      this.mSleutelwoord = "";
      this.mMetIndexer = false;
      this.mZettenMag = false;
    }
    public DhReInfoType(string _SleutelWoord, bool _MetIndexer, bool _ZettenMag)
    {
      this.mSleutelwoord = _SleutelWoord;
      this.mMetIndexer = _MetIndexer;
      this.mZettenMag = _ZettenMag;
    }
    public bool ZettenMag
    {
      get
      {
        return this.mZettenMag;
      }
    }
    public string SleutelWoord
    {
      get
      {
        return this.mSleutelwoord;
      }
    }

    /// <summary>
    /// Fallback for reading. It always fails and names the requested info type in the message, so a
    /// handler without its own override reports itself instead of silently doing nothing.
    /// </summary>
    public virtual DhResultaat VoerGeefUit(string InfoTypeString, DhReVariabele InfoVar, DhReVariabele ResultaatVar, DhReVariabelen AlleReceptVariabelen, DhAbsoluteReferentieLijst GebruikteLijst)
    {
      return new DhResultaat() { Resultaat = false, Melding = "Override van " + InfoTypeString + " vergeten voor GeefInfo" };

    }
    /// <summary>
    /// Fallback for writing. Read-only handlers such as Aantal, Alias, Alpha, Blue, AlleVrijeLabels
    /// and Default do not override it, so a Zet on them ends here with Resultaat false.
    /// </summary>
    public virtual DhResultaat VoerZetUit(string InfoTypeString, DhReVariabele InfoVar, object TeZettenWaarde, DhReVariabelen AlleReceptVariabelen, DhAbsoluteReferentieLijst GebruikteLijst)
    {
      return new DhResultaat() { Resultaat = false, Melding = "Override van " + InfoTypeString + " vergeten voor GeefInfo" };
    }
    /// <summary>
    /// Example with keyword "Default[]" and the indexer flag set: the last character is dropped,
    /// giving "Default[". The request "Default[Breedte]" starts with that and matches. The prefix
    /// test is case-sensitive, while the exact test ignores case: "aantal" matches the keyword
    /// "Aantal".
    /// </summary>
    public bool IsInfoType(string InfoTypeString)
    {
      if (this.mMetIndexer)
      {
        return InfoTypeString.StartsWith(this.mSleutelwoord.Substring(0, this.mSleutelwoord.Length - 1));
      }
      else
      {
        return string.Compare(InfoTypeString, this.mSleutelwoord, true) == 0;
      }
    }
  }

  /// <summary>
  /// Free-label handler. Its keyword is empty, so the whole InfoTypeString is used as the label
  /// name in both directions, and writing is permitted.
  /// </summary>
  class DhReInfoTypeVrijLabel : DhReInfoType
  {
    public DhReInfoTypeVrijLabel() : base("", false, true) { }

    public override DhResultaat VoerGeefUit(string InfoTypeString, DhReVariabele InfoVar, DhReVariabele ResultaatVar, DhReVariabelen AlleReceptVariabelen, DhAbsoluteReferentieLijst GebruikteLijst)
    {
      DhResultaat vResultaat = new DhResultaat();

      object vOpdrachtWaarde = InfoVar.Waarde;
      string vSleutelWoord = InfoTypeString;
      // Rejects anything that is not a geometry value before any cast is attempted.
      if (!DhReVariabele.IsGeometrieWaarde(vOpdrachtWaarde))
      {
        vResultaat.Resultaat = false;
        vResultaat.Melding = InfoVar.Naam + " variabele van verkeerd type bij Geef info operatie";
        return (vResultaat);
      }


      // Starts as empty text, so element kinds that have no label storage yield "" instead of an
      // error.
      string vLabelWaarde = "";
      // Collections delegate to their own GeefInfo. Placements look the key up in TekstWaardes.
      // Massive elements use GeefInfo. Any other DhGeElement falls through with "".
      if (vOpdrachtWaarde is DhGeElementen)
      {
        vLabelWaarde = (vOpdrachtWaarde as DhGeElementen).GeefInfo(vSleutelWoord);
      }
      else if (vOpdrachtWaarde is DhGeElement)
      {
        if (vOpdrachtWaarde is DhGeModelPlaatsing)
        {
          DhGeModelPlaatsing vPlaatsing = vOpdrachtWaarde as DhGeModelPlaatsing;
          // A placement without a TekstWaardes table keeps the empty label.
          if (vPlaatsing.TekstWaardes != null)
          {
            vLabelWaarde = vPlaatsing.TekstWaardes[vSleutelWoord];
            // A key missing from the table comes back as null here and is normalised to "", so the
            // result variable always receives a string.
            if (vLabelWaarde == null)
            {
              vLabelWaarde = "";
            }
          }
        }
        else if (vOpdrachtWaarde is DhGeMassiefElement)
        {
          vLabelWaarde = (vOpdrachtWaarde as DhGeMassiefElement).GeefInfo(vSleutelWoord);
        }
      }
      else
      {
        vResultaat.Resultaat = false;
        vResultaat.Melding = InfoVar.Naam + " variabele van verkeerd type bij Geef info operatie";
        return (vResultaat);
      }

      // Dit is niet het goede type, zeggen we dit!!
      if (!ResultaatVar.ControleerEnZetWaarde(vLabelWaarde))
      {
        vResultaat.Resultaat = false;
        vResultaat.Melding = "Variabele " + ResultaatVar.Naam + " krijgt een niet-compatibele waarde";
        return (vResultaat);
      }

      return (vResultaat);
    }

    public override DhResultaat VoerZetUit(string InfoTypeString, DhReVariabele InfoVar, object TeZettenWaarde, DhReVariabelen AlleReceptVariabelen, DhAbsoluteReferentieLijst GebruikteLijst)
    {
      DhResultaat vResultaat = new DhResultaat();

      // The value to write must be a string, and the label name is again the full InfoTypeString.
      object vInvoerWaarde = TeZettenWaarde;
      string vSleutelWoord = InfoTypeString;
      object vOpdrachtWaarde = InfoVar.Waarde;

      if (!DhReVariabele.IsGeometrieWaarde(vOpdrachtWaarde))
      {
        vResultaat.Resultaat = false;
        vResultaat.Melding = InfoVar.Naam + " variabele van verkeerd type bij Zet info operatie";
        return (vResultaat);
      }

      string vWaarde = "";
      // Any non-string input, null included, is rejected before the target is touched.
      if (vInvoerWaarde is string)
      {
        vWaarde = (string)vInvoerWaarde;
      }
      else
      {
        vResultaat.Resultaat = false;
        vResultaat.Melding = "Waarde van verkeerd type bij Zet info operatie";
        return (vResultaat);
      }

      // The branches are tested in the order placement, massive element, collection. Unlike the
      // read path, element kinds other than these fail here instead of being ignored.
      if (vOpdrachtWaarde is DhGeModelPlaatsing)
      {
        (vOpdrachtWaarde as DhGeModelPlaatsing).ZetTekstWaarde(vSleutelWoord, vWaarde);
      }
      else if (vOpdrachtWaarde is DhGeMassiefElement)
      {
        (vOpdrachtWaarde as DhGeMassiefElement).ZetInfo(vSleutelWoord, vWaarde);
      }
      else if (vOpdrachtWaarde is DhGeElementen)
      {
        (vOpdrachtWaarde as DhGeElementen).ZetInfo(vSleutelWoord, vWaarde);
      }
      else
      {
        vResultaat.Resultaat = false;
        vResultaat.Melding = InfoVar.Naam + " variabele van verkeerd type bij Zet info operatie";
        return (vResultaat);
      }

      return (vResultaat);
    }
  }

  /// <summary>
  /// Read-only handler returning the number of items in a collection value.
  /// </summary>
  class DhReInfoTypeAantal : DhReInfoType
  {
    public DhReInfoTypeAantal() : base("Aantal", false, false) { }

    public override DhResultaat VoerGeefUit(string InfoTypeString, DhReVariabele InfoVar, DhReVariabele ResultaatVar, DhReVariabelen AlleReceptVariabelen, DhAbsoluteReferentieLijst GebruikteLijst)
    {
      var vResultaat = new DhResultaat();

      object vOpdrachtWaarde = InfoVar.Waarde;
      // Only values that DhReVerzameling accepts as a collection are counted; anything else is a
      // type error.
      if (!DhReVerzameling.IsVerzameling(vOpdrachtWaarde))
      {
        vResultaat.Resultaat = false;
        vResultaat.Melding = InfoVar.Naam + " variabele van verkeerd type bij Geef info operatie";
        return (vResultaat);
      }

      // Wraps the value so all accepted collection kinds are counted through one Count property.
      var vVerz = new DhReVerzameling(vOpdrachtWaarde);
      int vAantal = vVerz.Count;
      if (!ResultaatVar.ControleerEnZetWaarde(vAantal))
      {
        vResultaat = new DhResultaat();
        vResultaat.Resultaat = false;
        vResultaat.Melding = "Variabele " + ResultaatVar.Naam + " krijgt een niet-compatibele waarde";
        return (vResultaat);
      }

      return (vResultaat);
    }
  }

  /// <summary>
  /// Reads or writes the AfbeeldenIn2D flag of a single element; writing is allowed.
  /// </summary>
  class DhReInfoTypeAfbeeldenIn2D : DhReInfoType
  {
    public DhReInfoTypeAfbeeldenIn2D() : base("AfbeeldenIn2D", false, true) { }

    public override DhResultaat VoerGeefUit(string InfoTypeString, DhReVariabele InfoVar, DhReVariabele ResultaatVar, DhReVariabelen AlleReceptVariabelen, DhAbsoluteReferentieLijst GebruikteLijst)
    {
      DhResultaat vResultaat = new DhResultaat();

      object vOpdrachtWaarde = InfoVar.Waarde;
      // Reading accepts any DhGeElement directly, without the broader geometry check used when
      // writing.
      if (!(vOpdrachtWaarde is DhGeElement))
      {
        vResultaat.Resultaat = false;
        vResultaat.Melding = InfoVar.Naam + " variabele van verkeerd type bij Geef info operatie";
        return (vResultaat);
      }

      bool vBovenaanzicht = (vOpdrachtWaarde as DhGeElement).AfbeeldenIn2D;

      // Dit is niet het goede type, zeggen we dit!!
      if (!ResultaatVar.ControleerEnZetWaarde(vBovenaanzicht))
      {
        vResultaat.Resultaat = false;
        vResultaat.Melding = "Variabele " + ResultaatVar.Naam + " krijgt een niet-compatibele waarde";
        return (vResultaat);
      }

      return (vResultaat);
    }

    public override DhResultaat VoerZetUit(string InfoTypeString, DhReVariabele InfoVar, object TeZettenWaarde, DhReVariabelen AlleReceptVariabelen, DhAbsoluteReferentieLijst GebruikteLijst)
    {
      DhResultaat vResultaat = new DhResultaat();

      object vInvoerWaarde = TeZettenWaarde;
      object vOpdrachtWaarde = InfoVar.Waarde;

      // Writing checks IsGeometrieWaarde first and DhGeElement afterwards, so a geometry value
      // that is not an element passes this check but still fails further down with the same
      // message.
      if (!DhReVariabele.IsGeometrieWaarde(vOpdrachtWaarde))
      {
        vResultaat.Resultaat = false;
        vResultaat.Melding = InfoVar.Naam + " variabele van verkeerd type bij Zet info operatie";
        return (vResultaat);
      }

      bool vWaarde;
      // Only a boxed bool is accepted. Text such as "true" or a number like 1 is rejected.
      if (vInvoerWaarde is bool)
      {
        vWaarde = (bool)vInvoerWaarde;
      }
      else
      {
        vResultaat.Resultaat = false;
        vResultaat.Melding = "Waarde van verkeerd type bij Zet info operatie";
        return (vResultaat);
      }

      if (vOpdrachtWaarde is DhGeElement)
      {
        (vOpdrachtWaarde as DhGeElement).AfbeeldenIn2D = vWaarde;
      }
      else
      {
        vResultaat.Resultaat = false;
        vResultaat.Melding = InfoVar.Naam + " variabele van verkeerd type bij Zet info operatie";
        return (vResultaat);
      }

      return (vResultaat);
    }
  }

  /// <summary>
  /// Same read and write pattern as AfbeeldenIn2D, applied to the AfbeeldenIn2D5 flag.
  /// </summary>
  class DhReInfoTypeAfbeeldenIn2D5 : DhReInfoType
  {
    public DhReInfoTypeAfbeeldenIn2D5() : base("AfbeeldenIn2D5", false, true) { }

    public override DhResultaat VoerGeefUit(string InfoTypeString, DhReVariabele InfoVar, DhReVariabele ResultaatVar, DhReVariabelen AlleReceptVariabelen, DhAbsoluteReferentieLijst GebruikteLijst)
    {
      DhResultaat vResultaat = new DhResultaat();

      object vOpdrachtWaarde = InfoVar.Waarde;
      if (!(vOpdrachtWaarde is DhGeElement))
      {
        vResultaat.Resultaat = false;
        vResultaat.Melding = InfoVar.Naam + " variabele van verkeerd type bij Geef info operatie";
        return (vResultaat);
      }

      bool vAfbeeldenIn2D5 = (vOpdrachtWaarde as DhGeElement).AfbeeldenIn2D5;

      // Dit is niet het goede type, zeggen we dit!!
      if (!ResultaatVar.ControleerEnZetWaarde(vAfbeeldenIn2D5))
      {
        vResultaat.Resultaat = false;
        vResultaat.Melding = "Variabele " + ResultaatVar.Naam + " krijgt een niet-compatibele waarde";
        return (vResultaat);
      }

      return (vResultaat);
    }

    public override DhResultaat VoerZetUit(string InfoTypeString, DhReVariabele InfoVar, object TeZettenWaarde, DhReVariabelen AlleReceptVariabelen, DhAbsoluteReferentieLijst GebruikteLijst)
    {
      DhResultaat vResultaat = new DhResultaat();

      object _vInvoerWaarde = TeZettenWaarde;
      object _vOpdrachtWaarde = InfoVar.Waarde;

      if (!DhReVariabele.IsGeometrieWaarde(_vOpdrachtWaarde))
      {
        vResultaat.Resultaat = false;
        vResultaat.Melding = InfoVar.Naam + " variabele van verkeerd type bij Zet info operatie";
        return (vResultaat);
      }

      bool vWaarde;
      // Only a boxed bool is accepted, exactly as in the 2D handler.
      if (_vInvoerWaarde is bool)
      {
        vWaarde = (bool)_vInvoerWaarde;
      }
      else
      {
        vResultaat.Resultaat = false;
        vResultaat.Melding = "Waarde van verkeerd type bij Zet info operatie";
        return (vResultaat);
      }

      if (_vOpdrachtWaarde is DhGeElement)
      {
        (_vOpdrachtWaarde as DhGeElement).AfbeeldenIn2D5 = vWaarde;
      }
      else
      {
        vResultaat.Resultaat = false;
        vResultaat.Melding = InfoVar.Naam + " variabele van verkeerd type bij Zet info operatie";
        return (vResultaat);
      }

      return (vResultaat);
    }
  }

  /// <summary>
  /// Same read and write pattern as AfbeeldenIn2D, applied to the AfbeeldenIn3D flag.
  /// </summary>
  class DhReInfoTypeAfbeeldenIn3D : DhReInfoType
  {
    public DhReInfoTypeAfbeeldenIn3D() : base("AfbeeldenIn3D", false, true) { }

    public override DhResultaat VoerGeefUit(string InfoTypeString, DhReVariabele InfoVar, DhReVariabele ResultaatVar, DhReVariabelen AlleReceptVariabelen, DhAbsoluteReferentieLijst GebruikteLijst)
    {
      DhResultaat vResultaat = new DhResultaat();

      object vOpdrachtWaarde = InfoVar.Waarde;
      if (!(vOpdrachtWaarde is DhGeElement))
      {
        vResultaat.Resultaat = false;
        vResultaat.Melding = InfoVar.Naam + " variabele van verkeerd type bij Geef info operatie";
        return (vResultaat);
      }

      bool vAfbeeldenIn3D = (vOpdrachtWaarde as DhGeElement).AfbeeldenIn3D;

      // Dit is niet het goede type, zeggen we dit!!
      if (!ResultaatVar.ControleerEnZetWaarde(vAfbeeldenIn3D))
      {
        vResultaat.Resultaat = false;
        vResultaat.Melding = "Variabele " + ResultaatVar.Naam + " krijgt een niet-compatibele waarde";
        return (vResultaat);
      }

      return (vResultaat);
    }

    public override DhResultaat VoerZetUit(string InfoTypeString, DhReVariabele InfoVar, object TeZettenWaarde, DhReVariabelen AlleReceptVariabelen, DhAbsoluteReferentieLijst GebruikteLijst)
    {
      DhResultaat vResultaat = new DhResultaat();

      object _vInvoerWaarde = TeZettenWaarde;
      object _vOpdrachtWaarde = InfoVar.Waarde;

      if (!DhReVariabele.IsGeometrieWaarde(_vOpdrachtWaarde))
      {
        vResultaat.Resultaat = false;
        vResultaat.Melding = InfoVar.Naam + " variabele van verkeerd type bij Zet info operatie";
        return (vResultaat);
      }

      bool vWaarde;
      // Only a boxed bool is accepted, exactly as in the 2D handler.
      if (_vInvoerWaarde is bool)
      {
        vWaarde = (bool)_vInvoerWaarde;
      }
      else
      {
        vResultaat.Resultaat = false;
        vResultaat.Melding = "Waarde van verkeerd type bij Zet info operatie";
        return (vResultaat);
      }

      if (_vOpdrachtWaarde is DhGeElement)
      {
        (_vOpdrachtWaarde as DhGeElement).AfbeeldenIn3D = vWaarde;
      }
      else
      {
        vResultaat.Resultaat = false;
        vResultaat.Melding = InfoVar.Naam + " variabele van verkeerd type bij Zet info operatie";
        return (vResultaat);
      }

      return (vResultaat);
    }
  }

  /// <summary>
  /// Read-only handler returning the alias text of a colour reference.
  /// </summary>
  class DhReInfoTypeAlias : DhReInfoType
  {
    public DhReInfoTypeAlias() : base("Alias", false, false) { }

    public override DhResultaat VoerGeefUit(string InfoTypeString, DhReVariabele InfoVar, DhReVariabele ResultaatVar, DhReVariabelen AlleReceptVariabelen, DhAbsoluteReferentieLijst GebruikteLijst)
    {
      DhResultaat vResultaat = new DhResultaat();

      object vOpdrachtWaarde = InfoVar.Waarde;
      // The as-cast turns both a wrong type and a null value into the same type-error message.
      var vKleur = vOpdrachtWaarde as DhKleurverwijzing;
      if (vKleur == null)
      {
        vResultaat.Resultaat = false;
        vResultaat.Melding = InfoVar.Naam + " variabele van verkeerd type bij Geef info operatie";
        return (vResultaat);
      }

      // Must run before Kleur is dereferenced. An empty or disconnected reference gives its own
      // "geen kleur" message instead of a type error.
      if (vKleur.IsEmptyOrDisconnected())
      {
        vResultaat.Resultaat = false;
        vResultaat.Melding = InfoVar.Naam + " heeft geen kleur bij Geef info operatie";
        return (vResultaat);
      }

      string vAlias = vKleur.Kleur.Alias;

      if (!ResultaatVar.ControleerEnZetWaarde(vAlias))
      {
        vResultaat.Resultaat = false;
        vResultaat.Melding = "Variabele " + ResultaatVar.Naam + " krijgt een niet-compatibele waarde";
        return (vResultaat);
      }

      return (vResultaat);
    }
  }

  /// <summary>
  /// Read-only handler listing the names (Bron) of all free labels on a value, in mapping order.
  /// </summary>
  class DhReInfoTypeAlleVrijeLabels : DhReInfoType
  {
    public DhReInfoTypeAlleVrijeLabels() : base("AlleVrijeLabels", false, false) { }

    public override DhResultaat VoerGeefUit(string InfoTypeString, DhReVariabele InfoVar, DhReVariabele ResultaatVar, DhReVariabelen AlleReceptVariabelen, DhAbsoluteReferentieLijst GebruikteLijst)
    {
      DhResultaat vResultaat = new DhResultaat();

      object vOpdrachtWaarde = InfoVar.Waarde;
      var vLijst = new System.Collections.Generic.List<string>();
      // There is no type check here. Values without a mapping table, including non-geometry
      // values, yield an empty list instead of an error.
      DhStringMappings vMappings = null;
      if (vOpdrachtWaarde is DhGeElementen)
      {
        vMappings = (vOpdrachtWaarde as DhGeElementen).Info;
      }
      else if (vOpdrachtWaarde is DhGeElement)
      {
        if (vOpdrachtWaarde is DhGeModelPlaatsing)
        {
          vMappings = (vOpdrachtWaarde as DhGeModelPlaatsing).TekstWaardes;
        }
        else if (vOpdrachtWaarde is DhGeMassiefElement)
        {
          vMappings = (vOpdrachtWaarde as DhGeMassiefElement).Info;
        }
      }
      if (vMappings != null)
      {
        // Collects only the Bron side of each mapping; the label values themselves are not
        // returned.
        for (int i = 0; i < vMappings.Count; i++)
        {
          vLijst.Add(vMappings[i].Bron);
        }
      }

      if (!ResultaatVar.ControleerEnZetWaarde(vLijst))
      {
        vResultaat.Resultaat = false;
        vResultaat.Melding = "Variabele " + ResultaatVar.Naam + " krijgt een niet-compatibele waarde";
        return (vResultaat);
      }
      return (vResultaat);
    }
  }

  /// <summary>
  /// Read-only handler returning the alpha component of a referenced colour as an int.
  /// </summary>
  class DhReInfoTypeAlpha : DhReInfoType
  {
    public DhReInfoTypeAlpha() : base("Alpha", false, false) { }

    public override DhResultaat VoerGeefUit(string InfoTypeString, DhReVariabele InfoVar, DhReVariabele ResultaatVar, DhReVariabelen AlleReceptVariabelen, DhAbsoluteReferentieLijst GebruikteLijst)
    {
      DhResultaat vResultaat = new DhResultaat();

      object vOpdrachtWaarde = InfoVar.Waarde;
      var vKleur = vOpdrachtWaarde as DhKleurverwijzing;
      if (vKleur == null)
      {
        vResultaat.Resultaat = false;
        vResultaat.Melding = InfoVar.Naam + " variabele van verkeerd type bij Geef info operatie";
        return (vResultaat);
      }

      // Same guard as in Alias, so Kleur is never read from an empty or disconnected reference.
      if (vKleur.IsEmptyOrDisconnected())
      {
        vResultaat.Resultaat = false;
        vResultaat.Melding = InfoVar.Naam + " heeft geen kleur bij Geef info operatie";
        return (vResultaat);
      }

      // Takes RGBA.Value and widens the A component to int before storing it in the result
      // variable.
      var vRgb = vKleur.Kleur.RGBA.Value;
      int vAlpha = vRgb.A;

      if (!ResultaatVar.ControleerEnZetWaarde(vAlpha))
      {
        vResultaat.Resultaat = false;
        vResultaat.Melding = "Variabele " + ResultaatVar.Naam + " krijgt een niet-compatibele waarde";
        return (vResultaat);
      }

      return (vResultaat);
    }
  }

  /// <summary>
  /// Read-only handler returning the blue component of a referenced colour, built the same way as
  /// Alpha.
  /// </summary>
  class DhReInfoTypeBlue : DhReInfoType
  {
    public DhReInfoTypeBlue() : base("Blue", false, false) { }


    public override DhResultaat VoerGeefUit(string InfoTypeString, DhReVariabele InfoVar, DhReVariabele ResultaatVar, DhReVariabelen AlleReceptVariabelen, DhAbsoluteReferentieLijst GebruikteLijst)
    {
      DhResultaat vResultaat = new DhResultaat();

      object vOpdrachtWaarde = InfoVar.Waarde;
      var vKleur = vOpdrachtWaarde as DhKleurverwijzing;
      if (vKleur == null)
      {
        vResultaat.Resultaat = false;
        vResultaat.Melding = InfoVar.Naam + " variabele van verkeerd type bij Geef info operatie";
        return (vResultaat);
      }

      if (vKleur.IsEmptyOrDisconnected())
      {
        vResultaat.Resultaat = false;
        vResultaat.Melding = InfoVar.Naam + " heeft geen kleur bij Geef info operatie";
        return (vResultaat);
      }

      // Takes RGBA.Value and widens the B component to int.
      var vRgb = vKleur.Kleur.RGBA.Value;
      int vBlue = vRgb.B;

      if (!ResultaatVar.ControleerEnZetWaarde(vBlue))
      {
        vResultaat.Resultaat = false;
        vResultaat.Melding = "Variabele " + ResultaatVar.Naam + " krijgt een niet-compatibele waarde";
        return (vResultaat);
      }

      return (vResultaat);
    }
  }

  /// <summary>
  /// Reads or writes the CAD code. Depending on the target, writing can rename a model definition
  /// or replace an element with a placement.
  /// </summary>
  class DhReInfoTypeCadCode : DhReInfoType
  {
    public DhReInfoTypeCadCode() : base("CadCode", false, true) { }

    public override DhResultaat VoerGeefUit(string InfoTypeString, DhReVariabele InfoVar, DhReVariabele ResultaatVar, DhReVariabelen AlleReceptVariabelen, DhAbsoluteReferentieLijst GebruikteLijst)
    {
      DhResultaat vResultaat = new DhResultaat();

      object vOpdrachtWaarde = InfoVar.Waarde;
      if (!DhReVariabele.IsGeometrieWaarde(vOpdrachtWaarde))
      {
        vResultaat.Resultaat = false;
        vResultaat.Melding = InfoVar.Naam + " variabele van verkeerd type bij Geef info operatie";
        return (vResultaat);
      }

      string vLabelWaarde = "";
      // The parent is looked up first because a model definition only counts as such when it sits
      // inside a DhGeModelDefinities collection. A definition anywhere else is handled by the
      // later branches.
      DhGeObject vParent = null;
      if (vOpdrachtWaarde is DhGeObject)
      {
        vParent = (vOpdrachtWaarde as DhGeObject).Parent;
      }
      // The order of these branches decides which handling wins when a value passes more than one
      // type test.
      if (vOpdrachtWaarde is IDhGeModelDefinitie && vParent is DhGeModelDefinities)
      {
        vLabelWaarde = (vOpdrachtWaarde as IDhGeModelDefinitie).Code;
      }
      else if (vOpdrachtWaarde is DhGeElementen)
      {
        vLabelWaarde = (vOpdrachtWaarde as DhGeElementen).GeefInfo("CadCode");
      }
      else if (vOpdrachtWaarde is DhGeElement)
      {
        // Elements other than placements keep the empty code and still succeed.
        if (vOpdrachtWaarde is DhGeModelPlaatsing)
        {
          vLabelWaarde = (vOpdrachtWaarde as DhGeModelPlaatsing).Code;
        }
      }
      else
      {
        vResultaat.Resultaat = false;
        vResultaat.Melding = InfoVar.Naam + " variabele van verkeerd type bij Geef info operatie";
        return (vResultaat);
      }

      // Dit is niet het goede type, zeggen we dit!!
      if (!ResultaatVar.ControleerEnZetWaarde(vLabelWaarde))
      {
        vResultaat.Resultaat = false;
        vResultaat.Melding = "Variabele " + ResultaatVar.Naam + " krijgt een niet-compatibele waarde";
        return (vResultaat);
      }

      return (vResultaat);
    }

    public override DhResultaat VoerZetUit(string InfoTypeString, DhReVariabele InfoVar, object TeZettenWaarde, DhReVariabelen AlleReceptVariabelen, DhAbsoluteReferentieLijst GebruikteLijst)
    {
      DhResultaat vResultaat = new DhResultaat();

      object _vInvoerWaarde = TeZettenWaarde;
      object _vOpdrachtWaarde = InfoVar.Waarde;

      if (!DhReVariabele.IsGeometrieWaarde(_vOpdrachtWaarde))
      {
        vResultaat.Resultaat = false;
        vResultaat.Melding = InfoVar.Naam + " variabele van verkeerd type bij Zet info operatie";
        return (vResultaat);
      }

      string vWaarde = "";
      // The code must be a string, so null or other types are rejected up front.
      if (_vInvoerWaarde is string)
      {
        vWaarde = (string)_vInvoerWaarde;
      }
      else
      {
        vResultaat.Resultaat = false;
        vResultaat.Melding = "Waarde van verkeerd type bij Zet info operatie";
        return (vResultaat);
      }

      DhGeObject vParent = null;
      if (_vOpdrachtWaarde is DhGeObject)
      {
        vParent = (_vOpdrachtWaarde as DhGeObject).Parent;
      }
      // A placement simply gets its Code replaced.
      if (_vOpdrachtWaarde is DhGeModelPlaatsing)
      {
        (_vOpdrachtWaarde as DhGeModelPlaatsing).Code = vWaarde;
      }
      else if (_vOpdrachtWaarde is DhGe1DElement)
      {
        DhGe1DElement v1DElement = _vOpdrachtWaarde as DhGe1DElement;
        var vGeo = v1DElement.NaarContainer();
        if (vGeo != null && vGeo.ModelDefinities[vWaarde] == null)
        {
          var vDef = new DhGe2DLijnvormigeDefinitie(vWaarde);
          var vOffset = new DhGe2DOffsetPlaatsing(v1DElement, v1DElement.AfbeeldInfo);
          vDef.Add(vOffset);
          vGeo.ModelDefinities.Add(vDef);
        }
        var v2D = new DhGe2DLijnvormigePlaatsing(v1DElement, v1DElement.AfbeeldInfo);
        v2D.Code = vWaarde;
        v2D.Polylijn = v1DElement.Polylijn;
        // Example: the element sits at index 3 of its parent collection. Slot 3 now holds the new
        // placement, and InfoVar is repointed so later recipe steps see the replacement. If there
        // is no such parent, or the element is not found in it, nothing is swapped and the
        // variable keeps the old element, yet success is still returned.
        var vParent1 = v1DElement.Parent as DhGeElementen;
        if (vParent1 != null)
        {
          int vIndex = vParent1.IndexOf(v1DElement);
          if (vIndex >= 0)
          {
            vParent1[vIndex] = v2D;
            InfoVar.Waarde = v2D;
          }
        }
      }
      else if (_vOpdrachtWaarde is DhGe2DElement)
      {
        DhGe2DElement v2DElement = _vOpdrachtWaarde as DhGe2DElement;
        var vGeo = v2DElement.NaarContainer();
        if (vGeo != null && vGeo.ModelDefinities[vWaarde] == null)
        {
          var vDef = new DhGe2DVlakvormigeDefinitie(vWaarde);
          var vOffset = new DhGe2DOffsetPlaatsing(v2DElement, v2DElement.AfbeeldInfo);
          vDef.Add(vOffset);
          vGeo.ModelDefinities.Add(vDef);
        }
        var v2D = new DhGe2DVlakvormigePlaatsing(v2DElement, v2DElement.AfbeeldInfo);
        v2D.Code = vWaarde;
        v2D.Oppervlak = v2DElement.Oppervlak;
        var vParent1 = v2DElement.Parent as DhGeElementen;
        if (vParent1 != null)
        {
          int vIndex = vParent1.IndexOf(v2DElement);
          if (vIndex >= 0)
          {
            vParent1[vIndex] = v2D;
            InfoVar.Waarde = v2D;
          }
        }
      } 
      else if (_vOpdrachtWaarde is IDhGeModelDefinitie && vParent is DhGeModelDefinities)
      {
        var vDef = _vOpdrachtWaarde as IDhGeModelDefinitie;
        DhGeGeometrie vGeo = (vParent as DhGeModelDefinities).Parent as DhGeGeometrie;
        if (vGeo != null)
        {
          vGeo.HernoemModelDefinitie(vDef.Code, vWaarde);
        }
      }
      else if (_vOpdrachtWaarde is DhGeElementen)
      {
        (_vOpdrachtWaarde as DhGeElementen).ZetInfo("CadCode", vWaarde);
      }
      else if (_vOpdrachtWaarde is DhGeGeometrie)
      {
        (_vOpdrachtWaarde as DhGeGeometrie).ZetProjectieVormTypeCodes(vWaarde);
      }
      else {
        // Alfa geometry containers get a more specific message before the generic type error.
        if (_vOpdrachtWaarde is DhAlfaGeometrieContainer) {
          vResultaat.Resultaat = false;
          vResultaat.Melding = InfoVar.Naam + " is een AlfaGeometrie en geen bruikbare invoer bij Zet info operatie";
          return (vResultaat);
        }

        vResultaat.Resultaat = false;
        vResultaat.Melding = InfoVar.Naam + " variabele van verkeerd type bij Zet info operatie";
        return (vResultaat);
      }

      return (vResultaat);
    }
  }

  /// <summary>
  /// Read-only indexed handler. A request such as "Default[Breedte]" returns the default value of
  /// the item named between the brackets on a building object.
  /// </summary>
  class DhReInfoTypeDefault : DhReInfoType
  {
    public DhReInfoTypeDefault() : base("Default[]", true, false) { }

    public override DhResultaat VoerGeefUit(string InfoTypeString, DhReVariabele InfoVar, DhReVariabele ResultaatVar, DhReVariabelen AlleReceptVariabelen, DhAbsoluteReferentieLijst GebruikteLijst)
    {
      DhResultaat vResultaat = new DhResultaat();

      object vOpdrachtWaarde = InfoVar.Waarde;
      // Only DhDbObject values are accepted, and the message tells the user which type is
      // required.
      var vDbObject = vOpdrachtWaarde as DhDbObject;
      if (vDbObject == null)
      {
        vResultaat.Resultaat = false;
        vResultaat.Melding = InfoVar.Naam + " variabele van verkeerd type bij Geef info operatie.\r\n" + InfoVar.Naam + " moet zijn van het type: Bouwkundig object.";
        return (vResultaat);
      }

      // Example: "Default[Breedte]" becomes "Breedte". When the string does not fit the pattern,
      // for instance "Default[]", which has nothing between the brackets, Replace returns it
      // unchanged and the lookup uses the whole string.
      var vNaam = System.Text.RegularExpressions.Regex.Replace(InfoTypeString, @"^Default\[(?<eigenschap>.+)\]$", @"${eigenschap}");
      object vDefault = null;
      // Haal item van het type op op de array
      var vItem = vDbObject.Items[vNaam];
      // Als hij gevonden is,
      if (vItem != null)
      {
        // A composite (opbouw) item has several defaults. All of them are gathered, in index
        // order, into a DhRelatie so they can be returned as one value.
        if (vItem is DhItemOpbouw)
        {
          var vOpbouwItem = vItem as DhItemOpbouw;
          var vRel = new DhRelatie();
          for (int i = 0; i < vOpbouwItem.GeefAantalDefaults(); i++)
          {
            vRel.Add(vOpbouwItem.GeefDefault(i));
          }
          vDefault = vRel;
        }
        else
        {
          // Lees de default waarde ervan uit
          vDefault = vItem.DefaultWaarde;
        }

        // Only non-composite items are recorded as used, as a value-indication reference, and only
        // when the caller passed a list to collect them in.
        if (!(vItem is DhItemOpbouw) && GebruikteLijst != null)
        {
          var vGebrekRef = new DhAbsoluteReferentie(vItem, eRefWaardeIndicatie.WaardeIndicatie);
          GebruikteLijst.VoegReferentieEventueelToe(vGebrekRef);
        }
      }
      // Geef deze default
      if(vDefault is DhRelatie)
      {
        vDefault = (vDefault as DhRelatie).WaardeToString();
      }
      // If the item was not found, vDefault is still null and that null is what gets offered to
      // the result variable.
      if (!ResultaatVar.ControleerEnZetWaarde(vDefault))
      {
        vResultaat.Resultaat = false;
        vResultaat.Melding = "Variabele " + ResultaatVar.Naam + " krijgt een niet-compatibele waarde";
        return (vResultaat);
      }

      return (vResultaat);

    }

  }

  /// <summary>
  /// Reads or writes an element's height through its HoogteInfo object; writing is allowed.
  /// </summary>
  class DhReInfoTypeElementhoogte : DhReInfoType
  {
    public DhReInfoTypeElementhoogte() : base("Elementhoogte", false, true) { }

    public override DhResultaat VoerGeefUit(string InfoTypeString, DhReVariabele InfoVar, DhReVariabele ResultaatVar, DhReVariabelen AlleReceptVariabelen, DhAbsoluteReferentieLijst GebruikteLijst)
    {
      DhResultaat vResultaat = new DhResultaat();

      object vOpdrachtWaarde = InfoVar.Waarde;
      if (!(vOpdrachtWaarde is DhGeElement))
      {
        vResultaat.Resultaat = false;
        vResultaat.Melding = InfoVar.Naam + " variabele van verkeerd type bij Geef info operatie";
        return (vResultaat);
      }

      // Stays null when the element has no HoogteInfo, so the result variable is offered null
      // instead of a number.
      object vLabelWaarde = null;
      DhGeElement vElm = vOpdrachtWaarde as DhGeElement;
      if (vElm.HoogteInfo != null)
      {
        vLabelWaarde = vElm.HoogteInfo.ElementHoogte;
      }

      // Dit is niet het goede type, zeggen we dit!!
      if (!ResultaatVar.ControleerEnZetWaarde(vLabelWaarde))
      {
        vResultaat.Resultaat = false;
        vResultaat.Melding = "Variabele " + ResultaatVar.Naam + " krijgt een niet-compatibele waarde";
        return (vResultaat);
      }

      return (vResultaat);
    }

    public override DhResultaat VoerZetUit(string InfoTypeString, DhReVariabele InfoVar, object TeZettenWaarde, DhReVariabelen AlleReceptVariabelen, DhAbsoluteReferentieLijst GebruikteLijst)
    {
      DhResultaat vResultaat = new DhResultaat();

      object _vInvoerWaarde = TeZettenWaarde;
      object _vOpdrachtWaarde = InfoVar.Waarde;

      if (!DhReVariabele.IsGeometrieWaarde(_vOpdrachtWaarde))
      {
        vResultaat.Resultaat = false;
        vResultaat.Melding = InfoVar.Naam + " variabele van verkeerd type bij Zet info operatie";
        return (vResultaat);
      }

      // Remains 0 only when the input is null; in that case it is never used, because null takes
      // the clearing branch below.
      double vDouble = 0;

      // Null input is valid and means "clear the height". Any other input must be convertible by
      // ObjectToDouble, or the write is rejected before the element changes.
      if (_vInvoerWaarde != null)
      {
        bool _Gelukt;
        vDouble = DhWaarde.ObjectToDouble(_vInvoerWaarde, out _Gelukt);
        if (!_Gelukt)
        {
          vResultaat.Resultaat = false;
          vResultaat.Melding = "Waarde van verkeerd type bij Zet info operatie";
          return (vResultaat);
        }
      }

      if (_vOpdrachtWaarde is DhGeElement)
      {
        DhGeElement vElm = _vOpdrachtWaarde as DhGeElement;
        // Clearing drops the entire HoogteInfo object, not just the height inside it.
        if (_vInvoerWaarde == null)
        {
          vElm.HoogteInfo = null;
        }
        else
        {
          // Example: input 2.5 on an element without HoogteInfo creates a new DhGeHoogteInfo and
          // then sets ElementHoogte to 2.5. An existing HoogteInfo is reused, so its other
          // settings are kept.
          if (vElm.HoogteInfo == null)
          {
            vElm.HoogteInfo = new DhGeHoogteInfo();
          }
          vElm.HoogteInfo.ElementHoogte = vDouble;
        }
      }
      else
      {
        vResultaat.Resultaat = false;
        vResultaat.Melding = InfoVar.Naam + " variabele van verkeerd type bij Zet info operatie";
        return (vResultaat);
      }

      return (vResultaat);
    }
  }
}
