/*
 * Validates and wires the RUG instances of an open building model and answers relation queries
 * around them, each public method failing with a DhException before changing anything when an
 * input does not fit. Every method first requires mGebouwModel to be set, then looks objects up by
 * Guid through the model's indexer and checks their Klasse. Only then does it hand the resolved
 * instances and a relation id to the class's helpers: VoegRelatieToe or VerwijderRelatie for
 * linking, MaakLokatieEigenschap or GeefLokatieEigenschap for the location, and GeefRelaties,
 * GeefAlleRelaties or GeefRelatiesTerug for queries. Relation ids come either from the type
 * relation between two classes (GeefObjectTypeRelatieId) or from an item on the upper instance,
 * found by id or by name.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using LorsaLin;
using DorviNo;
using DhDbData;
using DhGeometrie;
using DhObject;

namespace DhGebouwModel
{
    public partial class DhInstantiesModel
    {
        /// <summary>
        /// Legt relatie tussen instantie en gebouwmodel.
        /// </summary>
        /// <param name="BouwObjectId">object id van de instantie</param>
        public Guid VoegRuimtegroepToe(System.Guid BouwObjectId, System.Guid SoortId, System.Guid SoortTypeId, System.Guid OpbouwId, System.Guid KenmerkId)
        {
            // Precondition shared by every method here: a building model must be open, otherwise
            // no lookup below can succeed.
            if(mGebouwModel == null)
            {
                throw (new DhException("Er is nog geen gebouwmodel geopend"));
            }

            // A null result from the model indexer is taken to mean the id is unknown; the object
            // only has to be a DhDbObject here, not a DhInstantie as in the other methods.
            DhDbObject o = mGebouwModel[BouwObjectId];

            if(o == null)
            {
                throw (new DhException("Object " + BouwObjectId.ToString() + " niet gevonden"));
            }

            // The object that becomes the instance must itself be of class RUG; the four part ids
            // are checked after it.
            if(o.Klasse != DhDbKlasseEnum.RUG)
            {
                throw (new DhException("Object " + BouwObjectId.ToString() + " is geen ruimtegroep"));
            }

            // Collects the four part ids in a fixed order: Soort, SoortType, Opbouw, Kenmerk.
            // Nothing is created until all four have passed their checks, so a bad id (say
            // KenmerkId of the wrong class) throws without leaving a half-built instance.
            DhBasisGuidLijst delen = new DhBasisGuidLijst();

            // Soort
            o = mGebouwModel[SoortId];

            // The variable o is reused for each part; every part gets the same two checks: it must
            // exist and its Klasse must match the part's expected class.
            if (o == null)
            {
                throw (new DhException("Object " + SoortId.ToString() + " niet gevonden"));
            }

            if(o.Klasse != DhDbKlasseEnum.RUGSO)
            {
                throw (new DhException("Object " + SoortId.ToString() + " is geen ruimtegroep soort"));
            }

            // Each id is added only after its class check, so delen ends with exactly four entries
            // when construction is reached.
            delen.Add(SoortId);

            // SoortType

            o = mGebouwModel[SoortTypeId];

            if (o == null)
            {
                throw (new DhException("Object " + SoortTypeId.ToString() + " niet gevonden"));
            }

            if (o.Klasse != DhDbKlasseEnum.RUGST)
            {
                throw (new DhException("Object " + SoortTypeId.ToString() + " is geen ruimtegroep soort type"));
            }

            delen.Add(SoortTypeId);

            // OpbouwId

            o = mGebouwModel[OpbouwId];

            if (o == null)
            {
                throw (new DhException("Object " + OpbouwId.ToString() + " niet gevonden"));
            }

            if (o.Klasse != DhDbKlasseEnum.RUGOPB)
            {
                throw (new DhException("Object " + OpbouwId.ToString() + " is geen ruimtegroep opbouw"));
            }

            delen.Add(OpbouwId);

            // KenmerkId
            o = mGebouwModel[KenmerkId];

            if (o == null)
            {
                throw (new DhException("Object " + KenmerkId.ToString() + " niet gevonden"));
            }

            if (o.Klasse != DhDbKlasseEnum.RUGKM)
            {
                throw (new DhException("Object " + KenmerkId.ToString() + " is geen ruimtegroep kenmerk"));
            }

            delen.Add(KenmerkId);

            // Builds the instance definition from the model, the RUG object and the collected
            // parts; GeefRuimtegroepDeelObjecten and GeefRuimtegroepDeelObjectNaam later read
            // these parts back by class.
            DhInstantie i = new DhInstantieDefinitie(this.mGebouwModel, BouwObjectId, delen);
            // Marks the new instance as changed (DhGewijzigd).
            i.WijzigStatus = eWijzigStatus.DhGewijzigd;

            // Returns the ObjectId of the constructed instance, which callers use as the id in the
            // other methods of this class.
            return(i.ObjectId);
        }

        /// <summary>
        /// Legt relatie tussen gebouw en ruimtegroep.
        /// </summary>
        /// <param name="RuimtegroepOnderId">object id van de ruimtegroep</param>
        /// <param name="RuimtegroepOfGebouwBovenId">object id van de de ruimtegroep of het gebouw waaraan de ruimtegroep moet worden gekoppeld</param>
        public void KoppelRuimtegroep(System.Guid RuimtegroepOnderId, System.Guid RuimtegroepOfGebouwBovenId)
        {
            if (mGebouwModel == null)
            {
                throw (new DhException("Er is nog geen gebouwmodel geopend"));
            }

            // Looks up the upper object first; it decides which type relation is used further
            // down.
            DhDbObject o = mGebouwModel[RuimtegroepOfGebouwBovenId];

            // The is-check also fails on null, so an unknown upper id produces the "geen
            // instantie" message rather than "niet gevonden".
            if(!(o is DhInstantie))
            {
                throw (new DhException("Object is geen instantie in het gebouwmodel"));
            }

            DhInstantie iRuimtegroepOfGebouwBoven = o as DhInstantie;

            // The upper side may be a RUG or a GEB instance; any other class is refused.
            if((iRuimtegroepOfGebouwBoven.Klasse != DhDbKlasseEnum.RUG) && (iRuimtegroepOfGebouwBoven.Klasse != DhDbKlasseEnum.GEB))
            {
                throw (new DhException(RuimtegroepOfGebouwBovenId.ToString() + " is geen ruimtegroep of gebouw"));
            }

            // The as-cast yields null both for an unknown id and for an object that is not a
            // DhInstantie, so both cases give the "niet gevonden" message.
            DhInstantie iRuimtegroepOnder = mGebouwModel[RuimtegroepOnderId] as DhInstantie;

            if(iRuimtegroepOnder == null)
            {
                throw (new DhException("Object " + RuimtegroepOnderId.ToString() + " niet gevonden"));
            }

            if(iRuimtegroepOnder.Klasse != DhDbKlasseEnum.RUG)
            {
                throw (new DhException(RuimtegroepOnderId.ToString() + " is geen ruimtegroep"));
            }

            // The relation is the type relation from the upper object's class to RUG: a GEB upper
            // uses GEB to RUG, a RUG upper uses RUG to RUG. OntkoppelRuimtegroep with two ids and
            // GeefGebouwRuimtegroepen use the same lookup, so they find what this method links.
            Guid RelatieId = GeefObjectTypeRelatieId(iRuimtegroepOfGebouwBoven.Klasse, DhDbKlasseEnum.RUG);

            // Guid.Empty means the model defines no such type relation, so there is nothing to
            // link with.
            if(RelatieId == System.Guid.Empty)
            {
                throw (new DhException("Relatie tussen ruimtegroepen ontbreekt"));
            }

            // The upper instance is the source of the relation and the lower one its target.
            VoegRelatieToe(iRuimtegroepOfGebouwBoven, RelatieId, iRuimtegroepOnder);
        }

        /// <summary>
        /// Legt relatie tussen ruimtegroep en andere instantie.
        /// </summary>
        /// <param name="RuimtegroepOnderId">object id van de ruimtegroep</param>
        /// <param name="RuimtegroepBovenId">object id van de de ruimtegroep waaraan de ruimtegroep moet worden gekoppeld</param>
        public void KoppelRuimtegroep(System.Guid RuimtegroepOnderId, System.Guid RelatieId, System.Guid RuimtegroepBovenId)
        {
            if (mGebouwModel == null)
            {
                throw (new DhException("Er is nog geen gebouwmodel geopend"));
            }

            DhDbObject o = mGebouwModel[RuimtegroepBovenId];

            if (!(o is DhInstantie))
            {
                throw (new DhException("Object is geen instantie in het gebouwmodel"));
            }

            DhInstantie iRuimtegroepBoven = o as DhInstantie;

            // Unlike the two-id overload, only a RUG is accepted on the upper side here, because
            // the relation must be an item of that upper group.
            if (iRuimtegroepBoven.Klasse != DhDbKlasseEnum.RUG)
            {
                throw (new DhException(RuimtegroepBovenId.ToString() + " is geen ruimtegroep"));
            }

            DhInstantie iRuimtegroepOnder = mGebouwModel[RuimtegroepOnderId] as DhInstantie;

            if (iRuimtegroepOnder == null)
            {
                throw (new DhException("Object " + RuimtegroepOnderId.ToString() + " niet gevonden"));
            }

            if (iRuimtegroepOnder.Klasse != DhDbKlasseEnum.RUG)
            {
                throw (new DhException(RuimtegroepOnderId.ToString() + " is geen ruimtegroep"));
            }

            // The relation must be an item of the upper instance with key RelatieId and of type
            // DhItemOpbouw; an item of another type counts as missing.
            DhItemOpbouw iRelatie = iRuimtegroepBoven.Items[RelatieId] as DhItemOpbouw;

            if(iRelatie == null)
            {
                throw (new DhException("Object " + RuimtegroepBovenId.ToString() + " kent geen relatie " + RelatieId.ToString()));
            }

            // Passes the ObjectId of the item found, so the relation actually added is the one
            // known to the upper instance.
            VoegRelatieToe(iRuimtegroepBoven, iRelatie.ObjectId, iRuimtegroepOnder);
        }

        /// <summary>
        /// Legt relatie tussen object en ruimtegroep.
        /// </summary>
        /// <param name="RuimtegroepOnderId">object id van de ruimtegroep</param>
        /// <param name="RuimtegroepBovenId">object id van de de ruimtegroep waaraan de ruimtegroep moet worden gekoppeld</param>
        public void KoppelRuimtegroep(System.Guid RuimtegroepOnderId, string RelatieNaam, System.Guid RuimtegroepBovenId)
        {
            if (mGebouwModel == null)
            {
                throw (new DhException("Er is nog geen gebouwmodel geopend"));
            }

            DhDbObject o = mGebouwModel[RuimtegroepBovenId];

            if (!(o is DhInstantie))
            {
                throw (new DhException("Object is geen instantie in het gebouwmodel"));
            }

            DhInstantie iRuimtegroepBoven = o as DhInstantie;

            if (iRuimtegroepBoven.Klasse != DhDbKlasseEnum.RUG)
            {
                throw (new DhException(RuimtegroepBovenId.ToString() + " is geen ruimtegroep"));
            }

            DhInstantie iRuimtegroepOnder = mGebouwModel[RuimtegroepOnderId] as DhInstantie;

            if (iRuimtegroepOnder == null)
            {
                throw (new DhException("Object " + RuimtegroepOnderId.ToString() + " niet gevonden"));
            }

            if (iRuimtegroepOnder.Klasse != DhDbKlasseEnum.RUG)
            {
                throw (new DhException(RuimtegroepOnderId.ToString() + " is geen ruimtegroep"));
            }

            // Same as the Guid overload, but the relation item is found by its name in the upper
            // instance's Items.
            DhItemOpbouw iRelatie = iRuimtegroepBoven.Items[RelatieNaam] as DhItemOpbouw;

            if (iRelatie == null)
            {
                throw (new DhException("Object " + RuimtegroepBovenId.ToString() + " kent geen relatie " + RelatieNaam));
            }

            // Links through the resolved item's ObjectId, so callers can work with names without
            // knowing relation ids.
            VoegRelatieToe(iRuimtegroepBoven, iRelatie.ObjectId, iRuimtegroepOnder);
        }

        /// <summary>
        /// Ontkoppelt ruimtegroep van gebouw / ruimtegroep.
        /// </summary>
        /// <param name="RuimtegroepOnderId">object id van de ruimtegroep</param>
        /// <param name="RuimtegroepBovenId">object id van de de ruimtegroep of het gebouw waarvan de ruimtegroep moet worden ontkoppeld</param>
        public void OntkoppelRuimtegroep(System.Guid RuimtegroepOnderId, System.Guid RuimtegroepBovenId)
        {
            if (mGebouwModel == null)
            {
                throw (new DhException("Er is nog geen gebouwmodel geopend"));
            }

            DhDbObject o = mGebouwModel[RuimtegroepBovenId];

            // As when linking, a null or non-instance upper id both end up here.
            if (!(o is DhInstantie))
            {
                throw (new DhException("Object is geen instantie in het gebouwmodel"));
            }

            DhInstantie iRuimtegroepBoven = o as DhInstantie;

            // The upper object may be a group or a building, as when linking; the lower one must be
            // a group.
            if ((iRuimtegroepBoven.Klasse != DhDbKlasseEnum.RUG) && (iRuimtegroepBoven.Klasse != DhDbKlasseEnum.GEB))
            {
                throw (new DhException(RuimtegroepBovenId.ToString() + " is geen ruimtegroep of gebouw"));
            }

            DhInstantie iRuimtegroepOnder = mGebouwModel[RuimtegroepOnderId] as DhInstantie;

            // A lower object that is missing or not a DhInstantie is reported as not found.
            if (iRuimtegroepOnder == null)
            {
                throw (new DhException("Object " + RuimtegroepOnderId.ToString() + " niet gevonden"));
            }

            if (iRuimtegroepOnder.Klasse != DhDbKlasseEnum.RUG)
            {
                throw (new DhException(RuimtegroepOnderId.ToString() + " is geen ruimtegroep"));
            }

            // Unlinking uses the type relation of the upper object's class to RuimteGroep, the one
            // that linking made.
            Guid RelatieId = GeefObjectTypeRelatieId(iRuimtegroepBoven.Klasse, DhDbKlasseEnum.RUG);

            if (RelatieId == System.Guid.Empty)
            {
                throw (new DhException("Relatie tussen ruimtegroepen ontbreekt"));
            }

            // Removes the relation from the upper instance to the lower one; the arguments are in
            // the same order as for VoegRelatieToe.
            VerwijderRelatie(iRuimtegroepBoven, RelatieId, iRuimtegroepOnder);
        }

        /// <summary>
        /// Ontkoppelt relatie tussen ruimtegroep en andere instantie.
        /// </summary>
        /// <param name="RuimtegroepOnderId">object id van de ruimtegroep</param>
        /// <param name="RuimtegroepBovenId">object id van de de ruimtegroep waarvan de ruimtegroep moet worden ontkoppeld</param>
        public void OntkoppelRuimtegroep(System.Guid RuimtegroepOnderId, System.Guid RelatieId, System.Guid RuimtegroepBovenId)
        {
            if (mGebouwModel == null)
            {
                throw (new DhException("Er is nog geen gebouwmodel geopend"));
            }

            DhDbObject o = mGebouwModel[RuimtegroepBovenId];

            if (!(o is DhInstantie))
            {
                throw (new DhException("Object is geen instantie in het gebouwmodel"));
            }

            DhInstantie iRuimtegroepBoven = o as DhInstantie;

            // Only a RUG upper is accepted, matching the three-argument KoppelRuimtegroep.
            if (iRuimtegroepBoven.Klasse != DhDbKlasseEnum.RUG)
            {
                throw (new DhException(RuimtegroepBovenId.ToString() + " is geen ruimtegroep"));
            }

            DhInstantie iRuimtegroepOnder = mGebouwModel[RuimtegroepOnderId] as DhInstantie;

            if (iRuimtegroepOnder == null)
            {
                throw (new DhException("Object " + RuimtegroepOnderId.ToString() + " niet gevonden"));
            }

            if (iRuimtegroepOnder.Klasse != DhDbKlasseEnum.RUG)
            {
                throw (new DhException(RuimtegroepOnderId.ToString() + " is geen ruimtegroep"));
            }

            // The RelatieId is passed straight to VerwijderRelatie without first looking it up in
            // the upper instance's Items, unlike the name overload below.
            VerwijderRelatie(iRuimtegroepBoven, RelatieId, iRuimtegroepOnder);
        }

        /// <summary>
        /// Ontkoppelt  relatie tussen ruimtegroep en andere instantie.
        /// </summary>
        /// <param name="RuimtegroepOnderId">object id van de ruimtegroep</param>
        /// <param name="RuimtegroepBovenId">object id van de de ruimtegroep waarvan de ruimtegroep moet worden ontkoppeld</param>
        public void OntkoppelRuimtegroep(System.Guid RuimtegroepOnderId, string RelatieNaam, System.Guid RuimtegroepBovenId)
        {
            if (mGebouwModel == null)
            {
                throw (new DhException("Er is nog geen gebouwmodel geopend"));
            }

            DhDbObject o = mGebouwModel[RuimtegroepBovenId];

            if (!(o is DhInstantie))
            {
                throw (new DhException("Object is geen instantie in het gebouwmodel"));
            }

            DhInstantie iRuimtegroepBoven = o as DhInstantie;

            if (iRuimtegroepBoven.Klasse != DhDbKlasseEnum.RUG)
            {
                throw (new DhException(RuimtegroepBovenId.ToString() + " is geen ruimtegroep"));
            }

            DhInstantie iRuimtegroepOnder = mGebouwModel[RuimtegroepOnderId] as DhInstantie;

            if (iRuimtegroepOnder == null)
            {
                throw (new DhException("Object " + RuimtegroepOnderId.ToString() + " niet gevonden"));
            }

            if (iRuimtegroepOnder.Klasse != DhDbKlasseEnum.RUG)
            {
                throw (new DhException(RuimtegroepOnderId.ToString() + " is geen ruimtegroep"));
            }

            // The name is resolved to a DhItemOpbouw on the upper instance; an unknown name throws
            // before anything is removed.
            DhItemOpbouw iRelatie = iRuimtegroepBoven.Items[RelatieNaam] as DhItemOpbouw;

            if (iRelatie == null)
            {
                throw (new DhException("Object " + RuimtegroepBovenId.ToString() + " kent geen relatie " + RelatieNaam));
            }

            // Removes through the item's ObjectId, mirroring the name overload of
            // KoppelRuimtegroep.
            VerwijderRelatie(iRuimtegroepBoven, iRelatie.ObjectId, iRuimtegroepOnder);
        }
        /// <summary>
        /// Wijzigt de lokatie van een ruimtegroep instantie
        /// </summary>
        public void WijzigRuimtegroepLokatie(System.Guid RuimtegroepId, DhGeElement Element)
        {
            if (mGebouwModel == null)
            {
                throw (new DhException("Er is nog geen gebouwmodel geopend"));
            }

            // Same checks as the getter below: the id must resolve to a DhInstantie of class RUG.
            DhDbObject o = mGebouwModel[RuimtegroepId];

            if (!(o is DhInstantie))
            {
                throw (new DhException("Object is geen instantie in het gebouwmodel"));
            }

            DhInstantie iRuimtegroep = o as DhInstantie;

            if (iRuimtegroep.Klasse != DhDbKlasseEnum.RUG)
            {
                throw (new DhException(RuimtegroepId.ToString() + " is geen ruimtegroep"));
            }

            // Hands the element to MaakLokatieEigenschap, which stores it as the location property
            // that GeefRuimtegroepLokatie later reads back.
            this.MaakLokatieEigenschap(iRuimtegroep, Element);
        }

        /// <summary>
        /// Geeft de lokatie van een ruimtegroep instantie
        /// </summary>
        public DhGeElement GeefRuimtegroepLokatie(System.Guid RuimtegroepId)
        {
            if (mGebouwModel == null)
            {
                throw (new DhException("Er is nog geen gebouwmodel geopend"));
            }

            DhDbObject o = mGebouwModel[RuimtegroepId];

            if (!(o is DhInstantie))
            {
                throw (new DhException("Object is geen instantie in het gebouwmodel"));
            }

            DhInstantie iRuimtegroep = o as DhInstantie;

            if (iRuimtegroep.Klasse != DhDbKlasseEnum.RUG)
            {
                throw (new DhException(RuimtegroepId.ToString() + " is geen ruimtegroep"));
            }

            // Fetches the location property written by WijzigRuimtegroepLokatie.
            DhItemEigenschap eLocatie = GeefLokatieEigenschap(iRuimtegroep);

            // A group without a location property gives null rather than an exception.
            if (eLocatie == null)
            {
                return null;
            }

            // The as-cast also returns null when the stored value is not a DhGeElement, so callers
            // must handle null in both cases.
            return eLocatie.Waarde as DhGeElement;
        }

        /// <summary>
        /// Geeft de namen van de ruimtegroep delen.
        /// </summary>
        /// <param name="RuimtegroepId">Object id van ruimtegroep instantie</param>
        /// <param name="Soort">Naam van de ruimtegroep soort</param>
        /// <param name="SoortType">Naam van de ruimtegroep soorttype</param>
        /// <param name="Opbouw">Naam van de ruimteopbouw</param>
        /// <param name="Kenmerk">Unieke ruimte identificatie</param>
        public void GeefRuimtegroepDeelObjecten(System.Guid RuimtegroepId, out string Soort, out string SoortType, out string Opbouw, out string Kenmerk)
        {
            if (mGebouwModel == null)
            {
                throw (new DhException("Er is nog geen gebouwmodel geopend"));
            }

            DhDbObject o = mGebouwModel[RuimtegroepId];

            if (!(o is DhInstantie))
            {
                throw (new DhException("Object is geen instantie in het gebouwmodel"));
            }

            DhInstantie iRuimtegroep = o as DhInstantie;

            if (iRuimtegroep.Klasse != DhDbKlasseEnum.RUG)
            {
                throw (new DhException(RuimtegroepId.ToString() + " is geen ruimtegroep"));
            }

            // Reads the parts stored at creation by class; the cast to DhBouwObject assumes the
            // RUG instance is one.
            DhDbObjectenLijst deelObjecten = (iRuimtegroep as DhBouwObject).GeefDeelObjecten(DhDbKlasseEnum.RUGSO);

            // Exactly one part per class is required: zero or several parts both throw, even
            // though the message speaks of a missing part.
            if (deelObjecten.Count != 1)
            {
                throw (new DhException("Ruimtegroep instantie heeft geen soort"));
            }

            // Out parameters are filled one by one, so an exception on a later part leaves the
            // caller with no usable values from this call.
            Soort = deelObjecten[0].Naam;

            // The same lookup is repeated for RUGST, RUGOPB and RUGKM, in the order in which
            // VoegRuimtegroepToe collected the parts.
            deelObjecten = (iRuimtegroep as DhBouwObject).GeefDeelObjecten(DhDbKlasseEnum.RUGST);

            if (deelObjecten.Count != 1)
            {
                throw (new DhException("Ruimtegroep instantie heeft geen soort type"));
            }

            SoortType = deelObjecten[0].Naam;

            deelObjecten = (iRuimtegroep as DhBouwObject).GeefDeelObjecten(DhDbKlasseEnum.RUGOPB);

            if (deelObjecten.Count != 1)
            {
                throw (new DhException("Ruimtegroep instantie heeft geen opbouw"));
            }

            Opbouw = deelObjecten[0].Naam;

            deelObjecten = (iRuimtegroep as DhBouwObject).GeefDeelObjecten(DhDbKlasseEnum.RUGKM);

            if (deelObjecten.Count != 1)
            {
                throw (new DhException("Ruimtegroep instantie heeft geen kenmerk"));
            }

            // Kenmerk is the name of the RUGKM part, the last of the four.
            Kenmerk = deelObjecten[0].Naam;
        }

        /// <summary>
        /// Geeft naam van een deelobject van een ruimtegroepinstantie.
        /// </summary>
        /// <param name="RuimtegroepId">Object id van ruimtegroep instantie</param>
        /// <param name="Klasse">Klasse van gewenste ruimtegroep deelobject</param>
        public string GeefRuimtegroepDeelObjectNaam(System.Guid RuimtegroepId, DhDbKlasseEnum Klasse)
        {
            if (mGebouwModel == null)
            {
                throw (new DhException("Er is nog geen gebouwmodel geopend"));
            }

            DhInstantie i = mGebouwModel[RuimtegroepId] as DhInstantie;

            if(i == null)
            {
                throw (new DhException("Object is geen instantie in het gebouwmodel"));
            }

            if(i.Klasse != DhDbKlasseEnum.RUG)
            {
                throw (new DhException("Object is geen ruimtegroep in het gebouwmodel"));
            }

            // Generic form of GeefRuimtegroepDeelObjecten for a single class chosen by the caller;
            // for example, passing RUGKM returns the same name as its Kenmerk output.
            DhDbObjectenLijst deelObjecten = (i as DhBouwObject).GeefDeelObjecten(Klasse);

            // As above, exactly one part of the requested class must exist; a class the group has
            // no part for throws.
            if (deelObjecten.Count != 1)
            {
                throw (new DhException("Instantie heeft het gewenste deelobjecttype niet"));
            }

            return deelObjecten[0].Naam;
        }
        /// <summary>
        /// Geeft objectId's van alle ruimtegroepen bij het gebouw.
        /// </summary>
        /// <param name="GebouwId">Object id van gebouw instantie</param>
        public DhBasisGuidLijst GeefGebouwRuimtegroepen(System.Guid GebouwId)
        {
            if (mGebouwModel == null)
            {
                throw (new DhException("Er is nog geen gebouwmodel geopend"));
            }

            DhInstantie iGebouw = mGebouwModel[GebouwId] as DhInstantie;

            if (iGebouw == null)
            {
                throw (new DhException("Object " + GebouwId.ToString() + " niet gevonden"));
            }

            // Only GEB instances are accepted as the starting point.
            if (iGebouw.Klasse != DhDbKlasseEnum.GEB)
            {
                throw (new DhException(iGebouw.ToString() + " is geen ruimtegroep"));
            }

            // Uses the GEB to RUG type relation, the same one KoppelRuimtegroep uses when the
            // upper object is a GEB, so this returns the groups linked that way.
            Guid RelatieId = GeefObjectTypeRelatieId(DhDbKlasseEnum.GEB, DhDbKlasseEnum.RUG);

            if (RelatieId == System.Guid.Empty)
            {
                throw (new DhException("Relatie tussen gebouw en ruimtegroep ontbreekt"));
            }

            // Returns the ids reached from the building through that one relation.
            return GeefRelaties(iGebouw, RelatieId);
        }

        /// <summary>
        /// Geeft objectId's van constructies bij het gebouw
        /// </summary>
        /// <param name="GebouwId">Object id van gebouw instantie</param>
        public DhBasisGuidLijst GeefGebouwConstructies(System.Guid GebouwId, string RelatieNaam)
        {
            if (mGebouwModel == null)
            {
                throw (new DhException("Er is nog geen gebouwmodel geopend"));
            }

            DhInstantie iGebouw = mGebouwModel[GebouwId] as DhInstantie;

            if (iGebouw == null)
            {
                throw (new DhException("Gebouw " + GebouwId.ToString() + " niet gevonden"));
            }

            if (iGebouw.Klasse != DhDbKlasseEnum.GEB)
            {
                throw (new DhException(GebouwId.ToString() + " is geen gebouw"));
            }

            // Here the relation is chosen by name from the building's own items.
            DhItemOpbouw iRelatie = iGebouw.Items[RelatieNaam] as DhItemOpbouw;

            // An unknown relation name gives an empty list instead of an exception, unlike the RUG
            // lookups by name in this class.
            if (iRelatie == null)
            {
                return new DhBasisGuidLijst();
            }

            // Restricts the result to CON objects reached through the named relation.
            return GeefRelaties(iGebouw, DhDbKlasseEnum.CON, iRelatie.ObjectId);
        }

        /// <summary>
        /// Geeft objectId's van ieder bouwdeel in de bouwdeelgroep
        /// </summary>
        /// <param name="BouwdeelgroepId">Object id van bouwdeel instantie</param>
        public DhBasisGuidLijst GeefBouwdeelgroepBouwdelen(System.Guid BouwdeelgroepId)
        {
            if (mGebouwModel == null)
            {
                throw (new DhException("Er is nog geen gebouwmodel geopend"));
            }

            DhInstantie iBouwdeelgroep = mGebouwModel[BouwdeelgroepId] as DhInstantie;

            if (iBouwdeelgroep == null)
            {
                throw (new DhException("Object " + BouwdeelgroepId.ToString() + " niet gevonden"));
            }

            if (iBouwdeelgroep.Klasse != DhDbKlasseEnum.BDG)
            {
                throw (new DhException(iBouwdeelgroep.ToString() + " is geen bouwdeelgroep"));
            }

            // In a Stramien model the BD children are collected through GeefAlleRelaties, filtered
            // by class only, and no type relation is needed.
            if(this.ModelType == InstantiesModelType.Stramien)
            {
                return GeefAlleRelaties(iBouwdeelgroep, DhDbKlasseEnum.BD);
            }

            // In the other model types the BDG to BD type relation must exist.
            Guid RelatieId = GeefObjectTypeRelatieId(DhDbKlasseEnum.BDG, DhDbKlasseEnum.BD);

            if (RelatieId == System.Guid.Empty)
            {
                throw (new DhException("Relatie tussen bouwdeelgroep en bouwdeel ontbreekt"));
            }

            return GeefRelaties(iBouwdeelgroep, RelatieId);
        }

        /// <summary>
        /// Geeft objectId's van de subbouwdeelgroepen bij de bouwdeelgroep
        /// </summary>
        /// <param name="BouwdeelgroepId">Object id van bouwdeelgroep instantie</param>
        /// <param name="Recursief">Geeft aan of ook de subbouwdeelgroepen moeten worden geselecteerd in het geval van geneste bouwdeelgroepen</param>
        public DhBasisGuidLijst GeefBouwdeelgroepSubBouwdeelgroepen(System.Guid BouwdeelgroepId, bool Recursief)
        {
            if (mGebouwModel == null)
            {
                throw (new DhException("Er is nog geen gebouwmodel geopend"));
            }

            DhInstantie iBouwdeelgroep = mGebouwModel[BouwdeelgroepId] as DhInstantie;

            if (iBouwdeelgroep == null)
            {
                throw (new DhException("Object " + BouwdeelgroepId.ToString() + " niet gevonden"));
            }

            if (iBouwdeelgroep.Klasse != DhDbKlasseEnum.BDG)
            {
                throw (new DhException(iBouwdeelgroep.ToString() + " is geen bouwdeelgroep"));
            }

            // Nesting of BDG instances goes through the BDG to BDG type relation.
            Guid RelatieId = GeefObjectTypeRelatieId(DhDbKlasseEnum.BDG, DhDbKlasseEnum.BDG);

            if (RelatieId == System.Guid.Empty)
            {
                throw (new DhException("Relatie tussen bouwdeelgroep en bouwdeel ontbreekt"));
            }

            // Starts with the direct sub-BDG ids of this group.
            DhBasisGuidLijst SubBouwdeelgroepen = GeefRelaties(iBouwdeelgroep, RelatieId);

            if (Recursief == true)
            {
                // Iterates over a ToList snapshot because AddRange extends the same list; without
                // it the loop would also walk the newly added descendants, or fail on a modified
                // collection. Example: A has B and C, B has D; the snapshot is [B, C], B's call
                // returns [D], C's returns [], giving [B, C, D].
                foreach(System.Guid SubBouwdeelgroepId in SubBouwdeelgroepen.Cast<System.Guid>().ToList())
                {
                    // Each recursive call already returns the full subtree of its child, so only
                    // the direct children from the snapshot need visiting here.
                    SubBouwdeelgroepen.AddRange(GeefBouwdeelgroepSubBouwdeelgroepen(SubBouwdeelgroepId, Recursief));
                }
            }

            // With Recursief false this is just the direct children.
            return SubBouwdeelgroepen;
        }

        /// <summary>
        /// Geeft objectId's van subruimtegroepen bij ruimtegroep
        /// </summary>
        /// <param name="RuimtegroepId">Object id van ruimtegroep instantie</param>
        public DhBasisGuidLijst GeefRuimtegroepSubRuimtegroepen(System.Guid RuimtegroepId)
        {
            if (mGebouwModel == null)
            {
                throw (new DhException("Er is nog geen gebouwmodel geopend"));
            }

            DhInstantie iRuimtegroep = mGebouwModel[RuimtegroepId] as DhInstantie;

            if (iRuimtegroep == null)
            {
                throw (new DhException("Object " + RuimtegroepId.ToString() + " niet gevonden"));
            }

            if (iRuimtegroep.Klasse != DhDbKlasseEnum.RUG)
            {
                throw (new DhException(RuimtegroepId.ToString() + " is geen ruimtegroep"));
            }

            // Walks downward from the group through the RUG to RUG type relation, the one
            // KoppelRuimtegroep uses for a RUG upper.
            Guid RelatieId = GeefObjectTypeRelatieId(DhDbKlasseEnum.RUG, DhDbKlasseEnum.RUG);

            if (RelatieId == System.Guid.Empty)
            {
                throw (new DhException("Relatie tussen ruimtegroepen ontbreekt"));
            }

            return GeefRelaties(iRuimtegroep, RelatieId);
        }



        /// <summary>
        /// Geeft objectId's ruimtegroepen bij subruimtegroep
        /// </summary>
        /// <param name="SubRuimtegroepId">Object id van subruimtegroep instantie</param>
        public DhBasisGuidLijst GeefSubRuimtegroepRuimtegroepen(System.Guid SubRuimtegroepId)
        {
            if (mGebouwModel == null)
            {
                throw (new DhException("Er is nog geen gebouwmodel geopend"));
            }

            DhInstantie iRuimtegroep = mGebouwModel[SubRuimtegroepId] as DhInstantie;

            if (iRuimtegroep == null)
            {
                throw (new DhException("Object " + SubRuimtegroepId.ToString() + " niet gevonden"));
            }

            if (iRuimtegroep.Klasse != DhDbKlasseEnum.RUG)
            {
                throw (new DhException(SubRuimtegroepId.ToString() + " is geen ruimtegroep"));
            }

            // The filter limits the reverse lookup to RUG objects on the other side of the
            // relation.
            List<DhDbKlasseEnum> RelatieFilter = new List<DhDbKlasseEnum>();
            RelatieFilter.Add(DhDbKlasseEnum.RUG);

            // Walks the relations backward from the sub-group to its upper groups through
            // mStandaardRelatie; the two true flags are passed the same way in every reverse
            // lookup in this class.
            return GeefRelatiesTerug(iRuimtegroep, RelatieFilter, this.mStandaardRelatie, true, true);
        }

        /// <summary>
        /// Geeft objectId's van subruimtegroepen bij ruimtegroep
        /// </summary>
        /// <param name="RuimtegroepId">Object id van ruimtegroep instantie</param>
        public DhBasisGuidLijst GeefRuimtegroepSubRuimtegroepen(System.Guid RuimtegroepId, System.Guid RelatieId)
        {
            if (mGebouwModel == null)
            {
                throw (new DhException("Er is nog geen gebouwmodel geopend"));
            }

            DhInstantie iRuimtegroep = mGebouwModel[RuimtegroepId] as DhInstantie;

            if (iRuimtegroep == null)
            {
                throw (new DhException("Object " + RuimtegroepId.ToString() + " niet gevonden"));
            }

            if (iRuimtegroep.Klasse != DhDbKlasseEnum.RUG)
            {
                throw (new DhException(RuimtegroepId.ToString() + " is geen ruimtegroep"));
            }

            // The relation id is used as given with a RUG class filter; it is not checked against
            // the group's Items, unlike the name overload below.
            return GeefRelaties(iRuimtegroep, DhDbKlasseEnum.RUG, RelatieId);
        }

        /// <summary>
        /// Geeft objectId's van subruimtegroepen bij ruimtegroep
        /// </summary>
        /// <param name="RuimtegroepId">Object id van ruimtegroep instantie</param>
        public DhBasisGuidLijst GeefRuimtegroepSubRuimtegroepen(System.Guid RuimtegroepId, string RelatieNaam)
        {
            if (mGebouwModel == null)
            {
                throw (new DhException("Er is nog geen gebouwmodel geopend"));
            }

            DhInstantie iRuimtegroep = mGebouwModel[RuimtegroepId] as DhInstantie;

            if (iRuimtegroep == null)
            {
                throw (new DhException("Object " + RuimtegroepId.ToString() + " niet gevonden"));
            }

            if (iRuimtegroep.Klasse != DhDbKlasseEnum.RUG)
            {
                throw (new DhException(RuimtegroepId.ToString() + " is geen ruimtegroep"));
            }

            // Resolves the name to a DhItemOpbouw of this group; an unknown name throws.
            DhItemOpbouw iRelatie = iRuimtegroep.Items[RelatieNaam] as DhItemOpbouw;

            if (iRelatie == null)
            {
                throw (new DhException("Object " + RuimtegroepId.ToString() + " kent geen relatie " + RelatieNaam));
            }

            // Returns RUG objects reached through the resolved relation item.
            return GeefRelaties(iRuimtegroep, DhDbKlasseEnum.RUG, iRelatie.ObjectId);
        }

        /// <summary>
        /// Geeft objectId's van ruimtegroepen bij subruimtegroep
        /// </summary>
        /// <param name="SubRuimtegroepId">Object id van subruimtegroep instantie</param>
        public DhBasisGuidLijst GeefSubRuimtegroepRuimtegroepen(System.Guid SubRuimtegroepId, System.Guid RelatieId)
        {
            if (mGebouwModel == null)
            {
                throw (new DhException("Er is nog geen gebouwmodel geopend"));
            }

            DhInstantie iRuimtegroep = mGebouwModel[SubRuimtegroepId] as DhInstantie;

            if (iRuimtegroep == null)
            {
                throw (new DhException("Object " + SubRuimtegroepId.ToString() + " niet gevonden"));
            }

            if (iRuimtegroep.Klasse != DhDbKlasseEnum.RUG)
            {
                throw (new DhException(SubRuimtegroepId.ToString() + " is geen ruimtegroep"));
            }

            List<DhDbKlasseEnum> RelatieFilter = new List<DhDbKlasseEnum>();
            RelatieFilter.Add(DhDbKlasseEnum.RUG);

            // Same reverse lookup as the single-argument overload, but through the caller's
            // relation instead of mStandaardRelatie.
            return GeefRelatiesTerug(iRuimtegroep, RelatieFilter, RelatieId, true, true);
        }

        /// <summary>
        /// Geeft objectId's van ruimtegroepen bij subruimtegroep
        /// </summary>
        /// <param name="SubRuimtegroepId">Object id van subruimtegroep instantie</param>
        public DhBasisGuidLijst GeefSubRuimtegroepRuimtegroepen(System.Guid SubRuimtegroepId, string RelatieNaam)
        {
            if (mGebouwModel == null)
            {
                throw (new DhException("Er is nog geen gebouwmodel geopend"));
            }

            DhInstantie iRuimtegroep = mGebouwModel[SubRuimtegroepId] as DhInstantie;

            if (iRuimtegroep == null)
            {
                throw (new DhException("Object " + SubRuimtegroepId.ToString() + " niet gevonden"));
            }

            if (iRuimtegroep.Klasse != DhDbKlasseEnum.RUG)
            {
                throw (new DhException(SubRuimtegroepId.ToString() + " is geen ruimtegroep"));
            }

            // Uses the GeefRelatiesTerug overload that takes a single class and a relation name;
            // resolving the name is left to that overload.
            return GeefRelatiesTerug(iRuimtegroep, DhDbKlasseEnum.RUG, RelatieNaam);

        }


        /// <summary>
        /// Geeft objectId's van ruimtegroepen bij ruimte
        /// </summary>
        /// <param name="RuimteId">Object id van ruimte instantie</param>
        public DhBasisGuidLijst GeefRuimteRuimtegroepen(System.Guid RuimteId)
        {
            if (mGebouwModel == null)
            {
                throw (new DhException("Er is nog geen gebouwmodel geopend"));
            }

            DhInstantie iRuimte = mGebouwModel[RuimteId] as DhInstantie;

            if (iRuimte == null)
            {
                throw (new DhException("Object " + RuimteId.ToString() + " niet gevonden"));
            }

            // The starting object must be a RU instance, not a RUG.
            if (iRuimte.Klasse != DhDbKlasseEnum.RU)
            {
                throw (new DhException(RuimteId.ToString() + " is geen ruimte"));
            }

            List<DhDbKlasseEnum> RelatieFilter = new List<DhDbKlasseEnum>();
            RelatieFilter.Add(DhDbKlasseEnum.RUG);

            // Looks backward from the RU instance to the RUG groups that hold it, through
            // mStandaardRelatie, with the same call shape as GeefSubRuimtegroepRuimtegroepen.
            return GeefRelatiesTerug(iRuimte, RelatieFilter, this.mStandaardRelatie, true, true);
        }

    }
}
