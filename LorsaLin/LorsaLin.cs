/*
 * Declares the COM-identified contracts and enums shared across the library. IDhWaarde is the
 * value contract that DhXml's object readers and writers rely on, covering string conversion,
 * copying, comparison, checks, and XML and binary persistence. The recipe contracts expose
 * variables by index and by name, and IDhBasisRecept creates, reads back and runs
 * IDhBasisRuntimeRecept data. The enums list change states, value types and statuses, range
 * categories, feedback modes, range operations, clipboard actions and insert positions.
 */
using System;
using System.Xml;
using System.Globalization;
using System.IO;
using System.Runtime.InteropServices;

namespace LorsaLin
  {
  [Guid("E808655C-4AB8-489E-8C0D-C95D667074B8")]
  public interface IDhWaarde
    {
    // Waarde operaties
    string WaardeToString();
    string WaardeToString(System.Globalization.CultureInfo Cultuur);
    void WaardeFromString(eItemWaardeType WaardeType,string Waarde);
    void WaardeFromString(eItemWaardeType WaardeType,string Waarde,System.Globalization.CultureInfo Cultuur);

    eItemWaardeType WaardeToType();

    // Deze functies zijn nodig bij het kopieren/editen van waarde
    IDhWaarde WaardeCopy();
    bool WaardeEquals(IDhWaarde Waarde);
    int WaardeCompare(IDhWaarde Waarde);

    // Controle
    DhResultaat WaardeCheck(eItemWaardeType WaardeType,string Waarde);
    bool WaardeCheckType(eItemWaardeType WaardeType,object Waarde);

    // Persistent save using XML
    void XmlWrite(XmlNode ParentNode);
    /// <summary>
    /// DhXml.XmlWriteObject passes XmlWrite the wrapper element it has just created.
    /// DhXml.XmlReadObject and XmlReadObjects pass XmlRead the wrapper's first child, after
    /// creating the instance with DhRegistratie.Maak from that child's name.
    /// </summary>
    void XmlRead(XmlNode Node);

    // Persistent save using binary files
    void Write(BinaryWriter Bestand);
    void WriteCompact(BinaryWriter Bestand);
    void Read(BinaryReader Bestand);
    void ReadCompact(BinaryReader Bestand);
    }

  /// Een eenvoudige interface voor een verzameling van waarden (receptvariabelen)
  [Guid("AAECBB34-CFBF-42B3-8F5D-69C266EA9180")]
  public interface IDhBasisRecept
    {
    int GeefAantalVariabelen();
    IDhBasisReceptVariabele GeefVariabele(int Index);
    int IndexOfVariabele(string Naam);

    IDhBasisRuntimeRecept MaakRuntimeData();
    void LeesRuntimeData(IDhBasisRuntimeRecept RuntimeData);

    bool VoerUit(IDhBasisRuntimeRecept RuntimeData);

    }

  /// <summary>
  /// Summary description for IFenteNiaVariabele.
  /// </summary>
  [Guid("B2A5CB2A-5315-4D2B-86F2-EB050E80A2C5")]
  public interface IDhBasisReceptVariabele
    {
    eItemWaardeType WaardeType
      {
      get;
      set;
      }

    object Waarde
      {
      get;
      set;
      }

    bool IsInvoer
      {
      get;
      set;
      }

    bool IsUitvoer
      {
      get;
      set;
      }

    string Naam
      {
      get;
      set;
      }

    // operations

    IDhBasisObject Copy();

    bool ControleerEnZetWaarde(object NieuweWaarde);

    string GeefInfo();
    }

  /// <summary>
  /// Summary description for IDhRuntimeReceptVariabele.
  /// </summary>
  [Guid("A7B9BF2F-C9BE-4250-8ECA-4CAB0DE12B6E")]
  public interface IDhBasisRuntimeRecept
    {
    DhResultaat Resultaat
      {
      get;
      set;
      }

    int GeefAantalVariabelen();
    IDhBasisReceptVariabele GeefVariabele(int Index);
    int IndexOfVariabele(string Naam);

    /// <summary>
    /// Both arguments are typed as object, so callers and implementers must agree on the actual
    /// types outside this contract.
    /// </summary>
    void InitialiseerObjectModel(Object Model,Object GebruikteReferentieLijst);
    }

  /// <summary>
  /// Summary description for IDhOnderwerp.
  /// </summary>
  [Guid("E47BC192-F44F-427E-AE44-64AC9E21174E")]
  public interface IDhOnderwerp:IDhBasisObject
    {
    /// <summary>
    /// IDhOnderwerp adds start-up and shut-down calls on top of the context compare, copy and
    /// replace operations it inherits from IDhBasisObject.
    /// </summary>
    void Opstarten();
    void Afsluiten();
    }


  /// <summary>
  /// Summary description for IDhBasisObject.
  /// </summary>
  [Guid("F1733698-E931-4133-A562-B900D63315FB")]
  public interface IDhBasisObject
    {
    bool ContextEquals (IDhBasisObject Obj);
    IDhBasisObject ContextCopy();
    void ContextReplace (IDhBasisObject Obj);
    }

  /// <summary>
  /// Members take implicit values from 0 upward, so DhOnbepaald is the default value and
  /// AansturingSoftware is 5.
  /// </summary>
  [Guid("67713651-5A5A-4D95-B317-6E3FE20375B3")]
  public enum eWijzigStatus
    {
    DhOnbepaald,
    DhNieuw,
    DhGewijzigd,
    DhGeinstantieerd,
    DhVerwijderd,
    AansturingSoftware
    }

  /// <summary>
  /// Implicit values run from DhOnbepaald = 0 to DhCuf = 20, with DhKleur = 11; inserting a member
  /// anywhere but the end shifts every later value.
  /// </summary>
  [Guid("99999594-BC28-4910-BD9D-600C040871E6")]
  public enum eItemWaardeType
    {
    DhOnbepaald,
    DhBool,
    DhInt,
    DhDouble,
    DhString,
    DhPunt,
    DhGeometrie,
    DhBestek,
    DhAfbeeldStijl,
    DhRelatie,
    DhOpbouw,
    DhKleur,
    DhDatum,
    DhAfbeeldingen,
    DhTekstBestanden,
    DhBestanden,
    DhAlfaGeometrie,
    DhBouwkundigObject,
    DhInterval,
    DhBereik,
    DhCuf
    }

  /// <summary>
  /// The explicit int base is the same as the default; values run from DhOnbepaald = 0 to
  /// DhOnberekenbaar = 5.
  /// </summary>
  [Guid("0A64ADEA-4D0B-49EB-A342-D2C7AE8D3D0A")]
  public enum eItemWaardeStatus : int
    {
    DhOnbepaald,
    DhVast,
    DhInvoer,
    DhBerekend,
    DhHerbereken,
    DhOnberekenbaar
    }

  [Guid("C72E9314-4732-4025-9BA5-7B9503C1064C")]
  public enum eBereikKategorie
    {
    DhVoldoetNiet,
    DhAbsoluut,
    DhBouwkundig,
    DhCourant,
    DhDynamisch,
    DhVoldoet
    }

  [Guid("AA8E2322-E5FA-440C-9640-B09C1A6C894F")]
  public enum eBereikTerugkoppeling
    {
    DhWeigeren,
    DhAktief,
    DhPassief,
    DhToestaan
    }

  [Guid("78909253-9BE8-4C80-A5D7-2214DDDA7F6B")]
  public enum eBereikOperatie
    {
    DhOptellen,
    DhAftrekken
    }

  [Guid("F7DB4E79-2BAA-4940-A699-9A075B697783")]
  public enum eClipboardAktie
    {
    DhKnippen,
    DhKopieren
    }

  [Guid("5A69DFC3-E429-41B5-B95B-BA75D347B0AD")]
  public enum InvoegMode
    {
    Voor,
    Achter,
    Onder
    }

  /// <summary>
  /// Unlike the other types in this file, this interface has no Guid attribute.
  /// </summary>
  public interface DhDiagnosticExecute
    {
    void Check();
    }
  }
