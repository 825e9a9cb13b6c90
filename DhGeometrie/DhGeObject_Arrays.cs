using System;
using System.IO;
using System.Collections.Generic;
using System.Collections;
using System.Linq;
using System.Runtime.InteropServices;
using System.Xml;
using LorsaLin;


namespace DhGeometrie
{
  /// <summary>Monoliet die alle geometrische arrays combineert</summary>
  [ComVisible(false)]
  public class
  DhGeObjecten<T>: DhGeObject, System.Collections.Generic.ICollection<T>, IDhGeometrie.IDhGeObjecten
    where T: DhGeObject
  {
    /// <summary>Naam van de klasse voor versie controle in Read/Write</summary>
    private const string mKlasseNaam = "DhGeometrie.DhGeObjecten";

    /// <summary>Array als ArrayList object</summary>
    private ArrayList mList;

    /// <summary>Constructor</summary>
    public DhGeObjecten()
    {
      mList = new ArrayList();
    }

    /// <summary>Constructor</summary>
    protected DhGeObjecten(DhGeObjecten<T> Objecten)
      : base(Objecten)
    {
      mList = new ArrayList(Objecten.Count);
      for (int i = 0; i < Objecten.Count; i++)
      {
        // Items are deep copied through Copy, so the new collection owns its own items and becomes
        // their Parent.
        T NieuwItem = (T)Objecten[i].Copy();
        NieuwItem.Parent = this;
        Add(NieuwItem);
      }
    }
    
    /// <summary>Constructor</summary>
    protected DhGeObjecten(int Aantal)
    {
      mList = new ArrayList(Aantal);
    }

    /// <summary>Naam object</summary>
    public override string TypeNaam
    {
      get { return "Geometrie objecten"; }
    }

    /// <summary>ICollection.Count</summary>
    public Int32 Count
    {
      get { return mList.Count; }
    }

    /// <summary>ICollection.IsReadOnly</summary>
    public Boolean IsReadOnly  {  get { return  false; } }
  
    /// <summary>
    /// Equals
    /// <br/>
    /// vergelijkt een ander object met dit object
    /// </summary>
    /// <param name="PA">Ander object</param>
    /// <returns>Of objecten gelijk zijn</returns>
    public override bool Equals(object PA)
    {
      // A null argument or one of another type is not equal to this list.
      DhGeObjecten<T> OPA = PA as DhGeObjecten<T>;
      if (OPA == null) return false;
      if (Count != OPA.Count) return false;

      for (int i = 0; i < Count; i++) if (!this[i].Equals(OPA[i])) return false;

      return true;
    }

    /// <summary>
    /// Voor het geval Equals gebruikt wordt, dan moet deze ook gebruikt worden
    /// </summary>
    /// <returns></returns>
    public override int GetHashCode()
    {
      // Equals compares the items, but the hash code is based on the instance, so two collections
      // that are equal can still have different hash codes.
      return base.GetHashCode();
    }

    /// <summary>Procedure vergelijkt DhGeObjecten objecten op basis van hun geometrie</summary>
    /// <param name="GeometrieObject">Object waarmee vergeleken moet worden</param>
    /// <param name="Verschillen">Te vullen resultaten object</param>
    /// <returns>Of er verschillend zijn</returns>
    public override bool GeometrieEquals(DhGeObject GeometrieObject, 
                                         DhResultaten Verschillen)
    {
      if (!(GeometrieObject is DhGeObjecten<T>))
      {
        return DoVerschilGevondenFunctie(new 
          DhResultaat("Objecttype",this), Verschillen);
      }
      DhGeObjecten<T> Object = GeometrieObject as DhGeObjecten<T>;

      if (Count != Object.Count)
      {
        return DoVerschilGevondenFunctie(new 
          DhResultaat("Aantal",this), Verschillen);
      }
      for (int i = 0; i < Count; i++)
      {
        if (!this[i].GeometrieEquals(Object[i], Verschillen))
        {
          // The position is reported one-based, so the first item is "Plaats 1".
          if (!DoVerschilGevondenFunctie(new DhResultaat("Plaats " + 
            (i + 1).ToString(),this), Verschillen)) return false;
        }
      }
      return base.GeometrieEquals(GeometrieObject, Verschillen);
    }

    /// <summary>Kopieert het object</summary>
    public override object Copy()
    {
      return new DhGeObjecten<T>(this);
    }

    /// <summary>Schrijft het DhGeObjecten object naar een geopend 
    /// binair bestand en leegt daarbij de stream.</summary>
    /// <param name="Bestand">Object van het geopende bestand</param>
    public override void Write(BinaryWriter Bestand)
    {
      Int32 I;

      // Versienummer
      Int32 Versie = 1;

      Bestand.Write(Versie);
      Bestand.Write(mList.Count);
      for (I = 0; I < mList.Count; I++)
      {
        // The full type name is written before each item so that Read can create the correct
        // subclass through CreateInstance.
        string ClassName = mList[I].GetType().FullName;

        // Naam van het type van het object wegschrijven
        Bestand.Write(ClassName);

        this[I].Write(Bestand);
      }
    }
    
    /// <summary>Leest de statussen in van een geopend binair bestand</summary>
    /// <param name="Bestand">Object van het geopend bestand</param>
    public override void Read(BinaryReader Bestand)
    {
      Int32 I,
            LApt;

      // versienummer
      Int32 Versie = 1;

      Int32 LeesVersie = Bestand.ReadInt32();
      if (LeesVersie < Versie || LeesVersie > Versie)
        throw new DhException("Versienummer bij lezen van DhGeObjecten onjuist");
      if (LeesVersie >= 1)
      {
        // Existing items are dropped without resetting their Parent, unlike Clear.
        mList.Clear();

        LApt = Bestand.ReadInt32();
        for (I = 0; I < LApt; I++)
        {
          DhGeObject Object = DhGeObject.CreateInstance(Bestand.ReadString());
          Object.Read(Bestand);
          // Read items are added directly to the internal list, so PreProcessOnUpdate is not
          // called for them.
          Object.Parent = this;
          mList.Add(Object);
        }
      }
    }

    /// <summary>Geeft de statussen naar Console</summary>
    public override void Dump()
    {
      Console.Write("Object: ");
      Console.WriteLine("DhGeObjecten");
      Console.Write("Aantal: ");
      Console.WriteLine(mList.Count);
      for (int i = 0; i < mList.Count; i++)
      {
        Console.Write(i);
        Console.Write(" :");
        this[i].Dump();
      }
      base.Dump();
    }

    /// <summary>
    /// GeXml
    /// </summary>
    /// <param name="ParentNode"></param>
    public override void XmlWrite(XmlNode ParentNode)
    {
      XmlElement Node = DhXml.XmlCreateElement(ParentNode, mKlasseNaam);
      DhXml.XmlWriteVersion(Node, 1 );
      XmlElement ArrayNode = DhXml.XmlCreateElement(Node, "ArrayElementen");
      for (int i = 0; i < Count; i++)
      {
        this[i].XmlWrite(ArrayNode);
      }
    }

    /// <summary>
    /// GeXml
    /// </summary>
    /// <param name="Node"></param>
    public override void XmlRead(XmlNode Node)
    {
      XmlElement XmlNodeE = DhXml.XmlGetElement(Node);
      if (DhXml.XmlReadVersion(XmlNodeE, 1, mKlasseNaam) >= 1)
      {
        Clear();
        XmlNode SubNode = DhXml.XmlGetElement(XmlNodeE, 0, "ArrayElementen",
                                   mKlasseNaam);
        for (int i = 0; i < SubNode.ChildNodes.Count; i++)
        {
          XmlNode ArrayElement = SubNode.ChildNodes[i];
          // The item type comes from the class name stored in the XML; the cast to T throws if
          // that class is not a T.
          T Object = (T)DhRegistratie.Maak(DhXml.XmlGetClassName(
                                                             ArrayElement));
          Object.XmlRead(ArrayElement);
          Add(Object);
        }
      }
    }
    /// <summary>Lijst met alle elementen die gelijk zijn alle objecten
    /// zijn aanwezig in beide lijsten</summary>
    /// <param name="Objecten1">Object</param>
    /// <param name="Objecten2">Te vergelijken object</param>
    /// <returns>Een nieuw object met alle overstemmende objecten</returns>
    public static DhGeObjecten<T> operator*(DhGeObjecten<T> Objecten1,
                                            DhGeObjecten<T> Objecten2)
    {
      DhGeObjecten<T> Resultaat = new DhGeObjecten<T>();
      for (int i = 0; i < Objecten1.Count; i++)
      {
        // Membership uses ArrayList.IndexOf, which calls the items' Equals. Matching items are
        // added as copies, so the items of the first list keep their Parent.
        if (Objecten2.IndexOf((T)Objecten1[i]) >= 0)
          Resultaat.Add((T)Objecten1[i].Copy());
      }
      return Resultaat;
    }
    /// <summary>Combineert twee lijsten met objecten</summary>
    /// <param name="Objecten1">Object</param>
    /// <param name="Objecten2">Te vergelijken object</param>
    /// <returns>Een nieuw object met de objecten van beide lijsten</returns>
    public static DhGeObjecten<T> operator+(DhGeObjecten<T> Objecten1,
                                            DhGeObjecten<T> Objecten2)
    {
      // The result starts as a deep copy of the second list; items of the first list that are not
      // already there are added as copies.
      DhGeObjecten<T> Resultaat = (DhGeObjecten<T>)Objecten2.Copy();
      for (int i = 0; i < Objecten1.Count; i++)
      {
        if (Objecten2.IndexOf((T)Objecten1[i]) < 0)
          Resultaat.Add((T)Objecten1[i].Copy());
      }
      return Resultaat;
    }
    /// <summary>Lijst met alle elementen die gelijk zijn alle objecten
    /// die niet aanwezig zijn in beide lijsten</summary>
    /// <param name="Objecten1">Object</param>
    /// <param name="Objecten2">Te vergelijken object</param>
    /// <returns>Een nieuw object met het verschil tussen de twee lijsten</returns>
    public static DhGeObjecten<T> operator-(DhGeObjecten<T> Objecten1,
                                            DhGeObjecten<T> Objecten2)
    {
      DhGeObjecten<T> Resultaat = new DhGeObjecten<T>();
      for (int i = 0; i < Objecten1.Count; i++)
      {
        if (Objecten2.IndexOf((T)Objecten1[i]) < 0)
          Resultaat.Add((T)Objecten1[i].Copy());
      }
      return Resultaat;
    }

    /// <summary>Geeft bij een index het geometrie object</summary>
    /// <param name="Index">Positie index</param>
    public DhGeObject this[Int32 Index]
    {
      get { return (DhGeObject)mList[Index]; }

      set
      {
        (mList[Index] as DhGeObject).Parent = null;
        // The replaced item loses its Parent before the new item is stored; PreProcessOnUpdate is
        // not called here.
        value.Parent = this;
        mList[Index] = value;
      }
    }

    public virtual T Last
    {
      get
      {
        if (mList.Count > 0)
          return (T)mList[mList.Count - 1];
        return null;
      }
      set
      {
        // On an empty list the set does nothing. The new item's Parent is not set and the old item
        // keeps its Parent.
        if (mList.Count > 0)
        {
          PreProcessOnUpdate(value);
          mList[mList.Count - 1] = value;
        }
      }
    }
    
    /// <summary>Haal de index van een object</summary>
    /// <param name="Object">Geometrie object</param>
    public virtual Int32 IndexOf(T Object)
    {
      return mList.IndexOf((DhGeObject)Object);
    }

    /// <summary>Kijken of het object is toegevoegd</summary>
    /// <param name="Object">Geometrie object</param>
    public virtual bool Contains(T Object)
    {
      return mList.Contains((DhGeObject)Object);
    }
    
    /// <summary>Voeg een geometrie object toe</summary>
    /// <param name="Object">Geometrie object</param>
    public virtual void Add(T Object)
    {
      PreProcessOnUpdate(Object);
      Object.Parent = this;
      mList.Add(Object);
    }

    /// <summary>Voeg delen add</summary>
    /// <param name="Objecten">Te voegen object</param>
    public virtual void AddRange(IEnumerable<T> Objecten)
    {
      foreach (T Delen in Objecten)
      {
        PreProcessOnUpdate(Delen);
        Delen.Parent = this;
        mList.Add(Delen);
      }
    }

    /// <summary>Voeg delen geheel of gedeeltelijk toe</summary>
    /// <param name="Objecten">Totaal object</param>
    /// <param name="StartIndex">Index begin</param>
    /// <param name="Aantal">Aantal</param>
    public virtual void AddRange(DhGeObjecten<T> Objecten, Int32 StartIndex, 
                                 Int32 Aantal)
    {
      for (int i = 0; i < Aantal; i++)
      {
        // The items are shared with the source list, and their Parent now points to this list
        // although they are still in the source.
        PreProcessOnUpdate(Objecten[StartIndex + i] as T);
        Objecten[StartIndex + i].Parent = this;
        mList.Add(Objecten[StartIndex + i]);
      }
    }

    /// <summary>Procedure inserts een object in de ArrayList</summary>
    public virtual void Insert(Int32 Index, T Object)
    {
      PreProcessOnUpdate(Object);
      Object.Parent = this;
      mList.Insert(Index, Object);
    }

    /// <summary>Functie insert delen geheel alvorens een zekere positie
    /// in de ArrayList</summary>
    /// <param name="Index">Hetplaats</param>
    /// <param name="Objecten">Object</param>
    public void InsertRange(int Index, DhGeObjecten<T> Objecten)
    {
      InsertRange(Index, Objecten, 0, Objecten.Count);
    }

    /// <summary>Functie insert delen gedeeltelijk alvorens een zekere 
    /// positie in de ArrayList</summary>
    /// <param name="Index">Hetplaats</param>
    /// <param name="Objecten">Object</param>
    public void InsertRange(Int32 Index, DhGeObjecten<T> Objecten, 
                            Int32 StartIndex, Int32 Aantal)
    {
      for (int i = 0; i < Aantal; i++)
      {
        PreProcessOnUpdate(Objecten[StartIndex + i] as T);
        Objecten[StartIndex + i].Parent = this;
        // Items are inserted one after another at Index+i, so their order stays the same as in the
        // source.
        mList.Insert(Index + i, Objecten[StartIndex + i]);
      }
    }

    /// <summary>Leeg de statussen</summary>
    public virtual void Clear()
    {
      for (int i=0;i<mList.Count;i++)
      {
        ((DhGeObject)mList[i]).Parent=null;
      }
      mList.Clear();
    }

    /// <summary>ICollection.Remove(
    /// <para>public virtual bool Remove(Type item);</para>
    /// </summary>
    public virtual bool Remove(T Object)
    {
      Int32 I = mList.IndexOf(Object);
      if (I == -1) return false;
      RemoveAt(I);
      return true;
    }
    
    /// <summary>Functie omdat CollectionsBase deze niet goed introduceert.
    /// <para>public virtual void RemoveAt(Int32 Index);</para>
    /// </summary>
    /// <param name="Index">Index om te verwijderen</param>
    public virtual void RemoveAt(Int32 Index)
    {
      ((DhGeObject)mList[Index]).Parent = null;
      mList.RemoveAt(Index);
    }

    /// <summary>Verwijdert alle posities van het array</summary>
    /// <param name="Index">Index om te verwijderen</param>
    /// <param name="Aantal">Aantal posities</param>
    public virtual void RemoveRange(Int32 Index, Int32 Aantal)
    {
      for (int i = 0; i < Aantal; i++)
      {
        ((DhGeObject)mList[Index + i]).Parent = null;
      }
      mList.RemoveRange(Index, Aantal);
    }

    /// <summary>Verwijdert de laatste positie van het array</summary>
    public virtual void RemoveLast()
    {
      ((DhGeObject)mList[mList.Count - 1]).Parent = null;
      mList.RemoveAt(mList.Count - 1);
    }

    /// <summary>Omdraaien van een array</summary>
    public virtual void Reverse()
    {
      mList.Reverse();
    }

    /// <summary>Sorteert objecten op basis van een parallel array van
    /// sorteerwaarden.</summary>
    /// <param name="Values">Sorteerwaarden</param>
    public void Sort(List<double> Values)
    {
      if (Values.Count != Count)
      {
        throw new DhException("Niet alle te sorteren objecten hebben een waarde");
      }

      // Direct eruit als er niet voldoende elementen zijn om te sorteren
      if (Count <= 1) return;

      // Temp holds the current order while this list is rebuilt; adding the items to Temp resets
      // their Parent, and the Add calls below set it back to this list.
      DhGeObjecten<T> Temp = new DhGeObjecten<T>();
      Temp.AddRange(this);
      ArrayList Indices = new ArrayList(Count);
      for (int i = 0; i < Count; i++)
      {
        Indices.Add(i);
      }

      DhGeIndexDoubleVergelijker ArrayVergelijker = new DhGeIndexDoubleVergelijker(Values);
      // Only the indices are sorted, comparing their values in the parallel list. ArrayList.Sort
      // is not stable, so items with equal values may change order.
      Indices.Sort(ArrayVergelijker);

      Clear();
      for (int i = 0; i < Indices.Count; i++)
      {
        Add(Temp[(int)Indices[i]] as T);
      }
    }

    /// <summary>Wordt aangeroepen vooraalleer een element in de ArrayList
    /// geplaatst wordt. Bijvoorbeeld omdat het toegevoegd of bijgewerkt wordt.
    /// </summary>
    /// <param name="Waarde">Het object dat toegevoegd wordt</param>
    protected virtual void PreProcessOnUpdate(T Waarde)
    {
    }

    /// <summary>
    /// ICollection.CopyTo
    /// </summary>
    public void CopyTo(T[] array, int arrayIndex)
    {
      Array.Copy(mList.ToArray(), 0, array, arrayIndex, mList.Count);
    }

    /// <summary>
    /// IEnumerable.GetEnumerator()
    /// </summary>
    public IEnumerator<T> GetEnumerator()
    {
      return mList.Cast<T>().GetEnumerator();
    }

    /// <summary>
    /// IEnumerable.GetEnumerator()
    /// </summary>
    System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
    {
      return mList.GetEnumerator();
    }

    #region IET method overrules

    /// <summary>
    /// Geeft aan of er equaliteite in de verzameling is
    /// </summary>
    /// <param name="OPA"></param>
    /// <returns></returns>
    public virtual bool EqualSet(DhGeObjecten<T> OPA)
    {
      if (Count != OPA.Count) 
        return false;

      // Equal sets require the same count and every item of this list to be found in the other.
      // Duplicates are not counted, so [a,a] and [a,b] count as equal when b equals a.
      int AantalGelijk = 0;
      for (int i = 0; i < Count; i++)
        if (OPA.IndexOf((T)this[i]) >= 0) AantalGelijk++;

      if (Count != AantalGelijk) 
        return false;

      return true;
    }

    #endregion
  };

  /// <summary>
  /// IComparer klasse voor het sorteren van een lijst van double waarden die 
  /// parallel aan een lijst van een ander type ligt.
  /// </summary>
  class DhGeIndexDoubleVergelijker : IComparer
  {
    /// <summary>
    /// Speciale defaut constructor
    /// </summary>
    public DhGeIndexDoubleVergelijker()
    {
      mWaarden = null;
    }

    /// <summary>
    /// Speciale constructor
    /// </summary>
    /// <param name="Waarden">De te gebruiken waarden</param>
    public DhGeIndexDoubleVergelijker(List<double> Waarden)
    {
      mWaarden = Waarden;
    }

    /// <summary>
    /// De compare methode
    /// </summary>
    /// <param name="X">Het eerste element dat vergeleken wordt.</param>
    /// <param name="Y">Het tweede element dat vergeleken wordt.</param>
    /// <returns>Het resultaat als getal van de vergelijking.</returns>
    public int Compare(object X, object Y)
    {
      int xInt = (int)X;
      int yInt = (int)Y;
      // X and Y are indices into the value list, not the values themselves, so the list must
      // contain at least Count values.
      double dx = mWaarden[xInt];
      double dy = mWaarden[yInt];
      if (dx < dy) return -1;
      if (dx > dy) return 1;
      return 0;
    }

    /// <summary>
    /// De gebruikte waarden bij de compare methode.
    /// </summary>
    private List<double> mWaarden;
  }
}
