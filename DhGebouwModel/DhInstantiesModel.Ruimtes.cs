using System;
using System.Collections.Generic;
using DorviNo;
using Common.Logging;
using Common.Logging.Simple;
using LorsaLin;
using DhObject;
using IDhGeometrie;
using DhGeometrie;
using DhDocument;
using DhDbData;

namespace DhGebouwModel
{
    /// <summary>
    /// Biedt de gegevens en functionaliteit om instanties te gerbuiken
    /// </summary>
    public partial class DhInstantiesModel
    {
        /// <summary>
        /// Geeft de ruimtegroepen van een ruimte terug
        /// </summary>
        /// <param name="RuimteId">De Object ID van de ruimte</param>
        /// <param name="RelatieId">De Object ID van de relatie</param>
        /// <returns>De basislijst van de Object IDs van zijn groepen</returns>
        public DhBasisGuidLijst GeefRuimteRuimtegroepen(Guid RuimteId, Guid RelatieId)
        {
            // Every public method begins with this check. Without it the indexer on mGebouwModel
            // would be used on null.
            if (mGebouwModel == null)
            {
                throw new DhException("Er is nog geen gebouwmodel geopend");
            }

            // Missing ids and objects that are not instances both give null here and end in the
            // same "niet gevonden" message.
            DhInstantie Ruimte = mGebouwModel[RuimteId] as DhInstantie;
            if (Ruimte == null)
            {
                throw new DhException("Object " + RuimteId.ToString() + " niet gevonden");
            }

            if (Ruimte.Klasse != DhDbKlasseEnum.RU)
            {
                throw new DhException(RuimteId.ToString() + " is geen ruimte");
            }

            // Only related objects of class Ruimtegroep are kept in the result.
            List<DhDbKlasseEnum> ToeTeLaten = new List<DhDbKlasseEnum>();
            ToeTeLaten.Add(DhDbKlasseEnum.RUG);
            return GeefRelatiesTerug(Ruimte, ToeTeLaten, RelatieId, true, true);
        }

        /// <summary>
        /// Geeft de ruimtegroepen van een ruimte terug
        /// </summary>
        /// <param name="RuimteId">De Object ID van de ruimte</param>
        /// <param name="RelatieNaam">De relatienaam die moet worden toegepast</param>
        /// <returns>De basislijst van de Object IDs van zijn groepen</returns>
        public DhBasisGuidLijst GeefRuimteRuimtegroepen(Guid RuimteId, string RelatieNaam)
        {
            if (mGebouwModel == null)
            {
                throw new DhException("Er is nog geen gebouwmodel geopend");
            }

            DhInstantie Ruimte = mGebouwModel[RuimteId] as DhInstantie;
            if (Ruimte == null)
            {
                throw new DhException("Object " + RuimteId.ToString() + " niet gevonden");
            }

            if (Ruimte.Klasse != DhDbKlasseEnum.RU)
            {
                throw new DhException(RuimteId.ToString() + " is geen ruimte");
            }

            // With a relation name the lookup goes by name and a single class, instead of by
            // relation id and a class list.
            return GeefRelatiesTerug(Ruimte, DhDbKlasseEnum.RUG, RelatieNaam);
        }

        /// <summary>
        /// Voegt een nieuwe ruimte instantie toe in het gebouwmodel
        /// </summary>
        /// <param name="Soort">De soort van de te maken ruimte</param>
        /// <param name="SoortType">Het type van de te maken ruimte</param>
        /// <param name="Opbouw">De opbouw van de te maken ruimte</param>
        /// <param name="Kenmerk">Het kenmerk van de te maken ruimte</param>
        /// <param name="Volume">Het volume van de nieuwe ruimte</param>
        /// <returns>De ObjectId van de geinstantieerd ruimte</returns>
        public Guid VoegRuimteToe(string Soort, string SoortType,
            string Opbouw, string Kenmerk, IDhGeElement Volume)
        {
            if (mGebouwModel == null)
            {
                throw new DhException("Er is nog geen gebouwmodel geopend");
            }

            // The part ids are collected in a fixed order: Soort, SoortType, Kenmerk, Opbouw.
            // ZoekBouwObject receives this list and the new instance is built from it, so keep the
            // order when adding or moving a lookup.
            DhBasisGuidLijst Onderdelen = new DhBasisGuidLijst();

            Guid Onderdeel = ZoekDeelObject(DhDbKlasseEnum.RUSO, Soort);
            if (Onderdeel == Guid.Empty)
            {
                throw new DhException("Ruimte Soort " + Soort + " niet gevonden");
            }

            Onderdelen.Add(Onderdeel);

            Onderdeel = ZoekDeelObject(DhDbKlasseEnum.RUST, SoortType);
            if (Onderdeel == Guid.Empty)
            {
                throw new DhException("Ruimte Soort type " + SoortType + " niet gevonden");
            }

            Onderdelen.Add(Onderdeel);

            Onderdeel = ZoekDeelObject(DhDbKlasseEnum.RUKM, Kenmerk);
            if (Onderdeel == Guid.Empty)
            {
                throw new DhException("Ruimte Kenmerk " + Kenmerk + " niet gevonden");
            }

            Onderdelen.Add(Onderdeel);

            Onderdeel = ZoekDeelObject(DhDbKlasseEnum.RUOPB, Opbouw);
            if (Onderdeel == Guid.Empty)
            {
                throw new DhException("Ruimte Opbouw  niet gevonden");
            }

            Onderdelen.Add(Onderdeel);

            // The space definition is found by its set of parts, not by a name. If no definition
            // of class Ruimte combines exactly these four parts, nothing is created.
            Guid BouwObjectId = ZoekBouwObject(DhDbKlasseEnum.RU, Onderdelen);
            if (BouwObjectId == Guid.Empty)
            {
                throw new DhException("Ruimte met Soort " + Soort +
                    " Soort type " + SoortType + " Opbouw " +
                    Opbouw + " Kenmerk " + Kenmerk + " niet gevonden");
            }

            // The instance is created and gets its id before the location step, so an exception in
            // MaakLokatieEigenschap comes after the instance already exists in the model.
            DhInstantie NewObject = new DhInstantieDefinitie(mGebouwModel, BouwObjectId, Onderdelen);
            NewObject.WijzigStatus = eWijzigStatus.DhNieuw;


            // The location is optional. Without a Volume the new space has no location property,
            // and GeefRuimteLokatie later returns null for it.
            if (Volume != null)
            {
                // Volume comes in as the interface but is passed on as the concrete DhGeElement.
                // The cast yields null for any other implementation of IDhGeElement.
                DhGeElement Vol = Volume as DhGeElement;
                MaakLokatieEigenschap(NewObject, Vol);
            }

            return NewObject.ObjectId;
        }

        /// <summary>
        /// Voegt een nieuwe ruimte instantie toe in het gebouwmodel
        /// </summary>
        /// <param name="BouwObjectId">De ObjectId van de te gebruik maken ruimte definitie</param>
        /// <param name="SoortId">De objectId van de te gebruiken ruimte soort</param>
        /// <param name="SoortTypeId">De objectId van de te gebruiken ruimte soorttype</param>
        /// <param name="OpbouwId">De objectId van de te gebruiken ruimte opbouw</param>
        /// <param name="KenmerkId">De objectId van de te gebruiken ruimte kenmerk</param>
        /// <returns>De ObjectId van de geinstantieerd ruimte</returns>
        public Guid VoegRuimteToe(Guid BouwObjectId, Guid SoortId,
            Guid SoortTypeId, Guid OpbouwId, Guid KenmerkId)
        {
            if (mGebouwModel == null)
            {
                throw new DhException("Er is nog geen gebouwmodel geopend");
            }

            // The definition only has to be an object of class Ruimte. It is not required to be a
            // DhInstantie, unlike the spaces used by the other methods.
            DhDbObject RuimteDef = mGebouwModel[BouwObjectId];
            if (RuimteDef == null)
            {
                throw new DhException("Object " + BouwObjectId.ToString() + " niet gevonden");
            }

            if (RuimteDef.Klasse != DhDbKlasseEnum.RU)
            {
                throw new DhException("Object " + BouwObjectId.ToString() + " is geen ruimte");
            }

            // In this overload the ids are added in the order Soort, SoortType, Opbouw, Kenmerk.
            // Each id is checked to exist and to have the expected class before it is added, so an
            // exception always leaves the model unchanged.
            DhBasisGuidLijst Onderdelen = new DhBasisGuidLijst();

            DhDbObject RlatieObject = mGebouwModel[SoortId];
            if (RlatieObject == null)
            {
                throw new DhException("Object " + SoortId.ToString() + " niet gevonden");
            }

            if (RlatieObject.Klasse != DhDbKlasseEnum.RUSO)
            {
                throw new DhException("Object " + SoortId.ToString() + " is geen ruimte soort");
            }

            Onderdelen.Add(SoortId);

            RlatieObject = mGebouwModel[SoortTypeId];
            if (RlatieObject == null)
            {
                throw new DhException("Object " + SoortTypeId.ToString() + " niet gevonden");
            }

            if (RlatieObject.Klasse != DhDbKlasseEnum.RUST)
            {
                throw new DhException("Object " + SoortTypeId.ToString() + " is geen ruimte soort type");
            }

            Onderdelen.Add(SoortTypeId);

            RlatieObject = mGebouwModel[OpbouwId];
            if (RlatieObject == null)
            {
                throw new DhException("Object " + OpbouwId.ToString() + " niet gevonden");
            }

            if (RlatieObject.Klasse != DhDbKlasseEnum.RUOPB)
            {
                throw new DhException("Object " + OpbouwId.ToString() + " is geen opbouw");
            }

            Onderdelen.Add(OpbouwId);

            RlatieObject = mGebouwModel[KenmerkId];
            if (RlatieObject == null)
            {
                throw new DhException("Object " + KenmerkId.ToString() + " niet gevonden");
            }

            if (RlatieObject.Klasse != DhDbKlasseEnum.RUKM)
            {
                throw new DhException("Object " + KenmerkId.ToString() + " is geen ruimte kenmerk");
            }

            Onderdelen.Add(KenmerkId);

            // This overload takes the definition id directly, so no ZoekBouwObject matching is
            // done. It also sets no location.
            DhInstantie NewObject = new DhInstantieDefinitie(mGebouwModel, BouwObjectId, Onderdelen);
            NewObject.WijzigStatus = eWijzigStatus.DhNieuw;

            return NewObject.ObjectId;
        }

        /// <summary>
        /// Koppelt een gegeven ruimte aan een gegeven ruimtegroep
        /// </summary>
        /// <param name="RuimteId">De ruimte die moet worden gekoppeld</param>
        /// <param name="RuimtegroepId">De ruimtegepep waaraan moet worden gekoppeld</param>
        public void KoppelRuimte(Guid RuimteId, Guid RuimtegroepId)
        {
            if (mGebouwModel == null)
            {
                throw new DhException("Er is nog geen gebouwmodel geopend");
            }

            DhDbObject Instance = mGebouwModel[RuimtegroepId];
            // The is check is false both for an id that is not found and for an object that is not
            // an instance, so one message covers both cases.
            if (!(Instance is DhInstantie))
            {
                throw new DhException("Object is geen instantie in het gebouwmodel");
            }

            // This cannot be null, because the is check above has passed.
            DhInstantie Ruimtegroep = Instance as DhInstantie;

            if (Ruimtegroep.Klasse != DhDbKlasseEnum.RUG)
            {
                throw new DhException(RuimtegroepId.ToString() + " is geen ruimtegroep");
            }

            DhInstantie Ruimte = mGebouwModel[RuimteId] as DhInstantie;
            if (Ruimte == null)
            {
                throw new DhException("Object " + RuimteId.ToString() + " niet gevonden");
            }

            if (Ruimte.Klasse != DhDbKlasseEnum.RU)
            {
                throw new DhException(RuimteId.ToString() + " is geen ruimte");
            }

            // Without an explicit relation, the type relation from Ruimtegroep to Ruimte is used.
            // If the model defines none, nothing is linked.
            Guid RelatieId = GeefObjectTypeRelatieId(DhDbKlasseEnum.RUG,
                DhDbKlasseEnum.RU);

            if (RelatieId == Guid.Empty)
            {
                throw new DhException("Relatie tussen ruimtegroep en ruimte ontbreekt");
            }

            VoegRelatieToe(Ruimtegroep, RelatieId, Ruimte);
        }

        /// <summary>
        /// Koppelt een gegeven ruimte een volgens een gegeven regel aan een gegeven ruimtegroep
        /// </summary>
        /// <param name="RuimteId">De ruimte die moet worden gekoppeld</param>
        /// <param name="RelatieId">De objectId van de te toe te passen relatie</param>
        /// <param name="RuimtegroepId">De ruimtegepep waaraan moet worden gekoppeld</param>
        public void KoppelRuimte(Guid RuimteId, Guid RelatieId, Guid RuimtegroepId)
        {
            if (mGebouwModel == null)
            {
                throw new DhException("Er is nog geen gebouwmodel geopend");
            }

            DhDbObject Instance = mGebouwModel[RuimteId];
            if (!(Instance is DhInstantie))
            {
                throw new DhException("Object is geen instantie in het gebouwmodel");
            }

            DhInstantie Ruimte = Instance as DhInstantie;
            if (Ruimte.Klasse != DhDbKlasseEnum.RU)
            {
                throw new DhException(RuimteId.ToString() + " is geen ruimte");
            }

            DhInstantie Ruimtegroep = mGebouwModel[RuimtegroepId] as DhInstantie;
            if (Ruimtegroep == null)
            {
                throw new DhException("Object " + RuimtegroepId.ToString() + " niet gevonden");
            }

            if (Ruimtegroep.Klasse != DhDbKlasseEnum.RUG)
            {
                throw new DhException(RuimtegroepId.ToString() + " is geen ruimtegroep");
            }

            // The relation must be an item of the space group itself. Its ObjectId is what
            // VoegRelatieToe receives, not the RelatieId argument directly.
            DhItemOpbouw Relatie = Ruimtegroep.Items[RelatieId] as DhItemOpbouw;
            if (Relatie == null)
            {
                throw new DhException("Object " + RuimtegroepId.ToString() +
                    " kent geen relatie " + RelatieId.ToString());
            }

            VoegRelatieToe(Ruimtegroep, Relatie.ObjectId, Ruimte);
        }

        /// <summary>
        /// Koppelt een gegeven ruimte een volgens een gegeven regel aan een gegeven ruimtegroep
        /// </summary>
        /// <param name="RuimteId">De ruimte die moet worden gekoppeld</param>
        /// <param name="RelatieNaam">De naam van de te toe te passen relatie</param>
        /// <param name="RuimtegroepId">De ruimtegepep waaraan moet worden gekoppeld</param>
        public void KoppelRuimte(Guid RuimteId, string RelatieNaam, Guid RuimtegroepId)
        {
            if (mGebouwModel == null)
            {
                throw new DhException("Er is nog geen gebouwmodel geopend");
            }

            DhDbObject Instance = mGebouwModel[RuimtegroepId];
            if (!(Instance is DhInstantie))
            {
                throw new DhException("Object is geen instantie in het gebouwmodel");
            }

            DhInstantie Ruimtegroep = Instance as DhInstantie;
            if (Ruimtegroep.Klasse != DhDbKlasseEnum.RUG)
            {
                throw new DhException(RuimtegroepId.ToString() + " is geen ruimtegroep");
            }

            DhInstantie Ruimte = mGebouwModel[RuimteId] as DhInstantie;
            if (Ruimte == null)
            {
                throw new DhException("Object " + RuimteId.ToString() + " niet gevonden");
            }

            if (Ruimte.Klasse != DhDbKlasseEnum.RU)
            {
                throw new DhException(RuimteId.ToString() + " is geen ruimte");
            }

            // The relation is looked up by name among the group's items, so the name must belong
            // to this group and not just to any relation type.
            DhItemOpbouw Relatie = Ruimtegroep.Items[RelatieNaam] as DhItemOpbouw;
            if (Relatie == null)
            {
                throw new DhException("Object " + RuimtegroepId.ToString() +
                    " kent geen relatie " + RelatieNaam);
            }

            VoegRelatieToe(Ruimtegroep, Relatie.ObjectId, Ruimte);
        }

        /// <summary>
        /// Ontkoppelt een gegeven ruimte van een gegeven ruimtegroep
        /// </summary>
        /// <param name="RuimteId">De ruimte die moet worden ontkoppeld</param>
        /// <param name="RuimtegroepId">De ruimtegepep waarvan moet worden ontkoppeld</param>
        public void OntkoppelRuimte(Guid RuimteId, Guid RuimtegroepId)
        {
            if (mGebouwModel == null)
            {
                throw new DhException("Er is nog geen gebouwmodel geopend");
            }

            DhDbObject Instance = mGebouwModel[RuimtegroepId];
            if (!(Instance is DhInstantie))
            {
                throw new DhException("Object is geen instantie in het gebouwmodel");
            }

            DhInstantie Ruimtegroep = Instance as DhInstantie;

            if (Ruimtegroep.Klasse != DhDbKlasseEnum.RUG)
            {
                throw new DhException(RuimtegroepId.ToString() + " is geen ruimtegroep");
            }

            DhInstantie Ruimte = mGebouwModel[RuimteId] as DhInstantie;
            if (Ruimte == null)
            {
                throw new DhException("Object " + RuimteId.ToString() + " niet gevonden");
            }

            if (Ruimte.Klasse != DhDbKlasseEnum.RU)
            {
                throw new DhException(RuimteId.ToString() + " is geen ruimte");
            }

            // Unlinking uses the same type relation as KoppelRuimte without a relation, so that a
            // link made there can be removed here.
            Guid RelatieId = GeefObjectTypeRelatieId(DhDbKlasseEnum.RUG,
                DhDbKlasseEnum.RU);

            if (RelatieId == Guid.Empty)
            {
                throw new DhException("Relatie tussen ruimtegroep en ruimte ontbreekt");
            }

            VerwijderRelatie(Ruimtegroep, RelatieId, Ruimte);
        }

        /// <summary>
        /// Ontoppelt een gegeven ruimte een volgens een gegeven regel aan een gegeven ruimtegroep
        /// </summary>
        /// <param name="RuimteId">De ruimte die moet worden ontkoppeld</param>
        /// <param name="RelatieId">De objectId van de te gebruiken relatie</param>
        /// <param name="RuimtegroepId">De ruimtegepep waarvan moet worden ontkoppeld</param>
        public void OntkoppelRuimte(Guid RuimteId, Guid RelatieId, Guid RuimtegroepId)
        {
            if (mGebouwModel == null)
            {
                throw new DhException("Er is nog geen gebouwmodel geopend");
            }

            DhDbObject Instance = mGebouwModel[RuimtegroepId];
            if (!(Instance is DhInstantie))
            {
                throw new DhException("Object is geen instantie in het gebouwmodel");
            }

            DhInstantie Ruimtegroep = Instance as DhInstantie;

            if (Ruimtegroep.Klasse != DhDbKlasseEnum.RUG)
            {
                throw new DhException(RuimtegroepId.ToString() + " is geen ruimtegroep");
            }

            DhInstantie Ruimte = mGebouwModel[RuimteId] as DhInstantie;
            if (Ruimte == null)
            {
                throw new DhException("Object " + RuimteId.ToString() + " niet gevonden");
            }

            if (Ruimte.Klasse != DhDbKlasseEnum.RU)
            {
                throw new DhException(RuimteId.ToString() + " is geen ruimte");
            }

            // The relation id is passed on without being looked up in the group's Items first. An
            // unknown id is therefore not caught here, unlike in KoppelRuimte with a RelatieId.
            VerwijderRelatie(Ruimtegroep, RelatieId, Ruimte);
        }

        /// <summary>
        /// Ontkoppelt een gegeven ruimte een volgens een gegeven regel aan een gegeven ruimtegroep
        /// </summary>
        /// <param name="RuimteId">De ruimte die moet worden ontkoppeld</param>
        /// <param name="RelatieNaam">De naam van de te gebruiken relatie</param>
        /// <param name="RuimtegroepId">De ruimtegepep waarvan moet worden ontkoppeld</param>
        public void OntkoppelRuimte(Guid RuimteId, string RelatieNaam, Guid RuimtegroepId)
        {
            if (mGebouwModel == null)
            {
                throw new DhException("Er is nog geen gebouwmodel geopend");
            }

            DhDbObject Instance = mGebouwModel[RuimtegroepId];
            if (!(Instance is DhInstantie))
            {
                throw new DhException("Object is geen instantie in het gebouwmodel");
            }

            DhInstantie Ruimtegroep = Instance as DhInstantie;
            if (Ruimtegroep.Klasse != DhDbKlasseEnum.RUG)
            {
                throw new DhException(RuimtegroepId.ToString() + " is geen ruimtegroep");
            }

            DhInstantie Ruimte = mGebouwModel[RuimteId] as DhInstantie;
            if (Ruimte == null)
            {
                throw new DhException("Object " + RuimteId.ToString() + " niet gevonden");
            }

            if (Ruimte.Klasse != DhDbKlasseEnum.RU)
            {
                throw new DhException(RuimteId.ToString() + " is geen ruimte");
            }

            // The same name lookup is done as in KoppelRuimte, so a name that works for linking
            // also works for unlinking.
            DhItemOpbouw Relatie = Ruimtegroep.Items[RelatieNaam] as DhItemOpbouw;
            if (Relatie == null)
            {
                throw new DhException("Object " + RuimtegroepId.ToString() +
                    " kent geen relatie " + RelatieNaam);
            }

            VerwijderRelatie(Ruimtegroep, Relatie.ObjectId, Ruimte);
        }

        /// <summary>
        /// Wijzigt de lokatie van een gegeven ruimte
        /// </summary>
        /// <param name="RuimteId">De te wijzigen ruimte</param>
        /// <param name="Element">Het te gebruiken element</param>
        public void WijzigRuimteLokatie(Guid RuimteId, DhGeElement Element)
        {
            if (mGebouwModel == null)
            {
                throw new DhException("Er is nog geen gebouwmodel geopend");
            }

            DhDbObject Instance = mGebouwModel[RuimteId];
            if (!(Instance is DhInstantie))
            {
                throw new DhException("Object is geen instantie in het gebouwmodel");
            }

            DhInstantie Ruimte = Instance as DhInstantie;

            if (Ruimte.Klasse != DhDbKlasseEnum.RU)
            {
                throw new DhException(RuimteId.ToString() + " is geen ruimte");
            }

            // No null check is made on Element here; it is passed to MaakLokatieEigenschap as is.
            MaakLokatieEigenschap(Ruimte, Element);
        }

        /// <summary>
        /// Geeft de lokatie terug van de gegeven ruimte
        /// </summary>
        /// <param name="RuimteId">De te raadplegen ruimte</param>
        /// <returns>De lokatie van de gegeven ruimte</returns>
        public DhGeElement GeefRuimteLokatie(Guid RuimteId)
        {
            if (mGebouwModel == null)
            {
                throw new DhException("Er is nog geen gebouwmodel geopend");
            }

            DhDbObject Instance = mGebouwModel[RuimteId];
            if (!(Instance is DhInstantie))
            {
                throw new DhException("Object is geen instantie in het gebouwmodel");
            }

            DhInstantie Ruimte = Instance as DhInstantie;

            if (Ruimte.Klasse != DhDbKlasseEnum.RU)
            {
                throw new DhException(RuimteId.ToString() + " is geen ruimte");
            }

            DhItemEigenschap Eig = GeefLokatieEigenschap(Ruimte);

            // A missing location property gives null. A property whose value is not a DhGeElement
            // also gives null, through the cast.
            if (Eig == null) return null;
            return Eig.Waarde as DhGeElement;
        }

        /// <summary>
        /// Geeft de deelobjecten van een ruimte terug
        /// </summary>
        /// <param name="RuimteId">De Object id van de ruimte</param>
        /// <param name="Soort">De naam van het soort deelobject</param>
        /// <param name="SoortType">De naam van het soort type deelobject</param>
        /// <param name="Opbouw">De naam van de opbouwobject</param>
        /// <param name="Kenmerk">De naam van de kenmerkobject</param>
        public void GeefRuimteDeelObjecten(Guid RuimteId,
            out string Soort, out string SoortType,
            out string Opbouw, out string Kenmerk)
        {
            if (mGebouwModel == null)
            {
                throw new DhException("Er is nog geen gebouwmodel geopend");
            }

            DhDbObject Instance = mGebouwModel[RuimteId];
            if (!(Instance is DhInstantie))
            {
                throw new DhException("Object is geen instantie in het gebouwmodel");
            }

            DhInstantie Ruimte = Instance as DhInstantie;

            if (Ruimte.Klasse != DhDbKlasseEnum.RU)
            {
                throw new DhException(RuimteId.ToString() + " is geen ruimte");
            }

            // Each part class must occur exactly once on the space. Zero or several matches both
            // throw, even though the message only says the part is missing. The out parameters are
            // only usable when the method returns normally.
            DhDbObjectenLijst Onderdelen = Ruimte.GeefDeelObjecten(DhDbKlasseEnum.RUSO);
            if (Onderdelen.Count != 1)
            {
                throw new DhException("Ruimte instantie heeft geen soort");
            }

            Soort = ((DhDbObject)Onderdelen[0]).Naam;
            Onderdelen = Ruimte.GeefDeelObjecten(DhDbKlasseEnum.RUST);
            if (Onderdelen.Count != 1)
            {
                throw new DhException("Ruimte instantie heeft geen soort type");
            }

            SoortType =((DhDbObject)Onderdelen[0]).Naam;
            Onderdelen = Ruimte.GeefDeelObjecten(DhDbKlasseEnum.RUOPB);
            if (Onderdelen.Count != 1)
            {
                throw new DhException("Ruimte instantie heeft geen opbouw");
            }

            Opbouw = ((DhDbObject)Onderdelen[0]).Naam;
            Onderdelen = Ruimte.GeefDeelObjecten(DhDbKlasseEnum.RUKM);
            if (Onderdelen.Count != 1)
            {
                throw new DhException("Ruimte instantie heeft geen kenmerk");
            }

            Kenmerk = ((DhDbObject)Onderdelen[0]).Naam;
        }

        /// <summary>
        /// Geeft de naam van een gegeven ruimte deelobject type terug
        /// </summary>
        /// <param name="RuimteId">De te doorzoeken ruimte instantie</param>
        /// <param name="Klasse">Het te zoeken soort deelobject</param>
        /// <returns>De naam van het gefilterde deelobject</returns>
        public string GeefRuimteDeelObjectNaam(Guid RuimteId, DhDbKlasseEnum Klasse)
        {
            if (mGebouwModel == null)
            {
                throw new DhException("Er is nog geen gebouwmodel geopend");
            }

            DhInstantie Ruimte = mGebouwModel[RuimteId] as DhInstantie;
            if (Ruimte == null)
            {
                throw new DhException("Object is geen instantie in het gebouwmodel");
            }
            if (Ruimte.Klasse != DhDbKlasseEnum.RU)
            {
                throw new DhException("Object is geen ruimte in het gebouwmodel");
            }

            // The same exactly-one rule applies for whichever Klasse is asked. A class that is not
            // a part of spaces throws instead of returning null.
            DhDbObjectenLijst Onderdelen = Ruimte.GeefDeelObjecten(Klasse);
            if (Onderdelen.Count != 1)
            {
                throw new DhException("Instantie heeft het gewenste deelobjecttype niet");
            }

            return ((DhDbObject)Onderdelen[0]).Naam;
        }

        /// <summary>
        /// Geeft alle instanties van het type ruimte
        /// </summary>
        /// <returns>Een lijst met de ObjectId's</returns>
        public DhBasisGuidLijst GeefAlleRuimtes()
        {
            if (mGebouwModel == null)
            {
                throw new DhException("Er is nog geen gebouwmodel geopend");
            }

            // Every call checks first that a model is open, because mGebouwModel is null until one
            // is opened.
            return GeefInstantiesVanType(DhDbKlasseEnum.RU);
        }

        /// <summary>
        /// Geeft alle instanties van het type gebouw
        /// </summary>
        /// <returns>Een lijst met de ObjectId's</returns>
        public DhBasisGuidLijst GeefAlleGebouwen()
        {
            if (mGebouwModel == null)
            {
                throw new DhException("Er is nog geen gebouwmodel geopend");
            }

            return GeefInstantiesVanType(DhDbKlasseEnum.GEB);
        }

        /// <summary>
        /// Geeft de ruimtes van een ruimtegroep terug
        /// </summary>
        /// <param name="RuimtegroepId">De Object id van de ruimtegroep</param>
        /// <returns>De basislijst van de Object IDs van zijn ruimtes</returns>
        public DhBasisGuidLijst GeefRuimtegroepRuimtes(Guid RuimtegroepId)
        {
            if (mGebouwModel == null)
            {
                throw new DhException("Er is nog geen gebouwmodel geopend");
            }

            DhInstantie Ruimtegroep = mGebouwModel[RuimtegroepId] as DhInstantie;
            if (Ruimtegroep == null)
            {
                throw new DhException("Object " + RuimtegroepId.ToString() + " niet gevonden");
            }

            if (Ruimtegroep.Klasse != DhDbKlasseEnum.RUG)
            {
                throw new DhException(RuimtegroepId.ToString() + " is geen ruimtegroep");
            }

            // Without a relation argument the standard relation mStandaardRelatie is used, so only
            // spaces linked through that relation are returned.
            return GeefRelaties(Ruimtegroep, DhDbKlasseEnum.RU, mStandaardRelatie);
        }

        /// <summary>
        /// Geeft de ruimtes van een ruimtegroep terug
        /// </summary>
        /// <param name="RuimtegroepId">De Object id van de ruimtegroep</param>
        /// <param name="RelatieId">De Object ID van de relatie</param>
        /// <returns>De basislijst van de Object IDs van zijn ruimtes</returns>
        public DhBasisGuidLijst GeefRuimtegroepRuimtes(Guid RuimtegroepId, Guid RelatieId)
        {
            if (mGebouwModel == null)
            {
                throw new DhException("Er is nog geen gebouwmodel geopend");
            }

            DhInstantie Ruimtegroep = mGebouwModel[RuimtegroepId] as DhInstantie;
            if (Ruimtegroep == null)
            {
                throw new DhException("Object " + RuimtegroepId.ToString() + " niet gevonden");
            }

            if (Ruimtegroep.Klasse != DhDbKlasseEnum.RUG)
            {
                throw new DhException(RuimtegroepId.ToString() + " is geen ruimtegroep");
            }

            return GeefRelaties(Ruimtegroep, DhDbKlasseEnum.RU, RelatieId);
        }

        /// <summary>
        /// Geeft de ruimtes van een ruimtegroep terug
        /// </summary>
        /// <param name="RuimtegroepId">De Object id van de ruimtegroep</param>
        /// <param name="RelatieNaam">De relatienaam die moet worden toegepast</param>
        /// <returns>De basislijst van de Object IDs van zijn ruimtes</returns>
        public DhBasisGuidLijst GeefRuimtegroepRuimtes(Guid RuimtegroepId, string RelatieNaam)
        {
            if (mGebouwModel == null)
            {
                throw new DhException("Er is nog geen gebouwmodel geopend");
            }

            DhInstantie Ruimtegroep = mGebouwModel[RuimtegroepId] as DhInstantie;
            if (Ruimtegroep == null)
            {
                throw new DhException("Object " + RuimtegroepId.ToString() + " niet gevonden");
            }

            if (Ruimtegroep.Klasse != DhDbKlasseEnum.RUG)
            {
                throw new DhException(RuimtegroepId.ToString() + " is geen ruimtegroep");
            }

            // The relation name must exist on this group. An unknown name throws instead of
            // returning an empty list.
            DhItemOpbouw Relatie = Ruimtegroep.Items[RelatieNaam] as DhItemOpbouw;
            if (Relatie == null)
            {
                throw new DhException("Object " + RuimtegroepId.ToString() +
                    " kent geen relatie " + RelatieNaam);
            }

            return GeefRelaties(Ruimtegroep, DhDbKlasseEnum.RU,
                Relatie.ObjectId);
        }

        /// <summary>
        /// Geeft de ruimtes van een constructie terug
        /// </summary>
        /// <param name="ConstructieId">De Object id van de constructie</param>
        /// <returns>De basislijst van de Object IDs van zijn ruimtes</returns>
        public DhBasisGuidLijst GeefConstructieRuimtes(Guid ConstructieId)
        {
            if (mGebouwModel == null)
            {
                throw new DhException("Er is nog geen gebouwmodel geopend");
            }

            DhInstantie Constructie = mGebouwModel[ConstructieId] as DhInstantie;
            if (Constructie == null)
            {
                throw new DhException("Object " + ConstructieId.ToString() + " niet gevonden");
            }

            if (Constructie.Klasse != DhDbKlasseEnum.CON)
            {
                throw new DhException(ConstructieId.ToString() + " is geen constructie");
            }

            List<DhDbKlasseEnum> ToeTeLaten = new List<DhDbKlasseEnum>();
            ToeTeLaten.Add(DhDbKlasseEnum.RU);
            // Without a relation argument the standard relation mStandaardRelatie is used, with
            // Ruimte as the only allowed class.
            return GeefRelatiesTerug(Constructie, ToeTeLaten, mStandaardRelatie, true, true);
        }

        /// <summary>
        /// Geeft de ruimtes van een constructie terug
        /// </summary>
        /// <param name="ConstructieId">De Object id van de constructie</param>
        /// <param name="RelatieId">De te ggebruiken relatie</param>
        /// <returns>De basislijst van de Object IDs van zijn ruimtes</returns>
        public DhBasisGuidLijst GeefConstructieRuimtes(Guid ConstructieId, Guid RelatieId)
        {
            if (mGebouwModel == null)
            {
                throw new DhException("Er is nog geen gebouwmodel geopend");
            }

            DhInstantie Constructie = mGebouwModel[ConstructieId] as DhInstantie;
            if (Constructie == null)
            {
                throw new DhException("Object " + ConstructieId.ToString() + " niet gevonden");
            }

            if (Constructie.Klasse != DhDbKlasseEnum.CON)
            {
                throw new DhException(ConstructieId.ToString() + " is geen constructie");
            }

            List<DhDbKlasseEnum> ToeTeLaten = new List<DhDbKlasseEnum>();
            ToeTeLaten.Add(DhDbKlasseEnum.RU);
            return GeefRelatiesTerug(Constructie, ToeTeLaten, RelatieId, true, true);
        }

        /// <summary>
        /// Geeft de ruimtes van een constructie terug
        /// </summary>
        /// <param name="ConstructieId">De Object id van de constructie</param>
        /// <param name="RelatieNaam">De naam van de te gebruiken relatie</param>
        /// <returns>De basislijst van de Object IDs van zijn ruimtes</returns>
        public DhBasisGuidLijst GeefConstructieRuimtes(Guid ConstructieId, string RelatieNaam)
        {
            if (mGebouwModel == null)
            {
                throw new DhException("Er is nog geen gebouwmodel geopend");
            }

            DhInstantie Constructie = mGebouwModel[ConstructieId] as DhInstantie;
            if (Constructie == null)
            {
                throw new DhException("Object " + ConstructieId.ToString() + " niet gevonden");
            }

            if (Constructie.Klasse != DhDbKlasseEnum.CON)
            {
                throw new DhException(ConstructieId.ToString() + " is geen constructie");
            }

            return GeefRelatiesTerug(Constructie, DhDbKlasseEnum.RU, RelatieNaam);
        }

        /// <summary>
        /// Geeft de ruimtes van een gegeven bouwdeel terug
        /// </summary>
        /// <param name="BouwdeelId">De Object id van het bouwdeel</param>
        /// <returns>De basislijst van de Object IDs van zijn ruimtes</returns>
        public DhBasisGuidLijst GeefBouwdeelRuimtes(Guid BouwdeelId)
        {
            if (mGebouwModel == null)
            {
                throw new DhException("Er is nog geen gebouwmodel geopend");
            }

            DhInstantie Bouwdeel = mGebouwModel[BouwdeelId] as DhInstantie;
            if (Bouwdeel == null)
            {
                throw new DhException("Object " + BouwdeelId.ToString() + " niet gevonden");
            }

            if (Bouwdeel.Klasse != DhDbKlasseEnum.BD)
            {
                throw new DhException(BouwdeelId.ToString() + " is geen bouwdeel");
            }

            List<DhDbKlasseEnum> ToeTeLaten = new List<DhDbKlasseEnum>();
            ToeTeLaten.Add(DhDbKlasseEnum.RU);
            // Same lookup as for constructions: the standard relation, filtered to spaces.
            return GeefRelatiesTerug(Bouwdeel, ToeTeLaten, mStandaardRelatie, true, true);
        }

        /// <summary>
        /// Geeft de ruimtes van een bouwdeel terug
        /// </summary>
        /// <param name="BouwdeelId">De Object id van het bouwdeel</param>
        /// <param name="RelatieId">De te ggebruiken relatie</param>
        /// <returns>De basislijst van de Object IDs van zijn ruimtes</returns>
        public DhBasisGuidLijst GeefBouwdeelRuimtes(Guid BouwdeelId, Guid RelatieId)
        {
            if (mGebouwModel == null)
            {
                throw new DhException("Er is nog geen gebouwmodel geopend");
            }

            DhInstantie Bouwdeel = mGebouwModel[BouwdeelId] as DhInstantie;
            if (Bouwdeel == null)
            {
                throw new DhException("Object " + BouwdeelId.ToString() + " niet gevonden");
            }

            if (Bouwdeel.Klasse != DhDbKlasseEnum.BD)
            {
                throw new DhException(BouwdeelId.ToString() + " is geen bouwdeel");
            }

            List<DhDbKlasseEnum> ToeTeLaten = new List<DhDbKlasseEnum>();
            ToeTeLaten.Add(DhDbKlasseEnum.RU);
            return GeefRelatiesTerug(Bouwdeel, ToeTeLaten, RelatieId, true, true);
        }

        /// <summary>
        /// Geeft de ruimtes van een bouwdeel terug
        /// </summary>
        /// <param name="BouwdeelId">De Object id van het bouwdeel</param>
        /// <param name="RelatieNaam">De naam van de te gebruiken relatie</param>
        /// <returns>De basislijst van de Object IDs van zijn ruimtes</returns>
        public DhBasisGuidLijst GeefBouwdeelRuimtes(Guid BouwdeelId, string RelatieNaam)
        {
            if (mGebouwModel == null)
            {
                throw new DhException("Er is nog geen gebouwmodel geopend");
            }

            DhInstantie Bouwdeel = mGebouwModel[BouwdeelId] as DhInstantie;
            if (Bouwdeel == null)
            {
                throw new DhException("Object " + BouwdeelId.ToString() + " niet gevonden");
            }

            if (Bouwdeel.Klasse != DhDbKlasseEnum.BD)
            {
                throw new DhException(BouwdeelId.ToString() + " is geen bouwdeel");
            }

            return GeefRelatiesTerug(Bouwdeel, DhDbKlasseEnum.RU, RelatieNaam);
        }
    }
}
