/*
 * Models one grid wall or floor panel as a start grid point, a normal axis, a name, a construction
 * group and an outside-construction flag. A panel can be loaded from a database building object or
 * instance, and SchrijfNaarModel writes it back to one. Both read or write the items vanx, vany,
 * vanz, normaal, buitenconstructie and constructiegroep: on the instance alone when there is one,
 * otherwise on the first kenmerk with the first deelobject as alternative. The XML form stores
 * only the coordinates, normal, name and group name. The geometry helpers derive the far corner,
 * bounding box and base plane from the start point and the normal.
 */
using System;
using System.Xml;

using DhGeometrie;
using DhObject;
using DorviNo;
using LorsaLin;


namespace DhStramien
  {
  // De constructie is de superklasse voor de structuurdelen/ de stramienmuren en vloeren
  public class DhStramienConstructie : DhBasisObject
    {
    private DhStramienPunt mVan;
    /// <summary>
    /// Axis index 0, 1 or 2. It selects the two axes along which the panel extends and the letter
    /// used in the default name.
    /// </summary>
    private int mNormaal;
    private string mNaam;
    private DhStramienConstructieGroep mGroep;
    private bool mBuitenConstructie;
    private DhBouwObject mBouwObject;
    private DhInstantie mInstantie;
    private DhKenmerk mKenmerk;
    private DhDeelObject mSoort;

    /// <summary>
    /// The character at index mNormaal gives the axis letter for GeefStandaardNaam.
    /// </summary>
    private const string mRichtingString = "XYZ";

    public DhStramienConstructie()
      {
      mVan = new DhStramienPunt();
      mNormaal = 0;
      mNaam = "";
      mGroep = null;
      mBouwObject = null;
      mKenmerk = null;
      mSoort = null;
      mInstantie = null;
      mBuitenConstructie = false;
      }
    
    
    public DhStramienConstructie( int _Normaal, int _VanX, int _VanY, int _VanZ)
      {
      mVan = new DhStramienPunt(_VanX,_VanY, _VanZ);
      mNormaal = _Normaal;
      // This must run after mVan and mNormaal are set, because GeefStandaardNaam reads both.
      // Example: normal 1 at (2,0,3) gives "Y-2-0-3".
      mNaam = GeefStandaardNaam();

      mGroep = null;
      mBouwObject = null;
      mKenmerk = null;
      mSoort = null;
      mInstantie = null;
      mBuitenConstructie = false;
      }

    public DhStramienConstructie(DhBouwObject _DbObject)
      {
      // Het _DbObject kan een instantie zijn, of een bouwobject.
      if (_DbObject is DhInstantie)
        {
        mInstantie = _DbObject as DhInstantie;
        // For an instance, the building object is looked up in the model through its
        // BronVerwijzing.
        mBouwObject = mInstantie.Model[mInstantie.BronVerwijzing] as DhBouwObject;
        }
      else
        {
        mBouwObject = _DbObject;
        mInstantie = null;
        }

      // Haal het eerste kenmerk op
      DhDbObjectenLijst kenmerken = _DbObject.GeefDeelObjecten(DhDbKlasseEnum.DhKenmerk);
      // Kenmerk and Soort are taken from the sub-objects of the object passed in, which is the
      // instance itself when an instance was given.
      mKenmerk = kenmerken[0] as DhKenmerk;

      // Haal het eerste deelobject op
      DhDbObjectenLijst deelObjecten = _DbObject.GeefDeelObjecten(DhDbKlasseEnum.DhDeelObject);
      mSoort = deelObjecten[0] as DhDeelObject;

      // Constructie bestaat uit van punt, normaal, naam, groep
      // Deze worden opgezocht in het mKenmerk, met mSoort als alternatief. Als er een mInstantie is wordt alleen bij mInstantie gekeken
      DhDbObject kenmerk;
      DhDbObject alternatief;
      if (mInstantie == null)
        {
        kenmerk = mKenmerk;
        alternatief = mSoort;
        }
      else
        {
        kenmerk = mInstantie;
        alternatief = null;
        }

      // Each value is read through ZekerItem with a default (0 for coordinates and normal, false,
      // or an empty string) and the chosen alternative source.
      int vanX = (int)DhStramienDb.ZekerItem(kenmerk, "vanx", eItemWaardeType.DhInt, 0, alternatief).Waarde;
      int vanY = (int)DhStramienDb.ZekerItem(kenmerk, "vany", eItemWaardeType.DhInt, 0, alternatief).Waarde;
      int vanZ = (int)DhStramienDb.ZekerItem(kenmerk, "vanz", eItemWaardeType.DhInt, 0, alternatief).Waarde;
      mVan = new DhStramienPunt(vanX, vanY, vanZ);

      DhItem normaal = DhStramienDb.ZekerItem(kenmerk, "normaal", eItemWaardeType.DhInt, 0, alternatief);
      mNormaal = (int)normaal.Waarde;

      DhItem buitenConstructie = DhStramienDb.ZekerItem(kenmerk, "buitenconstructie", eItemWaardeType.DhBool, false, alternatief);
      mBuitenConstructie = (bool)buitenConstructie.Waarde;

      // The name always comes from the kenmerk, even when the other values are read from the
      // instance.
      mNaam = mKenmerk.Naam;

      DhItem groep = DhStramienDb.ZekerItem(kenmerk, "constructiegroep", eItemWaardeType.DhString, "", alternatief);
      // A new group object is made from the stored name only, so two constructions in the same
      // group hold separate group objects.
      mGroep = new DhStramienConstructieGroep((string)groep.Waarde);
      }

    // Geeft de richting van de normaal van deze constructie (0 = X, 1 = Y, 2 = Z)
    public int Normaal
      {
      get
        {
        return mNormaal;
        }
      }


    // Geeft de X, Y en Z coördinaten van de constructie
    public DhStramienPunt Van
      {
      get
        {
        return mVan;
        }
      }

    public double VanX
      {
      get
        {
        // The coordinates are exposed as double.
        return mVan.x;
        }
      }
    public double VanY
      {
      get
        {
        return mVan.y;
        }
      }
    public double VanZ
      {
      get
        {
        return mVan.z;
        }
      }
    public DhStramienPunt Tot
      {
      get
        {
        // The far corner lies one grid unit further along both axes perpendicular to the normal
        // and equal along the normal. Example: normal 2 at (3,4,5) gives (4,5,5).
        int addX = 0;
        int addY = 0;
        int addZ = 0;
        switch (mNormaal)
          {
          case 0:
            addY = 1;
            addZ = 1;
            break;
          case 1:
            addX = 1;
            addZ = 1;
            break;
          case 2:
            addX = 1;
            addY = 1;
            break;
          }
        return new DhStramienPunt(mVan.x + addX, mVan.y + addY, mVan.z + addZ);
        }
      }

    // Geeft de naam van deze constructie
    public string Naam
      {
      get
        {
        return mNaam;
        }
      set
        {
        mNaam = value;
        }
      }

    public DhStramienConstructieGroep Groep
      {
      get
        {
        return mGroep;
        }
      set
        {
        mGroep = value;
        }
      }

    public bool BuitenConstructie
      {
      get
        {
        return mBuitenConstructie;
        }
      set
        {
        mBuitenConstructie = value;
        }
      }

    public DhBouwObject BouwObject
      {
      get
        {
        return mBouwObject;
        }
      }

    public DhInstantie Instantie
      {
      get
        {
        return mInstantie;
        }
      }

    public DhKenmerk Kenmerk
      {
      get
        {
        return mKenmerk;
        }
      }

    public DhDeelObject Soort
      {
      get
        {
        return mSoort;
        }
      }


    // Schrijft deze constructie in een Xml node
    public override void XmlWrite(XmlNode ParentNode)
      {
      XmlElement node = DhXml.XmlCreateElement(ParentNode, "DhStramienConstructie");

      // Version 1 holds neither the outside-construction flag nor any database link. Writing needs
      // mGroep to be set, and the parameterless and coordinate constructors leave it null.
      DhXml.XmlWriteVersion(node, 1);
      DhXml.XmlWriteAttribute(node, "VanX", mVan.x);
      DhXml.XmlWriteAttribute(node, "VanY", mVan.y);
      DhXml.XmlWriteAttribute(node, "VanZ", mVan.z);
      DhXml.XmlWriteAttribute(node, "Normaal", mNormaal);
      DhXml.XmlWriteAttribute(node, "Naam", mNaam);
      DhXml.XmlWriteAttribute(node, "ConstructieGroep", mGroep.Naam);
      }


    // Leest deze constructie uit een Xml node
    public override void XmlRead(XmlNode Node)
      {
      XmlElement node = DhXml.XmlGetElement(Node);

      // Only the point, normal, name and group are replaced. mBuitenConstructie and the database
      // references keep their current values.
      int xmlVersie = DhXml.XmlReadVersion(node, 1, "DhStramienConstructie");

      if (xmlVersie >= 1)
        {
        mVan = new DhStramienPunt();

        mVan.x = DhXml.XmlReadInt(node, "VanX", "DhStramienConstructie");
        mVan.y = DhXml.XmlReadInt(node, "VanY", "DhStramienConstructie");
        mVan.z = DhXml.XmlReadInt(node, "VanZ", "DhStramienConstructie");
        mNormaal = DhXml.XmlReadInt(node, "Normaal", "DhStramienConstructie");
        mNaam = DhXml.XmlReadString(node, "Naam", "DhStramienConstructie");
        String constructieGroepNaam = DhXml.XmlReadString(node, "ConstructieGroep", "DhStramienConstructie");
        mGroep = new DhStramienConstructieGroep(constructieGroepNaam);
        }
      }


    /// <summary>
    /// Rebinds this construction to the given object in the same way as the database constructor,
    /// then writes the current values into the items and marks each one DhGewijzigd.
    /// </summary>
    public void SchrijfNaarModel(DhBouwObject _DbObject)
      {
      // Het _DbObject kan een instantie zijn, of een bouwobject.
      if (_DbObject is DhInstantie)
        {
        mInstantie = _DbObject as DhInstantie;
        mBouwObject = mInstantie.Model[mInstantie.BronVerwijzing] as DhBouwObject;
        }
      else
        {
        mBouwObject = _DbObject;
        mInstantie = null;
        }

      // Het _DbObject zowel voor de instantie als het bouwobject
      // haal het eerste kenmerk op
      DhDbObjectenLijst kenmerken = _DbObject.GeefDeelObjecten(DhDbKlasseEnum.DhKenmerk);
      mKenmerk = kenmerken[0] as DhKenmerk;

      DhDbObjectenLijst deelObjecten = _DbObject.GeefDeelObjecten(DhDbKlasseEnum.DhDeelObject);
      mSoort = deelObjecten[0] as DhDeelObject;

      // Constructie bestaat uit van punt, normaal, naam, groep
      DhDbObject item;
      DhDbObject alternatief;
      if (mInstantie == null)
        {
        item = mKenmerk;
        alternatief = mSoort;
        }
      else
        {
        item = mInstantie;
        alternatief = null;
        }

      DhItemEigenschap vanX = DhStramienDb.ZekerItem(item, "vanx", eItemWaardeType.DhInt, 0, alternatief);
      // The stored coordinates are cast to int before writing.
      vanX.Waarde = (int)mVan.x;
      vanX.WijzigStatus = eWijzigStatus.DhGewijzigd;

      DhItemEigenschap vanY = DhStramienDb.ZekerItem(item, "vany", eItemWaardeType.DhInt, 0, alternatief);
      vanY.Waarde = (int)mVan.y;
      vanY.WijzigStatus = eWijzigStatus.DhGewijzigd;

      DhItemEigenschap vanZ = DhStramienDb.ZekerItem(item, "vanz", eItemWaardeType.DhInt, 0, alternatief);
      vanZ.Waarde = (int)mVan.z;
      vanZ.WijzigStatus = eWijzigStatus.DhGewijzigd;

      DhItemEigenschap normaal = DhStramienDb.ZekerItem(item, "normaal", eItemWaardeType.DhInt, 0, alternatief);
      normaal.Waarde = mNormaal;
      normaal.WijzigStatus = eWijzigStatus.DhGewijzigd;

      DhItemEigenschap buitenConstructie = DhStramienDb.ZekerItem(item, "buitenconstructie", eItemWaardeType.DhBool, false, alternatief);
      buitenConstructie.Waarde = mBuitenConstructie;
      buitenConstructie.WijzigStatus = eWijzigStatus.DhGewijzigd;

      // The name is written to the kenmerk even when the item values go to an instance.
      mKenmerk.Naam = Naam;
      mKenmerk.WijzigStatus = eWijzigStatus.DhGewijzigd;

      DhItemEigenschap groep = DhStramienDb.ZekerItem(item, "constructiegroep", eItemWaardeType.DhString, "", alternatief);
      groep.Waarde = mGroep.Naam;
      groep.WijzigStatus = eWijzigStatus.DhGewijzigd;

      // Finally a "vulling" relation and a "vulling plaatsing" string item are requested through
      // ZekerOpbouwRelatie and ZekerItem on the same target.
      DhStramienDb.ZekerOpbouwRelatie(item, "vulling", alternatief);
      DhStramienDb.ZekerItem(item, "vulling plaatsing", eItemWaardeType.DhString, null, alternatief);
      }


    // Verwijder deze constructie uit het model
    public void VerwijderUitModel()
      {
      // For an instance, only the instance is removed. Otherwise the building object and the
      // kenmerk are removed separately, each only if it is set.
      if (mInstantie != null)
        {
        mInstantie.Model.VerwijderObject(mInstantie.ObjectId);
        }
      else
        {
        if (mBouwObject != null)
          {
          mBouwObject.Model.VerwijderObject(mBouwObject.ObjectId);
          }
        if (mKenmerk != null)
          {
          mKenmerk.Model.VerwijderObject(mKenmerk.ObjectId);
          }
        }
      }


    public bool EqualsIdsInDb(DhStramienConstructie Constructie)
      {
      // Returns false whenever either side has no building object, even when both sides are the
      // same object.
      if (mBouwObject == null || Constructie.mBouwObject == null)
        {
        return false;
        }
      Guid id;
      // Each side is identified by its instance id if it has one, else by its building object id.
      // An instance and its own source building object therefore compare as different.
      if (mInstantie != null)
        {
        id = mInstantie.ObjectId;
        }
      else
        {
        id = mBouwObject.ObjectId;
        }
      Guid idBuiten;
      if (Constructie.mInstantie != null)
        {
        idBuiten = Constructie.mInstantie.ObjectId;
        }
      else
        {
        idBuiten = Constructie.mBouwObject.ObjectId;
        }
      return id.Equals(idBuiten);
      }



    // Teken de constructie in het model 
    public void Teken(DhGeElementen Model, DhGeTekenStijl TekenStijl, DhGePunten RechthoekPunten, Guid KoppelId)
      {
      // Adds a filled, closed surface built from the given corner points, linked to KoppelId and
      // styled with TekenStijl.
      DhGe2DElement oppInModel = new DhGe2DElement(new DhGeSchaalSet(true));
      oppInModel.KoppelId = new DhGeObjectId(KoppelId);
      DhGePolygoon pol = new DhGePolygoon(RechthoekPunten);
      pol.Sluit();
      DhGeOppervlak opp = new DhGeOppervlak(pol);
      oppInModel.Oppervlak = opp;
      oppInModel.StijlObjectId = TekenStijl.ObjectId;
      Model.Add(oppInModel);
      }


    public void TekenAlsLijn(DhGeElementen Model, DhGeTekenStijl TekenStijl, DhGePunten RechthoekPunten)
      {
      // The closed outline is linked to this construction's own ObjectId, not to a passed-in id as
      // in Teken.
      DhGe1DElement lijnInModel = new DhGe1DElement(new DhGeSchaalSet(true));
      lijnInModel.KoppelId = new DhGeObjectId(ObjectId);
      DhGePolylijn pol = new DhGePolygoon(RechthoekPunten);
      pol.Sluit();
      lijnInModel.Polylijn = pol;
      lijnInModel.StijlObjectId = TekenStijl.ObjectId;
      Model.Add(lijnInModel);
      }


    // Maak de bounding box voor deze constructie
    public DhStramienBoundingBox BepaalStramienBoundingBox()
      {
      // Works on a copy, so mVan is left unchanged. The extent is the same as Tot.
      DhStramienPunt tot = mVan.Copy();
      switch (mNormaal)
        {
        case 0:
          tot.y++;
          tot.z++;
          break;
        case 1:
          tot.x++;
          tot.z++;
          break;
        case 2:
          tot.x++;
          tot.y++;
          break;
        }
      return new DhStramienBoundingBox(mVan, tot);
      }


    // Geef het basis vlak
    public DhStramienBasisVlak GeefBasisVlak()
      {
      // The plane is defined by the normal axis through the start point.
      return new DhStramienBasisVlak(mNormaal, mVan);
      }




    // Bepalen een standaard naam voor deze constructie
    private string GeefStandaardNaam()
      {
      // The axis letter comes first, followed by the start coordinates separated by dashes, for
      // example "X-0-1-2".
      return mRichtingString[mNormaal] + "-" + mVan.x + "-" + mVan.y + "-" + mVan.z;
      }
    }
  }
