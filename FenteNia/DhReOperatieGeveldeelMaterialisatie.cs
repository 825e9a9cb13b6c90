/*
 * Holds the settings of a recipe operation, by its help text one that replaces holes and faces in
 * a facade template with frame geometry, but does none of that work itself. VoerUit passes the
 * runtime recipe to the static VoerUitStramienEvent, which all instances share, so a handler must
 * be subscribed before any instance runs. The other overrides keep the eight settings consistent
 * across equality, copying, context replace, binary and XML persistence, validation and
 * search-and-replace. A new setting has to be added to each of those methods. Both formats are at
 * version 2, which added the AlsDakVlak flag.
 */
using System;
using System.Collections.Generic;
using System.Drawing.Drawing2D;
using System.IO;
using System.Xml;
using DhAlfaGeometrie;
using DhGeometrieBewerkingen;
using LorsaLin;
using DhObject;
using TorleVel;
using System.Runtime.InteropServices;
using DhDbData;

namespace FenteNia
{
  /// <summary>
  /// With ClassInterfaceType.None no class interface is generated for COM, so COM clients reach
  /// this class only through the interfaces it implements.
  /// </summary>
  [ClassInterface(ClassInterfaceType.None)] 
  public class DhReOperatieGeveldeelMaterialisatie : DhReOperatie
  {
    /// <summary>
    /// Serves as the XML element name in XmlWrite and is passed to the DhXml readers in XmlRead.
    /// </summary>
    private const string mKlasseNaam = "FenteNia.DhReOperatieGeveldeelMaterialisatie";
    /// <summary>
    /// The template name of this step. Each instance keeps its own value.
    /// </summary>
    private string mDhgSjabloon;
    /// <summary>
    /// Width and height are stored as expression text. Controleer checks them with DhReEval; they
    /// are not numbers.
    /// </summary>
    private string mbreedte;
    private string mhoogte;
    /// <summary>
    /// Backing field of DhgVlak. The public property names differ from the field names, and
    /// XmlWrite uses other names again for the two lists, so follow the field when tracing data.
    /// </summary>
    private string mDhgSchil;
    private string mKozijnenVerzameling;
    private string mNeggeVerzameling;
    /// <summary>
    /// The output variable name. Controleer and ZoekenVervangen treat it as a plain name, and
    /// ToString places it before ":=".
    /// </summary>
    private string mDhgUit;
    private bool mAlsDakVlak;
    private string mSchilObjVerw;

    public const string BuitenKozijnOpbouwId = "62753279-b7d2-4c88-9653-9304d89dfa68";
    public const string BuitenDeurOpbouwId = "a56121aa-adf2-47ab-8403-7f47bb012693";

    /// <summary>
    /// Signature of the handler that performs the step; VoerUit returns its bool unchanged.
    /// </summary>
    public delegate bool VoerUitStramien( DhReRuntimeRecept RuntimeData );
    /// <summary>
    /// Because the event is static, one subscription serves every instance; with several handlers
    /// subscribed, the multicast call returns the last handler's result.
    /// </summary>
    public static event VoerUitStramien VoerUitStramienEvent;

    /// <summary>
    /// Every text setting starts as an empty string and the flag as false, so binary Write does not
    /// meet a null string, which BinaryWriter.Write(string) rejects.
    /// </summary>
    public DhReOperatieGeveldeelMaterialisatie()
    {
      DhgGeveldeel = "";
      breedte = "";
      hoogte = "";
      DhgVlak = "";
      KozijnenLijst = "";
      NeggeLijst = "";
      DhgUit = "";
      AlsDakVlak = false;
    }

    /// <summary>
    /// Sets the same defaults as the parameterless constructor; the id goes to the base class.
    /// </summary>
    public DhReOperatieGeveldeelMaterialisatie( Guid ObjectId ) : base( ObjectId )
    {
      DhgGeveldeel = "";
      breedte = "";
      hoogte = "";
      DhgVlak = "";
      KozijnenLijst = "";
      NeggeLijst = "";
      DhgUit = "";
      AlsDakVlak = false;
    }

    /// <summary>
    /// Copies the instance fields one by one.
    /// </summary>
    public DhReOperatieGeveldeelMaterialisatie( DhReOperatieGeveldeelMaterialisatie Object ) : base( Object )
    {
      DhgGeveldeel = Object.DhgGeveldeel;
      breedte = Object.breedte;
      hoogte = Object.hoogte;
      DhgVlak = Object.DhgVlak;
      KozijnenLijst = Object.KozijnenLijst;
      NeggeLijst = Object.NeggeLijst;
      DhgUit = Object.DhgUit;
      AlsDakVlak = Object.AlsDakVlak;
    }

    /// <summary>
    /// Called only by ContextCopy with the result of the base ContextCopy. It calls
    /// base.ContextReplace directly because this class's override throws for any object not of this
    /// type. DhgGeveldeel is not set here; ContextCopy's initializer fills it afterwards.
    /// </summary>
    private DhReOperatieGeveldeelMaterialisatie( DhReOperatie Operatie )
    {
      ObjectId = Operatie.ObjectId;
      base.ContextReplace( Operatie );
      breedte = "";
      hoogte = "";
      DhgVlak = "";
      KozijnenLijst = "";
      NeggeLijst = "";
      DhgUit = "";
      AlsDakVlak = false;
    }

    public DhReOperatieGeveldeelMaterialisatie( DhReTekstOperatieLezer Lezer, string VarNaam, List<string> VoorCommentaar )
    {
      breedte = "";
      hoogte = "";
      DhgVlak = "";
      KozijnenLijst = "";
      NeggeLijst = "";
      DhgUit = VarNaam;
      AlsDakVlak = false;
      throw new DhException( "Lezer-constructor nog niet geimplementeerd" );
    }

    /// <summary>
    /// The name is fixed; the setter always throws, so it cannot be renamed.
    /// </summary>
    public override string Naam
    {
      get
      {
        return "GeveldeelMaterialisatie";
      }
      set
      {
        throw new DhException( "Operatie naam kun je niet veranderen" );
      }
    }

    /// <summary>
    /// Exposes mDhgSjabloon. The XML attribute and the Dump label use this property's name, not the
    /// field's.
    /// </summary>
    public string DhgGeveldeel
    {
      get { return mDhgSjabloon; }
      set { mDhgSjabloon = value; }
    }

    public string breedte
    {
      get { return mbreedte; }
      set { mbreedte = value; }
    }

    public string hoogte
    {
      get { return mhoogte; }
      set { mhoogte = value; }
    }

    public string DhgVlak
    {
      get { return mDhgSchil; }
      set { mDhgSchil = value; }
    }

    public string KozijnenLijst
    {
      get { return mKozijnenVerzameling; }
      set { mKozijnenVerzameling = value; }
    }

    public string NeggeLijst
    {
      get { return mNeggeVerzameling; }
      set { mNeggeVerzameling = value; }
    }

    public string DhgUit
    {
      get { return mDhgUit; }
      set { mDhgUit = value; }
    }

    public bool AlsDakVlak
    {
      get { return mAlsDakVlak; }
      set { mAlsDakVlak = value; }
    }

    public string SchilObjVerw
    {
      get { return "standaard materialisatie"; }
      set { mSchilObjVerw = value; }
    }

    public override string HelpTekst
    {
      get
      {
        return "DhReOperatieGeveldeelMaterialisatie vervangt gaten en vlakken "
          + "met kozijn geometrieen in een gevel sjabloon.";
      }
    }

    /// <summary>
    /// For another instance of this class, base equality must hold and then all eight fields must
    /// match, strings compared ordinally by ==. Any other type falls back to base.Equals.
    /// </summary>
    public override bool Equals( IDhBasisObject obj )
    {
      if ( obj is DhReOperatieGeveldeelMaterialisatie )
      {
        if ( !base.Equals( obj ) )
        {
          return false;
        }

        DhReOperatieGeveldeelMaterialisatie Object
          = obj as DhReOperatieGeveldeelMaterialisatie;
        if ( Object.mDhgSjabloon != mDhgSjabloon )
        {
          return false;
        }
        if ( Object.mbreedte != mbreedte )
        {
          return false;
        }
        if ( Object.mhoogte != mhoogte )
        {
          return false;
        }
        if ( Object.mDhgSchil != mDhgSchil )
        {
          return false;
        }
        if ( Object.mKozijnenVerzameling != mKozijnenVerzameling )
        {
          return false;
        }
        if ( Object.mNeggeVerzameling != mNeggeVerzameling )
        {
          return false;
        }
        if ( Object.mDhgUit != mDhgUit )
        {
          return false;
        }
        if ( Object.mAlsDakVlak != mAlsDakVlak )
        {
          return false;
        }

        return true;
      }

      return base.Equals( obj );
    }

    public override IDhBasisObject Copy()
    {
      return new DhReOperatieGeveldeelMaterialisatie( this );
    }

    // Functies om 2 gelijksoortige objecten te vergelijken en te kopieren en terugplaatsen. Overide's gemaakt voor nieuwe members

    public override bool ContextEquals( IDhBasisObject Obj )
    {
      // Unlike Equals, this compares the fields before the base context and throws instead of
      // falling back when given another type, so callers must pass this class.
      if ( Obj is DhReOperatieGeveldeelMaterialisatie )
      {
        DhReOperatieGeveldeelMaterialisatie Object = Obj as DhReOperatieGeveldeelMaterialisatie;
        if ( Object.mDhgSjabloon != mDhgSjabloon )
        {
          return false;
        }
        if ( Object.mbreedte != mbreedte )
        {
          return false;
        }
        if ( Object.mhoogte != mhoogte )
        {
          return false;
        }
        if ( Object.mDhgSchil != mDhgSchil )
        {
          return false;
        }
        if ( Object.mKozijnenVerzameling != mKozijnenVerzameling )
        {
          return false;
        }
        if ( Object.mNeggeVerzameling != mNeggeVerzameling )
        {
          return false;
        }
        if ( Object.mDhgUit != mDhgUit )
        {
          return false;
        }
        if ( Object.mAlsDakVlak != mAlsDakVlak )
        {
          return false;
        }
        return base.ContextEquals( Obj );
      }
      throw new DhException( "Illegale aanroep van DhReOperatieGeveldeelMaterialisatie.ContextEquals" );
    }

    /// <summary>
    /// The copy is built in two stages. The private constructor takes the id and base context from
    /// base.ContextCopy(). The object initializer, which runs after the constructor, then
    /// overwrites all eight fields with this instance's values.
    /// </summary>
    public override IDhBasisObject ContextCopy()
    {
      DhReOperatieGeveldeelMaterialisatie Object =
        new DhReOperatieGeveldeelMaterialisatie( base.ContextCopy() as DhReOperatie )
      {
        mDhgSjabloon = mDhgSjabloon,
        mbreedte = mbreedte,
        mhoogte = mhoogte,
        mDhgSchil = mDhgSchil,
        mKozijnenVerzameling = mKozijnenVerzameling,
        mNeggeVerzameling = mNeggeVerzameling,
        mDhgUit = mDhgUit,
        mAlsDakVlak = mAlsDakVlak
      };
      return Object;
    }

    public override void ContextReplace( IDhBasisObject Obj )
    {
      // Copies the eight fields before the base context; any other type throws.
      if ( Obj is DhReOperatieGeveldeelMaterialisatie )
      {
        DhReOperatieGeveldeelMaterialisatie Object = Obj as DhReOperatieGeveldeelMaterialisatie;
        mDhgSjabloon = Object.mDhgSjabloon;
        mbreedte = Object.mbreedte;
        mhoogte = Object.mhoogte;
        mDhgSchil = Object.mDhgSchil;
        mKozijnenVerzameling = Object.mKozijnenVerzameling;
        mNeggeVerzameling = Object.mNeggeVerzameling;
        mDhgUit = Object.mDhgUit;
        mAlsDakVlak = Object.mAlsDakVlak;
        base.ContextReplace( Obj );
        return;
      }
      throw new DhException( "Illegale aanroep van DhReOperatieGeveldeelMaterialisatie.ContextReplace" );
    }

    public override void Write( BinaryWriter Bestand )
    {
      // Layout: the version int, the seven strings in field order, the flag, then the base data.
      // Read must consume exactly this order.
      int Versie = 2; // Versie nr van deze klasse voegt gebruik van AlsDakVlak toe.
      Bestand.Write( Versie );
      Bestand.Write( mDhgSjabloon );
      Bestand.Write( mbreedte );
      Bestand.Write( mhoogte );
      Bestand.Write( mDhgSchil );
      Bestand.Write( mKozijnenVerzameling );
      Bestand.Write( mNeggeVerzameling );
      Bestand.Write( mDhgUit );
      Bestand.Write( mAlsDakVlak );
      base.Write( Bestand );
    }

    public override void Read( BinaryReader Bestand )
    {
      int Versie = Bestand.ReadInt32();
      // Only versions 1 and 2 are accepted; anything else throws before any field is read.
      if ( Versie < 1 || Versie > 2 )
      {
        throw new DhException( "Illegaal versienummer bij lezen van DhReOperatieGeveldeelMaterialisatie" );
      }

      if ( Versie >= 1 )
      {
        mDhgSjabloon = Bestand.ReadString();
        mbreedte = Bestand.ReadString();
        mhoogte = Bestand.ReadString();
        mDhgSchil = Bestand.ReadString();
        mKozijnenVerzameling = Bestand.ReadString();
        mNeggeVerzameling = Bestand.ReadString();
        mDhgUit = Bestand.ReadString();
      }
      // A version 1 stream has no flag after the seven strings, so the flag is set to false and
      // the next bytes go to the base Read.
      if ( Versie >= 2 )
      {
        mAlsDakVlak = Bestand.ReadBoolean();
      }
      else // versie 1
      {
        mAlsDakVlak = false;
      }
      base.Read( Bestand );
    }

    public override void XmlWrite( XmlNode ParentNode )
    {
      // Creates an element named after mKlasseNaam and marks it version 2. The base is written as
      // its first child, then the fields are stored as attributes; the lists go under DhgKozijn1
      // and Negge.
      XmlElement Node = DhXml.XmlCreateElement( ParentNode, mKlasseNaam );
      DhXml.XmlWriteVersion( Node, 2 );

      base.XmlWrite( Node );

      DhXml.XmlWriteAttribute( Node, "DhgGeveldeel", mDhgSjabloon );
      DhXml.XmlWriteAttribute( Node, "breedte", mbreedte );
      DhXml.XmlWriteAttribute( Node, "hoogte", mhoogte );
      DhXml.XmlWriteAttribute( Node, "DhgVlak", mDhgSchil );
      DhXml.XmlWriteAttribute( Node, "DhgKozijn1", mKozijnenVerzameling );
      DhXml.XmlWriteAttribute( Node, "Negge", mNeggeVerzameling );
      DhXml.XmlWriteAttribute( Node, "DhgUit", mDhgUit );
      DhXml.XmlWriteAttribute( Node, "AlsDakVlak", mAlsDakVlak );
    }

    public override void XmlRead( XmlNode Node )
    {
      XmlElement Element = DhXml.XmlGetElement( Node );

      int Versie = DhXml.XmlReadVersion( Element, 2, mKlasseNaam );

      if ( Versie >= 1 )
      {
        // The base data is expected in the first child node, which matches XmlWrite writing the
        // base before anything else.
        base.XmlRead( Element.ChildNodes[0] );

        mDhgSjabloon = DhXml.XmlReadString( Element, "DhgGeveldeel", mKlasseNaam );
        mbreedte = DhXml.XmlReadString( Element, "breedte", mKlasseNaam );
        mhoogte = DhXml.XmlReadString( Element, "hoogte", mKlasseNaam );
        mDhgSchil = DhXml.XmlReadString( Element, "DhgVlak", mKlasseNaam );
        mKozijnenVerzameling = DhXml.XmlReadString( Element, "DhgKozijn1", mKlasseNaam );
        mNeggeVerzameling = DhXml.XmlReadString( Element, "Negge", mKlasseNaam );
        mDhgUit = DhXml.XmlReadString( Element, "DhgUit", mKlasseNaam );
      }

      // Only version 2 elements carry the AlsDakVlak attribute.
      if ( Versie >= 2 )
      {
        mAlsDakVlak = DhXml.XmlReadBool( Element, "AlsDakVlak", mKlasseNaam );
      }
    }

    /// <summary>
    /// Prints each field under the same labels XmlWrite uses as attribute names, then the base
    /// dump.
    /// </summary>
    public override void Dump()
    {
      Console.Write( "Object: " );
      Console.WriteLine( "DhReOperatieGeveldeelMaterialisatie" );
      Console.Write( "DhgGeveldeel: " );
      Console.WriteLine( mDhgSjabloon );
      Console.Write( "breedte: " );
      Console.WriteLine( mbreedte );
      Console.Write( "hoogte: " );
      Console.WriteLine( mhoogte );
      Console.Write( "DhgVlak: " );
      Console.WriteLine( mDhgSchil );
      Console.Write( "DhgKozijn1: " );
      Console.WriteLine( mKozijnenVerzameling );
      Console.Write( "Negge: " );
      Console.WriteLine( mNeggeVerzameling );
      Console.Write( "DhgUit: " );
      Console.WriteLine( mDhgUit );
      Console.Write( "AlsDakVlak: " );
      Console.WriteLine( mAlsDakVlak );
      base.Dump();
    }

    public override void Write( TextWriter Schrijver, int Nivo )
    {
      // Writes one entry between WriteBegin and WriteEnd: the ToString text after tabs for level
      // Nivo, followed by width, height, both lists and the flag.
      WriteBegin( Schrijver );
      Schrijver.WriteTabs( Nivo, false );
      Schrijver.Write( "" + ToString() );
      Schrijver.Write( "; breedte: " + breedte );
      Schrijver.Write( "; hoogte: " + hoogte );
      Schrijver.Write( "; DhgKozijn1: " + KozijnenLijst );
      Schrijver.Write( "; Negge: " + NeggeLijst );
      Schrijver.Write( "; AlsDakVlak: " + AlsDakVlak );
      WriteEnd( Schrijver );
    }

    public override string ToString()
    {
      // The format uses only arguments 7, 0 and 3. For example, DhgUit "U", DhgGeveldeel "G" and
      // DhgVlak "V" give "U := GeveldeelKozijnen G met V". ZoekenVervangen uses this text as its
      // result message.
      return String.Format
        ("{7} := GeveldeelKozijnen {0} met {3}", DhgGeveldeel, breedte, hoogte, DhgVlak, KozijnenLijst, NeggeLijst, AlsDakVlak, DhgUit);
    }

    public override bool VoerUit( DhReRuntimeRecept RuntimeData )
    {
      // Pushes an entry with the operation name and template and a null id onto DhStackTrace
      // before handing off.
      DhStackTrace.Push( DhStackTrace.LogFilter.Altijd,
        Naam, mDhgSjabloon, null as Guid? );

      // All the work happens in the subscribed handler; with no subscriber the step throws rather
      // than returning false.
      if ( VoerUitStramienEvent != null )
      {
        return VoerUitStramienEvent( RuntimeData );
      }
      else
      {
        throw new DhException
          ( "DhReOperatieGeveldeelMaterialisatie mist StramienEvent handler." );
      }
    }

    /// <summary>
    /// Looks up paramNaam in the runtime variables. It returns false with waarde 0.0 when the
    /// variable or its value is absent. Otherwise it unboxes the value as a double, which throws if
    /// the value holds another type.
    /// </summary>
    private bool geefParamWaardeVan( DhReRuntimeRecept RuntimeData, string paramNaam, out double waarde )
    {
      waarde = 0.0;
      DhReVariabele Variabele = RuntimeData.Variabelen[paramNaam];
      if ( Variabele != null && Variabele.Waarde != null )
      {
        waarde = (double)Variabele.Waarde;
        return true;        // waarde gevonden
      }
      return false;         // waarde niet gevonden
    }

    public override void Controleer( DhResultaten Resultaten, DhReVariabelen Variabelen )
    {
      // One DhReEval is reused for the five expression fields, with Expressie and Variabelen reset
      // each time. Every check runs, so a single call can add several results.
      DhReEval Eval = new DhReEval();
      // The template and the output are plain variable names, so they are checked for existence
      // rather than parsed.
      if ( !Variabelen.Controleer( mDhgSjabloon ) )
      {
        DhResultaat Resultaat = new DhResultaat();
        Resultaat.Resultaat = false;
        Resultaat.Melding = mDhgSjabloon + " variabele bestaat niet bij GeveldeelMaterialisatie operatie";
        Resultaat.Object = this;
        Resultaten.Add( Resultaat );
      }
      Eval.Expressie = mbreedte;
      Eval.Variabelen = Variabelen;
      if ( !Eval.Controleer() )
      {
        // The evaluator's own result is reused, and its message gets a label naming the field,
        // such as " in breedte uit GeveldeelMaterialisatie operatie".
        DhResultaat Resultaat = Eval.Resultaat;
        Resultaat.Melding += ( " in breedte uit GeveldeelMaterialisatie operatie" );
        Resultaat.Object = this;
        Resultaten.Add( Resultaat );
      }
      Eval.Expressie = mhoogte;
      Eval.Variabelen = Variabelen;
      if ( !Eval.Controleer() )
      {
        DhResultaat Resultaat = Eval.Resultaat;
        Resultaat.Melding += ( " in hoogte uit GeveldeelMaterialisatie operatie" );
        Resultaat.Object = this;
        Resultaten.Add( Resultaat );
      }
      Eval.Expressie = mDhgSchil;
      Eval.Variabelen = Variabelen;
      if ( !Eval.Controleer() )
      {
        DhResultaat Resultaat = Eval.Resultaat;
        Resultaat.Melding += ( " in DhgVlak uit GeveldeelMaterialisatie operatie" );
        Resultaat.Object = this;
        Resultaten.Add( Resultaat );
      }
      Eval.Expressie = mKozijnenVerzameling;
      Eval.Variabelen = Variabelen;
      if ( !Eval.Controleer() )
      {
        DhResultaat Resultaat = Eval.Resultaat;
        Resultaat.Melding += ( " in DhgKozijn1 uit GeveldeelMaterialisatie operatie" );
        Resultaat.Object = this;
        Resultaten.Add( Resultaat );
      }
      Eval.Expressie = mNeggeVerzameling;
      Eval.Variabelen = Variabelen;
      if ( !Eval.Controleer() )
      {
        DhResultaat Resultaat = Eval.Resultaat;
        Resultaat.Melding += ( " in Negge uit GeveldeelMaterialisatie operatie" );
        Resultaat.Object = this;
        Resultaten.Add( Resultaat );
      }
      if ( !Variabelen.Controleer( mDhgUit ) )
      {
        DhResultaat Resultaat = new DhResultaat();
        Resultaat.Resultaat = false;
        Resultaat.Melding = mDhgUit + " variabele bestaat niet bij GeveldeelMaterialisatie operatie";
        Resultaat.Object = this;
        Resultaten.Add( Resultaat );
      }
    }

    public override void ZoekenVervangen( DhReZoekenVervangen ZoekenVervangenInfo, DhResultaten Resultaten )
    {
      // The search stops at the first field that mentions the name and adds a single result, so an
      // operation using the name in several fields is reported once.
      if ( ZoekenVervangenInfo.Aktie == eZoekenVervangenAktie.ZoekenVariabele )
      {
        string ZoekNaam = ( string )( ZoekenVervangenInfo.ZoekObject );

        bool GevondenObject = false;

        DhReEval Eval = new DhReEval();

        // The template and the output are compared as whole names through
        // DhBasisVariabelen.Compare. The other five fields are searched inside their expression
        // text.
        if ( DhBasisVariabelen.Compare( ZoekNaam, mDhgSjabloon ) == 0 )
          GevondenObject = true;
        if ( !GevondenObject )
        {
          Eval.Expressie = mbreedte;
          GevondenObject = Eval.ZoekVariabele( ZoekNaam );
        }
        if ( !GevondenObject )
        {
          Eval.Expressie = mhoogte;
          GevondenObject = Eval.ZoekVariabele( ZoekNaam );
        }
        if ( !GevondenObject )
        {
          Eval.Expressie = mDhgSchil;
          GevondenObject = Eval.ZoekVariabele( ZoekNaam );
        }
        if ( !GevondenObject )
        {
          Eval.Expressie = mKozijnenVerzameling;
          GevondenObject = Eval.ZoekVariabele( ZoekNaam );
        }
        if ( !GevondenObject )
        {
          Eval.Expressie = mNeggeVerzameling;
          GevondenObject = Eval.ZoekVariabele( ZoekNaam );
        }
        if ( !GevondenObject )
        {
          if ( DhBasisVariabelen.Compare( ZoekNaam, mDhgUit ) == 0 )
          {
            GevondenObject = true;
          }
        }
        if ( GevondenObject )
        {
          DhResultaat Resultaat = new DhResultaat();
          Resultaat.Object = this;
          Resultaat.Melding = ToString();
          Resultaten.Add( Resultaat );
        }

      }
      else if ( ZoekenVervangenInfo.Aktie == eZoekenVervangenAktie.VervangenVariabele )
      {
        string OudeVarNaam = ( string )ZoekenVervangenInfo.ZoekObject;
        string VervangenVarnaam = ( string )ZoekenVervangenInfo.VervangObject;
        // Unlike the search, the rename processes every field, so all occurrences change; one
        // result is added if anything changed.
        bool Vervangen = false;

        DhReEval Eval = new DhReEval();

        // The template name holds a plain variable name, so it is compared directly.
        if ( DhBasisVariabelen.Compare( OudeVarNaam, mDhgSjabloon ) == 0 )
        {
          mDhgSjabloon = VervangenVarnaam;
          Vervangen = true;
        }
        // The evaluator rewrites the expression, and the field takes the new text only when a
        // replacement happened.
        Eval.Expressie = mbreedte;
        if ( Eval.VervangVariabele( OudeVarNaam, VervangenVarnaam ) )
        {
          mbreedte = Eval.Expressie;
          Vervangen = true;
        }
        Eval.Expressie = mhoogte;
        if ( Eval.VervangVariabele( OudeVarNaam, VervangenVarnaam ) )
        {
          mhoogte = Eval.Expressie;
          Vervangen = true;
        }
        Eval.Expressie = mDhgSchil;
        if ( Eval.VervangVariabele( OudeVarNaam, VervangenVarnaam ) )
        {
          mDhgSchil = Eval.Expressie;
          Vervangen = true;
        }
        Eval.Expressie = mKozijnenVerzameling;
        if ( Eval.VervangVariabele( OudeVarNaam, VervangenVarnaam ) )
        {
          mKozijnenVerzameling = Eval.Expressie;
          Vervangen = true;
        }
        Eval.Expressie = mNeggeVerzameling;
        if ( Eval.VervangVariabele( OudeVarNaam, VervangenVarnaam ) )
        {
          mNeggeVerzameling = Eval.Expressie;
          Vervangen = true;
        }
        // Like the template, the output is a plain name and is replaced only on a whole-name
        // match.
        if ( DhBasisVariabelen.Compare( OudeVarNaam, mDhgUit ) == 0 )
        {
          mDhgUit = VervangenVarnaam;
          Vervangen = true;
        }

        if ( Vervangen )
        {
          DhResultaat Resultaat = new DhResultaat();
          Resultaat.Object = this;
          Resultaat.Melding = ToString();
          Resultaten.Add( Resultaat );
        }
      }
      // This runs for every action, including ones this method does not handle, so the base class
      // also searches and replaces its own data.
      base.ZoekenVervangen( ZoekenVervangenInfo, Resultaten );
    }
  }
}
