using System;
using System.Runtime.InteropServices;
using System.IO;

using LorsaLin;

/// <summary>Diy recepten.</summary>
namespace FenteNia
{
  /// <summary>Lijst die een lijst van recepten omhult.</summary>
  [ClassInterface(ClassInterfaceType.None)]
  public class DhReRecepten : DhBasisObjectenLijst
  {
    private const string mKlasseNaam = "FenteNia.DhReRecepten";

    // De mResultaat kan gebruikt worden c.q. gevuld worden bij het uitvoeren van recepten
    private DhResultaat mResultaat;
    
    /// <summary>Constructor.</summary>
    public DhReRecepten() : base()
    {
      mResultaat = null;
    }

    /// <summary>Copy constructor.</summary>
    /// <param name="Objecten">Het te kopiëren object.</param>
    public DhReRecepten(DhReRecepten Objecten) : base(Objecten)
    {
      mResultaat = null;
    }

    /// <summary>Constructor die een array met referenties aanmaakt.</summary>
    /// <param name="Aantal">Aantal te reserveren objecten.</param>
    public DhReRecepten(int Aantal) : base(Aantal)
    {
      mResultaat = null;
    }

    /// <summary>Het resultaat van de laatste bewerking.</summary>
    public DhResultaat Resultaat
    {
      get { return mResultaat; }
      set { mResultaat = value; }
    }

    /// <summary>Maakt een kopie van het object.</summary>
    /// <returns>Geeft het gekopieerde object terug.</returns>
    public override IDhBasisObject Copy()
    {
      return new DhReRecepten(this);
    }

    /// <summary>Schrijft het object naar een Bestand.</summary>
    /// <param name="Bestand">Bestand om naar te schrijven.</param>
    public override void Write(BinaryWriter Bestand)
    {
      int Versie = 1;  // laatste versienummer
      Bestand.Write(Versie);
      base.Write(Bestand);
    }

    /// <summary>Leest het object uit een bestand.</summary>
    /// <param name="Bestand">Bestand waaruit moet worden gelezen.</param>
    public override void Read(BinaryReader Bestand)
    {
      int Versie = Bestand.ReadInt32();
      // Only version 1 is accepted; any other number throws before list data is read.
      if (Versie < 1 || Versie > 1) throw new DhException("Versienummer bij lezen van DhReRecepten onjuist");
      if (Versie >= 1)
      {
        base.Read(Bestand);
      }
    }

    /// <summary>Schrijft het object naar een XmlNode.</summary>
    /// <param name="ParentNode">Node om naar te schrijven.</param>
    public override void XmlWrite(System.Xml.XmlNode ParentNode)
    {
      System.Xml.XmlElement Node = DhXml.XmlCreateElement(ParentNode, mKlasseNaam);
      DhXml.XmlWriteVersion(Node, 1);
      base.XmlWrite(Node);
    }

    /// <summary>Maakt een object uit een XmlNode.</summary>
    /// <param name="Node">Node waaruit moet worden gemaakt.</param>
    public override void XmlRead(System.Xml.XmlNode Node)
    {
      System.Xml.XmlElement Element = DhXml.XmlGetElement(Node);
      int Versienummer = DhXml.XmlReadVersion(Element, 1, mKlasseNaam);
      if (Versienummer >= 1)
      {
        base.XmlRead(Element.ChildNodes[0]);
      }
    }

    /// <summary>Exporteert het object naar de console.</summary>
    public override void Dump()
    {
      Console.Write("Object: "); Console.WriteLine("DhReRecepten");
      Console.Write("Recepten: ");
      Console.Write("Resultaat: ");
      if (mResultaat == null) Console.WriteLine("Geen");
      else mResultaat.Dump();
      base.Dump();
    }
    
    # region DhReRecepten methodes
    /// <summary>Indexer om een recept met een gegeven index te krijgen of aan te passen.</summary>
    /// <param name="Index">Index van de recept.</param>
    /// <returns>Geef gevonden recept.</returns>
    public new DhReRecept this[int Index]
    {
      get { return (DhReRecept)base[Index]; }
      set { base[Index] = value; }
    }

    /// <summary>Indexer om een recept met een gegeven naam te krijgen.</summary>
    /// <param name="Naam">Naam van het recept.</param>
    /// <returns>Geeft gevonden recept terug.</returns>
    public DhReRecept this[string Naam]
    {
      get
      {
        int Index = this.IndexOf(Naam);
        if (Index < 0) return null;
        return (DhReRecept)base[Index];
      }
    }

    /// <summary>Eigenschap om het laatste ReRecept te retourneren.</summary>
    public new DhReRecept Last
    {
      get { return (DhReRecept)base.Last; }
      set { base.Last = value; }
    }

    /// <summary>Geef index van een recept met de opgegeven naam.
    /// Retourneert -1 als niets gevonden is.</summary>
    /// <param name="Naam">Naam van te zoeken recept.</param>
    /// <returns>Geeft index van gevonden recept.</returns>
    public int IndexOf(string Naam)
    {
      // Returns the first recipe with this name; duplicate names after it cannot be found.
      for (int i=0; i < Count; i++) if (this[i].Naam == Naam) return i;
      return -1;
    }

    /// <summary>Geef index van het opgegeven recept.
    /// Retourneert -1 als niets gevonden is.</summary>
    /// <param name="Recept">Recept dat gezocht moet worden.</param>
    /// <returns>Geeft index van gevonden recept.</returns>
    public int IndexOf(DhReRecept Recept)
    {
      // Compares references, so an equal copy of a recipe is not found.
      for (int i=0; i < Count; i++) if ((object)this[i] == (object)Recept) return i;
      return -1;
    }

    /// <summary>Functie om een recept toe te voegen.</summary>
    /// <param name="Object">Toe te voegen recept.</param>
    /// <returns>Geeft de index terug in de lijst waarop het object is toegevoegd.</returns>
    public int Add(DhReRecept Object)
    {
      return base.Add(Object);
    }

    /// <summary>Functie om meerdere recepten van een lijst toe te voegen.</summary>
    /// <param name="Objecten">Toe te voegen recepten.</param>
    public void AddRange(DhReRecepten Objecten)
    {
      base.AddRange(Objecten);
    }

    /// <summary>Functie om meerdere recepten van een lijst vanaf een gegeven index toe te voegen.</summary>
    /// <param name="Objecten">Toe te voegen recepten.</param>
    /// <param name="StartIndex">Startindex waarbij vanaf moet worden toegevoegd.</param>
    /// <param name="Aantal">Aantal aantoevoegen objecten.</param>
    public void AddRange(DhReRecepten Objecten, int StartIndex, int Aantal)
    {
      base.AddRange(Objecten, StartIndex, Aantal);
    }

    /// <summary>Functie om een recept in te voegen vanaf een gegeven index.</summary>
    /// <param name="Index">Index waarop moet worden ingevoegd.</param>
    /// <param name="Object">Toe te voegen recept.</param>
    public void Insert(int Index, DhReRecept Object)
    {
      base.Insert(Index, Object);
    }

    /// <summary>Functie om meerdere recepten van een lijst in te voegen vanaf een gegeven index.</summary>
    /// <param name="Index">Index waarop moeten worden ingevoegd.</param>
    /// <param name="Objecten">Toe te voegen recepten.</param>
    /// <param name="StartIndex">Startindex waarbij vanaf moet worden toegevoegd.</param>
    /// <param name="Aantal">Aantal aantoevoegen objecten.</param>
    public void InsertRange(int Index, DhReRecepten Objecten, int StartIndex, int Aantal)
    {
      base.InsertRange(Index, Objecten, StartIndex, Aantal);
    }

    /// <summary>Functie om een recept met ingevulde parameters uit te voeren.</summary>
    /// <returns>Geeft aan of het recept is uitgevoerd.</returns>
    public bool VoerUit()
    {
      // Runs the first recipe; an empty list throws on the index.
      return VoerUit(0);
    }

    /// <summary>Functie om een recept met ingevulde parameters uit te voeren.</summary>
    /// <param name="Index">Index van de recept dat moet worden uitgevoerd.</param>
    /// <returns>Geeft aan of het recept is uitgevoerd.</returns>
    public bool VoerUit(int Index)
    {
      // The runtime data is a separate copy; only after success are its values written back into
      // the recipe variables by position.
      DhReRuntimeRecept RuntimeRecept = new DhReRuntimeRecept(this[Index]);
      bool Resultaat = this[Index].VoerUit(RuntimeRecept);
      if (Resultaat)
      {
        // Kopieer de waarden van de variabelen terug naar het recept.
        for (int i = 0; i < this[Index].Variabelen.Count; i++)
        {
          this[Index].Variabelen[i].Waarde = RuntimeRecept.Variabelen[i].Waarde;
        }
      }
      else
      {
        // On failure the recipe keeps its old values and the runtime result is kept for the
        // caller.
        mResultaat = RuntimeRecept.Resultaat;
      }
      return Resultaat;
    }

    /// <summary>Functie om een recept met ingevulde parameters uit te voeren.</summary>
    /// <param name="ReceptNaam">Naam van de recept dat moet worden uitgevoerd.</param>
    /// <returns>Geeft aan of het recept is uitgevoerd.</returns>
    public bool VoerUit(string ReceptNaam)
    {
      // The lookup is by recipe name, so the first match runs.
      int Index = this.IndexOf(ReceptNaam);
      if (Index < 0)
      {
        mResultaat = new DhResultaat();
        mResultaat.Resultaat = false;
        mResultaat.Melding = "Startend recept " + ReceptNaam + " niet gevonden";
        mResultaat.Object = this;
        return false;
      }
      else return VoerUit(Index);
    }

    /// <summary>Controleert of de recepten zijn correct en geeft eventueel fouten aan.</summary>
    /// <param name="Resultaten">Resultaten die van het receptbestand geschreven kunnen worden.</param>
    public void Controleer(DhResultaten Resultaten)
    {
      // Every recipe is checked and all findings go into the same Resultaten.
      for (int i = 0; i < Count; i++)
      {
        this[i].Controleer(Resultaten);
      }
    }

    #endregion
  }
}
