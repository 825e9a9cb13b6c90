/*
 * Implements the bouwdeel and onderdeel operations of the partial DhInstantiesModel class on the
 * open building model held in mGebouwModel. Every public method first requires that model and
 * resolves its Guid arguments to DhInstantie objects, checking their Klasse before doing any work,
 * so an invalid call throws a DhException before anything is changed. Reads go through
 * GeefRelaties, GeefRelatiesTerug, GeefInstantieSubInstanties and the sub-object lists of a
 * bouwdeel. Writes create DhInstantieDefinitie objects marked DhNieuw, or add or remove relations
 * with VoegRelatieToe and VerwijderRelatie. A relation is always stored on the ruimte,
 * constructie, gat, knooplijn or bouwdeel side, so reverse lookups start from the onderdeel.
 */
using System;
using System.Collections.Generic;
using DorviNo;
using LorsaLin;
using DhObject;
using DhGeometrie;
using Common.Logging;
using IDhGeometrie;

namespace DhGebouwModel {
  public partial class DhInstantiesModel {

    /// <summary>
    /// Removes the bouwdeel from the named relation of a ruimte, constructie, gat or knooplijn.
    /// RelatieNaam is looked up in the items of that target object, not of the bouwdeel, and its
    /// ObjectId is the relation id handed to VerwijderRelatie.
    /// </summary>
    public void OntkoppelBouwdeel(Guid BouwdeelId, string RelatieNaam, Guid RuimteOfConstructieOfGatOfKnooplijnId) {
      if (mGebouwModel == null) throw new DhException("Er is nog geen gebouwmodel geopend");
      DhDbObject o = mGebouwModel[BouwdeelId];
      // The `is` test is also false when the lookup yields null, so an unknown id fails here as
      // well, before the Klasse is read.
      if (!(o is DhInstantie)) throw new DhException("Object is geen instantie in het gebouwmodel");
      DhInstantie bouwdeel = o as DhInstantie;
      if (bouwdeel.Klasse != DhDbKlasseEnum.BD) throw new DhException(BouwdeelId.ToString() + " is geen bouwdeel");
      DhInstantie obj = mGebouwModel[RuimteOfConstructieOfGatOfKnooplijnId] as DhInstantie;
      if (obj == null) throw new DhException("Object " + RuimteOfConstructieOfGatOfKnooplijnId.ToString() + " niet gevonden");
      // Only the four target classes RU, CON, GAT and KL are accepted; a bouwdeel or onderdeel id
      // passed here throws.
      if (obj.Klasse != DhDbKlasseEnum.RU && obj.Klasse != DhDbKlasseEnum.CON && obj.Klasse != DhDbKlasseEnum.GAT && obj.Klasse != DhDbKlasseEnum.KL) throw new DhException(RuimteOfConstructieOfGatOfKnooplijnId.ToString() + " is geen ruimte, constructie, gat of knoooplijn");

      // The name must resolve to a DhItemOpbouw item; any other item type under that name counts
      // as an unknown relation.
      DhItemOpbouw relatieObk = obj.Items[RelatieNaam] as DhItemOpbouw;
      if (relatieObk == null) throw new DhException("Object " + RuimteOfConstructieOfGatOfKnooplijnId.ToString() + " kent geen relatie " + RelatieNaam);
      VerwijderRelatie(obj, relatieObk.ObjectId, bouwdeel);
    }

    /// <summary>
    /// Replaces or sets the location of a bouwdeel through MaakLokatieEigenschap, the same helper
    /// VoegOnderdeelToe uses for a new onderdeel's volume. Only BD instances are accepted.
    /// </summary>
    public void WijzigBouwdeelLokatie(Guid BouwdeelId, DhGeElement Element) {
      if (mGebouwModel == null) throw new DhException("Er is nog geen gebouwmodel geopend");
      DhDbObject o = mGebouwModel[BouwdeelId];
      if (!(o is DhInstantie)) throw new DhException("Object is geen instantie in het gebouwmodel");
      DhInstantie bouwdeel = o as DhInstantie;
      if (bouwdeel.Klasse != DhDbKlasseEnum.BD) throw new DhException(BouwdeelId.ToString() + " is geen bouwdeel");
      MaakLokatieEigenschap(bouwdeel, Element);
    }

    /// <summary>
    /// Reads back what WijzigBouwdeelLokatie stored. It returns null when the bouwdeel has no
    /// location property, and also when the stored value is not a DhGeElement.
    /// </summary>
    public DhGeElement GeefBouwdeelLokatie(Guid BouwdeelId) {
      if (mGebouwModel == null) throw new DhException("Er is nog geen gebouwmodel geopend");
      DhDbObject o = mGebouwModel[BouwdeelId];
      if (!(o is DhInstantie)) throw new DhException("Object is geen instantie in het gebouwmodel");
      DhInstantie bouwdeel = o as DhInstantie;
      if (bouwdeel.Klasse != DhDbKlasseEnum.BD) throw new DhException(BouwdeelId.ToString() + " is geen bouwdeel");
      DhItemEigenschap lokatie = GeefLokatieEigenschap(bouwdeel);
      if (lokatie == null) return null;
      return lokatie.Waarde as DhGeElement;
    }

    /// <summary>
    /// Returns the names of the five sub-objects of a bouwdeel, in the order soort, patroon,
    /// opbouw, merkserie, kenmerk. Each class must occur exactly once. A count of zero or of two or
    /// more throws, and the out values assigned before the failure are lost with the exception.
    /// </summary>
    public void GeefBouwdeelDeelObjecten(Guid BouwdeelId, out string Soort, out string Patroon, out string Opbouw, out string MerkSerie, out string Kenmerk) {
      if (mGebouwModel == null) throw new DhException("Er is nog geen gebouwmodel geopend");
      DhDbObject o = mGebouwModel[BouwdeelId];
      if (!(o is DhInstantie)) throw new DhException("Object is geen instantie in het gebouwmodel");
      DhInstantie bouwdeel = o as DhInstantie;
      if (bouwdeel.Klasse != DhDbKlasseEnum.BD) throw new DhException(BouwdeelId.ToString() + " is geen bouwdeel");
      // The same local list is reused for each class; every call to GeefDeelObjecten replaces it
      // before its count is checked.
      DhDbObjectenLijst deelObjects = bouwdeel.GeefDeelObjecten(DhDbKlasseEnum.BDSO);
      if (deelObjects.Count != 1) throw new DhException("Bouwdeel instantie heeft geen soort");
      Soort = deelObjects[0].Naam;
      deelObjects = bouwdeel.GeefDeelObjecten(DhDbKlasseEnum.BDPA);
      if (deelObjects.Count != 1) throw new DhException("Bouwdeel instantie heeft geen patroon");
      Patroon = deelObjects[0].Naam;
      deelObjects = bouwdeel.GeefDeelObjecten(DhDbKlasseEnum.BDOPB);
      if (deelObjects.Count != 1) throw new DhException("Bouwdeel instantie heeft geen opbouw");
      Opbouw = deelObjects[0].Naam;
      deelObjects = bouwdeel.GeefDeelObjecten(DhDbKlasseEnum.BDMS);
      if (deelObjects.Count != 1) throw new DhException("Bouwdeel instantie heeft geen merkserie");
      MerkSerie = deelObjects[0].Naam;
      deelObjects = bouwdeel.GeefDeelObjecten(DhDbKlasseEnum.BDKM);
      if (deelObjects.Count != 1) throw new DhException("Bouwdeel instantie heeft geen kenmerk");
      Kenmerk = deelObjects[0].Naam;
    }

    /// <summary>
    /// Generic single-class form of GeefBouwdeelDeelObjecten. Klasse may be any class value, and it
    /// still requires exactly one matching sub-object. For example, passing BDPA returns the same
    /// name as the Patroon output of the five-part method.
    /// </summary>
    public string GeefBouwdeelDeelObjectNaam(Guid BouwdeelId, DhDbKlasseEnum Klasse) {
      if (mGebouwModel == null) throw new DhException("Er is nog geen gebouwmodel geopend");
      // Uses `as` plus a null check, which has the same effect as the `is` test in the other
      // methods: a missing id and a non-instance both land on the first exception.
      DhInstantie bouwdeel = mGebouwModel[BouwdeelId] as DhInstantie;
      if (bouwdeel == null) throw new DhException("Object is geen instantie in het gebouwmodel");
      if (bouwdeel.Klasse != DhDbKlasseEnum.BD) throw new DhException("Object is geen bouwdeel in het gebouwmodel");
      DhDbObjectenLijst deelObjects = bouwdeel.GeefDeelObjecten(Klasse);
      if (deelObjects.Count != 1) throw new DhException("Instantie heeft het gewenste deelobjecttype niet");
      return deelObjects[0].Naam;
    }

    /// <summary>
    /// Collects the bouwdelen of a ruimte, constructie, gat or knooplijn through the standard
    /// relation mStandaardRelatie. In a Stramien model a constructie also contributes its
    /// sub-instances.
    /// </summary>
    public DhBasisGuidLijst GeefRuimteConstructieGatKnooplijnBouwdelen(Guid RuimteOfConstructieOfGatOfKnooplijnId) {
      if (mGebouwModel == null) throw new DhException("Er is nog geen gebouwmodel geopend");
      DhDbObject o = mGebouwModel[RuimteOfConstructieOfGatOfKnooplijnId];
      DhInstantie obj = o as DhInstantie;
      if (obj == null) throw new DhException("Object " + RuimteOfConstructieOfGatOfKnooplijnId.ToString() + " niet gevonden");
      if (obj.Klasse != DhDbKlasseEnum.RU && obj.Klasse != DhDbKlasseEnum.CON && obj.Klasse != DhDbKlasseEnum.GAT && obj.Klasse != DhDbKlasseEnum.KL) throw new DhException(RuimteOfConstructieOfGatOfKnooplijnId.ToString() + " is geen ruimte, constructie, gat of knoooplijn");
      // Only in a Stramien model does the result go beyond the plain relation lookup; for every
      // other ModelType the method returns GeefRelaties directly.
      if (ModelType == InstantiesModelType.Stramien) {
        DhBasisGuidLijst result = new DhBasisGuidLijst();
        // Fixed id passed as the third argument of both GeefInstantieSubInstanties calls below;
        // both calls use this same value.
        Guid faserenOpbouwId = new Guid("a4b6cc2d-25ac-47c5-9b77-a98e2f7661b8");
        // Sub-instances are only collected for a constructie. A ruimte, gat or knooplijn in a
        // Stramien model gets just the relation list. For a CON the result order is BD
        // sub-instances, then BDG sub-instances, then related BD objects.
        if (obj.Klasse == DhDbKlasseEnum.CON) {
          result.AddRange(GeefInstantieSubInstanties(obj.ObjectId, DhDbKlasseEnum.BD, faserenOpbouwId));
          result.AddRange(GeefInstantieSubInstanties(obj.ObjectId, DhDbKlasseEnum.BDG, faserenOpbouwId));
        }
        result.AddRange(GeefRelaties(obj, DhDbKlasseEnum.BD, mStandaardRelatie));
        return result;
      }
      return GeefRelaties(obj, DhDbKlasseEnum.BD, mStandaardRelatie);
    }

    /// <summary>
    /// Same target checks as the parameterless overload, but it uses the given RelatieId instead of
    /// mStandaardRelatie and never adds Stramien sub-instances.
    /// </summary>
    public DhBasisGuidLijst GeefRuimteConstructieGatKnooplijnBouwdelen(Guid RuimteOfConstructieOfGatOfKnooplijnId, Guid RelatieId) {
      if (mGebouwModel == null) throw new DhException("Er is nog geen gebouwmodel geopend");
      DhInstantie obj = mGebouwModel[RuimteOfConstructieOfGatOfKnooplijnId] as DhInstantie;
      if (obj == null) throw new DhException("Object " + RuimteOfConstructieOfGatOfKnooplijnId.ToString() + " niet gevonden");
      if (obj.Klasse != DhDbKlasseEnum.RU && obj.Klasse != DhDbKlasseEnum.CON && obj.Klasse != DhDbKlasseEnum.GAT && obj.Klasse != DhDbKlasseEnum.KL) throw new DhException(RuimteOfConstructieOfGatOfKnooplijnId.ToString() + " is geen ruimte, constructie, gat of knoooplijn");
      return GeefRelaties(obj, DhDbKlasseEnum.BD, RelatieId);
    }

    /// <summary>
    /// Resolves RelatieNaam in the target object's items and then behaves like the RelatieId
    /// overload with that item's ObjectId. A name that does not resolve to a DhItemOpbouw throws.
    /// </summary>
    public DhBasisGuidLijst GeefRuimteConstructieGatKnooplijnBouwdelen(Guid RuimteOfConstructieOfGatOfKnooplijnId, string RelatieNaam) {
      if (mGebouwModel == null) throw new DhException("Er is nog geen gebouwmodel geopend");
      DhInstantie obj = mGebouwModel[RuimteOfConstructieOfGatOfKnooplijnId] as DhInstantie;
      if (obj == null) throw new DhException("Object " + RuimteOfConstructieOfGatOfKnooplijnId.ToString() + " niet gevonden");
      if (obj.Klasse != DhDbKlasseEnum.RU && obj.Klasse != DhDbKlasseEnum.CON && obj.Klasse != DhDbKlasseEnum.GAT && obj.Klasse != DhDbKlasseEnum.KL) throw new DhException(RuimteOfConstructieOfGatOfKnooplijnId.ToString() + " is geen ruimte, constructie, gat of knoooplijn");
      DhItemOpbouw relatieObk = obj.Items[RelatieNaam] as DhItemOpbouw;
      if (relatieObk == null) throw new DhException("Object " + RuimteOfConstructieOfGatOfKnooplijnId.ToString() + " kent geen relatie " + RelatieNaam);

      return GeefRelaties(obj, DhDbKlasseEnum.BD, relatieObk.ObjectId);
    }

    /// <summary>
    /// Finds the bouwdelen linked to an onderdeel. KoppelOnderdeel stores the relation on the
    /// bouwdeel side, so the lookup runs backwards with GeefRelatiesTerug over the class list {BD}
    /// and mStandaardRelatie.
    /// </summary>
    public DhBasisGuidLijst GeefOnderdeelBouwdelen(Guid OnderdeelId) {
      if (mGebouwModel == null) throw new DhException("Er is nog geen gebouwmodel geopend");
      DhInstantie obj = mGebouwModel[OnderdeelId] as DhInstantie;
      if (obj == null) throw new DhException("Object " + OnderdeelId.ToString() + " niet gevonden");
      if (obj.Klasse != DhDbKlasseEnum.OD) throw new DhException(OnderdeelId.ToString() + " is geen onderdeel");
      // The list holds a single class, BD, so only bouwdelen are returned even when ruimtes,
      // knooplijnen or other onderdelen also point at this onderdeel.
      List<DhDbKlasseEnum> lijst = new List<DhDbKlasseEnum>();
      lijst.Add(DhDbKlasseEnum.BD);
      return GeefRelatiesTerug(obj, lijst, mStandaardRelatie, true, true);
    }

    /// <summary>
    /// Same as the overload above, but with a caller-supplied relation id in place of
    /// mStandaardRelatie; the two boolean arguments are passed unchanged.
    /// </summary>
    public DhBasisGuidLijst GeefOnderdeelBouwdelen(Guid OnderdeelId, Guid RelatieId) {
      if (mGebouwModel == null) throw new DhException("Er is nog geen gebouwmodel geopend");
      DhInstantie obj = mGebouwModel[OnderdeelId] as DhInstantie;
      if (obj == null) throw new DhException("Object " + OnderdeelId.ToString() + " niet gevonden");
      if (obj.Klasse != DhDbKlasseEnum.OD) throw new DhException(OnderdeelId.ToString() + " is geen onderdeel");
      List<DhDbKlasseEnum> lijst = new List<DhDbKlasseEnum>();
      lijst.Add(DhDbKlasseEnum.BD);
      return GeefRelatiesTerug(obj, lijst, RelatieId, true, true);
    }

    /// <summary>
    /// Uses the GeefRelatiesTerug overload that takes one class and a relation name. The name is
    /// not checked here against the onderdeel's own items, unlike the RelatieNaam overloads that
    /// work forwards.
    /// </summary>
    public DhBasisGuidLijst GeefOnderdeelBouwdelen(Guid OnderdeelId, string RelatieNaam) {
      if (mGebouwModel == null) throw new DhException("Er is nog geen gebouwmodel geopend");
      DhInstantie obj = mGebouwModel[OnderdeelId] as DhInstantie;
      if (obj == null) throw new DhException("Object " + OnderdeelId.ToString() + " niet gevonden");
      if (obj.Klasse != DhDbKlasseEnum.OD) throw new DhException(OnderdeelId.ToString() + " is geen onderdeel");
      return GeefRelatiesTerug(obj, DhDbKlasseEnum.BD, RelatieNaam);
    }

    /// <summary>
    /// Creates a new onderdeel instance from five sub-object names and optionally gives it a
    /// location. Each name is resolved with ZoekDeelObject in its own OD class, and any Guid.Empty
    /// result throws with the part that failed. The five ids, in fixed order, then select the
    /// onderdeel class through ZoekBouwObject and become the parts of the new DhInstantieDefinitie.
    /// </summary>
    public Guid VoegOnderdeelToe(string Soort, string Patroon, string Opbouw, string MerkSerie, string Kenmerk, IDhGeElement Volume) {
      if (mGebouwModel == null) throw new DhException("Er is nog geen gebouwmodel geopend");
      // Collects the resolved part ids in the order soort, patroon, opbouw, merkserie, kenmerk.
      // The same list is later both the search key for ZoekBouwObject and the part list of the new
      // instance.
      DhBasisGuidLijst deelOntbrekend = new DhBasisGuidLijst();
      // OmhullingsTypeId is reused for all five lookups; it only holds the last resolved id while
      // that id is checked and added.
      Guid OmhullingsTypeId = ZoekDeelObject(DhDbKlasseEnum.ODSO, Soort);
      if (OmhullingsTypeId == Guid.Empty) throw new DhException("Onderdeel Soort " + Soort + " niet gevonden");
      deelOntbrekend.Add(OmhullingsTypeId);
      OmhullingsTypeId = ZoekDeelObject(DhDbKlasseEnum.ODPA, Patroon);
      if (OmhullingsTypeId == Guid.Empty) throw new DhException("Onderdeel Patroon " + Patroon + " niet gevonden");
      deelOntbrekend.Add(OmhullingsTypeId);
      OmhullingsTypeId = ZoekDeelObject(DhDbKlasseEnum.ODOPB, Opbouw);
      if (OmhullingsTypeId == Guid.Empty) throw new DhException("Onderdeel Opbouw " + Opbouw + " niet gevonden");
      deelOntbrekend.Add(OmhullingsTypeId);
      OmhullingsTypeId = ZoekDeelObject(DhDbKlasseEnum.ODMS, MerkSerie);
      if (OmhullingsTypeId == Guid.Empty) throw new DhException("Onderdeel MerkSerie " + MerkSerie + " niet gevonden");
      deelOntbrekend.Add(OmhullingsTypeId);
      OmhullingsTypeId = ZoekDeelObject(DhDbKlasseEnum.ODKM, Kenmerk);
      if (OmhullingsTypeId == Guid.Empty) throw new DhException("Onderdeel Kenmerk " + Kenmerk + " niet gevonden");
      deelOntbrekend.Add(OmhullingsTypeId);

      DhModel gebouwModel = mGebouwModel;
      // All five names may exist on their own and the call still throws here when no OD class
      // combines exactly these parts.
      Guid klasseId = ZoekBouwObject(DhDbKlasseEnum.OD, deelOntbrekend);
      if (klasseId == Guid.Empty) throw new DhException("Onderdeel met Soort " + Soort + " Patroon " + Patroon + " Opbouw " + Opbouw + " MerkSerie " + MerkSerie + " Kenmerk " + Kenmerk + " niet gevonden");
      DhInstantie onderdeel = new DhInstantieDefinitie(gebouwModel, klasseId, deelOntbrekend);
      // The new instance is flagged DhNieuw right after construction; the method returns its
      // ObjectId, which callers then pass to KoppelOnderdeel.
      onderdeel.WijzigStatus = eWijzigStatus.DhNieuw;
      // A null Volume creates the onderdeel without a location property, so a later location read
      // for it has nothing to find.
      if (Volume != null) {
        DhGeElement lokatie = Volume as DhGeElement;
        MaakLokatieEigenschap(onderdeel, lokatie);
      }
      return onderdeel.ObjectId;
    }

    /// <summary>
    /// Id-based variant of VoegOnderdeelToe. BouwObjectId must itself be an OD object and is used
    /// directly as the class of the new instance, so ZoekBouwObject is not consulted. Each part id
    /// is checked against its exact OD sub-class in the same fixed order. No location is set, and
    /// the new id is returned.
    /// </summary>
    public Guid VoegOnderdeelToe(Guid BouwObjectId, Guid SoortId, Guid PatroonId, Guid OpbouwId, Guid MerkSerieId, Guid KenmerkId) {
      if (mGebouwModel == null) throw new DhException("Er is nog geen gebouwmodel geopend");
      // A single local o is reused to fetch and check each id in turn; the class tests read
      // o.Klasse, so every null check must come before them.
      DhDbObject o = mGebouwModel[BouwObjectId];
      if (o == null) throw new DhException("Object " + BouwObjectId.ToString() + " niet gevonden");
      if (o.Klasse != DhDbKlasseEnum.OD) throw new DhException("Object " + BouwObjectId.ToString() + " is geen onderdeel");
      DhBasisGuidLijst deelOntbrekend = new DhBasisGuidLijst();
      o = mGebouwModel[SoortId];
      if (o == null) throw new DhException("Object " + SoortId.ToString() + " niet gevonden");
      if (o.Klasse != DhDbKlasseEnum.ODSO) throw new DhException("Object " + SoortId.ToString() + " is geen onderdeel soort");
      deelOntbrekend.Add(SoortId);
      o = mGebouwModel[PatroonId];
      if (o == null) throw new DhException("Object " + PatroonId.ToString() + " niet gevonden");
      if (o.Klasse != DhDbKlasseEnum.ODPA) throw new DhException("Object " + PatroonId.ToString() + " is geen patroon");
      deelOntbrekend.Add(PatroonId);
      o = mGebouwModel[OpbouwId];
      if (o == null) throw new DhException("Object " + OpbouwId.ToString() + " niet gevonden");
      if (o.Klasse != DhDbKlasseEnum.ODOPB) throw new DhException("Object " + OpbouwId.ToString() + " is geen onderdeel opbouw");
      deelOntbrekend.Add(OpbouwId);
      o = mGebouwModel[MerkSerieId];
      if (o == null) throw new DhException("Object " + MerkSerieId.ToString() + " niet gevonden");
      if (o.Klasse != DhDbKlasseEnum.ODMS) throw new DhException("Object " + MerkSerieId.ToString() + " is geen onderdeel merkserie");
      deelOntbrekend.Add(MerkSerieId);
      o = mGebouwModel[KenmerkId];
      if (o == null) throw new DhException("Object " + KenmerkId.ToString() + " niet gevonden");
      if (o.Klasse != DhDbKlasseEnum.ODKM) throw new DhException("Object " + KenmerkId.ToString() + " is geen onderdeel kenmerk");
      deelOntbrekend.Add(KenmerkId);
      DhInstantie onderdeel = new DhInstantieDefinitie(mGebouwModel, BouwObjectId, deelOntbrekend);
      onderdeel.WijzigStatus = eWijzigStatus.DhNieuw;
      return onderdeel.ObjectId;
    }

    /// <summary>
    /// Links an onderdeel to a bouwdeel, onderdeel, ruimte or knooplijn (laag).
    /// GeefObjectTypeRelatieId picks the relation type from the pair of classes, and the relation
    /// is added on laag, with the onderdeel as the related object.
    /// </summary>
    public void KoppelOnderdeel(Guid OnderdeelId, Guid RuimteKnooplijnBouwdeelOfOnderdeelId) {
      if (mGebouwModel == null) throw new DhException("Er is nog geen gebouwmodel geopend");
      DhDbObject o = mGebouwModel[OnderdeelId];
      if (!(o is DhInstantie)) throw new DhException("Object is geen instantie in het gebouwmodel");
      DhInstantie onderdeel = o as DhInstantie;
      if (onderdeel.Klasse != DhDbKlasseEnum.OD) throw new DhException(OnderdeelId.ToString() + " is geen onderdeel");
      DhInstantie laag = mGebouwModel[RuimteKnooplijnBouwdeelOfOnderdeelId] as DhInstantie;
      if (laag == null) throw new DhException("Object " + RuimteKnooplijnBouwdeelOfOnderdeelId.ToString() + " niet gevonden");
      // The accepted set differs from the bouwdeel methods: here BD and OD are allowed and CON and
      // GAT are not, so an onderdeel cannot be linked directly to a constructie or gat.
      if (laag.Klasse != DhDbKlasseEnum.BD && laag.Klasse != DhDbKlasseEnum.OD && laag.Klasse != DhDbKlasseEnum.RU && laag.Klasse != DhDbKlasseEnum.KL) throw new DhException(RuimteKnooplijnBouwdeelOfOnderdeelId.ToString() + " is geen ruimte, knooplijn, bouwdeel of onderdeel");
      Guid relatieTypeId = GeefObjectTypeRelatieId(laag.Klasse, DhDbKlasseEnum.OD);
      // Guid.Empty means the class pair has no relation type. The call throws instead of adding a
      // relation with an empty type.
      if (relatieTypeId == Guid.Empty) throw new DhException("Relatie tussen ruimte, knooplijn, bouwdeel of onderdeel en onderdeel ontbreekt");

      VoegRelatieToe(laag, relatieTypeId, onderdeel);
    }

    /// <summary>
    /// Variant with an explicit relation id. The id must exist as a DhItemOpbouw in laag's items;
    /// that lookup is only a check, and the original RelatieId is what VoegRelatieToe receives.
    /// </summary>
    public void KoppelOnderdeel(Guid OnderdeelId, Guid RelatieId, Guid RuimteKnooplijnBouwdeelOfOnderdeelId) {
      if (mGebouwModel == null) throw new DhException("Er is nog geen gebouwmodel geopend");
      DhDbObject o = mGebouwModel[OnderdeelId];
      if (!(o is DhInstantie)) throw new DhException("Object is geen instantie in het gebouwmodel");
      DhInstantie onderdeel = o as DhInstantie;
      if (onderdeel.Klasse != DhDbKlasseEnum.OD) throw new DhException(OnderdeelId.ToString() + " is geen onderdeel");
      DhInstantie laag = mGebouwModel[RuimteKnooplijnBouwdeelOfOnderdeelId] as DhInstantie;
      if (laag == null) throw new DhException("Object " + RuimteKnooplijnBouwdeelOfOnderdeelId.ToString() + " niet gevonden");
      if (laag.Klasse != DhDbKlasseEnum.BD && laag.Klasse != DhDbKlasseEnum.OD && laag.Klasse != DhDbKlasseEnum.RU && laag.Klasse != DhDbKlasseEnum.KL) throw new DhException(RuimteKnooplijnBouwdeelOfOnderdeelId.ToString() + " is geen ruimte, knooplijn, bouwdeel of onderdeel");
      DhItemOpbouw relatieObk = laag.Items[RelatieId] as DhItemOpbouw;
      if (relatieObk == null) throw new DhException("Object " + RuimteKnooplijnBouwdeelOfOnderdeelId.ToString() + " kent geen relatie " + RelatieId.ToString());

      VoegRelatieToe(laag, RelatieId, onderdeel);
    }

    /// <summary>
    /// Variant with a relation name. The name is resolved in laag's items, and the item's ObjectId
    /// becomes the relation id, as in OntkoppelBouwdeel.
    /// </summary>
    public void KoppelOnderdeel(Guid OnderdeelId, string RelatieNaam, Guid RuimteKnooplijnBouwdeelOfOnderdeelId) {
      if (mGebouwModel == null) throw new DhException("Er is nog geen gebouwmodel geopend");
      DhDbObject o = mGebouwModel[OnderdeelId];
      if (!(o is DhInstantie)) throw new DhException("Object is geen instantie in het gebouwmodel");
      DhInstantie onderdeel = o as DhInstantie;
      if (onderdeel.Klasse != DhDbKlasseEnum.OD) throw new DhException(OnderdeelId.ToString() + " is geen onderdeel");
      DhInstantie laag = mGebouwModel[RuimteKnooplijnBouwdeelOfOnderdeelId] as DhInstantie;
      if (laag == null) throw new DhException("Object " + RuimteKnooplijnBouwdeelOfOnderdeelId.ToString() + " niet gevonden");
      if (laag.Klasse != DhDbKlasseEnum.BD && laag.Klasse != DhDbKlasseEnum.OD && laag.Klasse != DhDbKlasseEnum.RU && laag.Klasse != DhDbKlasseEnum.KL) throw new DhException(RuimteKnooplijnBouwdeelOfOnderdeelId.ToString() + " is geen ruimte, knooplijn, bouwdeel of onderdeel");
      DhItemOpbouw relatieObk = laag.Items[RelatieNaam] as DhItemOpbouw;
      if (relatieObk == null) throw new DhException("Object " + RuimteKnooplijnBouwdeelOfOnderdeelId.ToString() + " kent geen relatie " + RelatieNaam);
      VoegRelatieToe(laag, relatieObk.ObjectId, onderdeel);
    }

    /// <summary>
    /// Reverse of the two-argument KoppelOnderdeel. It derives the relation type from the same
    /// class pair, so it only removes links made under that type, not links made through an
    /// explicit RelatieId or RelatieNaam of another type.
    /// </summary>
    public void OntkoppelOnderdeel(Guid OnderdeelId, Guid RuimteKnooplijnBouwdeelOfOnderdeelId) {
      if (mGebouwModel == null) throw new DhException("Er is nog geen gebouwmodel geopend");
      DhDbObject o = mGebouwModel[OnderdeelId];
      if (!(o is DhInstantie)) throw new DhException("Object is geen instantie in het gebouwmodel");
      DhInstantie onderdeel = o as DhInstantie;
      if (onderdeel.Klasse != DhDbKlasseEnum.OD) throw new DhException(OnderdeelId.ToString() + " is geen onderdeel");
      DhInstantie laag = mGebouwModel[RuimteKnooplijnBouwdeelOfOnderdeelId] as DhInstantie;
      if (laag == null) throw new DhException("Object " + RuimteKnooplijnBouwdeelOfOnderdeelId.ToString() + " niet gevonden");
      if (laag.Klasse != DhDbKlasseEnum.BD && laag.Klasse != DhDbKlasseEnum.OD && laag.Klasse != DhDbKlasseEnum.RU && laag.Klasse != DhDbKlasseEnum.KL) throw new DhException(RuimteKnooplijnBouwdeelOfOnderdeelId.ToString() + " is geen ruimte, knooplijn, bouwdeel of onderdeel");
      Guid relatieTypeId = GeefObjectTypeRelatieId(laag.Klasse, DhDbKlasseEnum.OD);
      if (relatieTypeId == Guid.Empty) throw new DhException("Relatie tussen ruimte, bouwdeel, knooplijn of onderdeel en onderdeel ontbreekt");
      VerwijderRelatie(laag, relatieTypeId, onderdeel);
    }
  }
}
