/*
 * Provides a table of building-part records keyed by id, read on first use from the tab-separated
 * file DhGrondstoffen_Bouwdelen.txt in the database folder. The first access to BouwdelenTabel
 * calls LeesBouwdelenTabelIn, which resolves DatabasePad and parses the file through LeesAlsTekst.
 * The result is cached in a static field shared by all instances. GeefBouwdelenInfo does lookups,
 * and GetFirst and GetNext walk the table with a per-instance enumerator.
 */
using System;
using System.Data;
using System.Collections;
using System.Runtime.InteropServices;
using System.Data.OleDb;
using System.IO;
using IDhAppDhInfoLos;
using LorsaLin;

namespace DhAppDhInfoLos
{
  [Guid("E95C8E82-14B7-41B4-8ED4-1A3686F98631")]
  [ClassInterface(ClassInterfaceType.None)]
  public class DhBouwdelenDbInfo: IDhBouwdelenDbInfo
  {

    //
    // Veldnamen en -typen
    //
    const string cOleDbInvariantProvidernaam="System.Data.OleDb";
    const string cOleDbProvidernaam="Microsoft.Jet.OLEDB.4.0";
    const string cOleDbDatabasenaam="DhGrondstoffen.mdb";
    const string cDatabasenaamtxt="DhGrondstoffen_Bouwdelen.txt";
    const string cTabelnaam="Tab_Bouwdelen";
    const string cVeldnaamId="soort_id";
    const string cVeldnaamOmschr="omschrijving";
    const string cVeldnaamCadCode="cadcode_soort";
    const string cVeldnaamAfbeeldstijl="afbeeldstijl";


    //
    // Variabelen
    //
    static Hashtable mBouwdelenTabel=null;
    /// <summary>
    /// Empty means no path has been set; DatabasePad then falls back to the DigiHuis database path
    /// on each read.
    /// </summary>
    static string mDatabasePad=string.Empty;
    /// <summary>
    /// Per-instance cursor for GetFirst and GetNext. It is null before GetFirst and after the last
    /// item.
    /// </summary>
    IDictionaryEnumerator mEnumerator;



    ///////////////////////////////////////////////////////
    ///
    /// Constructors
    ///
    ///////////////////////////////////////////////////////

    public DhBouwdelenDbInfo()
    {
      mEnumerator=null;
    }

    public static Hashtable BouwdelenTabel
    {
      get
      {
        // Once loaded, the table is never read again, so a path set later through ZetDatabasePad
        // does not change it.
        if(mBouwdelenTabel==null)
        {mBouwdelenTabel=LeesBouwdelenTabelIn();}
        return mBouwdelenTabel;
      }
    }

    public int AantalBouwdelen
    {
      get
      {
        // Reading BouwdelenTabel loads the table on first use, so this property can throw the load
        // errors.
        if(BouwdelenTabel!=null)
        {return mBouwdelenTabel.Count;}
        return 0;
      }
    }


    public static string DatabasePad
    {
      get
      {
        if(mDatabasePad.Equals(string.Empty))
        {
          return DhConfiguratie.GeefDatabasePad(DhConfiguratie.NivoType.DigiHuis);
        }
        return mDatabasePad;
      }
      set{mDatabasePad=value;}
    }

    public void ZetDatabasePad(string Pad)
    {
      DatabasePad=Pad;
    }

    public DhBouwdeelInfo GeefBouwdelenInfo(string BouwdeelId)
    {
      DhBouwdeelInfo Info=null;
      // Ids are stored with braces, so missing ones are added: "abc" becomes "{abc}". The checks
      // look anywhere in the string, so "abc}" also becomes "{abc}".
      if(!BouwdeelId.Contains("{")){BouwdeelId="{"+BouwdeelId;}
      if(!BouwdeelId.Contains("}")){BouwdeelId=BouwdeelId+"}";}
      if(BouwdelenTabel!=null && BouwdelenTabel.ContainsKey(BouwdeelId))
      {
        Info=BouwdelenTabel[BouwdeelId] as DhBouwdeelInfo;
      }
      return Info;
    }

    //
    // enumerator
    //
    public IDhBouwdeelInfo GetFirst()
    {
      IDhBouwdeelInfo BW=null;
      if(BouwdelenTabel!=null)
      {
        // Hashtable enumeration order is unspecified, so records come back in no particular order.
        mEnumerator=mBouwdelenTabel.GetEnumerator();
        if(mEnumerator.MoveNext())
        {
          BW=mEnumerator.Value as IDhBouwdeelInfo;
        }
        else
        {
          // An empty table returns null and clears the cursor, so a following GetNext throws.
          mEnumerator=null;
        }
      }
      return BW;
    }

    public IDhBouwdeelInfo GetNext()
    {
      if(mEnumerator==null)
      {throw new DhException("GetNext zonder GetFirst in DhBouwdelenDbInfo");}
      IDhBouwdeelInfo BW=null;
      if(mEnumerator.MoveNext())
      {
        BW=mEnumerator.Value as IDhBouwdeelInfo;
      }
      else
      {
        // After the last record, null is returned and the cursor is cleared. Any further GetNext
        // throws until GetFirst is called again.
        mEnumerator=null;
      }
      return BW;
    }

    //
    // Statische methoden
    //
    static private Hashtable LeesBouwdelenTabelIn()
    {
      Hashtable Tabel=new Hashtable();

      string DatabaseHoofdPad=DatabasePad;
      if(string.IsNullOrEmpty(DatabaseHoofdPad))
      {throw new DhException("Geen databasemap aangetroffen.");}
      string PathNaam=Path.Combine(DatabaseHoofdPad,cDatabasenaamtxt);
      if(File.Exists(PathNaam))
      {
        Tabel=LeesAlsTekst(PathNaam);
      }
      else
      {
        throw new DhException("Kan "+PathNaam+" niet lezen.");
      }
      return Tabel;
    }

    static public Hashtable LeesAlsTekst(string VolledigeBestandsNaam)
    {
      Hashtable Tabel=new Hashtable();
      if(File.Exists(VolledigeBestandsNaam))
      {
        StreamReader Reader=null;
        try
        {
          int LeesRegel=0;
          // Encoding.Default reads the file in the system's ANSI code page on .NET Framework.
          Reader=new StreamReader(VolledigeBestandsNaam,System.Text.Encoding.Default);

          string KopRegel=Reader.ReadLine();
          if(KopRegel!=null)
          {
            // Column positions come from the header, so the field order in the file is free.
            // Header names are lower-cased before being compared with the cVeldnaam constants.
            string[] HeaderNamen=VerwerkKopRegel(KopRegel);

            string EntryRegel=Reader.ReadLine();
            while(EntryRegel != null)
            {
              ++LeesRegel;

              int p1=0;
              int p2=-1;

              p2=EntryRegel.IndexOf('\t', p1);

              string SoortId="";
              string Omschrijving="";
              string CadCode="";
              string Afbeeldstijl="";

              int i=0;
              // A line with no tab, or one starting with a tab (p2 of 0), reads no fields and
              // leaves SoortId empty. A row with more fields than header names runs HeaderNamen[i]
              // out of range.
              while(p2>0)
              {
                if(HeaderNamen[i].ToLower()==cVeldnaamId)
                {SoortId=EntryRegel.Substring(p1, p2-p1);}
                if(HeaderNamen[i].ToLower()==cVeldnaamOmschr)
                {Omschrijving=EntryRegel.Substring(p1, p2-p1);}
                if(HeaderNamen[i].ToLower()==cVeldnaamCadCode)
                {CadCode=EntryRegel.Substring(p1, p2-p1);}
                if(HeaderNamen[i].ToLower()==cVeldnaamAfbeeldstijl)
                {Afbeeldstijl=EntryRegel.Substring(p1, p2-p1);}

                p1=p2+1;
                if(p1<EntryRegel.Length)
                {
                  p2=EntryRegel.IndexOf('\t', p1);
                  ++i;
                  // The last value on the line has no closing tab, so the end of the line stands in for it.
                  // For "a\tb" with two headers, "b" is still read.
                  if(i<HeaderNamen.Length && p2 <0)
                  {p2=EntryRegel.Length;}
                }
                else
                {p2=-1;}
              }

              // We hebben de minste velden nodig, de rest mag ontbreken
              if(!Convert.IsDBNull(SoortId) && (SoortId!=null) &&
                !Convert.IsDBNull(Omschrijving) && (Omschrijving!=null))
              {
                if(!string.IsNullOrEmpty(SoortId))
                {
                  // A duplicate or empty SoortId raises an exception. Because it is thrown inside
                  // the try, the catch below replaces it with the generic read error.
                  if(!Tabel.ContainsKey(SoortId))
                  {
                    DhBouwdeelInfo BouwdeelInfo=new DhBouwdeelInfo();

                    BouwdeelInfo.BouwdeelId=SoortId;
                    BouwdeelInfo.Omschrijving=Omschrijving;
                    BouwdeelInfo.CadCode=CadCode;
                    BouwdeelInfo.Afbeeldstijl=Afbeeldstijl;
                    Tabel.Add(SoortId, BouwdeelInfo);
                  }
                  else
                  {
                    throw new DhException("Dubbele database entry aangetroffen.");
                  }
                }
                else
                {
                  throw new DhException("Lege database entry aangetroffen.");
                }
              }
              else
              {
                throw new DhException("Database entry bevat onjuist geformateerde informatie.");
              }

              EntryRegel=Reader.ReadLine();
            }
          } // if(KopRegel!=null)

        }
        catch
        {
          // Every exception in the try block, including those for bad entries, surfaces as this
          // one message. The finally block still closes the reader.
          throw new DhException("Fout bij lezen "+VolledigeBestandsNaam);
        }
        finally
        {
          if(Reader!=null) {Reader.Close();}
        }
        return Tabel;
      }
      else
      {
        throw new DhException("Bestand "+VolledigeBestandsNaam+" bestaat niet");
      }
    }

    static private string[] VerwerkKopRegel(string KopRegel)
    {
      return KopRegel.Split('\t');
    }
  }
}
