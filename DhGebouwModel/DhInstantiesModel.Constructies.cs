/*
 * Lets scripts create constructions, link and unlink them to rooms, read and set their location
 * geometry, and query RU, CON and KL instances in the open building model. Every public method
 * first checks that mGebouwModel is set, looks up its Guid arguments in that model and checks each
 * object's Klasse before doing anything. The real work is handed to shared helpers of this partial
 * class: ZoekDeelObject and ZoekBouwObject for resolving definitions, VoegRelatieToe and
 * VerwijderRelatie for links, MaakLokatieEigenschap and GeefLokatieEigenschap for geometry, and
 * GeefRelaties, GeefRelatiesTerug and GeefInstantiesVanType for queries. Most operations have
 * three overloads, which pick the relation through mStandaardRelatie, an explicit relation Guid,
 * or a relation name.
 */
using DorviNo;
using DhGeometrie;
using LorsaLin;
using DhObject;
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace DhGebouwModel

{
    public partial class DhInstantiesModel
    {
        #region Programmeerinterface voor script onderdeel zon op de gevel

        /// <summary>
        /// Returns the RU objects related to an OD instance through mStandaardRelatie. It validates
        /// the object, builds a class filter that holds only RU, and passes that filter to
        /// GeefRelatiesTerug together with the source object and the relation.
        /// </summary>
        public DhBasisGuidLijst GeefOnderdeelRuimtes(Guid OnderdeelId)
        {
            // Every public method in this file opens with this guard, so calling any of them
            // before a building model is opened throws a DhException instead of a
            // NullReferenceException.
            if (mGebouwModel == null) { throw new DhException("Er is nog geen gebouwmodel geopend"); }
            // The "as" cast gives null both for an unknown Guid and for an object that is not a
            // DhInstantie, so the next line reports both cases as "not found".
            DhInstantie vOnderdeel = mGebouwModel[OnderdeelId] as DhInstantie;
            if (vOnderdeel == null) { throw new DhException("Object " + OnderdeelId.ToString() + " niet gevonden"); }
            if (vOnderdeel.Klasse != DhDbKlasseEnum.OD) { throw new DhException(OnderdeelId.ToString() + " is geen onderdeel"); }
            // GeefRelatiesTerug takes a list of classes as its filter. A one-element list
            // restricts the result to RU objects only.
            List<DhDbKlasseEnum> vAlleen = new List<DhDbKlasseEnum>();
            vAlleen.Add(DhDbKlasseEnum.RU);
            return GeefRelatiesTerug(vOnderdeel, vAlleen, mStandaardRelatie, true, true);
        }

        /// <summary>
        /// Same lookup as the overload above, but the caller picks the relation by Guid instead of
        /// using mStandaardRelatie.
        /// </summary>
        public DhBasisGuidLijst GeefOnderdeelRuimtes(Guid OnderdeelId, Guid RelatieId)
        {
            if (mGebouwModel == null) { throw new DhException("Er is nog geen gebouwmodel geopend"); }
            DhInstantie vOnderdeel = mGebouwModel[OnderdeelId] as DhInstantie;
            if (vOnderdeel == null) { throw new DhException("Object " + OnderdeelId.ToString() + " niet gevonden"); }
            if (vOnderdeel.Klasse != DhDbKlasseEnum.OD) { throw new DhException(OnderdeelId.ToString() + " is geen onderdeel"); }
            List<DhDbKlasseEnum> vAlleen = new List<DhDbKlasseEnum>();
            vAlleen.Add(DhDbKlasseEnum.RU);
            return GeefRelatiesTerug(vOnderdeel, vAlleen, RelatieId, true, true);
        }

        /// <summary>
        /// Picks the relation by name. It uses the GeefRelatiesTerug overload that takes a single
        /// class and the relation name, so no filter list is built and the two boolean flags are
        /// not passed.
        /// </summary>
        public DhBasisGuidLijst GeefOnderdeelRuimtes(Guid OnderdeelId, string RelatieNaam)
        {
            if (mGebouwModel == null) { throw new DhException("Er is nog geen gebouwmodel geopend"); }
            DhInstantie vOnderdeel = mGebouwModel[OnderdeelId] as DhInstantie;
            if (vOnderdeel == null) { throw new DhException("Object " + OnderdeelId.ToString() + " niet gevonden"); }
            if (vOnderdeel.Klasse != DhDbKlasseEnum.OD) { throw new DhException(OnderdeelId.ToString() + " is geen onderdeel"); }
            // RelatieNaam is passed on unchanged. It is not first resolved through the object's
            // Items, unlike GeefRuimteConstructies(Guid, string).
            return GeefRelatiesTerug(vOnderdeel, DhDbKlasseEnum.RU, RelatieNaam);
        }

        #endregion


        #region Programmeerinterface voor script materiaal op de gevel

        /// <summary>
        /// Same flow as GeefOnderdeelRuimtes, but the source object must have Klasse MAT instead of
        /// OD. The result is still filtered to RU objects and uses mStandaardRelatie.
        /// </summary>
        public DhBasisGuidLijst GeefMateriaalRuimtes(Guid MateriaalId)
        {
            if (mGebouwModel == null) { throw new DhException("Er is nog geen gebouwmodel geopend"); }
            DhInstantie vMateriaal = mGebouwModel[MateriaalId] as DhInstantie;
            if (vMateriaal == null) { throw new DhException("Object " + MateriaalId.ToString() + " niet gevonden"); }
            if (vMateriaal.Klasse != DhDbKlasseEnum.MAT) { throw new DhException(MateriaalId.ToString() + " is geen materiaal"); }
            List<DhDbKlasseEnum> vAlleen = new List<DhDbKlasseEnum>();
            vAlleen.Add(DhDbKlasseEnum.RU);
            return GeefRelatiesTerug(vMateriaal, vAlleen, mStandaardRelatie, true, true);
        }

        /// <summary>
        /// MAT variant with an explicit relation Guid, passed straight to GeefRelatiesTerug.
        /// </summary>
        public DhBasisGuidLijst GeefMateriaalRuimtes(Guid MateriaalId, Guid RelatieId)
        {
            if (mGebouwModel == null) { throw new DhException("Er is nog geen gebouwmodel geopend"); }
            DhInstantie vMateriaal = mGebouwModel[MateriaalId] as DhInstantie;
            if (vMateriaal == null) { throw new DhException("Object " + MateriaalId.ToString() + " niet gevonden"); }
            if (vMateriaal.Klasse != DhDbKlasseEnum.MAT) { throw new DhException(MateriaalId.ToString() + " is geen Materiaal"); }
            List<DhDbKlasseEnum> vAlleen = new List<DhDbKlasseEnum>();
            vAlleen.Add(DhDbKlasseEnum.RU);
            return GeefRelatiesTerug(vMateriaal, vAlleen, RelatieId, true, true);
        }

        /// <summary>
        /// MAT variant with a relation name, using the single-class GeefRelatiesTerug overload.
        /// </summary>
        public DhBasisGuidLijst GeefMateriaalRuimtes(Guid MateriaalId, string RelatieNaam)
        {
            if (mGebouwModel == null) { throw new DhException("Er is nog geen gebouwmodel geopend"); }
            DhInstantie vMateriaal = mGebouwModel[MateriaalId] as DhInstantie;
            if (vMateriaal == null) { throw new DhException("Object " + MateriaalId.ToString() + " niet gevonden"); }
            if (vMateriaal.Klasse != DhDbKlasseEnum.MAT) { throw new DhException(MateriaalId.ToString() + " is geen materiaal"); }
            return GeefRelatiesTerug(vMateriaal, DhDbKlasseEnum.RU, RelatieNaam);
        }

        #endregion

        #region Constructies bij model behorende methodes

        /// <summary>
        /// Creates a construction instance from four part names plus optional geometry. Each name
        /// is resolved to a part object of its own class, then ZoekBouwObject looks for a CON
        /// definition that matches all four. A new DhInstantieDefinitie is built from that
        /// definition, and its ObjectId is returned.
        /// </summary>
        public Guid VoegConstructieToe(string Soort, string SoortType, string Vorm, string Kenmerk, IDhGeometrie.IDhGeElement Oppervlak)
        {
            if (mGebouwModel == null) { throw new DhException("Er is nog geen gebouwmodel geopend"); }
            // vLijst collects the part Guids in a fixed order: CONSO, CONST, CONVO, CONKM. The
            // same list is used both to find the definition and to build the instance.
            DhBasisGuidLijst vLijst = new DhBasisGuidLijst();
            // ZoekDeelObject returns Guid.Empty when it finds no match, so each of the four
            // lookups is checked at once. The first name that fails stops the call, and nothing
            // has been created yet at that point.
            Guid vId = ZoekDeelObject(DhDbKlasseEnum.CONSO, Soort);
            if (vId == Guid.Empty) { throw new DhException("Constructie Soort " + Soort + " niet gevonden"); }
            vLijst.Add(vId);
            vId = ZoekDeelObject(DhDbKlasseEnum.CONST, SoortType);
            if (vId == Guid.Empty) { throw new DhException("Constructie Soort type " + SoortType + " niet gevonden"); }
            vLijst.Add(vId);
            vId = ZoekDeelObject(DhDbKlasseEnum.CONVO, Vorm);
            if (vId == Guid.Empty) { throw new DhException("Constructie Vorm " + Vorm + " niet gevonden"); }
            vLijst.Add(vId);
            vId = ZoekDeelObject(DhDbKlasseEnum.CONKM, Kenmerk);
            if (vId == Guid.Empty) { throw new DhException("Constructie Kenmerk " + Kenmerk + " niet gevonden"); }
            vLijst.Add(vId);
            // Only a CON definition that fits the whole combination is accepted. If each of the
            // four names exists but no definition combines them, the call throws with all four
            // names in the message.
            Guid vDefinitie = ZoekBouwObject(DhDbKlasseEnum.CON, vLijst);
            if (vDefinitie == Guid.Empty) { throw new DhException("Constructie met Soort " + Soort + " Soort type " + SoortType + " Vorm " + Vorm + " Kenmerk " + Kenmerk + " niet gevonden"); }
            DhInstantie vConstructie = new DhInstantieDefinitie(mGebouwModel, vDefinitie, vLijst);
            // Marks the new instance with DhNieuw so it is known as newly added.
            vConstructie.WijzigStatus = eWijzigStatus.DhNieuw;
            // Geometry is optional. When Oppervlak is null the instance gets no location property,
            // and GeefConstructieLokatie will later return null for it.
            if (Oppervlak != null)
            {
                // MaakLokatieEigenschap takes the concrete DhGeElement, so the interface argument
                // is cast to that class first.
                DhGeElement vElement = Oppervlak as DhGeometrie.DhGeElement;
                MaakLokatieEigenschap(vConstructie, vElement);
            }
            return vConstructie.ObjectId;
        }

        /// <summary>
        /// Guid-based variant. Each Guid must name an existing object of the expected class:
        /// BouwObjectId must be CON, and the four part ids must be CONSO, CONST, CONVO and CONKM.
        /// No ZoekBouwObject check is done that the parts match the definition, and no location is
        /// set.
        /// </summary>
        public Guid VoegConstructieToe(Guid BouwObjectId, Guid SoortId, Guid SoortTypeId, Guid VormId, Guid KenmerkId)
        {
            if (mGebouwModel == null) { throw new DhException("Er is nog geen gebouwmodel geopend"); }
            // vId is reused for each looked-up object in turn. Only its null state and Klasse are
            // read before the Guid itself is added to vLijst.
            DhDbObject vId = mGebouwModel[BouwObjectId];
            if (vId == null) { throw new DhException("Object " + BouwObjectId.ToString() + " niet gevonden"); }
            if (vId.Klasse != DhDbKlasseEnum.CON) { throw new DhException("Object " + BouwObjectId.ToString() + " is geen constructie"); }
            DhBasisGuidLijst vLijst = new DhBasisGuidLijst();
            vId = mGebouwModel[SoortId];
            if (vId == null) { throw new DhException("Object " + SoortId.ToString() + " niet gevonden"); }
            if (vId.Klasse != DhDbKlasseEnum.CONSO) { throw new DhException("Object "+SoortId.ToString()+" is geen constructie soort");}
            vLijst.Add(SoortId);
            vId = mGebouwModel[SoortTypeId];
            if (vId == null) { throw new DhException("Object " + SoortTypeId.ToString() + " niet gevonden"); }
            if (vId.Klasse != DhDbKlasseEnum.CONST) { throw new DhException("Object "+SoortTypeId.ToString()+" is geen constructie soort type"); }
            vLijst.Add(SoortTypeId);
            vId = mGebouwModel[VormId];
            if (vId == null) { throw new DhException("Object " + VormId.ToString() + " niet gevonden"); }
            if (vId.Klasse != DhDbKlasseEnum.CONVO) { throw new DhException("Object "+VormId.ToString()+" is geen constructie vorm");}
            vLijst.Add(VormId);
            vId = mGebouwModel[KenmerkId];
            if (vId == null) { throw new DhException("Object " + KenmerkId.ToString() + " niet gevonden"); }
            if (vId.Klasse != DhDbKlasseEnum.CONKM) { throw new DhException("Object "+KenmerkId.ToString()+" is geen constructie kenmerk"); }
            vLijst.Add(KenmerkId);
            // BouwObjectId is passed here as the definition, in the same position where the
            // name-based overload passes the result of ZoekBouwObject.
            DhInstantie vConstructie = new DhInstantieDefinitie(mGebouwModel, BouwObjectId, vLijst);
            vConstructie.WijzigStatus = eWijzigStatus.DhNieuw;
            return vConstructie.ObjectId;
        }

        /// <summary>
        /// Links a CON instance to an RU instance. The relation Guid comes from
        /// GeefObjectTypeRelatieId for the RU/CON class pair. VoegRelatieToe then gets the room as
        /// source and the construction as target.
        /// </summary>
        public void KoppelConstructie(Guid ConstructieId, Guid RuimteId)
        {
            if (mGebouwModel == null) { throw new DhException("Er is nog geen gebouwmodel geopend"); }
            // The "is" test rules out both an unknown Guid and a non-instance object. After it,
            // the "as" cast on the next line cannot give null, so no separate null check is needed
            // for vRuimte.
            if (!(mGebouwModel[RuimteId] is DhInstantie)) { throw new DhException("Object is geen instantie in het gebouwmodel"); }
            DhInstantie vRuimte = mGebouwModel[RuimteId] as DhInstantie;
            if (vRuimte.Klasse != DhDbKlasseEnum.RU) { throw new DhException(RuimteId.ToString() + " is geen ruimte"); }
            DhInstantie vConstructie = mGebouwModel[ConstructieId] as DhInstantie;
            if (vConstructie == null) { throw new DhException("Object " + ConstructieId.ToString() + " niet gevonden"); }
            if (vConstructie.Klasse != DhDbKlasseEnum.CON) { throw new DhException(ConstructieId.ToString() + " is geen constructie"); }
            // Guid.Empty means the model has no relation defined between RU and CON, so the link
            // is refused with an exception.
            Guid vInrichtingId = GeefObjectTypeRelatieId(DhDbKlasseEnum.RU, DhDbKlasseEnum.CON);
            if (vInrichtingId == Guid.Empty) { throw new DhException("Relatie tussen ruimte en constructie ontbreekt"); }
            VoegRelatieToe(vRuimte, vInrichtingId, vConstructie);
        }

        /// <summary>
        /// Links using a relation the room itself holds. RelatieId is the key into vRuimte.Items,
        /// and the DhItemOpbouw found there gives the relation Guid that VoegRelatieToe actually
        /// uses.
        /// </summary>
        public void KoppelConstructie(Guid ConstructieId, Guid RelatieId, Guid RuimteId)
        {
            if (mGebouwModel == null) { throw new DhException("Er is nog geen gebouwmodel geopend"); }
            // In this overload the "is" pre-check guards the construction, and the room gets the
            // null check after its "as" cast.
            if (!(mGebouwModel[ConstructieId] is DhInstantie)) { throw new DhException("Object is geen instantie in het gebouwmodel"); }
            DhInstantie vConstructie = mGebouwModel[ConstructieId] as DhInstantie;
            if (vConstructie.Klasse != DhDbKlasseEnum.CON) { throw new DhException(ConstructieId.ToString() + " is geen constructie"); }
            DhInstantie vRuimte = mGebouwModel[RuimteId] as DhInstantie;
            if (vRuimte == null) { throw new DhException("Object " + RuimteId.ToString() + " niet gevonden"); }
            if (vRuimte.Klasse != DhDbKlasseEnum.RU) { throw new DhException(RuimteId.ToString() + " is geen ruimte"); }
            // The "as" cast turns both a missing key and an item that is not a DhItemOpbouw into
            // null, and both cases throw "kent geen relatie".
            DhItemOpbouw vInrichtingId = vRuimte.Items[RelatieId] as DhItemOpbouw;
            if (vInrichtingId == null) { throw new DhException("Object " + RuimteId.ToString() + " kent geen relatie " + RelatieId.ToString()); }
            VoegRelatieToe(vRuimte, vInrichtingId.ObjectId, vConstructie);
        }

        /// <summary>
        /// Same as the Guid-relation overload, but the room's relation item is looked up by
        /// RelatieNaam in vRuimte.Items.
        /// </summary>
        public void KoppelConstructie(Guid ConstructieId, string RelatieNaam, Guid RuimteId)
        {
            if (mGebouwModel == null) { throw new DhException("Er is nog geen gebouwmodel geopend"); }
            if (!(mGebouwModel[RuimteId] is DhInstantie)) { throw new DhException("Object is geen instantie in het gebouwmodel"); }
            DhInstantie vRuimte = mGebouwModel[RuimteId] as DhInstantie;
            if (vRuimte.Klasse != DhDbKlasseEnum.RU) { throw new DhException(RuimteId.ToString() + " is geen ruimte"); }
            DhInstantie vConstructie = mGebouwModel[ConstructieId] as DhInstantie;
            if (vConstructie == null) { throw new DhException("Object " + ConstructieId.ToString() + " niet gevonden"); }
            if (vConstructie.Klasse != DhDbKlasseEnum.CON) { throw new DhException(ConstructieId.ToString() + " is geen constructie"); }
            DhItemOpbouw vRelatie = vRuimte.Items[RelatieNaam] as DhItemOpbouw;
            if (vRelatie == null) { throw new DhException("Object " + RuimteId.ToString() + " kent geen relatie " + RelatieNaam); }
            VoegRelatieToe(vRuimte, vRelatie.ObjectId, vConstructie);
        }

        /// <summary>
        /// Reverse of KoppelConstructie(Guid, Guid). It uses the same RU/CON relation from
        /// GeefObjectTypeRelatieId and the same source/target order, passed to VerwijderRelatie.
        /// </summary>
        public void OntkoppelConstructie(Guid ConstructieId, Guid RuimteId)
        {
            if (mGebouwModel == null) { throw new DhException("Er is nog geen gebouwmodel geopend"); }
            if (!(mGebouwModel[RuimteId] is DhInstantie)) { throw new DhException("Object is geen instantie in het gebouwmodel"); }
            DhInstantie vRuimte = mGebouwModel[RuimteId] as DhInstantie;
            if (vRuimte.Klasse != DhDbKlasseEnum.RU) { throw new DhException(RuimteId.ToString() + " is geen ruimte"); }
            DhInstantie vConstructie = mGebouwModel[ConstructieId] as DhInstantie;
            if (vConstructie == null) { throw new DhException("Object " + ConstructieId.ToString() + " niet gevonden"); }
            if (vConstructie.Klasse != DhDbKlasseEnum.CON) { throw new DhException(ConstructieId.ToString() + " is geen constructie"); }
            Guid vInrichtingId = GeefObjectTypeRelatieId(DhDbKlasseEnum.RU, DhDbKlasseEnum.CON);
            if (vInrichtingId == Guid.Empty) { throw new DhException("Relatie tussen ruimte en constructie ontbreekt"); }
            VerwijderRelatie(vRuimte, vInrichtingId, vConstructie);
        }

        /// <summary>
        /// Unlike the matching KoppelConstructie overload, RelatieId is passed straight to
        /// VerwijderRelatie as the relation Guid. It is not looked up in the room's Items first.
        /// </summary>
        public void OntkoppelConstructie(Guid ConstructieId, Guid RelatieId, Guid RuimteId)
        {
            if (mGebouwModel == null) { throw new DhException("Er is nog geen gebouwmodel geopend"); }
            if (!(mGebouwModel[RuimteId] is DhInstantie)) { throw new DhException("Object is geen instantie in het gebouwmodel"); }
            DhInstantie vRuimte = mGebouwModel[RuimteId] as DhInstantie;
            if (vRuimte.Klasse != DhDbKlasseEnum.RU) { throw new DhException(RuimteId.ToString() + " is geen ruimte"); }
            DhInstantie vConstructie = mGebouwModel[ConstructieId] as DhInstantie;
            if (vConstructie == null) { throw new DhException("Object " + ConstructieId.ToString() + " niet gevonden"); }
            if (vConstructie.Klasse != DhDbKlasseEnum.CON) { throw new DhException(ConstructieId.ToString() + " is geen constructie"); }
            VerwijderRelatie(vRuimte, RelatieId, vConstructie);
        }

        /// <summary>
        /// Name-based unlinking. The name is resolved through vRuimte.Items to a DhItemOpbouw, and
        /// that item's ObjectId is what VerwijderRelatie receives.
        /// </summary>
        public void OntkoppelConstructie(Guid ConstructieId, string RelatieNaam, Guid RuimteId)
        {
            if (mGebouwModel == null) { throw new DhException("Er is nog geen gebouwmodel geopend"); }
            if (!(mGebouwModel[RuimteId] is DhInstantie)) { throw new DhException("Object is geen instantie in het gebouwmodel"); }
            DhInstantie vRuimte = mGebouwModel[RuimteId] as DhInstantie;
            if (vRuimte.Klasse != DhDbKlasseEnum.RU) { throw new DhException(RuimteId.ToString() + " is geen ruimte"); }
            DhInstantie vConstructie = mGebouwModel[ConstructieId] as DhInstantie;
            if (vConstructie == null) { throw new DhException("Object " + ConstructieId.ToString() + " niet gevonden"); }
            if (vConstructie.Klasse != DhDbKlasseEnum.CON) { throw new DhException(ConstructieId.ToString() + " is geen constructie"); }
            DhItemOpbouw vRelatie = vRuimte.Items[RelatieNaam] as DhItemOpbouw;
            if (vRelatie == null) { throw new DhException("Object " + RuimteId.ToString() + " kent geen relatie " + RelatieNaam); }
            VerwijderRelatie(vRuimte, vRelatie.ObjectId, vConstructie);
        }

        /// <summary>
        /// Replaces or sets the location of an existing CON instance. It uses
        /// MaakLokatieEigenschap, the same helper VoegConstructieToe uses for its optional surface.
        /// </summary>
        public void WijzigConstructieLokatie(Guid ConstructieId, DhGeometrie.DhGeElement Element)
        {
            if (mGebouwModel == null) { throw new DhException("Er is nog geen gebouwmodel geopend"); }
            if (!(mGebouwModel[ConstructieId] is DhInstantie)) { throw new DhException("Object is geen instantie in het gebouwmodel"); }
            DhInstantie vConstructie = mGebouwModel[ConstructieId] as DhInstantie;
            if (vConstructie.Klasse != DhDbKlasseEnum.CON) { throw new DhException(ConstructieId.ToString() + " is geen constructie"); }
            MaakLokatieEigenschap(vConstructie, Element);
        }

        /// <summary>
        /// Returns null when the construction has no location property. Because of the "as" cast,
        /// it also returns null when the stored Waarde is not a DhGeElement.
        /// </summary>
        public DhGeometrie.DhGeElement GeefConstructieLokatie(Guid ConstructieId)
        {
            if (mGebouwModel == null) { throw new DhException("Er is nog geen gebouwmodel geopend"); }
            if (!(mGebouwModel[ConstructieId] is DhInstantie)) { throw new DhException("Object is geen instantie in het gebouwmodel"); }
            DhInstantie vConstructie = mGebouwModel[ConstructieId] as DhInstantie;
            if (vConstructie.Klasse != DhDbKlasseEnum.CON) { throw new DhException(ConstructieId.ToString() + " is geen constructie"); }
            DhItemEigenschap vLokatie = GeefLokatieEigenschap(vConstructie);
            if (vLokatie == null) { return null; }
            return vLokatie.Waarde as DhGeometrie.DhGeElement;
        }

        /// <summary>
        /// Returns the names of the four parts of a CON instance through out parameters. For each
        /// of the classes CONSO, CONST, CONVO and CONKM, GeefDeelObjecten must return exactly one
        /// object.
        /// </summary>
        public void GeefConstructieDeelObjecten(Guid ConstructieId, out string Soort, out string SoortType, out string Vorm, out string Kenmerk)
        {
            if (mGebouwModel == null) { throw new DhException("Er is nog geen gebouwmodel geopend"); }
            if (!(mGebouwModel[ConstructieId] is DhInstantie)) { throw new DhException("Object is geen instantie in het gebouwmodel"); }
            DhInstantie vConstructie = mGebouwModel[ConstructieId] as DhInstantie;
            if (vConstructie.Klasse != DhDbKlasseEnum.CON) { throw new DhException(ConstructieId.ToString() + " is geen constructie"); }
            DhDbObjectenLijst vLijst = vConstructie.GeefDeelObjecten(DhDbKlasseEnum.CONSO);
            // Any count other than one throws, whether there are zero parts or several of the same
            // class. The out parameters filled before the failure never reach the caller, because
            // the exception ends the call.
            if (vLijst.Count != 1) { throw new DhException("Constructie instantie heeft geen soort"); }
            Soort = vLijst[0].Naam;
            vLijst = vConstructie.GeefDeelObjecten(DhDbKlasseEnum.CONST);
            if (vLijst.Count != 1) { throw new DhException("Constructie instantie heeft geen soort type"); }
            SoortType = vLijst[0].Naam;
            vLijst = vConstructie.GeefDeelObjecten(DhDbKlasseEnum.CONVO);
            if (vLijst.Count != 1) { throw new DhException("Constructie instantie heeft geen vorm"); }
            Vorm = vLijst[0].Naam;
            vLijst = vConstructie.GeefDeelObjecten(DhDbKlasseEnum.CONKM);
            if (vLijst.Count != 1) { throw new DhException("Constructie instantie heeft geen kenmerk"); }
            Kenmerk = vLijst[0].Naam;
        }

        /// <summary>
        /// Lists every instance with Klasse CON through GeefInstantiesVanType. Only the model guard
        /// comes before it.
        /// </summary>
        public DhBasisGuidLijst GeefAlleConstructies()
        {
            if (mGebouwModel == null) { throw new DhException("Er is nog geen gebouwmodel geopend"); }
            return GeefInstantiesVanType(DhDbKlasseEnum.CON);
        }

        /// <summary>
        /// Room queries start from the RU instance and use GeefRelaties with the single class CON.
        /// The OD, MAT and KL queries in this file use GeefRelatiesTerug instead.
        /// </summary>
        public DhBasisGuidLijst GeefRuimteConstructies(Guid RuimteId)
        {
            if (mGebouwModel == null) { throw new DhException("Er is nog geen gebouwmodel geopend"); }
            DhInstantie vRuimte = mGebouwModel[RuimteId] as DhInstantie;
            if (vRuimte == null) { throw new DhException("Object " + RuimteId.ToString() + " niet gevonden"); }
            if (vRuimte.Klasse != DhDbKlasseEnum.RU) { throw new DhException(RuimteId.ToString() + " is geen ruimte"); }
            return GeefRelaties(vRuimte, DhDbKlasseEnum.CON, mStandaardRelatie);
        }

        /// <summary>
        /// Same as above, with the caller choosing the relation Guid, which is passed to
        /// GeefRelaties unchanged.
        /// </summary>
        public DhBasisGuidLijst GeefRuimteConstructies(Guid RuimteId, Guid RelatieId)
        {
            if (mGebouwModel == null) { throw new DhException("Er is nog geen gebouwmodel geopend"); }
            DhInstantie vRuimte = mGebouwModel[RuimteId] as DhInstantie;
            if (vRuimte == null) { throw new DhException("Object " + RuimteId.ToString() + " niet gevonden"); }
            if (vRuimte.Klasse != DhDbKlasseEnum.RU) { throw new DhException(RuimteId.ToString() + " is geen ruimte"); }
            return GeefRelaties(vRuimte, DhDbKlasseEnum.CON, RelatieId);
        }

        /// <summary>
        /// The relation name is first resolved to a DhItemOpbouw in the room's Items, and its
        /// ObjectId is used as the relation Guid. An unknown name throws instead of returning an
        /// empty list.
        /// </summary>
        public DhBasisGuidLijst GeefRuimteConstructies(Guid RuimteId, string RelatieNaam)
        {
            if (mGebouwModel == null) { throw new DhException("Er is nog geen gebouwmodel geopend"); }
            DhInstantie vRuimte = mGebouwModel[RuimteId] as DhInstantie;
            if (vRuimte == null) { throw new DhException("Object " + RuimteId.ToString() + " niet gevonden"); }
            if (vRuimte.Klasse != DhDbKlasseEnum.RU) { throw new DhException(RuimteId.ToString() + " is geen ruimte"); }
            DhItemOpbouw vRelatie = vRuimte.Items[RelatieNaam] as DhItemOpbouw;
            if (vRelatie == null) { throw new DhException("Object " + RuimteId.ToString() + " kent geen relatie " + RelatieNaam); }
            return GeefRelaties(vRuimte, DhDbKlasseEnum.CON, vRelatie.ObjectId);
        }

        /// <summary>
        /// Returns the CON instances related to a KL instance through mStandaardRelatie. It uses
        /// the same list-filter form of GeefRelatiesTerug as the OD and MAT queries, with CON as
        /// the only class.
        /// </summary>
        public DhBasisGuidLijst GeefKnooplijnConstructies(Guid KnooplijnId)
        {
            if (mGebouwModel == null) { throw new DhException("Er is nog geen gebouwmodel geopend"); }
            DhInstantie vKnooplijn = mGebouwModel[KnooplijnId] as DhInstantie;
            if (vKnooplijn == null) { throw new DhException("Object " + KnooplijnId.ToString() + " niet gevonden"); }
            if (vKnooplijn.Klasse != DhDbKlasseEnum.KL) { throw new DhException(KnooplijnId.ToString() + " is geen knooplijn"); }
            List<DhDbKlasseEnum> vAlleen = new List<DhDbKlasseEnum>();
            vAlleen.Add(DhDbKlasseEnum.CON);
            return GeefRelatiesTerug(vKnooplijn, vAlleen, mStandaardRelatie, true, true);
        }

        /// <summary>
        /// KL variant with an explicit relation Guid.
        /// </summary>
        public DhBasisGuidLijst GeefKnooplijnConstructies(Guid KnooplijnId, Guid RelatieId)
        {
            if (mGebouwModel == null) { throw new DhException("Er is nog geen gebouwmodel geopend"); }
            DhInstantie vKnooplijn = mGebouwModel[KnooplijnId] as DhInstantie;
            if (vKnooplijn == null) { throw new DhException("Object " + KnooplijnId.ToString() + " niet gevonden"); }
            if (vKnooplijn.Klasse != DhDbKlasseEnum.KL) { throw new DhException(KnooplijnId.ToString() + " is geen knooplijn"); }
            List<DhDbKlasseEnum> vAlleen = new List<DhDbKlasseEnum>();
            vAlleen.Add(DhDbKlasseEnum.CON);
            return GeefRelatiesTerug(vKnooplijn, vAlleen, RelatieId, true, true);
        }

        /// <summary>
        /// KL variant that passes RelatieNaam unchanged to the single-class GeefRelatiesTerug
        /// overload.
        /// </summary>
        public DhBasisGuidLijst GeefKnooplijnConstructies(Guid KnooplijnId, string RelatieNaam)
        {
            if (mGebouwModel == null) { throw new DhException("Er is nog geen gebouwmodel geopend"); }
            DhInstantie vKnooplijn = mGebouwModel[KnooplijnId] as DhInstantie;
            if (vKnooplijn == null) { throw new DhException("Object " + KnooplijnId.ToString() + " niet gevonden"); }
            if (vKnooplijn.Klasse != DhDbKlasseEnum.KL) { throw new DhException(KnooplijnId.ToString() + " is geen knooplijn"); }
            return GeefRelatiesTerug(vKnooplijn, DhDbKlasseEnum.CON, RelatieNaam);
        }

        /// <summary>
        /// Lists every instance with Klasse KL through GeefInstantiesVanType.
        /// </summary>
        public DhBasisGuidLijst GeefAlleKnopen()
        {
            if (mGebouwModel == null) { throw new DhException("Er is nog geen gebouwmodel geopend"); }
            return GeefInstantiesVanType(DhDbKlasseEnum.KL);
        }
        #endregion
    }
}
