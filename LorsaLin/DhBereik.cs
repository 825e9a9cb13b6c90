using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;
using System.Globalization;
using System.Xml;

namespace LorsaLin
{
  /// <summary> Lijst van bereikregels
  /// </summary>
  [ClassInterface(ClassInterfaceType.None)]
  [Guid("8E267175-5ACA-44D0-BC1D-AD665F6976FE")]
  public class DhBereik : DhBasisObjectenLijst, IDhWaarde
  {
    static private string mKlasseNaam = "DhBasis.DhBereik";
    private eBereikKategorie mKategorie;
    //------------------------------------  De functies-----------
    /// <summary> Initialiseert alle members; mKategorie wordt DhVoldoetNiet
    /// </summary>
    public DhBereik()
      : base()
    {
      mKategorie = eBereikKategorie.DhVoldoetNiet;
    }

    /// <summary> Maakt een kopie van de parameter en zet alle ouders
    /// </summary>
    /// <param name="Objecten">Het te kopiëren bereik</param>
    public DhBereik(DhBereik Objecten)
      : base(Objecten)
    {
      // Ouder must point to the copy and not to the source. Otherwise the copied rules would still
      // belong to the original range.
      mKategorie = Objecten.mKategorie;
      ZetOuders();
    }

    /// <summary> Maakt een instantie met een lijst bereikregels met de vereiste lengte
    /// </summary>
    /// <param name="Aantal">De lengte</param>
    public DhBereik(int Aantal)
      : base(Aantal)
    {
      mKategorie = eBereikKategorie.DhVoldoetNiet;
    }

    /// <summary> Maakt een instantie met de opgegeven eBereikKategorie
    /// </summary>
    /// <param name="Kategorie">De eBereikKategorie waarmee het object geïnitialliseerd wordt</param>
    public DhBereik(eBereikKategorie Kategorie)
    {
      // This constructor does not call ZetOuders. That is fine, because the new list has no rules
      // yet.
      mKategorie = Kategorie;
    }

    // ** PUBLIEKE PORPERTIES **

    /// <summary> Geeft toegang tot het onderliggende lid 
    /// </summary>
    public eBereikKategorie Kategorie
    {
      get { return mKategorie; }
      set { mKategorie = value; }
    }

    /// <summary> Geeft aan dat de kategorie van het bereik bouwkundig of courant is, of dynamisch (getal)
    /// </summary>
    public bool IsBouwkundig
    {
      // Note that the first operator is the non-short-circuit |. On bool values it gives the same
      // result as ||.
      get { return mKategorie == eBereikKategorie.DhBouwkundig | mKategorie == eBereikKategorie.DhCourant || mKategorie == eBereikKategorie.DhDynamisch; }
    }

    // ** PUBLIEKE FUNCTIES **

    /// <summary> Maakt een kopie van het huidige object en de objecten die het bevat
    /// </summary>
    /// <returns>De gemaakte kopie</returns>
    public override IDhBasisObject Copy()
    {
      return new DhBereik(this);
    }

    /// <summary> Test op gelijkheid
    /// </summary>
    /// <param name="Obj"> Het te gelijken object</param>
    /// <returns> TRUE als ze gelijk zijn, anders FALSE</returns>
    public override bool ContextEquals(IDhBasisObject Obj)
    {
      // Only a DhBereik can be compared; any other type throws instead of returning false.
      if (!(Obj is DhBereik))
        throw new DhException("Illegale aanroep van DhBereik.ContextEquals");
      else
      {
        DhBereik Bereik = Obj as DhBereik;
        // Equal means the same category and the same rules in the same order. The same rules in a
        // different order count as unequal.
        if (mKategorie != Bereik.mKategorie)
          return false;
        if (Count != Bereik.Count)
          return false;
        for (int cnt = 0; cnt < Count; cnt++)
        {
          if (!this[cnt].ContextEquals(Bereik[cnt]))
            return false;
        }
        return true;
      }
    }

    /// <summary> Schrijft het object en alle objecten die ertoe behoren weg in een binair bestand
    /// </summary>
    /// <param name="Bestand"> Het bestand</param>
    public override void Write(BinaryWriter Bestand)
    {
      // Version 2 writes the category before the list. Read depends on this order: version,
      // category, list.
      int Versie = 2;
      Bestand.Write(Versie);
      int Kategorie = (int)mKategorie;
      Bestand.Write(Kategorie);
      base.Write(Bestand);
    }

    /// <summary> Leest het object en alle objecten die ertoe behoren uit een binair bestand
    /// </summary>
    /// <param name="Bestand">Het bestand</param>
    public override void Read(BinaryReader Bestand)
    {
      int Versie = Bestand.ReadInt32();
      // Version 1 files have no category, so it falls back to DhVoldoetNiet.
      if (Versie < 1 | Versie > 2)
        throw new DhException("Versienummer bij lezen van DhBereik onjuist");

      if (Versie >= 2)
      {
        int Kategorie = Bestand.ReadInt32();
        this.mKategorie = (eBereikKategorie)Kategorie;
      }
      else
        this.mKategorie = eBereikKategorie.DhVoldoetNiet;

      if (Versie >= 1)
      {
        // The rules are read by the base list, which does not set their owner, so ZetOuders runs
        // right after.
        base.Read(Bestand);
        ZetOuders();
      }
    }

    /// <summary> Dumpt het object en alle objecten die ertoe behoren naar het scherm; voor debugging
    /// </summary>
    public override void Dump()
    {
      Console.Write("Object: ");
      Console.WriteLine("DhBereik");
      Console.Write("Kategorie:");
      Console.WriteLine(mKategorie.ToString());

      Console.Write("Bereik regels: ");
      base.Dump();
    }

    /// <summary> Schrijft het object en zijn member variaben weg in de XmlNode 
    /// </summary>
    /// <param name="ParentNode">De XmlNode waarin weggeschreven werd</param>
    public override void XmlWrite(XmlNode ParentNode)
    {
      XmlElement Element = DhXml.XmlCreateElement(ParentNode, mKlasseNaam);
      DhXml.XmlWriteVersion(Element, 2);
      int Kategorie = (int)mKategorie;
      DhXml.XmlWriteAttribute(Element, "Kategorie", Kategorie);
      base.XmlWrite(Element);
    }

    /// <summary> Leest het object en  zijn member varibelen weg uit de XmlNode
    /// </summary>
    /// <param name="Node">De XmlNode van waaruit gelezen wordt</param>
    public override void XmlRead(XmlNode Node)
    {
      XmlElement Element = DhXml.XmlGetElement(Node);
      // In XML the list is always read from the first child node, and the category is read from an
      // attribute afterwards. This order is separate from the binary order.
      int Versie = DhXml.XmlReadVersion(Element, 2, mKlasseNaam);
      if (Versie >= 1)
      {
        base.XmlRead(Element.ChildNodes[0]);
        ZetOuders();
      }
      if (Versie >= 2)
      {
        int Kategorie = DhXml.XmlReadInt(Element, "Kategorie", mKlasseNaam);
        mKategorie = (eBereikKategorie)Kategorie;
      }
      else
        mKategorie = eBereikKategorie.DhVoldoetNiet;
    }

    /// <summary> Functie voor de bekende C#-indexer
    /// </summary>
    /// <param name="Index">de Index</param>
    /// <returns>Het object als DhBereikRegel</returns>
    new public DhBereikRegel this[int Index]
    {
      get { return base[Index] as DhBereikRegel; }
      // The owner is set after the base store, so a rule put in by index, Guid or Last always
      // points back to this range.
      set { base[Index] = value; value.Ouder = this; }
    }

    /// <summary> Functie voor de bekende C#-indexer
    /// </summary>
    /// <param name="ObjectId">de unieke objectId</param>
    /// <returns>Het object als DhBereikRegel</returns>
    new public DhBereikRegel this[Guid ObjectId]
    {
      get { return base[ObjectId] as DhBereikRegel; }
      set { base[ObjectId] = value; value.Ouder = this; }
    }

    /// <summary> Functie voor de bekende C#-property Last
    /// </summary>
    /// <returns>Het object</returns>
    new public DhBereikRegel Last
    {
      get { return base.Last as DhBereikRegel; }
      set { base.Last = value; value.Ouder = this; }
    }

    /// <summary>Voegt een object aan het eind van lijst
    /// </summary>
    /// <param name="Object">het toe te voegen object</param>
    /// <returns>De index waarop de toegevoegde regel is geplaatst Deze index is ook te vinden in de X-member, maar alleen als de lijst volgens X wordt geordend.</returns>
    new public int Add(DhBereikRegel Object)
    {
      // Add sets the owner before storing, and Insert sets it after. Either way the rule belongs
      // to this range once the call returns.
      Object.Ouder = this;
      return base.Add(Object);
    }

    /// <summary>Voegt de elementen van een opgegeven DhBereik-instatie toe aan het einde van de huidige lijst
    /// </summary>
    /// <param name="Objecten">Het toe te voegen bereik</param>
    new public void AddRange(DhBereik Objecten)
    {
      // The base range methods take over the rules without setting their owner, so ZetOuders
      // resets the owner of the whole list.
      base.AddRange(Objecten);
      ZetOuders();
    }

    /// <summary>Voegt de elementen van een opgegeven DhBereik-instatie toe aan het einde van de huidige lijst
    /// </summary>
    /// <param name="Objecten">Het toe te voegen object</param>
    /// <param name="StartIndex">De StartIndex</param>
    /// <param name="Aantal">Het Aantal</param>
    new public void AddRange(DhBereik Objecten, int StartIndex, int Aantal)
    {
      base.AddRange(Objecten, StartIndex, Aantal);
      ZetOuders();
    }

    /// <summary> Voegt een object op een opgegeven plaats in in de huidige lijst
    /// </summary>
    /// <param name="Index">De plaats waar het te voegen item moet worden ingevoegd.</param>
    /// <param name="Object">het toe te voegen object.</param>
    new public void Insert(int Index, DhBereikRegel Object)
    {
      base.Insert(Index, Object);
      Object.Ouder = this;
    }

    /// <summary> Voegt een bereik in de huidige lijst in
    /// </summary>
    /// <param name="Index">De plaats waar het te voegen item moet worden ingevoegd.</param>
    /// <param name="Objecten">Het toe te voegen bereik</param>
    /// <param name="StartIndex">De StartIndex</param>
    /// <param name="Aantal">Het Aantal</param>
    new public void InsertRange(int Index, DhBereik Objecten, int StartIndex, int Aantal)
    {
      base.InsertRange(Index, Objecten, StartIndex, Aantal);
      ZetOuders();
    }

    // ** OverRiding functies van IDhWaarde: **

    /// <summary> Retourneert de waarde als string op basis van de CurrentCulture
    /// </summary>
    /// <returns>De waarde als string</returns>
    public string WaardeToString()
    {
      return BereikToString("waarde");
    }

    /// <summary> Retourneert de waarde als string op basis van de opgegeven cultuur
    /// </summary>
    /// <param name="Cultuur">De te gebruiken Cultuur</param>
    /// <returns>De waarde als string</returns>
    public string WaardeToString(CultureInfo Cultuur)
    {
      return BereikToString("waarde", -1, Cultuur);
    }

    /// <summary> Wijzigt de waarde van het object op basis van een binnengekomen string
    /// </summary>
    /// <param name="WaardeType">DhString; dit moet de gebruiker checken!</param>
    /// <param name="Waarde">De nieuwe waarde</param>
    public void WaardeFromString(eItemWaardeType WaardeType, string Waarde)
    {
    }

    /// <summary> Wijzigt de waarde van het object op basis van een binnengekomen string
    /// </summary>
    /// <param name="WaardeType">DhString; dit moet de gebruiker checken!</param>
    /// <param name="Waarde">De nieuwe waarde</param>
    /// <param name="Cultuur">De te gebruiken Cultuur</param>
    public void WaardeFromString(eItemWaardeType WaardeType, string Waarde, CultureInfo Cultuur)
    {
    }

    /// <summary> Retourneert het Type van de opgeslagen waarde
    /// </summary>
    /// <returns>Het Type</returns>
    public eItemWaardeType WaardeToType()
    {
      return eItemWaardeType.DhBereik;
    }

    /// <summary>Retourneert een kopie van de waarde
    /// </summary>
    /// <returns>De kopie</returns>
    public IDhWaarde WaardeCopy()
    {
      return new DhBereik(this);
    }

    /// <summary> Test op gelijkheid
    /// </summary>
    /// <param name="Waarde">De waarde waarmee deze wordt vergeleken</param>
    /// <returns>TRUE als de waarde gelijk is aan de interne waarde, anders FALSE</returns>
    public bool WaardeEquals(IDhWaarde Waarde)
    {
      DhBereik Halen = Waarde as DhBereik;
      // If Waarde is not a DhBereik, Halen is null and Equals receives null.
      return Equals(Halen);
    }

    /// <summary> Vergelijkt de twee waarden
    /// </summary>
    /// <param name="Waarde">De waarde waarmee deze wordt vergeleken</param>
    /// <returns>Altijd 0</returns>
    public int WaardeCompare(IDhWaarde Waarde)
    {
      // Ranges have no order, so the comparison always reports them as equal.
      return 0;
    }

    /// <summary> Test of de Waarde kan worden opgeslagen in dit Object
    /// </summary>
    /// <param name="WaardeType">   Het Type van de nieuwe waarde </param>
    /// <param name="Waarde">De te testen waarde</param>
    /// <returns>Een instantie van DhResultaat. Ook als het mislukt.</returns>
    public DhResultaat WaardeCheck(eItemWaardeType WaardeType, string Waarde)
    {
      // A range cannot be set from a string. The result always reports failure, whatever type or
      // value is passed.
      return new DhResultaat() { Resultaat = false, Melding = "Deze waarde kan niet op deze manier veranderd worden" };
    }

    /// <summary> Test of de Waarde voldoet aan het Type van dit object
    /// </summary>
    /// <param name="WaardeType">   Het Type van de nieuwe waarde </param>
    /// <param name="Waarde">De te testen waarde</param>
    /// <returns>True als er voldaan wordt, anders False</returns>
    public bool WaardeCheckType(eItemWaardeType WaardeType, object Waarde)
    {
      return Waarde is DhBereik;
    }

    // ** PUBLIEKE FUNCTIES **

    /// <summary>Retourneert een string met de naam en waarde van dit object
    /// In dit geval bestaat de string uit RegelToString-strings met ' of ' daartussen.
    /// </summary>
    /// <param name="Naam">De naam.</param>
    /// <returns>De string.</returns>
    public string BereikToString(string Naam) { return BereikToString(Naam, -1, CultureInfo.CurrentCulture); }

    public string BereikToString(string Naam, int LengteLimiet) { return BereikToString(Naam, LengteLimiet, CultureInfo.CurrentCulture); }

    public string BereikToString(string Naam, int LengteLimiet, CultureInfo Cultuur)
    {
      string Tekst = string.Empty;
      // Rules are joined with " of " between them. An empty range gives an empty string.
      foreach (DhBereikRegel Regel in this)
      {
        if (!string.IsNullOrEmpty(Tekst))
          Tekst += " of ";
        // Nog is the space still left for the next rule, or -1 for no limit. For example, with a
        // limit of 20 and 14 characters already written, including " of ", Nog is 6. When Nog
        // reaches 0 the loop stops after that rule.
        int Nog = -1;
        if (LengteLimiet >= 0)
          Nog = Math.Max(LengteLimiet - Tekst.Length, 0);
        Tekst += Regel.RegelToString(Naam, Nog, Cultuur);
        if (Nog == 0)
          break;
      }
      return Tekst;
    }

    /// <summary> Leest het object en zijn meberobjecten uit de XmlNode
    /// </summary>
    /// <param name="Node">De XmlNode van waaruit gelezen wordt</param>
    /// <param name="Absoluut">Object waaraan toegevoegd wordt</param>
    /// <param name="Bouwkundig">Object waaraan toegevoegd wordt</param>
    /// <param name="Courant">Object waaraan toegevoegd wordt</param>
    public void XmlReadVersie1(XmlNode Node, DhBereik Absoluut, DhBereik Bouwkundig, DhBereik Courant)
    {
      // Reads the version-1 XML layout, in which every rule carried its own category. Each rule is
      // sent to Absoluut, Bouwkundig or Courant by that category. This object itself is not
      // filled.
      XmlElement Element = DhXml.XmlGetElement(Node);
      int Versie = DhXml.XmlReadVersion(Element, 1, mKlasseNaam);
      if (Versie != 1)
        throw new DhException("Illegale Versie bij XmlRead van DhBereik");
      XmlElement LijstElement = DhXml.XmlGetElement(Element.ChildNodes[0]);
      Versie = DhXml.XmlReadVersion(LijstElement, 1, "DhBasis.DhBasisObjectenLijst");
      if (Versie != 1)
        throw new DhException("Illegale Versie bij XmlRead van DhBereik");

      // The 1 tells how many ArrayElementen elements are expected under the list element.
      XmlNode ChildNode = DhXml.XmlGetElement(LijstElement, 1, "ArrayElementen", mKlasseNaam);
      for (int cnt = 0; cnt < ChildNode.ChildNodes.Count; cnt++)
      {
        XmlNode ElementNode = ChildNode.ChildNodes[cnt];
        string ClassName = DhXml.XmlGetClassName(ElementNode);
        // The rule is created from the class name stored in the XML, so any registered subclass of
        // DhBereikRegel can appear here. A different class makes the cast throw.
        DhBereikRegel Regel = (DhBereikRegel)DhRegistratie.Maak(ClassName);
        Regel.XmlRead(ElementNode);
        // The rule has already been read above; the nested elements are read a second time here
        // only to get its version, category and operation.
        Element = DhXml.XmlGetElement(ElementNode);

        int ElementVersie = DhXml.XmlReadVersion(Element, 1, ClassName);
        if (ElementVersie != 1)
          throw new DhException("Illegale Versie bij XmlRead van DhBereik");
        XmlElement BasisElement = DhXml.XmlGetElement(Element.ChildNodes[0]);
        ElementVersie = DhXml.XmlReadVersion(BasisElement, 1, "DhBasis.DhBereikRegel");
        if (ElementVersie != 1)
          throw new DhException("Illegale Versie bij XmlRead van DhBereik");

        eBereikKategorie Kategorie = (eBereikKategorie)DhXml.XmlReadInt(BasisElement, "Kategorie", mKlasseNaam);
        int Operatie = DhXml.XmlReadInt(BasisElement, "Operatie", mKlasseNaam);
        // Operation 1 (subtraction) is refused. Every other value is read past without being
        // checked.
        if (Operatie == 1)
          throw new DhException("Het aftrekken van bereiken werd volgens Karel nergens gebruikt");

        switch (Kategorie)
        {
          case eBereikKategorie.DhAbsoluut:
            Absoluut.Add(Regel);
            break;
          case eBereikKategorie.DhBouwkundig:
            Bouwkundig.Add(Regel);
            break;
          case eBereikKategorie.DhCourant:
            Courant.Add(Regel);
            break;
          // Any category other than DhAbsoluut, DhBouwkundig or DhCourant stops the whole read
          // with an exception.
          default:
            throw new DhException("Illegale bereik kategorie aangetroffen");
        }
      }
    }

    /// <summary> Controleert of de opgegeven waarde en type aan dit bereik voldoet
    /// </summary>
    /// <param name="Waarde">De waarde</param>
    /// <param name="Type">Type van de waarde</param>
    /// <returns>true als de waarde voldoet</returns>
    public bool VoldoetWaarde(object Waarde, eItemWaardeType Type)
    {
      // A null value always satisfies the range, and an empty range accepts every value. A value
      // satisfies the range as soon as one rule accepts it.
      if (Waarde == null)
        return true;

      if (this.Count == 0)
        return true;

      bool Voldoet = false;
      for (int regel = 0; regel < Count && !Voldoet; regel++)
        Voldoet = this[regel].VoldoetWaarde(Waarde, Type);

      return Voldoet;
    }

    /// <summary> Retourneert true als dit bereik geheel binnen het opgegeven StrengBereik valt
    /// </summary>
    /// <param name="StrengBereik">Dit bereik</param>
    /// <returns>true als dit bereik geheel binnen het opgegeven StrengBereik valt</returns>
    public bool VoldoetGeheel(DhBereik StrengBereik)
    {
      // An empty strict range accepts everything. Otherwise every strict rule must be fully
      // covered by at least one rule of this range.
      if (StrengBereik.Count == 0)
        return true;

      bool Voldoet = true;
      for (int regel = 0; regel < StrengBereik.Count && Voldoet; regel++)
        Voldoet = VoldoetRegelGeheel(StrengBereik[regel]);

      return Voldoet;
    }

    /// <summary>Retourneert true als een DhBereikRegel geheel voldoet aan de DhBereikRegel as parameter
    /// </summary>
    /// <param name="StrengeBereikRegel"> De DhBereikRegel waaraan moet worden voldaan </param>
    /// <returns>true als de DhBereikRegel is geheel voldoet aan de DhBereikRegel as parameter</returns>
    public bool VoldoetRegelGeheel(DhBereikRegel StrengeBereikRegel)
    {
      // An empty range counts as satisfying every rule.
      if (Count == 0)
        return true;

      bool Geheel = false;
      for (int regel = 0; regel < Count && !Geheel; regel++)
        Geheel = this[regel].VoldoetRegelGeheel(StrengeBereikRegel);

      return Geheel;
    }

    /// <summary> Retourneert true als een DhBereikRegel gedeeltelijk voldoet aan de DhBereikRegel as parameter
    /// </summary>
    /// <param name="StrengeBereikRegel"> De DhBereikRegel waaraan moet worden voldaan </param>
    /// <returns> true als de DhBereikRegel is gedeeltelijk voldoet aan de DhBereikRegel as parameter
    /// </returns>
    public bool VoldoetRegelGedeeltelijk(DhBereikRegel StrengeBereikRegel)
    {
      // An empty range counts as partly satisfying every rule. Otherwise one rule with a partial
      // match is enough.
      if (Count == 0)
        return true;

      bool Gedeeltelijk = false;
      for (int regel = 0; regel < Count && !Gedeeltelijk; regel++)
        Gedeeltelijk = this[regel].VoldoetRegelGedeeltelijk(StrengeBereikRegel);

      return Gedeeltelijk;
    }

    /// <summary> Geeft het kleinste getal in de bereikregelbereiken terug
    /// </summary>
    /// <returns>Getal; als er een regel bij voorkomt zonder ondergrens, dan wordt null geretourneerd</returns>
    public object GeefMinimum()
    {
      object Min = null;
      eItemWaardeType Ptyp = eItemWaardeType.DhOnbepaald;

      for (int i = 0; i < this.Count; i++)
      {
        // One rule without a lower bound makes the whole range unbounded below, so null is
        // returned at once and no further rules are checked.
        object ival = this[i].GeefMinimum();
        if (ival == null)
          return null;

        if (Min == null)
        {
          Min = ival;
          Ptyp = DhWaarde.WaardeToType(ival);
        }
        else
          if (Ptyp != 0 && DhWaarde.Compare(Ptyp, ival, Min) < 0)
            Min = ival;

      }
      return Min;
    }

    /// <summary> Geeft het grootste getal in de bereikregelbereiken terug
    /// </summary>
    /// <returns>Getal; als er een regel bij voorkomt zonder bovengrens, dan wordt null geretourneerd</returns>
    public object GeefMaximum()
    {
      object Max = null;
      eItemWaardeType Ptyp = eItemWaardeType.DhOnbepaald;

      for (int i = 0; i < this.Count; i++)
      {
        // One rule without an upper bound makes the whole range unbounded above, so null is
        // returned at once.
        object ival = this[i].GeefMaximum();
        if (ival == null)
          return null;

        if (Max == null)
        {
          Max = ival;
          Ptyp = DhWaarde.WaardeToType(ival);
        }
        else
          if (Ptyp != 0 && DhWaarde.Compare(Ptyp, ival, Max) > 0)
            Max = ival;

      }
      return Max;
    }

    /// <summary> Geeft het bereik waarin alle waarden zitten die in beide bereiken voorkomen
    /// </summary>
    /// <param name="Bereik">Het tweede Bereik</param>
    /// <returns>Het doorsnede-bereik</returns>
    public DhBereik BepaalDoorsnede(DhBereik Bereik)
    {
      // Null is returned, not an empty DhBereik, when no pair of rules overlaps or when either
      // range is empty. Callers must test for null.
      DhBereik Doorsnede = null;
      for (int i = 0; i < Count; i++)
      {
        for (int j = 0; j < Bereik.Count; j++)
        {
          // Every pair of rules is intersected. The result can hold up to Count × Bereik.Count
          // rules, which are not merged with each other.
          DhBereikRegel Regel = this[i].BepaalDoorsnede(Bereik[j]);
          if (Regel != null)
          {
            if (Doorsnede == null)
              Doorsnede = new DhBereik();
            Doorsnede.Add(Regel);
          }
        }
      }
      return Doorsnede;
    }

    /// <summary> Corrigeert een getal zodat het binnen het bereik valt
    /// </summary>
    /// <param name="Waarde">De waarde</param>
    /// <param name="Type">Type van de waarde</param>
    /// <returns>Getal; onmogelijke waarden worden teruggebracht tot null</returns>
    public object CorrigeerWaarde(object Waarde, eItemWaardeType Type)
    {
      // A null value, or an empty range, passes VoldoetWaarde and is returned unchanged.
      if (VoldoetWaarde(Waarde, Type))
        return Waarde;

      // With a single rule no distance is needed; that rule corrects the value itself.
      if (Count == 1)
        return this[0].CorrigeerWaarde(Waarde, Type);

      // We gaan de regel zoeken die het kortste afstand heeft tot Waarde
      double KorsteAfstand = this[0].BepaalAfstand(Waarde, Type);
      int KorsteAfstandIndex = 0;
      for (int i = 0; i < Count; i++)
      {
        double DezeAfstand = this[i].BepaalAfstand(Waarde, Type);
        if (DezeAfstand < KorsteAfstand)
        {
          KorsteAfstand = DezeAfstand;
          KorsteAfstandIndex = i;
        }
      }
      return this[KorsteAfstandIndex].CorrigeerWaarde(Waarde, Type);
    }

    /// <summary>Voegt de bereikregel Regel aan het bereik toe
    /// als dit mogelijk is tot verenigen met een bestaande regel
    /// </summary>
    /// <param name="Regel">De bereikregel</param>
    public void Verenig(DhBereikRegel Regel)
    {
      DhBereikRegel NwRegel =  Regel;
      // Pas verbreden van de regel en verwijderen van Nieuwregel uit de lijst als alle bestaande regels gepasseerd zijn
      // Anders blijft alleen de laatste bereikregel over.
      int i = 0;
      int VerRegel = -1;
      bool Ok = true;
      // Merges the new rule into every existing rule it can join with. Each time one joins, the
      // rule that merged before it (VerRegel) is removed and i steps back one, so the index still
      // points at the next unvisited rule. The merged rule then becomes the rule the rest of the
      // list is compared against. This way several overlapping rules end up as a single rule and
      // are not lost one by one.
      for (; i < Count; i++)
      {
        if (i != VerRegel && this[i].BepaalVereniging(NwRegel))
        {
          Ok = false;
          // we zitten op een te verwijderen bereikregel
          if (VerRegel >= 0)
          {
            RemoveAt(VerRegel);
            i--;
          }
          VerRegel = i;
          NwRegel = this[VerRegel];
        }
      }
      // Regel is added only when no existing rule took it in. Once it has been merged, its content
      // already lives in the rule that widened to hold it.
      if (Ok)
        Add(Regel);
    }

    // ** PRIVATE FUNCTIES **

    /// <summary> Zorgt ervoor dat alle objecten in de lijst als ouder dit object hebben
    /// </summary>
    private void ZetOuders()
    {
      // Every rule gets this range as its owner. This is needed after any operation that brings in
      // rules through the base list.
      for (int i = 0; i < Count; i++)
        this[i].Ouder = this;
    }
  };
}
