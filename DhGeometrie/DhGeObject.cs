using System;
using System.IO;
using System.Runtime.InteropServices;
using DhDocument;
using System.Text;
using System.Collections.Generic;
using System.Reflection;
using System.Xml;
using LorsaLin;
using IDhGeometrie;

namespace DhGeometrie
{
  /// <summary>Convert geometrie</summary>
  [ClassInterface(ClassInterfaceType.None)]
  [Guid("D8B5E1C3-AF13-451F-BC61-EEE549BFEAF4")]
  public class DhGeObject : IDhGeObject, IDhBinaryFile, IDhGeBoomViewer
  {
    /*****************************************************************
      * eigenschappen      
      *                                                                */   
    /// <summary>
    /// Verwijzing naar de object dat dit object bevat
    /// </summary>
    private DhGeObject mParent;

    /// <summary>
    /// Deze functie wordt aangeroepen door de vergelijkende procedures als een
    /// verschil gevonden is. Het parameter VerschillenTeller wordt gebruikt om
    /// bij te houden of er een verschil gevonden is, de procedures stoppen
    /// direct als er een verschil gevonden is. Voor deze variabele wordt dan
    /// true gereturned.
    /// <br/>
    /// Op deze manier kan met deze functie ook gekeken worden naar verschillen,
    /// om te zien hoeveel dieper in de structuur gewerkt wordt is het dieptig 
    /// getal toegevoegd.
    ///  > Onregelmatigheid in structuur         dieptg = 0
    ///    > Een ie object ontbreekt in structuur dieptg = 1
    ///      > verschil in de punten             dieptg = 2
    /// </summary>
    [ComVisible(false)]
    public delegate bool VerschilGevondenDelegate(
                                               DhResultaat Verschil,
                                               DhResultaten Verschillen);

    /// <summary>
    /// De delegate van DoVerschilGevondenFunctie
    /// </summary>
    private static VerschilGevondenDelegate mDoVerschilGevondenFunctie;
    /**      * einde eigenschappen                                       **/

    /*****************************************************************
      * constructoren  
      *                  
      *---------------------------------------------------------------*/
    protected DhGeObject()
    {
      // A new object always starts without a parent; the owning collection sets Parent when the
      // object is added.
      mParent = null;
    }

    protected DhGeObject(DhGeObject Object)
    {
      // A copy never takes over the parent of the source; the collection that receives the copy
      // sets Parent itself.
      mParent = null;
    }
    /**      * einde constructoren                                      **/

    /*****************************************************************
      * public - eigenschappen en procedures en functies           
      *                                                               */
    /// <summary>
    /// Verwijzing naar de object dat dit object bevat
    /// </summary>
    public DhGeObject Parent
    {
      get { return mParent; }
      set { mParent = value; }
    }
    
    /// <summary>Naam van het object.</summary>
    public virtual string TypeNaam
    {
      get { return "Onbekend geometrie-object"; }
    }
    
    /// <summary>
    /// Kopieert het object
    /// <br/>
    /// Deze procedure moet, eventueel door middel van override, over ruled
    /// worden door de objecten
    /// <br/>public virtual object Copy()
    /// </summary>
    /// <returns></returns>
    public virtual object Copy()
    {
      // Subclasses must override Copy; otherwise a copy returns a plain DhGeObject and the
      // subclass data is lost.
      return new DhGeObject(this);
    }
    
    /// <summary>
    /// Het object op te slaan onder een bestandsnaam
    /// <br/>
    /// </summary>
    /// <param name="BestandsNaam">Bestandsnaam</param>
    public virtual void Write(string BestandsNaam)
    {
      DhBestandsSysteem.SchrijfBinair(this, BestandsNaam);
    }
    
    /// <summary>
    /// Schrijft het object naar een opend bestand en leegt daarbij de stream
    /// <br/>
    /// Herschrijf deze procedure eventueel om dit object onder te schrijven
    /// </summary>
    /// <param name="Bestand">Stream object van het geopende bestand</param>
    public virtual void Write(BinaryWriter Bestand)
    {
      // Every object that can be saved must override Write; the base version always throws.
      throw new DhException("Override van DhGeObject.Write vergeten");
    }
    
    /// <summary>
    /// Leest het object in van een geopend bestand en laat de positie van de
    /// stream achter de al gelezen byte.
    /// <br/>
    /// Herschrijf deze-procedure eventueel om dit object te kunnen inlezen
    /// </summary>
    /// <param name="Bestand">Stream object van het geopende bestand</param>
    public virtual void Read(BinaryReader Bestand)
    {
      throw new DhException("Override van DhGeObject.Read vergeten");
    }

    /// <summary>
    /// Leest het object van een bestand in onder een bestandsnaam
    /// <br/>
    /// </summary>
    /// <param name="BestandsNaam">Bestandsnaam</param>
    public virtual void Read(string BestandsNaam)
    {
      DhBestandsSysteem.LeesBinair(this, BestandsNaam);
    }
    
    /// <summary>
    /// Alle CurrencyManagers recursief in het document ontkoppelen (niet meer meeluisteren)
    /// <br/>
    /// </summary>
    public virtual void ClearCurrency()
    {
      // The call is passed up the parent chain, so ClearCurrency on any object reaches the topmost
      // parent.
      if (this.mParent != null)
        this.mParent.ClearCurrency();
    }
    
    /// <summary>
    /// Geeft de inhoud van het object naar het bestand met de ingegeven \
    /// bestandsnaam.
    /// <br/>
    /// Na de inhoud van het bestand wordt een lege lijn toegevoegd.
    /// </summary>
    /// <param name="BestandsNaam">De bestandsnaam van het te creeeren bestand
    /// </param>
    public virtual void Dump(string BestandsNaam)
    {
      // The file is opened in append mode, so repeated dumps build up in the same file.
      StreamWriter Stroom = new StreamWriter(new FileStream(BestandsNaam,
           FileMode.Append));
      TextWriter OldOut = Console.Out;
      // Console output is redirected so that the ordinary Dump writes into the file. If Dump
      // throws, the console stays redirected and the file stays open.
      Console.SetOut(Stroom);

      Dump();

      Stroom.Close();
      Console.SetOut(OldOut);
    }

    /// <summary>
    /// Geeft de inhoud van het object naar 'Console'
    /// divirsie pas deze code voor tijdelijk debuggen soms aan
    /// </summary>
    public virtual void Dump()
    {
      Console.Write("Object: ");
      Console.WriteLine("DhGeObject");
      Console.Write("Parent: ");
      if (mParent == null)
        Console.WriteLine("Geen");
      else
        Console.WriteLine(mParent.ToString());
      Console.WriteLine();
    }

    /// <summary>
    /// Geeft de inhoud van het object naar een tekststring
    /// </summary>
    /// <param name="s">Uitvoerstring</param>
    public void Dump(out string s)
    {
      // Dump is captured into a string by temporarily redirecting Console. Console is
      // process-wide, so console output from other threads during this call also ends up in the
      // string.
      TextWriter OldOut = Console.Out;
      StringWriter SWriter = new StringWriter(new StringBuilder());
      Console.SetOut(SWriter);

      Dump();

      s = SWriter.ToString();
      SWriter.Close();
      Console.SetOut(OldOut);
    }

    /// <summary>GeXml</summary>
    /// <param name="ParentNode"></param>
    public virtual void XmlWrite(XmlNode ParentNode)
    {
      throw new DhException("Override van DhGeObject.XmlWrite vergeten");
    }
    /// <summary>GeXml</summary>
    /// <param name="Node"></param>
    public virtual void XmlRead(XmlNode Node)
    {
       throw new DhException("Override van DhGeObject.XmlRead vergeten");
   }

    /// <summary>Make an instance of the requested class</summary>
    /// <param name="KlasseNaam">Naam klasse</param>
    /// <returns>De instantie</returns>
    public static DhGeObject CreateInstance(string KlasseNaam)
    {
      // The class is looked up by its full name in this assembly only. An unknown name returns
      // null, which Read in the collection then dereferences.
      Type Klasse = Assembly.GetExecutingAssembly().GetType(KlasseNaam);
      if (Klasse == null)
        return null;
      // Only geometry types may be created here, and the type must have a public parameterless
      // constructor.
      if (!typeof(DhGeObject).IsAssignableFrom(Klasse))
        throw new DhException("Klasse is geen geometrie-object: " +
                              KlasseNaam);
      return (DhGeObject)Activator.CreateInstance(Klasse);
    }

    /// <summary>
    /// Conversion of BLOB to geometry
    /// </summary>
    /// <param name="blob">BLOB object containing the geometry</param>
    public virtual void Blob2Geo(byte[] blob)
    {
      // Blob2Geo reads the same layout that Geo2Blob writes with Write.
      System.IO.MemoryStream MemStream = new System.IO.MemoryStream(blob);
      BinaryReader BinBestand = new BinaryReader(MemStream);
      Read(BinBestand);
      BinBestand.Close();
    }

    /// <summary>
    /// Conversion of geometry to BLOB
    /// </summary>
    /// <returns>BLOB object containing the geometry</returns>
    public virtual byte[] Geo2Blob()
    {
      MemoryStream MemStream = new MemoryStream();
      BinaryWriter BinBestand = new BinaryWriter(MemStream);
      this.Write(BinBestand);
      // The bytes are taken after Write has finished; BinaryWriter writes directly to the
      // MemoryStream, so no separate flush is needed before this.
      byte[] res = MemStream.ToArray();
      BinBestand.Close();
      return res;
    }

    /// <summary>
    /// Geo->Dhg
    /// </summary>
    /// <returns>DhG geometriebestand</returns>
    public virtual DhGeGeometrie NaarDhg()
    {
      DhGeGeometrie Geometrie = new DhGeGeometrie();
      return Geometrie;
    }

    /// <summary>
    /// Geo->Dhg
    /// </summary>
    /// <param name="BestandsNaam">Bestandsnaam</param>
    /// <param name="MaakElementenOnafhankelijk">Overtollige referenties
    /// weghalen</param>
    public void NaarDhg(string BestandsNaam,
                        bool MaakElementenOnafhankelijk=false)
    {
      DhGeGeometrie Geometrie = NaarDhg();

      if (MaakElementenOnafhankelijk)
      {
        // The references are made independent before saving, so the file is written with the
        // independent elements.
        Geometrie.Model3D.MaakElementenOnafhankelijk();
        Geometrie.Model2D5.MaakElementenOnafhankelijk();
        for (int i = 0; i < Geometrie.Snedes.Count; i++)
        {
          Geometrie.Snedes[i].MaakElementenOnafhankelijk();
        }
      }

      DhGeDocument GeometrieDocument = new DhGeDocument();
      GeometrieDocument.ForceerBestandsNaam(BestandsNaam);
      DhGeInhoud Inhoud = new DhGeInhoud();
      Inhoud.Container = Geometrie;
      GeometrieDocument.Inhoud = Inhoud;
      GeometrieDocument.Opslaan();
    }

    #region IDhGeBoomViewer

    /// <summary>
    /// Wat er moet worden weergegeven in de boomviewer in de eerste kolom.
    /// </summary>
    public virtual string BoomViewerNaam
    {
      get
      {
        return TypeNaam;
      }
    }

    /// <summary>
    /// Wat er in de boomviewer info-kollom moet staan
    /// </summary>
    public virtual string BoomViewerInfo
    {
      get
      {
        string Resultaat;
        // The default tree info is the full Dump text, so every override of Dump also changes what
        // the tree viewer shows.
        Dump(out Resultaat);
        return Resultaat;
      }
    }

    /// <summary>
    /// Alle widgets die onder dit object in de boomviewer moeten worden getoond
    /// </summary>
    public virtual List<IDhGeBoomViewer> BoomViewerTakken
    {
      get { return new List<IDhGeBoomViewer>(); }
    }

    #endregion
    
    /// <summary>Procedure vergelijkt DhGeObject objecten op basis van hun
    /// geometrie</summary>
    /// <param name="GeometrieObject">Object waarmee vergeleken moet worden</param>
    /// <param name="Verschillen">Te vullen resultaten object</param>
    /// <returns>Of er verschillend zijn</returns>
    public virtual bool GeometrieEquals(DhGeObject GeometrieObject, 
                                        DhResultaten Verschillen)
    {
      // The result depends only on the shared difference list, so any difference recorded earlier,
      // even one from a previous comparison, makes this return false.
      if (Verschillen.Count > 0) return false;
      return true;
    }


    /// <summary>
    /// De delegate die VerschillenGevonden als object heeft, deze wordt in
    /// alle geometrie functies gebruikt, in de plaats waar een verschil wordt
    /// gevonden als een verschil gevonden wordt.
    /// </summary>
    public static VerschilGevondenDelegate DoVerschilGevondenFunctie
    { get
      {
        // The callback is created lazily and is static, so a replacement set here applies to every
        // comparison in the process.
        if (mDoVerschilGevondenFunctie == null)
        {
          mDoVerschilGevondenFunctie = VerschillenGevonden;
        }
        return mDoVerschilGevondenFunctie;
      }
      set { mDoVerschilGevondenFunctie = value; }
    }

    /// <summary>
    /// De default procedure die aangeroepen wordt als een verschil gevonden is
    /// in de vergelijkendee procedures (GeometrieEquals) uit de geometrieobjecten.
    /// 
    /// </summary>
    /// <param name="Verschil">Het gevonden verschil</param>
    /// <param name="Verschillen">De lijst met alle verschillen</param>
    /// <returns>Of er een volgende verschil gekeken moet worden, vaak false omdat
    /// het nauwelijks zinvol is om door te gaan</returns>
    public static bool VerschillenGevonden(DhResultaat Verschil, DhResultaten Verschillen)
    {
      Verschillen.Add(Verschil);
      // Returning false tells the callers to stop comparing after the first difference has been
      // recorded.
      return false;
    }
  }
}
