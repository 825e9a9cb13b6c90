/*
 * Defines a recipe operation that gives geometry held in a recipe variable a material, and can
 * also give it a display style and, for a model definition, a new CAD code. An instance gets its
 * five string fields in one of three ways: it is parsed from recipe text through a
 * DhReTekstOperatieLezer, it is restored from a binary or XML stream, or it is copied from another
 * instance. The IDhBasisObject overrides copy, compare, serialize and dump those same fields,
 * always together with the base operation's data. At run time VoerUit first resolves the geometry
 * variable and narrows it with the optional snede expression. It then evaluates the material and
 * CAD-code expressions, looks up the style variable, and applies the changes according to the kind
 * of target. Controleer and ZoekenVervangen work on the same fields without running the operation.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Xml;
using LorsaLin;
using DhGeometrie;
using BelroRia;
using DhDbData;
using DhAlfaGeometrie;


namespace FenteNia
{
  /// <summary>
  /// ClassInterfaceType.None stops COM from generating a class interface, so COM clients only see
  /// the interfaces the class implements explicitly.
  /// </summary>
  [System.Runtime.InteropServices.ClassInterface(System.Runtime.InteropServices.ClassInterfaceType.None)]
  public class DhReOperatieMaterialiseer : DhReOperatie
  {
    /// <summary>
    /// Used as the XML element name in XmlWrite and as the context name passed to the DhXml read
    /// helpers in XmlRead.
    /// </summary>
    private const string mKlasseNaam = "FenteNia.DhReOperatieMaterialiseer";

    /// <summary>
    /// The name of a recipe variable, not an expression; VoerUit uses it as a key into
    /// RuntimeData.Variabelen, and ZoekenVervangen compares it whole.
    /// </summary>
    private string mGeometrie;
    /// <summary>
    /// Optional expression whose result selects one member of the collection held by the geometry
    /// variable; an empty string means the whole value is used.
    /// </summary>
    private string mSnedeExpressie;
    /// <summary>
    /// Optional expression that must evaluate to a string that System.Guid can parse; an empty
    /// string leaves the material untouched.
    /// </summary>
    private string mMateriaalExpressie;
    /// <summary>
    /// Like mGeometrie this is a variable name, not an expression; when it is non-empty, the
    /// variable must hold a DhGeAfbeeldstijlDefinitie.
    /// </summary>
    private string mAfbeeldstijl;
    /// <summary>
    /// Optional expression giving a new code for a model definition; VoerUit refuses it for every
    /// target except an element list whose parent is DhGeModelDefinities.
    /// </summary>
    private string mCadCodeExpressie;

    #region Constructoren
    
    /// <summary>
    /// All fields start as empty strings rather than null, because the rest of the class tests them
    /// with != "" and calls Equals on them.
    /// </summary>
    public DhReOperatieMaterialiseer()
    {
      mGeometrie = "";
      mSnedeExpressie = "";
      mMateriaalExpressie = "";
      mAfbeeldstijl = "";
      mCadCodeExpressie = "";
    }
    
    public DhReOperatieMaterialiseer( Guid ObjectId )
      : base( ObjectId )
    {
      mGeometrie = "";
      mSnedeExpressie = "";
      mMateriaalExpressie = "";
      mAfbeeldstijl = "";
      mCadCodeExpressie = "";
    }
    
    /// <summary>
    /// Copy constructor used by Copy; the base part is copied through base(Object), and the five
    /// strings are taken over as they are.
    /// </summary>
    public DhReOperatieMaterialiseer( DhReOperatieMaterialiseer Object )
      : base( Object )
    {
      mGeometrie = Object.mGeometrie;
      mSnedeExpressie = Object.mSnedeExpressie;
      mMateriaalExpressie = Object.mMateriaalExpressie;
      mCadCodeExpressie = Object.mCadCodeExpressie;
      mAfbeeldstijl = Object.mAfbeeldstijl;
    }

    /// <summary>
    /// Used only by ContextCopy: it takes the ObjectId and the base context data from a plain
    /// DhReOperatie and leaves the derived fields empty so that the caller can fill them in.
    /// </summary>
    private DhReOperatieMaterialiseer( DhReOperatie Operatie )
    {
      ObjectId = Operatie.ObjectId;
      base.ContextReplace( Operatie );
      mGeometrie = "";
      mSnedeExpressie = "";
      mMateriaalExpressie = "";
      mAfbeeldstijl = "";
      mCadCodeExpressie = "";
    }

    /// <summary>
    /// Parses one operation from recipe text of the form that ToString produces, for example
    /// "Materialiseer G met M; S naar C": first it splits on " met ", then on "; ", then optionally
    /// on " naar ". On a missing " met " or "; " it reports an error through the reader and returns
    /// early, and fields not yet parsed stay empty.
    /// </summary>
    public DhReOperatieMaterialiseer(
      DhReTekstOperatieLezer Lezer,
      List<string> VoorCommentaar
    )
    {
      mGeometrie = "";
      mSnedeExpressie = "";
      mMateriaalExpressie = "";
      mAfbeeldstijl = "";
      mCadCodeExpressie = "";
      // Operatie type opruimen
      VoorCommentaar[0] = VoorCommentaar[0].Substring( 14 );
      // Splitsen op " met "
      int MetIndex = Lezer.ZoekKeyword( VoorCommentaar, " met " );
      // Without " met " there is no material part at all, so parsing stops with only an error
      // reported; the object is still constructed with empty fields.
      if ( MetIndex < 0 )
      {
        Lezer.MaakFoutmelding( "Illegale Materialiseer operatie" );
        return;
      }
      List<string> StrGeometrie = new List<string>();
      List<string> StrVanaf = new List<string>();
      Lezer.SplitsOpKeyword( VoorCommentaar, MetIndex, " met ", StrGeometrie, StrVanaf );
      // Splitsen geometrie/snede
      string Geometrie, Snede;
      // The reader splits the text left of " met " into the geometry variable name and an optional
      // snede expression, which ToString writes back with " snede ".
      Lezer.LeesGeometrieEnSnede( StrGeometrie, out Geometrie, out Snede );
      mGeometrie = Geometrie;
      mSnedeExpressie = Snede;
      // Splitsen op "; "
      int PuntKommaIndex = Lezer.ZoekKeyword( StrVanaf, "; " );
      // The "; " separator is required even when no style is given, because ToString always writes
      // it; "Materialiseer G met M; " has an empty style part.
      if ( PuntKommaIndex < 0 )
      {
        Lezer.MaakFoutmelding( "Illegale Materialiseer operatie" );
        return;
      }
      List<string> StrVanafMateriaal = new List<string>();
      List<string> StrVanafAfbeeldstijl = new List<string>();
      Lezer.SplitsOpKeyword( StrVanaf, PuntKommaIndex, "; ", StrVanafMateriaal, StrVanafAfbeeldstijl );
      // Materiaal
      mMateriaalExpressie = Lezer.MaakVolledigeString( StrVanafMateriaal );
      // Splitsen op afbeeldstijl & cadcode
      int NaarIndex = Lezer.ZoekKeyword( StrVanafAfbeeldstijl, " naar " );
      List<string> StrAfbeeldstijl = new List<string>();
      List<string> StrCadCode = new List<string>();
      // " naar " is optional: when it is missing, the whole remainder after "; " is the style name
      // and StrCadCode stays empty, so mCadCodeExpressie becomes "".
      if ( NaarIndex < 0 )
        StrAfbeeldstijl = StrVanafAfbeeldstijl;
      else
      {
        Lezer.SplitsOpKeyword( StrVanafAfbeeldstijl, NaarIndex, " naar ", StrAfbeeldstijl, StrCadCode );
      }
      // Afbeeldstijl & cadcode
      Afbeeldstijl = Lezer.MaakVolledigeString( StrAfbeeldstijl );
      // StrCadCode is still the empty list when " naar " was absent, so this yields the empty CAD
      // code in that case.
      mCadCodeExpressie = Lezer.MaakVolledigeString( StrCadCode );
    }
    
    #endregion // Constructoren

    #region Properties

    public override string Naam
    {
      get { return "Geometrie materialiseren"; }
      // The display name is fixed, and any attempt to set it throws.
      set { throw new DhException( "Operatie naam kun je niet veranderen" ); }
    }

    public override string HelpTekst
    {
      get
      {
        return "Materialiseert geometrie die een nog onbepaald materiaal heeft.\r\n" +
          "Eventueel kan een snede meegegeven worden.\r\n" +
          "In de geometrie wordt de 0-GUID vervangen door een GUID van een grondstof. De onbepaalde elementen in de geometrie krijgen uiteindelijk dus de arcering / bitmap van die grondstof. Additioneel kan ook een afbeeldstijl gekoppeld worden. Dit overschrijft de bestaande afbeeldstijl. Normaal gesproken wordt die afbeeldstijl in een later stadium overschreven door de afbeeldstijl van het materiaal, maar er zijn uitzonderingen, zoals op de fabrikantenwebsites.\r\n" +
          "Als een modeldefinitie wordt gematerialiseerd kan eventueel een andere CadCode opgegeven worden. De modeldefinitie en alle plaatsingen ervan krijgen dan de nieuwe CadCode. De oude modeldefinitie verdwijnt.";
      }
    }

    public string Geometrie
    {
      get { return mGeometrie; }
      set { mGeometrie = value; }
    }

    public string SnedeExpressie
    {
      get { return mSnedeExpressie; }
      set { mSnedeExpressie = value; }
    }

    public string MateriaalExpressie
    {
      get { return mMateriaalExpressie; }
      set { mMateriaalExpressie = value; }
    }

    public string CadCodeExpressie
    {
      get { return mCadCodeExpressie; }
      set { mCadCodeExpressie = value; }
    }

    public string Afbeeldstijl
    {
      get { return mAfbeeldstijl; }
      set { mAfbeeldstijl = value; }
    }

    #endregion // Properties

    #region IDhBasisObject

    #region Equals

    /// <summary>
    /// Compares the five fields as ordinal string values, then defers to base.Equals. An object of
    /// another type skips the field checks and is judged by base.Equals alone.
    /// </summary>
    public override bool Equals( IDhBasisObject obj )
    {
      if ( obj is DhReOperatieMaterialiseer )
      {
        DhReOperatieMaterialiseer Materialiseer = obj as DhReOperatieMaterialiseer;
        if ( !Materialiseer.mGeometrie.Equals( mGeometrie ) ) return false;
        if ( !Materialiseer.mSnedeExpressie.Equals( mSnedeExpressie ) ) return false;
        if ( Materialiseer.mMateriaalExpressie != mMateriaalExpressie ) return false;
        if ( Materialiseer.mCadCodeExpressie != mCadCodeExpressie ) return false;
        if ( Materialiseer.mAfbeeldstijl != mAfbeeldstijl ) return false;
      }

      return base.Equals( obj );
    }

    #endregion // Equals

    #region Copy

    public override IDhBasisObject Copy()
    {
      return new DhReOperatieMaterialiseer( this );
    }

    #endregion // Copy

    #region ContextEquals

    /// <summary>
    /// Same field comparison as Equals, but this method only accepts another
    /// DhReOperatieMaterialiseer and throws for any other type instead of delegating.
    /// </summary>
    public override bool ContextEquals( IDhBasisObject Obj )
    {
      if ( Obj is DhReOperatieMaterialiseer )
      {
        DhReOperatieMaterialiseer Materialiseer = Obj as DhReOperatieMaterialiseer;
        if ( !Materialiseer.mGeometrie.Equals( mGeometrie ) ) return false;
        if ( !Materialiseer.mSnedeExpressie.Equals( mSnedeExpressie ) ) return false;
        if ( Materialiseer.mMateriaalExpressie != mMateriaalExpressie ) return false;
        if ( Materialiseer.mCadCodeExpressie != mCadCodeExpressie ) return false;
        if ( Materialiseer.mAfbeeldstijl != mAfbeeldstijl ) return false;

        return base.ContextEquals( Obj );
      }
      throw new DhException( "Illegale aanroep van DhReOperatieMaterialiseer.ContextEqualsTabel" );
    }

    #endregion // ContextEquals

    #region ContextCopy

    /// <summary>
    /// base.ContextCopy is assumed to return a DhReOperatie; the private constructor copies its
    /// ObjectId and context, and the derived fields are then copied here.
    /// </summary>
    public override IDhBasisObject ContextCopy()
    {
      DhReOperatieMaterialiseer Materialiseer = new DhReOperatieMaterialiseer( base.ContextCopy() as DhReOperatie );
      Materialiseer.mGeometrie = mGeometrie;
      Materialiseer.mSnedeExpressie = mSnedeExpressie;
      Materialiseer.mMateriaalExpressie = mMateriaalExpressie;
      Materialiseer.mCadCodeExpressie = mCadCodeExpressie;
      Materialiseer.mAfbeeldstijl = mAfbeeldstijl;
      return Materialiseer;
    }

    #endregion // ContextCopy

    #region ContextReplace

    /// <summary>
    /// Overwrites this object's fields with those of another materialise operation and then lets
    /// the base class replace its own part; any other type throws.
    /// </summary>
    public override void ContextReplace( IDhBasisObject Obj )
    {
      if ( Obj is DhReOperatieMaterialiseer )
      {
        DhReOperatieMaterialiseer Materialiseer = Obj as DhReOperatieMaterialiseer;
        mGeometrie = Materialiseer.mGeometrie;
        mSnedeExpressie = Materialiseer.mSnedeExpressie;
        mMateriaalExpressie = Materialiseer.mMateriaalExpressie;
        mCadCodeExpressie = Materialiseer.mCadCodeExpressie;
        mAfbeeldstijl = Materialiseer.mAfbeeldstijl;
        base.ContextReplace( Obj );
        return;
      }
      throw new DhException( "Illegale aanroep van DhReOperatieMaterialiseer.ContextReplace" );
    }

    #endregion // ContextReplace

    #region Write

    /// <summary>
    /// Stream layout for version 3: version number, geometry, snede, material, style, CAD code,
    /// then the base operation's data. Read depends on this exact order.
    /// </summary>
    public override void Write( BinaryWriter Bestand )
    {
      // Bump this together with Read and XmlWrite/XmlRead whenever a field is added; version 2
      // added the style and version 3 added the CAD code.
      int VersieNummer = 3;
      Bestand.Write( VersieNummer );
      Bestand.Write( mGeometrie );
      Bestand.Write( mSnedeExpressie );
      Bestand.Write( mMateriaalExpressie );
      Bestand.Write( mAfbeeldstijl );
      Bestand.Write( mCadCodeExpressie );

      base.Write( Bestand );
    }

    #endregion // Write

    #region Read

    /// <summary>
    /// Reads the layout written by Write, accepting versions 1 to 3. Fields that an older version
    /// does not contain are reset to "". For example, a version-2 stream yields three strings and a
    /// style, then sets the CAD code to "", and reads the base data last.
    /// </summary>
    public override void Read( BinaryReader Bestand )
    {
      int Versie = Bestand.ReadInt32();
      // Any version outside 1..3 throws before anything is consumed beyond the version number.
      if ( Versie < 1 || Versie > 3 )
      {
        throw new DhException( "Illegaal versienummer bij lezen van DhReOperatieMaterialiseer" );
      }
      if ( Versie >= 1 )
      {
        mGeometrie = Bestand.ReadString();
        mSnedeExpressie = Bestand.ReadString();
        mMateriaalExpressie = Bestand.ReadString();
      }
      // Version 1 streams have no style string, so one must not be read here; doing so would
      // misalign the base data that follows.
      if ( Versie >= 2 )
      {
        mAfbeeldstijl = Bestand.ReadString();
      }
      else
      {
        mAfbeeldstijl = "";
      }
      // Only version 3 streams carry the CAD code, and it sits directly before the base data.
      if ( Versie >= 3 )
      {
        mCadCodeExpressie = Bestand.ReadString();
      }
      else
      {
        mCadCodeExpressie = "";
      }
      if ( Versie >= 1 )
      {
        base.Read( Bestand );
      }
    }

    #endregion // Read

    #region XmlWrite

    /// <summary>
    /// Writes a child element named by mKlasseNaam. The version and base data are written first,
    /// and the five fields become attributes of that element.
    /// </summary>
    public override void XmlWrite( XmlNode ParentNode )
    {
      XmlElement ThisNode = DhXml.XmlCreateElement( ParentNode, mKlasseNaam );

      DhXml.XmlWriteVersion( ThisNode, 3 );

      // The base data is written before the attributes because XmlRead reads it back from the
      // first child node of this element.
      base.XmlWrite( ThisNode );
      DhXml.XmlWriteAttribute( ThisNode, "Geometrie", mGeometrie );
      DhXml.XmlWriteAttribute( ThisNode, "SnedeExpressie", mSnedeExpressie );
      DhXml.XmlWriteAttribute( ThisNode, "MateriaalExpressie", mMateriaalExpressie );
      DhXml.XmlWriteAttribute( ThisNode, "CadCodeExpressie", mCadCodeExpressie );
      DhXml.XmlWriteAttribute( ThisNode, "Afbeeldstijl", mAfbeeldstijl );
    }

    #endregion // XmlWrite

    #region XmlRead

    /// <summary>
    /// Reads the element written by XmlWrite. Version 1 supplies geometry, snede and material,
    /// version 2 adds the style, and version 3 adds the CAD code. Attributes missing from an older
    /// version leave the field at its current value instead of resetting it.
    /// </summary>
    public override void XmlRead( XmlNode Node )
    {
      XmlElement ThisNode = DhXml.XmlGetElement( Node );

      int Versie = DhXml.XmlReadVersion( ThisNode, 3, mKlasseNaam );

      if ( Versie >= 1 )
      {
        // ChildNodes[0] must be the node that base.XmlWrite created under this element.
        base.XmlRead( ThisNode.ChildNodes[0] );
        mGeometrie = DhXml.XmlReadString( ThisNode, "Geometrie", mKlasseNaam );
        mSnedeExpressie = DhXml.XmlReadString( ThisNode, "SnedeExpressie", mKlasseNaam );
        mMateriaalExpressie = DhXml.XmlReadString( ThisNode, "MateriaalExpressie", mKlasseNaam );
      }
      if ( Versie >= 2 )
        mAfbeeldstijl = DhXml.XmlReadString( ThisNode, "Afbeeldstijl", mKlasseNaam );
      if ( Versie >= 3 )
        mCadCodeExpressie = DhXml.XmlReadString( ThisNode, "CadCodeExpressie", mKlasseNaam );
    }

    #endregion // XmlRead

    #region Dump

    public override void Dump()
    {
      Console.Write( "Object: " );
      Console.WriteLine( "DhReOperatieMaterialiseer" );
      Console.Write( "Geometrie: " );
      Console.WriteLine( mGeometrie );
      Console.Write( "Snede Expressie: " );
      Console.WriteLine( mSnedeExpressie );
      Console.Write( "Materiaal Expressie: " );
      Console.WriteLine( mMateriaalExpressie );
      Console.Write( "CadCode Expressie: " );
      Console.WriteLine( mCadCodeExpressie );
      Console.Write( "Afbeeldstijl: " );
      Console.WriteLine( mAfbeeldstijl );
      base.Dump();
    }

    #endregion // Dump
    
    #region ToString

    /// <summary>
    /// Rebuilds the recipe text that the parsing constructor reads. With geometry "G", an empty
    /// snede, material "M", style "S" and an empty CAD code, the result is "Materialiseer G met M;
    /// S".
    /// </summary>
    public override string ToString()
    {
      string Terug = "Materialiseer " + mGeometrie;
      if ( SnedeExpressie != "" )
        Terug += " snede " + mSnedeExpressie;
      // " met " and "; " are written even when material or style is empty, because the parser
      // requires both separators.
      Terug += " met " + mMateriaalExpressie + "; " + mAfbeeldstijl;
      if ( mCadCodeExpressie != "" )
        Terug += " naar " + mCadCodeExpressie;
      return Terug;
    }

    #endregion // ToString

    #endregion // IDhBasisObject

    #region VoerUit

    /// <summary>
    /// Runs the operation on the runtime variables. On the first failure it stores a DhResultaat
    /// with Resultaat false and a message in RuntimeData.Resultaat, pops the stack-trace entry
    /// pushed here and returns false. All expressions and the style variable are resolved before
    /// any geometry is changed, so a failure in them leaves the target untouched.
    /// </summary>
    public override bool VoerUit( DhReRuntimeRecept RuntimeData )
    {
      DhStackTrace.Push( DhStackTrace.LogFilter.Recepten, Naam, string.Format( "geometrie: {0}, cadcode: {1}, afbeeldstijl: {2}, materiaal: {3}", Geometrie, CadCodeExpressie, Afbeeldstijl, MateriaalExpressie ), null );
      // The geometry variable must exist; the name itself is used as the key.
      if ( RuntimeData.Variabelen[ mGeometrie ] == null )
      {
        RuntimeData.Resultaat = new DhResultaat();
        RuntimeData.Resultaat.Resultaat = false;
        RuntimeData.Resultaat.Melding = mGeometrie + " variabele bestaat niet bij Geometrie materialiseren operatie";
        RuntimeData.Resultaat.Object = this;
        DhStackTrace.Pop( RuntimeData.Resultaat, null );
        return false;
      }
      // Overig starts as the variable's whole value and may later be replaced by one member of it
      // when a snede expression is set.
      object Overig = RuntimeData.Variabelen.GeefWaarde( mGeometrie );
      if ( !DhReVariabele.IsGeometrieWaarde( Overig ) )
      {
        RuntimeData.Resultaat = new DhResultaat();
        RuntimeData.Resultaat.Resultaat = false;
        RuntimeData.Resultaat.Melding = mGeometrie + " variabele van verkeerd type bij Geometrie materialiseren operatie";
        RuntimeData.Resultaat.Object = this;
        DhStackTrace.Pop( RuntimeData.Resultaat, null );
        return false;
      }
      // A single evaluator is reused for the snede, material and CAD-code expressions; each block
      // sets both Expressie and Variabelen again before VoerUit.
      DhReEval Evaluator = new DhReEval();

      // The snede narrows the target to one member: the value must be a collection, and the
      // expression result is used as an index when it converts to an integer, or as a key when it
      // is a string. For example, a result of 2 selects Verz[2], and "X" selects Verz["X"].
      if ( mSnedeExpressie != "" )
      {
        Evaluator.Expressie = mSnedeExpressie;
        Evaluator.Variabelen = RuntimeData.Variabelen;
        if ( !Evaluator.VoerUit() )
        {
          RuntimeData.Resultaat = Evaluator.Resultaat;
          RuntimeData.Resultaat.Melding += " bij snede expressie in Geometrie materialiseren operatie";
          RuntimeData.Resultaat.Object = this;
          DhStackTrace.Pop( RuntimeData.Resultaat, null );
          return false;
        }

        // This check comes after evaluating the snede because only the snede path needs a
        // collection; without a snede, any geometry value is accepted.
        if ( !DhReVerzameling.IsVerzameling( Overig ) )
        {
          RuntimeData.Resultaat = new DhResultaat();
          RuntimeData.Resultaat.Resultaat = false;
          RuntimeData.Resultaat.Melding = mGeometrie + " variabele van verkeerd type bij Geometrie materialiseren operatie";
          RuntimeData.Resultaat.Object = this;
          DhStackTrace.Pop( RuntimeData.Resultaat, null );
          return false;
        }

        DhReVerzameling Verz = new DhReVerzameling( Overig );
        Object Test = null;
        {
          bool Gelukt;
          // The integer conversion is tried first, so a result that both converts to an integer
          // and is a string is used as an index, not as a key.
          int Index = DhWaarde.ObjectToInt( Evaluator.Uitkomst, out Gelukt );
          if ( Gelukt )
          {
            Test = Verz[ Index ];
          }
          else if ( Evaluator.Uitkomst is string )
          {
            string Sleutel = Evaluator.Uitkomst as string;
            Test = Verz[ Sleutel ];
          }
          else
          {
            RuntimeData.Resultaat = new DhResultaat();
            RuntimeData.Resultaat.Resultaat = false;
            RuntimeData.Resultaat.Melding = "Illegaal waardetype bij snede expressie in Geometrie materialiseren operatie";
            RuntimeData.Resultaat.Object = this;
            DhStackTrace.Pop( RuntimeData.Resultaat, null );
            return false;
          }
        }
        // From here on only the selected member is materialised, and the type dispatch below works
        // on it.
        Overig = Test;
      }

      DhGeObjectId MateriaalId = null;

      // The material expression must give a string in a format System.Guid accepts. Any parse
      // exception is caught and turned into a failed result naming the expression.
      if ( mMateriaalExpressie != "" )
      {
        Evaluator.Expressie = mMateriaalExpressie;
        Evaluator.Variabelen = RuntimeData.Variabelen;
        if ( !Evaluator.VoerUit() )
        {
          RuntimeData.Resultaat = Evaluator.Resultaat;
          RuntimeData.Resultaat.Melding += " bij materiaal expressie in Geometrie materialiseren operatie";
          RuntimeData.Resultaat.Object = this;
          DhStackTrace.Pop( RuntimeData.Resultaat, null );
          return false;
        }

        if ( !( Evaluator.Uitkomst is string ) )
        {
          RuntimeData.Resultaat = new DhResultaat();
          RuntimeData.Resultaat.Resultaat = false;
          RuntimeData.Resultaat.Melding = mMateriaalExpressie + " van verkeerd type bij Geometrie materialiseren operatie";
          RuntimeData.Resultaat.Object = this;
          DhStackTrace.Pop( RuntimeData.Resultaat, null );
          return false;
        }
        string Guid = (string)Evaluator.Uitkomst;
        try { MateriaalId = new DhGeObjectId( new System.Guid( Guid ) ); }

        catch
        {
          RuntimeData.Resultaat = new DhResultaat();
          RuntimeData.Resultaat.Resultaat = false;
          RuntimeData.Resultaat.Melding = mMateriaalExpressie + " representeert geen GUID bij Geometrie materialiseren operatie";
          RuntimeData.Resultaat.Object = this;
          DhStackTrace.Pop( RuntimeData.Resultaat, null );
          return false;
        }
      }

      // An empty CAD code means no renaming; the dispatch below rejects a non-empty one for single
      // elements and containers.
      string CadCode = "";
      if ( mCadCodeExpressie != "" )
      {
        Evaluator.Expressie = mCadCodeExpressie;
        Evaluator.Variabelen = RuntimeData.Variabelen;
        if ( !Evaluator.VoerUit() )
        {
          RuntimeData.Resultaat = Evaluator.Resultaat;
          RuntimeData.Resultaat.Melding += " bij CadCode expressie in Geometrie materialiseren operatie";
          RuntimeData.Resultaat.Object = this;
          DhStackTrace.Pop( RuntimeData.Resultaat, null );
          return false;
        }
        if ( !( Evaluator.Uitkomst is string ) )
        {
          RuntimeData.Resultaat = new DhResultaat();
          RuntimeData.Resultaat.Resultaat = false;
          RuntimeData.Resultaat.Melding = mCadCodeExpressie + " van verkeerd type bij Geometrie materialiseren operatie";
          RuntimeData.Resultaat.Object = this;
          DhStackTrace.Pop( RuntimeData.Resultaat, null );
          return false;
        }
        CadCode = (string)Evaluator.Uitkomst;
      }

      DhGeAfbeeldstijlDefinitie Stijl = null;

      // The style is looked up as a variable by name, not evaluated as an expression, and its
      // value must be a DhGeAfbeeldstijlDefinitie.
      if ( mAfbeeldstijl != "" )
      {
         if ( RuntimeData.Variabelen[ mAfbeeldstijl ] == null )
         {
          RuntimeData.Resultaat = new DhResultaat();
          RuntimeData.Resultaat.Resultaat = false;
          RuntimeData.Resultaat.Melding = mAfbeeldstijl + " variabele bestaat niet bij Geometrie materialiseren operatie";
          RuntimeData.Resultaat.Object = this;
          DhStackTrace.Pop( RuntimeData.Resultaat, null );
          return false;
        }
        object Ander = RuntimeData.Variabelen.GeefWaarde( mAfbeeldstijl );
        if ( !( Ander is DhGeAfbeeldstijlDefinitie ) )
        {
          RuntimeData.Resultaat = new DhResultaat();
          RuntimeData.Resultaat.Resultaat = false;
          RuntimeData.Resultaat.Melding = mAfbeeldstijl + " variabele van verkeerd type bij Geometrie materialiseren operatie";
          RuntimeData.Resultaat.Object = this;
          DhStackTrace.Pop( RuntimeData.Resultaat, null );
          return false;
        }
        Stijl = Ander as DhGeAfbeeldstijlDefinitie;
      }

      // The changes applied depend on the runtime type of the target. A value that matches none of
      // these types passes without any change and still returns true.
      if ( Overig is DhGeElement )
      {
        if ( CadCode != "" )
        {
          RuntimeData.Resultaat = new DhResultaat();
          RuntimeData.Resultaat.Resultaat = false;
          RuntimeData.Resultaat.Melding = "Geen CadCode toegestaan bij Geometrie materialiseren operatie op een element";
          RuntimeData.Resultaat.Object = this;
          DhStackTrace.Pop( RuntimeData.Resultaat, null );
          return false;
        }
        DhGeElement Element = Overig as DhGeElement;
        // The material is set through ZetNietLeegMateriaal, and only when a material expression
        // was given.
        if ( MateriaalId != null ) Element.ZetNietLeegMateriaal( MateriaalId );
        if ( Stijl != null )
        {
          // The style can only be applied when the element belongs to a container, because
          // ZetStijlObjectIds needs that container; without one the style is silently skipped.
          DhGeGeometrie Geo = Element.NaarContainer();
          if ( Geo != null )
          {
            Element.ZetStijlObjectIds( Stijl, new DhGeInvalshoek(), Geo );
            Element.MateriaalOverschrijven = false;
            // When a style is set without a material, the element is marked as having no material
            // and MateriaalOverschrijven is cleared. This lets the explicit style stand instead of
            // one derived from a material.
            if ( MateriaalId == null ) Element.MateriaalId = DhGeElement.ZonderMateriaalId;
          }
        }
      }
      else if ( Overig is DhGeElementen )
      {
        // An element list that belongs to DhGeModelDefinities is treated as a model definition,
        // and only that case may take a CAD code.
        DhGeElementen Elementen = Overig as DhGeElementen;
        if ( CadCode != ""
             && !( Elementen.Parent is DhGeModelDefinities ) )
        {
          RuntimeData.Resultaat = new DhResultaat();
          RuntimeData.Resultaat.Resultaat = false;
          RuntimeData.Resultaat.Melding = "Geen CadCode toegestaan bij Geometrie materialiseren operatie op een model";
          RuntimeData.Resultaat.Object = this;
          DhStackTrace.Pop( RuntimeData.Resultaat, null );
          return false;
        }
        if ( MateriaalId != null ) Elementen.ZetNietLeegMateriaal( MateriaalId );
        if ( Stijl != null )
        {
          DhGeGeometrie Geo = Elementen.NaarContainer();
          if ( Geo != null )
          {
            for ( int i = 0; i < Elementen.Count; ++i )
            {
              Elementen[ i ].ZetStijlObjectIds( Stijl, new DhGeInvalshoek(), Geo );
              Elementen[ i ].MateriaalOverschrijven = false;
              if ( MateriaalId == null ) Elementen[ i ].MateriaalId = DhGeElement.ZonderMateriaalId;
            }
          }
        }
        // The rename runs after material and style have been applied to the elements, so a rename
        // that fails on a duplicate code leaves the material and style changes in place.
        if ( CadCode != ""
             && ( Elementen.Parent is DhGeModelDefinities ) )
        {
          IDhGeModelDefinitie Model = Elementen as IDhGeModelDefinitie;
          // An ordinal-insensitive culture comparison is not used here; string.Compare is
          // case-sensitive, so "ab" and "AB" count as different codes and trigger a rename.
          if ( string.Compare( CadCode, Model.Code ) != 0 )
          {
            DhGeGeometrie Geo = Elementen.NaarContainer();
            // The new code must not already name another model definition in the same container;
            // otherwise the operation fails instead of overwriting it.
            if ( Geo.ModelDefinities[ CadCode ] != null )
            {
              RuntimeData.Resultaat = new DhResultaat();
              RuntimeData.Resultaat.Resultaat = false;
              RuntimeData.Resultaat.Melding = "CadCode " + CadCode + " bestaat al bij Geometrie materialiseren operatie";
              RuntimeData.Resultaat.Object = this;
              DhStackTrace.Pop( RuntimeData.Resultaat, null );
              return false;
            }
            else
            {
              // Renaming goes through the container, so the definition and its placements get the
              // new code together.
              Geo.HernoemModelDefinitie( Model.Code, CadCode );
            }
          }
        }
      }
      else if ( Overig is DhGeGeometrie )
      {
        if ( CadCode != "" )
        {
          RuntimeData.Resultaat = new DhResultaat();
          RuntimeData.Resultaat.Resultaat = false;
          RuntimeData.Resultaat.Melding = "Geen CadCode toegestaan bij Geometrie materialiseren operatie op een container";
          RuntimeData.Resultaat.Object = this;
          DhStackTrace.Pop( RuntimeData.Resultaat, null );
          return false;
        }
        // For a whole container the material is set once on the container, while the style has to
        // be applied to each element list separately.
        DhGeGeometrie Geo = Overig as DhGeGeometrie;
        if ( MateriaalId != null ) Geo.ZetNietLeegMateriaal( MateriaalId );
        if ( Stijl != null )
        {
          // The style loop covers the 2.5D model, the 3D model, each section list and each model
          // definition, always with the same container as context.
          for ( int i = 0; i < Geo.Model2D5.Count; ++i )
          {
            Geo.Model2D5[ i ].ZetStijlObjectIds( Stijl, new DhGeInvalshoek(), Geo );
            Geo.Model2D5[ i ].MateriaalOverschrijven = false;
            if ( MateriaalId == null ) Geo.Model2D5[ i ].MateriaalId = DhGeElement.ZonderMateriaalId;
          }
          for ( int i = 0; i < Geo.Model3D.Count; ++i )
          {
            Geo.Model3D[ i ].ZetStijlObjectIds( Stijl, new DhGeInvalshoek(), Geo );
            Geo.Model3D[ i ].MateriaalOverschrijven = false;
            if ( MateriaalId == null ) Geo.Model3D[ i ].MateriaalId = DhGeElement.ZonderMateriaalId;
          }
          for ( int i = 0; i < Geo.Snedes.Count; ++i )
          {
            DhGeElementen Elements = Geo.Snedes[ i ];
            for ( int j = 0; j < Elements.Count; ++ j )
            {
              Elements[ j ].ZetStijlObjectIds( Stijl, new DhGeInvalshoek(), Geo );
              Elements[ j ].MateriaalOverschrijven = false;
              if ( MateriaalId == null ) Elements[ j ].MateriaalId = DhGeElement.ZonderMateriaalId;
            }
          }
          foreach ( IDhGeModelDefinitie Model in Geo.ModelDefinities )
          {
            for ( int j = 0; j < Model.Elementen.Count; ++ j )
            {
              Model.Elementen[ j ].ZetStijlObjectIds( Stijl, new DhGeInvalshoek(), Geo );
              Model.Elementen[ j ].MateriaalOverschrijven = false;
              if ( MateriaalId == null ) Model.Elementen[ j ].MateriaalId = DhGeElement.ZonderMateriaalId;
            }
          }
        }
      }
      else if ( Overig is DhAlfaGeometrieContainer )
      {
        // For an Alfa container a material request throws an exception instead of returning a
        // failed result; a style-only request passes without change.
        if ( MateriaalId != null )
          throw new DhException( "Operatie niet beschikbaar voor Alfa geometrie" );
      }

      // The success path pops with whatever RuntimeData.Resultaat already holds, since no new
      // result is created here.
      DhStackTrace.Pop( RuntimeData.Resultaat, null );
      return true;
    }

    #endregion // VoerUit

    #region Controle

    /// <summary>
    /// Static check that collects every problem into Resultaten instead of stopping at the first.
    /// It checks that variables exist and that the expressions are valid, but it does not check
    /// value types, which VoerUit can only check at run time.
    /// </summary>
    public override void Controleer( DhResultaten Resultaten, DhReVariabelen Variabelen )
    {
      if ( !Variabelen.Controleer( mGeometrie ) )
      {
        DhResultaat Res = new DhResultaat();
        Res.Resultaat = false;
        Res.Melding = "Variabele " + mGeometrie + " van Geometrie materialiseren operatie bestaat niet";
        Res.Object = this;
        Resultaten.Add( Res );
      }

      // Each expression is checked only when non-empty, matching VoerUit, where empty expressions
      // are skipped.
      DhReEval Evaluator = new DhReEval();
      if ( mSnedeExpressie != "" )
      {
        Evaluator.Expressie = mSnedeExpressie;
        Evaluator.Variabelen = Variabelen;
        if ( !Evaluator.Controleer() )
        {
          DhResultaat Resultaat = Evaluator.Resultaat;
          Resultaat.Melding += " in snede-expressie van Geometrie materialiseren operatie";
          Resultaat.Object = this;
          Resultaten.Add( Resultaat );
        }
      }

      if ( mMateriaalExpressie != "" )
      {
        Evaluator.Expressie = mMateriaalExpressie;
        Evaluator.Variabelen = Variabelen;
        if ( !Evaluator.Controleer() )
        {
          DhResultaat Resultaat = Evaluator.Resultaat;
          Resultaat.Melding += " in materiaal van Geometrie materialiseren operatie";
          Resultaat.Object = this;
          Resultaten.Add( Resultaat );
        }
      }

      if ( mCadCodeExpressie != "" )
      {
        Evaluator.Expressie = mCadCodeExpressie;
        Evaluator.Variabelen = Variabelen;
        if ( !Evaluator.Controleer() )
        {
          DhResultaat Resultaat = Evaluator.Resultaat;
          Resultaat.Melding += " in CadCode van Geometrie materialiseren operatie";
          Resultaat.Object = this;
          Resultaten.Add( Resultaat );
        }
      }

      // The style is an optional variable name, so it is only checked when it is set.
      if ( mAfbeeldstijl != "" && !Variabelen.Controleer( mAfbeeldstijl ) )
      {
        DhResultaat Res = new DhResultaat();
        Res.Resultaat = false;
        Res.Melding = "Variabele " + mAfbeeldstijl + " van Geometrie materialiseren operatie bestaat niet";
        Res.Object = this;
        Resultaten.Add( Res );
      }
    }

    #endregion // Controle
    
    #region Zoeken/Vervangen

    /// <summary>
    /// Search reports this operation once when the variable appears anywhere in it. Replace
    /// rewrites every field that contains the variable and also reports once. In both cases the
    /// base class then handles its own part.
    /// </summary>
    public override void ZoekenVervangen( DhReZoekenVervangen ZoekenVervangenInfo, DhResultaten Resultaten )
    {
      if ( ZoekenVervangenInfo.Aktie == eZoekenVervangenAktie.ZoekenVariabele )
      {
        String ZoekVariabele = (String)ZoekenVervangenInfo.ZoekObject;

        DhReEval Evaluator = new DhReEval();
        // The geometry and style are plain names and are compared whole; the three expressions are
        // searched through the evaluator, and the search stops at the first hit.
        Boolean Gevonden = ( DhBasisVariabelen.Compare( ZoekVariabele, mGeometrie ) == 0 );
        if ( !Gevonden ) Gevonden = ( DhBasisVariabelen.Compare( ZoekVariabele, mAfbeeldstijl ) == 0 );
        if ( !Gevonden )
        {
          Evaluator.Expressie = mSnedeExpressie;
          Gevonden = Evaluator.ZoekVariabele( ZoekVariabele );
        }
        if ( !Gevonden )
        {
          Evaluator.Expressie = mMateriaalExpressie;
          Gevonden = Evaluator.ZoekVariabele( ZoekVariabele );
        }
        if ( !Gevonden )
        {
          Evaluator.Expressie = mCadCodeExpressie;
          Gevonden = Evaluator.ZoekVariabele( ZoekVariabele );
        }

        if ( Gevonden )
        {
          DhResultaat Res = new DhResultaat();
          Res.Object = this;
          Res.Melding = this.ToString();
          Resultaten.Add( Res );
        }
      }
      else if ( ZoekenVervangenInfo.Aktie == eZoekenVervangenAktie.VervangenVariabele )
      {
        String OudeVariabele = (String)ZoekenVervangenInfo.ZoekObject;
        String NieuweVariabele = (String)ZoekenVervangenInfo.VervangObject;

        // Unlike search, replace does not stop at the first hit: both names and all three
        // expressions are processed, so a variable used in several fields is renamed in each.
        Boolean Gevonden = false;
        if ( DhBasisVariabelen.Compare( OudeVariabele, mGeometrie ) == 0 )
        {
          mGeometrie = NieuweVariabele;
          Gevonden = true;
        }
        if ( DhBasisVariabelen.Compare( OudeVariabele, mAfbeeldstijl ) == 0 )
        {
          mAfbeeldstijl = NieuweVariabele;
          Gevonden = true;
        }

        // The evaluator rewrites the expression text in place, and the field takes the new text
        // only when the evaluator reports a change.
        DhReEval Evaluator = new DhReEval();
        Evaluator.Expressie = mSnedeExpressie;
        if ( Evaluator.VervangVariabele( OudeVariabele, NieuweVariabele ) )
        {
          mSnedeExpressie = Evaluator.Expressie;
          Gevonden = true;
        }
        Evaluator.Expressie = mMateriaalExpressie;
        if ( Evaluator.VervangVariabele( OudeVariabele, NieuweVariabele ) )
        {
          mMateriaalExpressie = Evaluator.Expressie;
          Gevonden = true;
        }
        Evaluator.Expressie = mCadCodeExpressie;
        if ( Evaluator.VervangVariabele( OudeVariabele, NieuweVariabele ) )
        {
          mCadCodeExpressie = Evaluator.Expressie;
          Gevonden = true;
        }

        if ( Gevonden )
        {
          DhResultaat Res = new DhResultaat();
          Res.Object = this;
          Res.Melding = this.ToString();
          Resultaten.Add( Res );
        }
      }
      // Runs for every action, including actions this class does not handle, so the base
      // operation's own data is always searched or replaced as well.
      base.ZoekenVervangen( ZoekenVervangenInfo, Resultaten );
    }
    
    #endregion // Zoeken/Vervangen
  }
}
