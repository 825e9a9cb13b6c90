using System;
using System.Collections.Generic;
using System.Xml;
using System.IO;
using System.Runtime.InteropServices;
using LorsaLin;                 // Algemene klassen, typen en constanten
using DorviNo;            // Constanten, typen en instellingen t.b.v. specifieke database-beheer
using DhDbData;                // Database specifieke klassen
using DhGeometrie;
using TorleVel;
using DhEval;
using BelroRia;
using DhCufDef;
using DhAppDhInfoLos;

namespace DhObject {
  #region Geinterfacete klasse DhRelatieveReferentie
  /// <summary>
  /// Reference relative to an item, of type Relatie (bron alleen voor herkennen/immuniseren/import/export)
  /// </summary>
  [ClassInterface(ClassInterfaceType.None)]
  public class DhRelatieveReferentie : DhReferentie {
    #region Declaraties
    private const string mKlasseNaam = "DhObject.DhRelatieveReferentie";
    private DhReferentieLijst mObjectPad;
    // Item Id
    private Guid mItemId;                  // Id van het item (uit een object-type) waarvan de waarde uit de database gehaald moet worden
    private eRefWaardeIndicatie mIndicatie; // Item-waarde-indicatie
    #endregion

    #region Constructoren
    /// <summary>
    /// Lege constructor
    /// </summary>
    public DhRelatieveReferentie() {
      mObjectPad = null;
      mItemId = Guid.Empty;
      mIndicatie = eRefWaardeIndicatie.WaardeIndicatie;
    }

    /// <summary>
    /// Lege constructor, alternatief met mogelijkheid om alleen waardes te accepteren
    /// </summary>
    /// <param name="AlleenWaarde">true: alleen waarden (ook geldige kandidaten zijn relaxed)/false: alles toegestaan</param>
    public DhRelatieveReferentie(bool AlleenWaarde) {
      mObjectPad = null;
      mItemId = Guid.Empty;
      if (AlleenWaarde) {
        mIndicatie = eRefWaardeIndicatie.AlleenWaardeIndicatie;
      }
      else {
        mIndicatie = eRefWaardeIndicatie.WaardeIndicatie;
      }
    }

    /// <summary>
    /// Copy constructor
    /// </summary>
    /// <param name="Object">Te kopieren instantie</param>
    public DhRelatieveReferentie(DhRelatieveReferentie Object)
      : base(Object) {
      if (Object.mObjectPad == null) {
        mObjectPad = null;
      }
      else {
        // The path is copied deeply, so that GeefObjectKandidaten can change the path of a copy
        // without touching the original.
        mObjectPad = new DhReferentieLijst(Object.mObjectPad);
      }
      mItemId = Object.mItemId;
      mIndicatie = Object.mIndicatie;
    }

    /// <summary>
    /// Constructor met alle waarden
    /// </summary>
    /// <param name="Pad">Referentie</param>
    /// <param name="ItemGuid">Item</param>
    public DhRelatieveReferentie(DhReferentieLijst Pad, Guid ItemGuid) {
      mItemId = ItemGuid;
      // The list is stored, not copied, so later changes by the caller also change this reference.
      mObjectPad = Pad;
      mIndicatie = eRefWaardeIndicatie.WaardeIndicatie;
    }

    /// <summary>
    /// Constructor met alle waarden
    /// </summary>
    /// <param name="Pad">Referentie</param>
    /// <param name="ItemGuid">Item</param>
    /// <param name="AlleenWaarde">true: alleen waarden (ook geldige kandidaten zijn relaxed)/false: alles toegestaan</param>
    public DhRelatieveReferentie(DhReferentieLijst Pad, Guid ItemGuid, bool AlleenWaarde) {
      mItemId = ItemGuid;
      mObjectPad = Pad;
      if (AlleenWaarde) {
        mIndicatie = eRefWaardeIndicatie.AlleenWaardeIndicatie;
      }
      else {
        mIndicatie = eRefWaardeIndicatie.WaardeIndicatie;
      }
    }

    /// <summary>
    /// Constructor met specifiek object en een item
    /// </summary>
    /// <param name="Item">Item</param>
    public DhRelatieveReferentie(DhItem Item) {
      // The item's id is used as the target, with no path, so the item is looked up in the current
      // object.
      mItemId = Item.ObjectId;
      mObjectPad = null;
      mIndicatie = eRefWaardeIndicatie.WaardeIndicatie;
    }
    #endregion

    #region Functies
    /// <summary>
    /// De referentie heeft een lege waarde.
    /// </summary>
    /// <returns>Waarde leeg of niet</returns>
    public override bool IsLeeg {
      get {
        // Empty means no object id and no item id, with an indication that needs an item. A
        // reference with no item id but with a name, id, object or wuid indication is not empty,
        // because it points to the object itself.
        return ((ObjectId == Guid.Empty) 
                  && (mItemId == Guid.Empty) 
                  && IndicatieHoortBijItem);
      }
    }

    /// <summary>
    /// gekeyde item guid
    /// </summary>
    /// <returns></returns>
    public override System.Guid ItemId {
      get {
        return mItemId;
      }
      set {
        mItemId = value;
      }
    }

    /// <summary>
    /// Path to the referenced object
    /// </summary>
    public DhReferentieLijst ObjectPad {
      get {
        return mObjectPad;
      }
      set {
        mObjectPad = value;
      }
    }

    /// <summary>
    /// Indication to which value of the item the referenced goes
    /// </summary>
    public eRefWaardeIndicatie Indicatie {
      get {
        return mIndicatie;
      }
      set {
        mIndicatie = value;
      }
    }
    #endregion

    #region Private properties
    /// <summary>
    /// Does the used indicator use an DhItem?
    /// </summary>
    private bool IndicatieHoortBijItem {
      get {
        // Every indication except id, name, object and wuid reads something from an item. Those
        // four can work with an empty item id.
        return mIndicatie == eRefWaardeIndicatie.AbsoluutBereikIndicatie || 
               mIndicatie == eRefWaardeIndicatie.BouwkundigBereikIndicatie || 
               mIndicatie == eRefWaardeIndicatie.CourantBereikIndicatie || 
               mIndicatie == eRefWaardeIndicatie.DynamischBereikIndicatie || 
               mIndicatie == eRefWaardeIndicatie.AlleenWaardeIndicatie || 
               mIndicatie == eRefWaardeIndicatie.WaardeIndicatie;
      }
    }
    #endregion

    #region Overrides
    /// <summary>
    /// Vergelijkingsfunctie voor instanties van DhRelatieveReferentie
    /// </summary>
    /// <param name="obj">De te vergelijken instantie van DhReferentie</param>
    /// <returns>
    ///  true: beide instanties zijn gelijk
    ///  false: beide instanties zijn ongelijk
    /// </returns>
    public override bool Equals(IDhBasisObject obj) {
      if (obj is DhRelatieveReferentie) {
        DhRelatieveReferentie Object = (obj as DhRelatieveReferentie);

        // ItemId's
        if (Object.mItemId.CompareTo(mItemId) != 0) {
          return false;
        }

        // Indicatie
        if (Object.mIndicatie != mIndicatie) {
          return false;
        }

        // Referentie
        if ((Object.mObjectPad != null) || (mObjectPad != null)) {
          if ((Object.mObjectPad == null) || (mObjectPad == null)) {
            return false;
          }
          else {
            if (Object.mObjectPad.Equals(mObjectPad) == false) {
              return false;
            }
          }
        }
      }

      // For objects of another type only the base comparison is done, so the result there depends
      // on DhReferentie alone.
      return base.Equals(obj);
    }

    /// <summary>
    /// Creert een kopie van deze instantie
    /// Override van DhReferentie.Copy: virtuele functie van DhObject.Basis.DhBasisObject.Copy
    /// </summary>
    /// <returns>Gevraagde kopie</returns>
    public override IDhBasisObject Copy() {
      return new DhRelatieveReferentie(this);
    }

    /// <summary>
    /// Write to file
    /// Override van DhReferentie.Write: virtuele functie van DhObject.Basis.DhBasisObject.Write
    /// </summary>
    /// <param name="Bestand">File stream to write to</param>
    /// <history>
    /// Versie
    /// 1    (vanaf versie 3.45)
    /// 2    (vanaf versie 3.50.1)
    /// </history>
    public override void Write(BinaryWriter Bestand) {
      // _D_ Versienummer
      int Versie = 2; // Huidige versie
      // The field order here (version, path flag, path, item id, indication, base) must stay in
      // step with Read. The version number must be raised whenever a field is added.
      Bestand.Write(Versie);

      // Object Path
      bool ObjectPad = (mObjectPad != null);
      // A flag comes before the path so that Read can tell a null path from an empty one.
      Bestand.Write(ObjectPad);
      if (ObjectPad) {
        mObjectPad.Write(Bestand);
      }

      // Item Guid
      Bestand.Write(mItemId.ToByteArray());

      // Waarde-indicatie
      int Indicatie = (int)mIndicatie;
      Bestand.Write(Indicatie);

      // Basis klasse
      base.Write(Bestand);
    }

    /// <summary>
    /// Lezing van de gegevens 
    /// Override van DhReferentie.Read: virtuele functie van DhObject.Basis.DhBasisObject.Read
    /// </summary>
    /// <param name="Bestand">Te lezen file</param>
    /// <history>
    /// Versie
    /// 1    (vanaf versie 3.45)
    /// 2    (vanaf versie 3.50.1)
    /// </history>
    public override void Read(BinaryReader Bestand) {
      // _D_ Versienummer
      int Versie = Bestand.ReadInt32();
      // Only versions 1 and 2 are known. Any other number means the stream is not positioned at a
      // record of this class, and reading on would misread all the fields that follow.
      if (Versie < 1 || Versie > 2) {
        throw new DhException("Illegaal versienummer bij lezen van DhRelatieveReferentie");
      }

      if (Versie >= 1) {
        // Object Path
        {
          bool ObjectPad = Bestand.ReadBoolean();
          if (ObjectPad) {
            // The existing path object is reused and read into. Whether DhReferentieLijst.Read
            // clears old entries first is decided by that class.
            if (mObjectPad == null) {
              mObjectPad = new DhReferentieLijst();
            }
            mObjectPad.Read(Bestand);
          }
          else {
            mObjectPad = null;
          }
        }

        // Item Guid
        mItemId = new Guid(Bestand.ReadBytes(16));
      }

      if (Versie >= 2) {
        // Waarde-indicatie
        {
          int Indicatie = Bestand.ReadInt32();
          mIndicatie = (eRefWaardeIndicatie)Indicatie;
        }
      }
      else {
        mIndicatie = eRefWaardeIndicatie.WaardeIndicatie;
        VertaalSpecialeItemIds();
      }

      // The base class fields come last in the stream, after the indication, which is the same
      // order Write uses; changing either order breaks existing files.
      if (Versie >= 1) {
        // Basis klasse
        base.Read(Bestand);
      }
    }

    /// <summary>
    /// Dump van de gegevens, voor diagnose
    /// Override van DhReferentie.Dump: virtuele functie van DhObject.Basis.DhBasisObject.Dump
    /// </summary>
    public override void Dump() {
      Console.Write("Object: ");
      Console.WriteLine(mKlasseNaam);
      Console.Write("Object pad: ");
      if (mObjectPad == null) {
        Console.WriteLine("Geen");
      }
      else {
        mObjectPad.Dump();
      }
      Console.Write("Item Id: ");
      Console.WriteLine(mItemId.ToString());
      Console.Write("Waarde indicatie: ");
      Console.WriteLine(mIndicatie.ToString());
      base.Dump();
    }

    /// <summary>
    /// Write to xml --- <DhRelatieveReferentie>
    /// </summary>
    /// <param name="ParentNode">parent node</param>
    /// <history>
    /// Versie
    /// 1    (vanaf versie 3.45)
    /// 2    (vanaf versie 3.50.1)
    /// </history>
    public override void XmlWrite(XmlNode ParentNode) {
      XmlElement Node;

      // Node toevoegen
      Node = DhXml.XmlCreateElement(ParentNode, mKlasseNaam);

      // Versienummer
      DhXml.XmlWriteVersion(Node, /*_D_*/2);

      // Basis klasse referentie
      base.XmlWrite(Node);

      // Specifieke sub-nodes
      DhXml.XmlWriteAttribute(Node, "ItemGuid", mItemId);
      int Indicatie = (int)mIndicatie;
      DhXml.XmlWriteAttribute(Node, "Indicatie", Indicatie);

      // Extra subnodes
      if (mObjectPad != null) {
        XmlElement SubNode;
        SubNode = DhXml.XmlCreateElement(Node, "ObjectPad");
        mObjectPad.XmlWrite(SubNode);
      }
    }

    /// <summary>
    /// Read from xml --- <DhRelatieveReferentie>
    /// </summary>
    /// <param name="Node">node to read from</param>
    /// <history>
    /// Versie
    /// 1    (vanaf versie 3.45)
    /// 2    (vanaf versie 3.50.1)
    /// </history>
    public override void XmlRead(XmlNode Node) {
      XmlElement MyNode;

      // Eigen node
      MyNode = DhXml.XmlGetElement(Node);
      int Versie = DhXml.XmlReadVersion(MyNode, /*_D_*/2, mKlasseNaam);
      if (Versie >= 1) {
        // Niveau 1b basis referentie
        base.XmlRead(MyNode.ChildNodes[0]);

        // Specifieke sub-nodes
        int Index = DhXml.XmlFindNode(MyNode, "ObjectPad");
        // A missing ObjectPad node means a null path, as XmlWrite leaves the node out when there
        // is no path.
        if (Index >= 0) {
          XmlElement SubNode = DhXml.XmlGetElement(MyNode, Index, "ObjectPad", mKlasseNaam);
          mObjectPad = new DhReferentieLijst();
          mObjectPad.XmlRead(SubNode.ChildNodes[0]);
        }
        else {
          mObjectPad = null;
        }
        mItemId = DhXml.XmlReadGuid(MyNode, "ItemGuid", mKlasseNaam);
      }

      if (Versie >= 2) {
        int Indicatie = DhXml.XmlReadInt(MyNode, "Indicatie", mKlasseNaam);
        mIndicatie = (eRefWaardeIndicatie)Indicatie;
      }
      else {
        mIndicatie = eRefWaardeIndicatie.WaardeIndicatie;
        VertaalSpecialeItemIds();
      }
    }

    /// <summary>
		/// De waarde van een reference kan dynamisch veranderen (bij het gebruik in 
		/// berekeningen) met de context (omgevingsvariabelen van de rekenlus)
		/// </summary>
		/// <param name="Model">het model waartoe dit reference object gehoort</param>
		/// <param name="DbObject">het datamodelobject waartegen de referentie gehouden wordt</param>
		/// <param name="DefaultMag">true: de default-waarde van het doelitem mag gebruikt worden/false: de default-waarde wordt niet gebruikt</param>
		/// <param name="ForfaitairMag">true: de forfaitaire waarde van het doelitem mag gebruikt worden/false: de forfaitaire waarde wordt niet gebruikt</param>
		/// <param name="WaardeType">Item.WaardeType</param>
		/// <param name="Item">het item dat aan de rekenwaarde ten grondslag ligt. null als dat niet het geval is. </param>
		/// <returns>waarde van het gehouden item</returns>
    public override object GeefWaarde(DhModel Model, DhDbObject DbObject,
            bool DefaultMag, bool ForfaitairMag, out eItemWaardeType WaardeType, out DhItem Item) {
      WaardeType = 0;
      Item = null;

      // With no context object there is nothing to resolve, so the out parameters keep 0 and null.
      if (DbObject == null) {
        return null;
      }

      // 1. Alle mogelijkheden van het DbObject
      DhDbObjectenLijst Kandidaten = ZoekKandidaten(Model, DbObject);

      // 2. Als er geen item is: het object of de indicatie
      if (mItemId == Guid.Empty) {
        switch (mIndicatie) {
          case eRefWaardeIndicatie.GuidIndicatie: {
            WaardeType = eItemWaardeType.DhString;
          }
            break;
          case eRefWaardeIndicatie.NaamIndicatie: {
            WaardeType = eItemWaardeType.DhString;
          }
            break;
          case eRefWaardeIndicatie.ObjectIndicatie: {
            WaardeType = eItemWaardeType.DhBouwkundigObject;
          }
            break;
          case eRefWaardeIndicatie.WuidIndicatie: {
            WaardeType = eItemWaardeType.DhString; //Uiteindelijk altijd een String
          }
            break;
        }
        if (Kandidaten.Count == 1) {
          switch (mIndicatie) {
            case eRefWaardeIndicatie.GuidIndicatie: {
              return Kandidaten[0].ObjectId.ToString();
            }
            case eRefWaardeIndicatie.NaamIndicatie: {
              return Kandidaten[0].Naam;
            }
            case eRefWaardeIndicatie.ObjectIndicatie: {
              return Kandidaten[0];
            }
            case eRefWaardeIndicatie.WuidIndicatie: {
              if (Kandidaten[0] is DhInstantie) {
                return (Kandidaten[0] as DhInstantie).WriteWuidString(); ;
              }
              // A candidate that is not a DhInstantie has no wuid, so an empty string is returned
              // instead of null.
              return "";
            }
            default: {
              return null;
            }
          }
        }
        return null;
      }

      // 3. Het item in beeld en zijn type
      DhItem KandidaatItem = GeefUniekItem(Kandidaten, out WaardeType);

      // 3b. Indien de kandidaat niet bestaat, maar het item wel
      DhItem ItemAlsKandidaat = null;
      // This fallback runs only when no unique item was found and the indication asks for a value.
      // It looks up the item's definition in the model so that WaardeType can still be reported,
      // but the value itself stays null further on because KandidaatItem is still null.
      if ((WaardeType == eItemWaardeType.DhOnbepaald) && IsWaardeIndicatie(mIndicatie)) {
        DhDbObject ItemContainer = Model.GeefItemContainer(mItemId);
        if (ItemContainer != null) {
          ItemAlsKandidaat = ItemContainer.Items[mItemId];
          if (ItemAlsKandidaat != null) {
            WaardeType = ItemAlsKandidaat.WaardeType;
          }
        }
      }

      // If KandidaatItem is DhExterneReferentie and DhStackTrace is in DebuggMode: push externe reference to DhStackTrace
      if (KandidaatItem != null || ItemAlsKandidaat != null) {
        DhItem StackItem = KandidaatItem;
        DhDbObject StackContainer = null;
        string StackBerekeningOnderdeel = "";
        // On the fallback path there is no concrete container, so the item's defining DbObject is
        // shown with the marker "niet gevonden" instead of the name of a real sub-object.
        if (StackItem == null) {
          StackItem = ItemAlsKandidaat;
          StackContainer = ItemAlsKandidaat.DbObject;
          StackBerekeningOnderdeel = "niet gevonden";
        }
        else {
          StackContainer = StackItem.BepaalWaardeHerkomst().DbObject;
          StackBerekeningOnderdeel = StackContainer.NaamZonderTaalRegel;
        }

        DhStackTrace.Push(DhStackTrace.LogFilter.Methoden,
                          "relatieve referentie",
                          String.Format("{0}.{1} (deelobjecttype: {2}, deelobject: {3})",
                                        GeefObjectNaam(Model),
                                        StackItem.NaamZonderTaalRegel,
                                        StackContainer.KlasseAfbeeldNaam,
                                        StackBerekeningOnderdeel));
      }
      else {
        DhStackTrace.Push(DhStackTrace.LogFilter.Methoden, "relatieve referentie", GeefObjectNaam(Model));
      }
      if (DhStackTrace.BezigMetStackTrace && (KandidaatItem != null) && (KandidaatItem.Waarde is DhExterneReferentie)) {
        DhStackTrace.Push(DhStackTrace.LogFilter.Bestanden, "externe referentie", (KandidaatItem.Waarde as DhExterneReferentie).Document.BestandsNaam);
        DhStackTrace.Pop();
      }
      DhStackTrace.Pop();

      // 4. Een object teruggeven indien het zo is
      switch (mIndicatie) {
        case eRefWaardeIndicatie.GuidIndicatie:
        case eRefWaardeIndicatie.NaamIndicatie:
          WaardeType = eItemWaardeType.DhString;
        break;
        case eRefWaardeIndicatie.AbsoluutBereikIndicatie:
        case eRefWaardeIndicatie.BouwkundigBereikIndicatie:
        case eRefWaardeIndicatie.CourantBereikIndicatie:
        case eRefWaardeIndicatie.DynamischBereikIndicatie:
          WaardeType = eItemWaardeType.DhBereik;
        break;
      }

      if (KandidaatItem == null) {
        return null;
      }

      Item = KandidaatItem;

      // 5. De waarde uitvragen ( need #3595: prefer the Value, then the DefaultValue, and last the ForfaitaireWarde. )
      switch (mIndicatie) {
        case eRefWaardeIndicatie.AbsoluutBereikIndicatie:    return KandidaatItem.AbsoluutBereik;
        case eRefWaardeIndicatie.BouwkundigBereikIndicatie:  return KandidaatItem.BouwkundigBereik;
        case eRefWaardeIndicatie.CourantBereikIndicatie:     return KandidaatItem.CourantBereik;
        case eRefWaardeIndicatie.DynamischBereikIndicatie:   return KandidaatItem.DynamischBereik;
        case eRefWaardeIndicatie.GuidIndicatie:              return KandidaatItem.ObjectId.ToString();
        case eRefWaardeIndicatie.NaamIndicatie:              return KandidaatItem.Naam;
        case eRefWaardeIndicatie.AlleenWaardeIndicatie:      return KandidaatItem.Waarde;
        // The order is fixed: first Waarde, then DefaultWaarde if allowed, then ForfaitaireWaarde
        // if allowed. Each later value is used only when everything before it was null.
        // AlleenWaardeIndicatie never falls back.
        case eRefWaardeIndicatie.WaardeIndicatie: {
          object Resultaat = KandidaatItem.Waarde;
          if (Resultaat == null && DefaultMag) {
            Resultaat = KandidaatItem.DefaultWaarde;
          }
          if (Resultaat == null && ForfaitairMag) {
            Resultaat = KandidaatItem.ForfaitaireWaarde;
          }
          return Resultaat;
        }
      }
      return null;
    }

    /// <summary>
    /// De referentie wijst naar een bepaald object plus een item binnen een object
    /// </summary>
    /// <param name="Model">het model waartoe dit reference object gehoort</param>
    /// <param name="DbObject">het datamodelobject waartegen de referentie gehouden wordt</param>
    /// <returns>het gehouden item</returns>
    public override DhItem GeefItem(DhModel Model, DhDbObject DbObject) {
      if (DbObject == null) {
        return null;
      }
      if (mItemId == Guid.Empty) {
        return null;
      }

      DhDbObjectenLijst Kandidaten = ZoekKandidaten(Model, DbObject);
      eItemWaardeType WaardeType = 0;
      return GeefUniekItem(Kandidaten, out WaardeType);
    }

    /// <summary>
    /// De referentie van een DhDotReferentie-item kan dynamisch veranderen (bij het gebruik in 
    /// berekeningen) met de context (omgevingsvariabelen van de rekenlus)
    /// </summary>
    /// <param name="Model">het model waartoe dit reference object gehoort</param>
    /// <param name="DbObject">het datamodelobject waartegen de referentie gehouden wordt</param>
    /// <returns>het gehouden item (null als het niet gevonden wordt)</returns>
    public DhItemDeelObject GeefItemDeelObject(DhModel Model, DhDbObject DbObject) {
      if (DbObject == null) {
        return null;
      }
      if (mObjectPad == null) {
        return null;
      }
      if (!(mObjectPad.Last is DhDOTReferentie)) {
        return null;
      }

      DhDOTReferentie TeTesten = mObjectPad.Last as DhDOTReferentie;
      // The last step is taken off only for the duration of the search and put back right after,
      // so the candidates are the objects one level above that step. An exception thrown inside
      // ZoekKandidaten would leave the path one step short, because there is no try/finally around
      // it.
      mObjectPad.RemoveLast();

      // Nu het nieuwe pad
      DhDbObjectenLijst Kandidaten = ZoekKandidaten(Model, DbObject);

      // Terugplaatsen
      mObjectPad.Add(TeTesten);

      // Het resultaat
      if (Kandidaten.Count == 1) {
        // Exactly one candidate is needed; with zero or several the sub-object item cannot be
        // chosen, and the result is null. The last step's ObjectId is used as the item key in the
        // candidate's Items, and the "as" cast gives null if that item is not a DhItemDeelObject.
        return Kandidaten[0].Items[TeTesten.ObjectId] as DhItemDeelObject;
      }
      else {
        return null;
      }
    }
    #endregion

    #region Virtuele functies
    /// <summary>
    /// Het object
    /// </summary>
    /// <param name="Model">het model waartoe dit reference object gehoort</param>
    /// <returns>het gehouden item</returns>
    public override string GeefObjectNaam(DhModel Model) {
      if (mObjectPad == null) {
        return SpecialeHuidigeNaam;
      } else {
        // An empty path is shown the same way as a null path. Otherwise each step is written with
        // a leading "->", for example "->A->B" for two steps.
        if (mObjectPad.Count == 0) {
          return SpecialeHuidigeNaam;
        } else {
          String ReturnValue = "";
          for (int i = 0; i < mObjectPad.Count; i++) {
            ReturnValue += "->" + mObjectPad[i].GeefObjectNaam(Model);
          }
          return ReturnValue;
        }
      }
    }

    /// <summary>
    /// De referentie wijst naar een bepaald object plus een item binnen een object
    /// </summary>
    /// <param name="Model">het model waartoe dit reference object gehoort</param>
    /// <returns>het gehouden item</returns>
    public override string GeefItemNaam(DhModel Model) {
      if (mItemId == Guid.Empty) {
        return DhWaarde.NullString;
      }
      DhDbObject DbObject = Model.GeefItemContainer(mItemId);
      if (DbObject == null) {
        return DhWaarde.NullString;
      }
      if (DbObject.Items[mItemId] == null) {
        return DhWaarde.NullString;
      }

      string ReturnValue = DbObject.Items[mItemId].Naam;

      // Toevoegen objectnaam achter een i2-itemnaam
      DhDbObjectType TypeData = AldeRenDictionary.ObjectType(DbObject.Klasse);
      // An item in a sub-object class is labelled with the display name of its BOT, not with the
      // sub-object type.
      if (TypeData.BOTIndex >= 0) {
        TypeData = AldeRenDictionary.ObjectType(TypeData.BOTIndex);
      }
      ReturnValue += " (" + TypeData.AfbeeldNaam + ")";

      return ReturnValue;
    }

    /// <summary>
    /// Naam van de indicatie+waarde van de referentie
    /// </summary>
    /// <returns>Naam van het waarde relateert</returns>
    public override string GeefIndicatieNaam() {
      return WaardeIndicatieNaarString(mIndicatie);
    }

    /// <summary>
    /// Zet de indicatie-naam
    /// </summary>
    /// <param name="IndicatieString">String met de naam</param>
    /// <returns>Lukte het?</returns>
    public override bool ZetIndicatieNaam(string IndicatieString) {
      // These strings must match WaardeIndicatieNaarString exactly, because saved names are read
      // back through this switch. An unknown string leaves the indication unchanged and returns
      // false.
      switch(IndicatieString) {
        case "<absoluut bereik>": mIndicatie = eRefWaardeIndicatie.AbsoluutBereikIndicatie;  return true;
        case "<bouwkundig bereik>": mIndicatie = eRefWaardeIndicatie.BouwkundigBereikIndicatie;  return true;
        case "<courant bereik>": mIndicatie = eRefWaardeIndicatie.CourantBereikIndicatie;  return true;
        case "<dynamisch bereik>":  mIndicatie = eRefWaardeIndicatie.DynamischBereikIndicatie;  return true;
        case "<id>":                mIndicatie = eRefWaardeIndicatie.GuidIndicatie;  return true;
        case "<naam>":              mIndicatie = eRefWaardeIndicatie.NaamIndicatie;  return true;
        case "<object>":            mIndicatie = eRefWaardeIndicatie.ObjectIndicatie;  return true;
        case "<waarde>":            mIndicatie = eRefWaardeIndicatie.WaardeIndicatie;  return true;
        case "<alleen waarde>":     mIndicatie = eRefWaardeIndicatie.AlleenWaardeIndicatie;  return true;
        case "<wuid>":              mIndicatie = eRefWaardeIndicatie.WuidIndicatie;  return true;
      }
      return false;
    }

    /// <summary>
    /// De item kandidaten die mikpunt van het item kunnen zijn verwijzing
    /// </summary>
    /// <param name="Model">het model waartoe dit reference object gehoort</param>
    /// <param name="DbObject">het datamodelobject waartegen de referentie gehouden wordt</param>
    /// <returns>de item-kandidaten die mikpunt van het item kunnen zijn verwijzing</returns>
    public override DhItemLijst GeefItemKandidaten(DhModel Model, DhDbObject DbObject) {
      // Candidate items are the property items of each BOT in reach and of all its DOTs. Other
      // item kinds are left out.
      List<int> BOTIndices = GeefBOTIndexen(Model, DbObject);
      DhItemLijst ReturnValue = new DhItemLijst();

      // Verzamel per BOT-index alle items tot en met de top-parent
      for (int i = 0; i < BOTIndices.Count; i++) {
        // Level 1: eigen container
        DhDbObjectType BOTKlasse = AldeRenDictionary.ObjectType(BOTIndices[i]);
        // This assumes that GeefItemContainer returns a container for every class from the
        // dictionary; a null would throw here.
        foreach (DhItem Item in Model.GeefItemContainer(BOTKlasse.KlasseEnum).Items) {
          if (Item is DhItemEigenschap) {
            ReturnValue.Add(Item);
          }
        }

        List<int> DOTIndices = AldeRenDictionary.GeefDOTsVanBOT(BOTIndices[i]);
        for (int j = 0; j < DOTIndices.Count; j++) {
          // Level 2: deelobject containers
          DhDbObjectType DOTKlasse = AldeRenDictionary.ObjectType(DOTIndices[j]);
          foreach (DhItem Item in Model.GeefItemContainer(DOTKlasse.KlasseEnum).Items) {
            if (Item is DhItemEigenschap) {
              ReturnValue.Add(Item);
            }
          }
        }
      }

      return ReturnValue;
    }

    /// <summary>
    /// De deelobject kandidaten die mikpunt van het item kunnen zijn verwijzing
    /// </summary>
    /// <param name="Model">het model waartoe dit reference object gehoort</param>
    /// <param name="DbObject">het datamodelobject waartegen de referentie gehouden wordt</param>
    /// <returns>de deelobject kandidaten die mikpunt van het item kunnen zijn verwijzing</returns>
    public override DhReferentieLijst GeefObjectKandidaten(DhModel Model, DhDbObject DbObject) {
      DhReferentieLijst ReturnValue = base.GeefObjectKandidaten(Model, DbObject);

      DhGebruikteBOTReferentie EindRef = null;
      if (mObjectPad != null) {
        if (mObjectPad.Count > 1) {
          // The first candidate is the same reference with the last step removed, which offers a
          // way one level up. It is added only when at least two steps exist.
          DhRelatieveReferentie RelRefCpy = Copy() as DhRelatieveReferentie;
          RelRefCpy.ObjectPad.RemoveLast();
          ReturnValue.Add(RelRefCpy); 
        }
        EindRef = mObjectPad.Last as DhGebruikteBOTReferentie;
      }
      // When the path does not already end in a DhGebruikteBOTReferentie, a candidate that adds
      // one is offered.
      if (EindRef == null) {
        DhRelatieveReferentie RelRefCpy = Copy() as DhRelatieveReferentie;
        DhGebruikteBOTReferentie BOTRef = new DhGebruikteBOTReferentie();
        RelRefCpy.VoegAanPadToe(BOTRef);
        ReturnValue.Add(RelRefCpy);
      }

      // Collecteer alle deelobjecten bij het heersende BOT-type
      List<int> BOTIndices = GeefBOTIndexen(Model, DbObject);
      for (int BOTI = 0; BOTI < BOTIndices.Count; BOTI++) {
        int BOTIndex = BOTIndices[BOTI];
        // Level 1: verbruik-data
        List<int> DOTIndices = AldeRenDictionary.GeefDOTsVanBOT(BOTIndex);
        for (int i = 0; i < DOTIndices.Count; i++) {
          DhDbObjectType TypeData = AldeRenDictionary.ObjectType(DOTIndices[i]);
          DhRelatieveReferentie RelRefCpy = Copy() as DhRelatieveReferentie;
          DhDOTReferentie DotRef = new DhDOTReferentie(TypeData.DeelobjectItemGuid);
          RelRefCpy.VoegAanPadToe(DotRef);
          ReturnValue.Add(RelRefCpy);
          // Level 2: bij bepaalde deelobjecten is het mogelijk tot een item van de opbouw te raken
          if (TypeData.DbDeelobjectType == DhDbDeelobjectType.Opbouw) {
            foreach (DhItem Item in Model.GeefItemContainer(TypeData.KlasseEnum).Items) {
              if (Item is DhItemOpbouw) { // Opbouw-deelobjecten (kasten, motoren) worden apart behandeld. Hier alle deelobjecten behandelen
                RelRefCpy = Copy() as DhRelatieveReferentie;
                DhBOTReferentie BOTRef = new DhBOTReferentie(TypeData.DeelobjectItemGuid, Item.ObjectId);
                RelRefCpy.VoegAanPadToe(BOTRef);
                ReturnValue.Add(RelRefCpy);
              }
            }
          }
        }

        // Analoog van bovenstaande, zonder huidig BOT
        DOTIndices = AldeRenDictionary.GeefOpbouwDOTsNaarBOT(BOTIndex); // DOT's van dit BOT en alle relevante BOT's (als het BOT geen opbouwdeelobject verlangd resulteert dit in een lege lijst)
        for (int i = 0; i < DOTIndices.Count; i++) {
          DhDbObjectType TypeData = AldeRenDictionary.ObjectType(DOTIndices[i]);
          DhRelatieveReferentie RelRefCpy = Copy() as DhRelatieveReferentie;
          DhGebruikteDOTReferentie DotRef = new DhGebruikteDOTReferentie(TypeData.DeelobjectItemGuid);
          RelRefCpy.VoegAanPadToe(DotRef);
          ReturnValue.Add(RelRefCpy);
          // Level 2: bij bepaalde deelobjecten is het mogelijk tot een item van de opbouw te raken
          if (TypeData.DbDeelobjectType == DhDbDeelobjectType.Opbouw) {
            foreach (DhItem Item in Model.GeefItemContainer(TypeData.KlasseEnum).Items) {
              if (Item is DhItemOpbouw) { // Opbouw-deelobjecten (kasten, motoren) worden apart behandeld. Hier alle deelobjecten behandelen
                RelRefCpy = Copy() as DhRelatieveReferentie;
                DhGebruikteDOTOpbouwReferentie DotOpbRef = new DhGebruikteDOTOpbouwReferentie(TypeData.DeelobjectItemGuid, Item.ObjectId);
                RelRefCpy.VoegAanPadToe(DotOpbRef);
                ReturnValue.Add(RelRefCpy);
              }
            }
          }
        }
      }

      return ReturnValue;
    }

    /// <summary>
    /// Het pad van items
    /// </summary>
    /// <param name="Model">het model waartoe dit reference object gehoort</param>
    /// <param name="StartObject">De root van het pad</param>
    /// <returns>het pad van items van de huidige object via deze referentie</returns>
    public override DhItemLijst GeefItemPad(DhModel Model, DhDbObject StartObject) {
      DhItemLijst ReturnValue = new DhItemLijst();
      DhItem AltTijdAanwezig = null;
      if (StartObject == null) {
        return ReturnValue;
      }

      // Een niet bestaande of alleen een GuidIndicatie
      bool AlleenItem = false;
      if (mObjectPad == null) {
        AlleenItem = true;
      }
      else if (mObjectPad.Count == 0) {
        AlleenItem = true;
      }
      if (AlleenItem) {
        // Without a path the item is looked up directly in the start object.
        AltTijdAanwezig = StartObject.Items[mItemId];
        if (AltTijdAanwezig != null) {
          ReturnValue.Add(AltTijdAanwezig);
        }
        return ReturnValue;
      }

      // Alles van begin af aan
      DhDbObject KruipIndex = StartObject;
      // The walk stops as soon as a step cannot be resolved to a single object. The items gathered
      // so far are still returned, but the target item is not added.
      for (int j = 0; (j < mObjectPad.Count) && (KruipIndex != null); j++) {
        DhReferentie MetIndex = mObjectPad[j];

        // Referenties naar een item (GHR) hoeft niet te kruipen omdat het op een vorig niveau wel verwezen worden.
        // Hier kunnen items worden waargenomen van bijvoorbeeld de GHR: Rood Raam Midden
        DhItemLijst U2WijstAlleItems = MetIndex.GeefItemPad(Model, KruipIndex);
        ReturnValue.AddRange(U2WijstAlleItems);

        eItemWaardeType WaardeType = 0;
        DhItem KandidaatItem = null;
        object ObjectData = MetIndex.GeefWaarde(Model, KruipIndex, true, true, out WaardeType, out KandidaatItem);
        if (ObjectData is DhDbObjectenLijst) {
          // Kan maar bij gebruikte base-type NIET en is dus niet onderzocht, in om-systemen kunnen meerdere objecten voorkomen
          DhDbObjectenLijst Objects = ObjectData as DhDbObjectenLijst;
          // A list with several objects cannot be followed further, so the walk stops, which is
          // stricter than ZoekKandidaten, where all of them are kept.
          if (Objects.Count == 1) {
            KruipIndex = Objects[0];
          }
          else {
            KruipIndex = null;
          }
        }
        else if (ObjectData is DhDbObject) {
          KruipIndex = ObjectData as DhDbObject;
        }
        else if (ObjectData is DhItem) {
          KruipIndex = (ObjectData as DhItem).DbObject;
        }
        else {
          KruipIndex = null;
        }
      }

      // Zoek items aan het eind van het pad
      if (KruipIndex != null) {
        AltTijdAanwezig = KruipIndex.Items[mItemId];
        if (AltTijdAanwezig != null) {
          ReturnValue.Add(AltTijdAanwezig);
        }
      }
      return ReturnValue;
    }
    #endregion


    #region Object specifieke methodes
    /// <summary>
    /// Relatieve verwijzingen voorvoegen (gebruikt voor nabijReferenties)
    /// </summary>
    /// <param name="RelatieRef">De verwijzing die er voorkomt</param>
    public void VoegVooraanPadToe(DhRelatieReferentie RelatieRef) {
      if (mObjectPad == null) {
        mObjectPad = new DhReferentieLijst();
      }
      // The new step goes in front, so that it is resolved before all existing steps.
      mObjectPad.Insert(0, RelatieRef);
    }

    /// <summary>
    /// Van indicatie naar naam, voor het opslaan in i2_doc
    /// </summary>
    /// <param name="WaardeIndicatie">De indicatie</param>
    /// <returns>De naam</returns>
    public static string WaardeIndicatieNaarString(eRefWaardeIndicatie WaardeIndicatie) {
      switch (WaardeIndicatie) {
        case eRefWaardeIndicatie.AbsoluutBereikIndicatie: {
          return "<absoluut bereik>";
        }
        case eRefWaardeIndicatie.BouwkundigBereikIndicatie: {
          return "<bouwkundig bereik>";
        }
        case eRefWaardeIndicatie.CourantBereikIndicatie: {
          return "<courant bereik>";
        }
        case eRefWaardeIndicatie.DynamischBereikIndicatie: {
          return "<dynamisch bereik>";
        }
        case eRefWaardeIndicatie.GuidIndicatie: {
          return "<id>";
        }
        case eRefWaardeIndicatie.NaamIndicatie: {
          return "<naam>";
        }
        case eRefWaardeIndicatie.ObjectIndicatie: {
          return "<object>";
        }
        case eRefWaardeIndicatie.WaardeIndicatie: {
          return "<waarde>";
        }
        case eRefWaardeIndicatie.AlleenWaardeIndicatie: {
          return "<alleen waarde>";
        }
        case eRefWaardeIndicatie.WuidIndicatie: {
          return "<wuid>";
        }
      }
      // This text is returned, instead of an exception, for an indication that has no name.
      // ZetIndicatieNaam will not accept it back.
      return "Als je een waarde indicatie toevoegt, moet je ook vertellen hoe die heet...";
    }

    /// <summary>
    /// De indicatie strings bij een waardetype
    /// </summary>
    /// <param name="WaardeType">Het waardetype</param>
    /// <param name="IsUitVariabele">Is dit uit een variabele?</param>
    /// <returns>De indicaties in een lijst</returns>
    public static List<string> GeefIndicatieStrings(eItemWaardeType WaardeType, bool IsUitVariabele) {
      List<string> Verzamelaar = new List<string>();

      // Every enum value is tested, so a new indication appears here once IndicatieCompatibel
      // allows it and WaardeIndicatieNaarString gives it a name.
      foreach (eRefWaardeIndicatie Indicatie in Enum.GetValues(typeof(eRefWaardeIndicatie))) {
        if (IndicatieCompatibel(Indicatie, WaardeType, IsUitVariabele)) {
          Verzamelaar.Add(WaardeIndicatieNaarString(Indicatie));
        }
      }

      return Verzamelaar;
    }

    /// <summary>
    /// Welke indices zijn waardevol?
    /// </summary>
    /// <param name="RefIndicatie">De indicatie</param>
    /// <returns>Waardevol/onwaardevol</returns>
    public static bool IsWaardeIndicatie(eRefWaardeIndicatie RefIndicatie) {
      return (RefIndicatie == eRefWaardeIndicatie.WaardeIndicatie) || (RefIndicatie == eRefWaardeIndicatie.AlleenWaardeIndicatie);
    }

    /// <summary>
    /// Geeft de mogelijk op het moment van evalueren mogelijke BOT's op iedere plek in het pad
    /// </summary>
    /// <param name="Model">Model</param>
    /// <param name="DbObject">BerekeningsObject</param>
    /// <returns>Lijst van BOT-klasses</returns>
    internal override List<int> GeefBOTIndexen(DhModel Model, DhDbObject DbObject) {
      List<int> Verzamelaar = new List<int>();
      bool KruipendOnrein = false;
      DhReferentie ObjectVoor = null;

      if (mObjectPad == null) {
        KruipendOnrein = true;
      }
      else if (mObjectPad.Count == 0) {
        KruipendOnrein = true;
      }
      else {
        // Onderzoek de vorige stap in het pad
        ObjectVoor = mObjectPad.Last;
        // A trailing DhGebruikteBOTReferentie adds no BOT of its own, so the step before it
        // decides. When it is the only step, the current object's type is used instead.
        if (ObjectVoor is DhGebruikteBOTReferentie) {
          if (mObjectPad.Count == 1) {
            KruipendOnrein = true;
          }
          else {
            ObjectVoor = mObjectPad[mObjectPad.Count - 2];
          }
        }
      }

      if (KruipendOnrein) {
        // Wel kruipend, maar onrein: bovenste translatie van het object
        DhDbObjectType TypeData = AldeRenDictionary.ObjectType(DbObject.Klasse);
        // A negative BOTIndex means the class is itself the top type, so its own index is used.
        if (TypeData.BOTIndex < 0) {
          Verzamelaar.Add(TypeData.KlasseIndex);
        }
        else {
          Verzamelaar.Add(TypeData.BOTIndex);
        }
      } else {
        // Het werk uit het object waarnaar eerst verwezen werd halen
        Verzamelaar = ObjectVoor.GeefBOTIndexen(Model, DbObject);
      }
      return Verzamelaar;
    }

    /// <summary>
    /// Kandidaat-objecten vergaren op het moment van interpreteren
    /// </summary>
    /// <param name="Model"></param>
    /// <param name="DbObject"></param>
    /// <returns></returns>
    private DhDbObjectenLijst ZoekKandidaten(DhModel Model, DhDbObject DbObject) {
      // The search starts from DbObject itself. With a null path the result is always this
      // one-element list, so callers then test the item against the current object only.
      DhDbObjectenLijst Kandidaten = new DhDbObjectenLijst();
      Kandidaten.Add(DbObject);

      if (mObjectPad == null) {
        return Kandidaten;
      }

      // Alle mogelijke onderliggende objecten in beeld brengen aan de hand van de referenties in het pad
      for (int j = 0; j < mObjectPad.Count; j++) {
        DhReferentie MetIndex = mObjectPad[j];

        // Neem vorige verzameling door die dient als invoer
        DhDbObjectenLijst Ingaande = Kandidaten;
        // Maak nieuwe verzameling met alle output
        Kandidaten = new DhDbObjectenLijst();

        for (int i = 0; i < Ingaande.Count; i++) {
          // Maak alle mogelijkheden van het object (op basis van Ingaande-object)
          eItemWaardeType WaardeType = 0;
          DhItem KandidaatItem = null;
          object ObjectData = MetIndex.GeefWaarde(Model, Ingaande[i], true, true, out WaardeType, out KandidaatItem);
          if (ObjectData is DhDbObjectenLijst) {
            // Hier kunnen er 0, 1 of meer potentiele kandidaat-DbObject-s uitkomen
            Kandidaten.AddRange(ObjectData as DhDbObjectenLijst);
          }
          else if (ObjectData is DhDbObject) {
            Kandidaten.Add(ObjectData as DhDbObject);
          } else if (ObjectData is DhItem) {
            DhDbObject ObjectMetItem2 = (ObjectData as DhItem).DbObject;
            if (ObjectMetItem2 != null) {
              Kandidaten.Add(ObjectMetItem2);
            } 
          }
        }
      }
      return Kandidaten;
    }

    /// <summary>
    /// Geef het unieke item zoals dit gehouden wordt in deze referentie. Als er (meer dan) een mogelijkheid van het object zijn dan null
    /// </summary>
    /// <param name="Kandidaten"></param>
    /// <param name="WaardeType"></param>
    /// <returns></returns>
    private DhItem GeefUniekItem(DhDbObjectenLijst Kandidaten, out eItemWaardeType WaardeType) {
      WaardeType = 0;
      DhItem ReturnValue = null;
      bool isUniek = true;
      // The loop stops at the second match. Two candidates that both hold mItemId make the result
      // ambiguous, and the method then returns null while WaardeType keeps the type of the first
      // match.
      for (int i = 0; (i < Kandidaten.Count) && isUniek; i++) {
        DhDbObject Kandidaat = Kandidaten[i];
        // Candidates may be null, because step results are added without a null check, so null
        // entries are skipped.
        DhItem TestenKandidaat = Kandidaat?.Items[mItemId];
        if (TestenKandidaat != null) {
          // No match at all returns null with WaardeType 0. GeefWaarde relies on the value
          // tNietDefinieerbaar for its fallback, so that value can only come from the item or from
          // the enum's value 0.
          if (ReturnValue == null) {
            WaardeType = TestenKandidaat.WaardeType;
            ReturnValue = TestenKandidaat;
          } else {
            isUniek = false;
          }
        }
      }

      if (isUniek) {
        return ReturnValue;
      } else {
        return null;
      }
    }

    /// <summary>
    /// Voegt een relatieve verwijzing toe
    /// </summary>
    /// <param name="RelatieRef">De verwijzing die er voorkomt</param>
    private void VoegAanPadToe(DhRelatieReferentie RelatieRef) {
      if (mObjectPad == null) {
        mObjectPad = new DhReferentieLijst();
      }
      mObjectPad.Add(RelatieRef);
    }

    /// <summary>
    /// Vertaald items met specifieke MasterBlastGuid (die op de Item.Guid staat) naar speciale indicaties
    /// </summary>
    private void VertaalSpecialeItemIds() {
      // Fixed ids that version 1 data used for the name, object and id references. They must stay
      // unchanged, or old files can no longer be translated.
      Guid NaamGuid = new Guid("DC58CB96-63A3-4fbe-9530-FAE75F592262");
      Guid ObjectGuid = new Guid("88723B73-BAAD-4624-8D19-E726968C5CFC");
      Guid GuidGuid = new Guid("42D6683E-A1FC-45dc-9099-3AE9C41F6D42");
      // Any other id, including Guid.Empty, is left as it is, with the indication staying
      // WaardeIndicatie.
      if (ItemId == NaamGuid) {
        mItemId = Guid.Empty;
        mIndicatie = eRefWaardeIndicatie.NaamIndicatie;
      }
      else if (ItemId == ObjectGuid) {
        mItemId = Guid.Empty;
        mIndicatie = eRefWaardeIndicatie.ObjectIndicatie;
      }
      else if (ItemId == GuidGuid) {
        mItemId = Guid.Empty;
        mIndicatie = eRefWaardeIndicatie.GuidIndicatie;
      }
    }

    /// <summary>
    /// Is de indicatie passend bij de waarde-indicatie?
    /// </summary>
    /// <param name="Indicatie">Toe te passen indicatie</param>
    /// <param name="WaardeType">Het waardetype</param>
    /// <param name="IsUitVariabele">Uit een variabele of uit iets anders?</param>
    /// <returns>Compatible?</returns>
    private static bool IndicatieCompatibel(eRefWaardeIndicatie Indicatie, eItemWaardeType WaardeType, bool IsUitVariabele) {
      switch (WaardeType) {
        case eItemWaardeType.DhAfbeeldingen:  
        case eItemWaardeType.DhBestanden:  
        case eItemWaardeType.DhBool:  
        case eItemWaardeType.DhDouble:  
        case eItemWaardeType.DhInt:  
        case eItemWaardeType.DhKleur:  
        case eItemWaardeType.DhAfbeeldStijl:  
        case eItemWaardeType.DhTekstBestanden:  
        case eItemWaardeType.DhCuf:  
        case eItemWaardeType.DhBestek:  
        case eItemWaardeType.DhGeometrie:  
        case eItemWaardeType.DhAlfaGeometrie:
        case eItemWaardeType.DhPunt: case eItemWaardeType.DhDatum: case eItemWaardeType.DhInterval: {
          return IsWaardeIndicatie(Indicatie);
        }
        case eItemWaardeType.DhBereik: {
          if (IsUitVariabele) {
            return (Indicatie == eRefWaardeIndicatie.DynamischBereikIndicatie); // Uit een variabele alleen
          } else {
            return (
              (Indicatie == eRefWaardeIndicatie.AbsoluutBereikIndicatie) ||
              (Indicatie == eRefWaardeIndicatie.BouwkundigBereikIndicatie) ||
              (Indicatie == eRefWaardeIndicatie.CourantBereikIndicatie) ||
              (Indicatie == eRefWaardeIndicatie.DynamischBereikIndicatie)
              );
          } 
        }
        case eItemWaardeType.DhBouwkundigObject: {
          // A value from a variable can never point to an object.
          if (IsUitVariabele) { // Van variabelen-naar-object mag niet
            return false;
          }
          return (Indicatie == eRefWaardeIndicatie.ObjectIndicatie);
        }
        case eItemWaardeType.DhString:  {
          if (IsUitVariabele) { // Uit een variabele alleen
            return IsWaardeIndicatie(Indicatie);
          } else {
            return IsWaardeIndicatie(Indicatie) || (Indicatie == eRefWaardeIndicatie.NaamIndicatie) || (Indicatie == eRefWaardeIndicatie.GuidIndicatie)
              || (Indicatie == eRefWaardeIndicatie.WuidIndicatie);
          }
        }
        // Reference-type items accept no indication at all.
        case eItemWaardeType.DhRelatie:
        case eItemWaardeType.DhOpbouw:  {
          return false; //Guid
        }
        case eItemWaardeType.DhOnbepaald: {
          if (IsUitVariabele) {
            return (IsWaardeIndicatie(Indicatie) || (Indicatie == eRefWaardeIndicatie.DynamischBereikIndicatie)); // referentie tbv afleiden maatnorm
          } else {
            // An undefined type outside a variable accepts every indication.
            return true;
          }
        }
      }
      // This is reached for any waarde type that is not listed above, so a new eItemWaardeType
      // value must be added to this switch.
      throw new DhException("Illegaal waardetype in DhRelatieveReferentie.IndicatieCompatibel");
    }
    #endregion
  }
  #endregion

}
