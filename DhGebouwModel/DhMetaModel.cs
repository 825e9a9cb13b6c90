using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using LorsaLin;
using DhGeometrie;
using DhObject;
using DorviNo;
using DhStramien;
using TorleVel;
using DhAfbeeldstijl;
using DhDocument;

namespace DhGebouwModel
{
    #region MetaModel

    /// <summary>
    /// Deze klasse stelt een metamodel voor.
    /// Een metamodel heeft een gebouwmodel waarin de instanties opgeslagen worden.
    /// Bij het mergen van een ander metamodel worden instanties met dezelfde naam
    /// op elkaar gemapt, en wordt bijgehouden wat van welk meta-model afkomstig is,
    /// zodat een merge later weer ongedaan gemaakt kan worden.
    /// </summary>
    [ComVisible(false)]
    public class DhMetaModel
    {
        #region Data Members

        /// <summary>
        /// De filepath van het meta-model.
        /// </summary>
		string mMetaModelId;

        /// <summary>
        /// Het achtergrond gebouwmodel.
        /// </summary>
		DhGebouwModel mGebouwModel;

        /// <summary>
        /// Dictionary van alle meta instanties van het model.
        /// </summary>
        Dictionary<string, DhMetaInstantie> mMetaInstanties;

        /// <summary>
        /// Alle opbouwrelaties instanties binnen het model.
        /// </summary>
        DhMetaOpbouwRelaties mOpbouwRelaties;

        #endregion

        #region Constructors

        /// <summary>
        /// Maakt een DhMetaModel
        /// </summary>
        public DhMetaModel()
        {
            mMetaModelId = "";
            mGebouwModel = null;
            mMetaInstanties = new Dictionary<string, DhMetaInstantie>();
            mOpbouwRelaties = new DhMetaOpbouwRelaties();
        }

        /// <summary>
        /// Maakt een nieuwe DhMetaModel met gegeven parameters
        /// </summary>
        /// <param name="_MetaModelId">De filepath van het metamodel.</param>
        /// <param name="_GebouwModel">Het gebouwmodel van het metamodel.</param>
        public DhMetaModel(string _MetaModelId, DhGebouwModel _GebouwModel)
        {
            mMetaModelId = _MetaModelId;
            mGebouwModel = _GebouwModel;
            mMetaInstanties = new Dictionary<string, DhMetaInstantie>();
            mOpbouwRelaties = new DhMetaOpbouwRelaties();
        }

        #endregion

        #region Properties

        /// <summary>
        /// De filepath van het metamodel.
        /// </summary>
        public string MetaModelId
        {
            get
            {
                return mMetaModelId;
            }
        }

        /// <summary>
        /// Het gebouwmodel van het metamodel.
        /// </summary>
        public DhGebouwModel GebouwModel
        {
            get
            {
                return mGebouwModel;
            }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Registreer een specifieke instantie.
        /// </summary>
        /// <param name="InstantieId">Het id van de instantie in kwestie.</param>
        /// <param name="Naam">De naam van de instantie in kwestie.</param>
        /// <param name="IsBepalend">Indicatie of deze non-geschept is en van belang bij definitie.</param>
        public void RegistreerInstantie(Guid InstantieId, string Naam, bool IsBepalend)
        {
            DhInstantie instantie = mGebouwModel.GeefInstantie(InstantieId);

            if (instantie == null)
            {
                throw new DhException("Instantie bestaat niet bij registreren in metamodel");
            }

            // Names are unique keys in this meta model; registering the same name twice throws.
            if (mMetaInstanties.ContainsKey(Naam))
            {
                throw new DhException("Er bestaat al een instantie onder die naam");
            }

            DhMetaInstantie metaInstantie = new DhMetaInstantie(InstantieId, Naam, IsBepalend);
            mMetaInstanties.Add(Naam, metaInstantie);
        }

        /// <summary>
        /// Registreer alle instanties.
        /// Bedoeld voor het nieuwe meta-models die alleen gebouwmodel bijwerken.
        /// </summary>
        public void RegistreerAlles()
        {
            // Builds the registry again from the building model; any earlier sources and
            // definitions are lost.
            mMetaInstanties.Clear();

            DhBasisGuidLijst instanties = mGebouwModel.GeefAlleInstanties();
            for (int i = 0; i < instanties.Count; i++)
            {
                DhInstantie instantie = mGebouwModel.GeefInstantie(instanties[i]);
                string naam = instantie.Naam;

                DhMetaInstantie metaInstantie = new DhMetaInstantie(instanties[i], naam);

                // When several instances share a name, only the first one found is registered.
                if (!mMetaInstanties.ContainsKey(naam))
                {
                    mMetaInstanties.Add(naam, metaInstantie);
                }
            }
        }

        /// <summary>
        /// Voeg een meta model toe aan een bestaand meta model.
        /// </summary>
        /// <param name="MetaModel">Het meta model dat toegevoegd dient te worden.</param>
        public void Merge(DhMetaModel MetaModel)
        {
            // 1. Bepaal wat van het toegevoegde model aangemaakt moet worden en
            // wat al bestaat. Ook wat gemapped zal worden naar andere instanties.
            //
            Hashtable doelInstantieInfo = new Hashtable();
            // Evalueer meta instanties
            foreach (DhMetaInstantie metaInstantie in MetaModel.mMetaInstanties.Values)
            {
                // The id was already collected as a child of an earlier instance; only its name
                // and determining flag are filled in here.
                if (doelInstantieInfo.ContainsKey(metaInstantie.InstantieId))
                {
                    DoelInstantieInfo info = doelInstantieInfo[metaInstantie.InstantieId] as DoelInstantieInfo;

                    info.Naam = metaInstantie.NaamId;
                    info.BronIsBepalend = metaInstantie.IsBepalend;
                }
                else
                {
                    //  zoek de instantie op, waarvoor metaInstantie geldt
                    DhInstantie instantie = MetaModel.GebouwModel.GeefInstantie(metaInstantie.InstantieId);
                    if (instantie == null)
                    {
                        throw new DhException("Instantie bestaat niet bij mergen van metamodellen");
                    }

                    // vraag ook alle kinderen van die instantie op
                    DhBasisGuidLijst instanties = new DhBasisGuidLijst();
                    // The head instance comes first in this list; the code below relies on that,
                    // treating index 0 as the head.
                    instantie.VerzamelInstantieIDs(instanties, instantie.Model, null);

                    //  sla instanties over waarvoor de informatie al aanwezig is

                    for (int i = 0; i < instanties.Count; i++)
                    {
                        // Child ids already present keep their existing info, so an instance
                        // reached through two parents is handled once.
                        if (doelInstantieInfo.ContainsKey(instanties[i]))
                            continue;

                        DoelInstantieInfo info = new DoelInstantieInfo();
                        if (i == 0) // hoofd instantie
                        {
                            info.Naam = metaInstantie.NaamId;
                            info.BronInstantie = instantie;
                            info.BronIsBepalend = metaInstantie.IsBepalend;
                        }
                        else // onderliggende
                        {
                            // Child instances get no name and are therefore always copied as new
                            // instances below, never matched by name.
                            info.BronInstantie = MetaModel.GebouwModel.GeefInstantie(instanties[i]);
                        }

                        doelInstantieInfo.Add(instanties[i], info);
                    }
                }
            }
            // Evalueer doelinstanties
            foreach (DoelInstantieInfo info in doelInstantieInfo.Values)
            {
                // Matching is done by name only: a named source instance whose name is already
                // registered is mapped onto the existing instance instead of being copied.
                if (info.Naam != "" && mMetaInstanties.ContainsKey(info.Naam))
                {
                    // al aanwezig, verwerk niet-geschepte info die belangrijk is bij definitie

                    info.DoelInstantie = mGebouwModel.GeefInstantie(mMetaInstanties[info.Naam].InstantieId);
                    // An existing target is never added to the building model again.
                    info.DoelToevoegen = false;

                    // Opbouwitems die in de doelinstantie ontbreken moeten
                    // speciale instantierelaties zijn.
                    foreach (DhItemOpbouw itemOpbouw in info.BronInstantie.ItemsIncompleet.OfType<DhItemOpbouw>())
                    {
                        // Build items the target already has are skipped; any others must be
                        // special instance relations, or the merge stops.
                        if (info.DoelInstantie.Items[itemOpbouw.ObjectId] != null)
                        {
                            continue;
                        }

                        DhDbObjectType bronObjectType = AldeRenDictionary.ObjectType(info.BronInstantie.Klasse);
                        if (!itemOpbouw.IsSpecialeInstantieRelatie(bronObjectType))
                        {
                            throw new DhException("Illegaal opbouwitem in broninstantie bij mergen van metamodellen");
                        }
                    }

                    // Only a determining source overwrites the properties of an existing target; a
                    // non-determining one leaves them as they are.
                    if (info.BronIsBepalend)
                    {
                        // Verwijder eerst alle eigenschappen uit doelinstantie,
                        // zodat een eigenschap nooit dubbel wordt aangemaakt.
                        // Gebruik hiervoor een kopie van de items zodat we niet in
                        // een lijst aan iterereren die we ook aan het verwijderen zijn.
                        DhItemLijst items = new DhItemLijst();
                        foreach (DhItemEigenschap itemEigenschap in info.DoelInstantie.ItemsIncompleet.OfType<DhItemEigenschap>())
                        {
                            items.Add(itemEigenschap);
                        }
                        // Remove from the copied list, because removing while iterating over the
                        // live item collection would break the enumeration.
                        for (int i = 0; i < items.Count; i++)
                        {
                            info.DoelInstantie.ItemsIncompleet.Remove(items[i].ObjectId);
                        }

                        // Voeg vervolgens alle niet gebouwmodel-specifieke eigenschappen toe
                        DhDbObjectType dbObjType = AldeRenDictionary.ObjectType(info.DoelInstantie.Klasse);
                        foreach (var itemEigenschap in info.BronInstantie.ItemsIncompleet.OfType<DhItemEigenschap>())
                        {
                            // Building-model-specific properties such as locations are skipped
                            // here; they are applied in step 2 through the building model methods.
                            if (dbObjType.IsGebouwModelEigenschapGuid(itemEigenschap.ObjectId) == false)
                            {
                                DhItemEigenschap item = itemEigenschap.Copy() as DhItemEigenschap;

                                info.DoelInstantie.ItemsIncompleet.Add(item);
                                item.WijzigStatus = eWijzigStatus.DhNieuw;
                            }
                        }
                    }
                }
                else
                {
                    // Exacte kopie, loshalen van meta-model
                    info.DoelInstantie = info.BronInstantie.Copy() as DhInstantie;
                    info.DoelToevoegen = true;

                    // Alle items zijn nieuw
                    foreach (DhItem item in info.DoelInstantie.ItemsIncompleet)
                    {
                        if (item is DhItemEigenschap)
                        {
                            item.WijzigStatus = eWijzigStatus.DhNieuw;
                        }
                        else if (item is DhItemOpbouw)
                        {
                            DhItemOpbouw itemOpbouw = item as DhItemOpbouw;
                            if (itemOpbouw.Relatie != null)
                                itemOpbouw.Relatie.Clear();
                        }
                    }

                    // Verwijder gebouwmodel-specifieke items
                    DhDbObjectType objectType = AldeRenDictionary.ObjectType(info.BronInstantie.Klasse);
                    // Locations and instance build items are removed from the copy; step 2 sets
                    // them again for this model.
                    VerwijderGebouwModelSpecifiekeItems(info.DoelInstantie, objectType);
                }
                    
                // Add every target before step 2, because step 2 links targets to each other by
                // their ids.
                if (info.DoelToevoegen)
                {
                    // voeg de instantie toe aan het gebouwmodel
                    ((DhInstantiesModel)mGebouwModel).VoegInstantieToe(info.DoelInstantie, null);
                }

                // Verwerk toegevoegde MetaInstanties
                //
                if (info.Naam != "")
                {
                    DhMetaInstantie metaInstantie;

                    // al geregistreerd, hergebruik de bestaande meta-instantie
                    if (mMetaInstanties.ContainsKey(info.Naam))
                    {
                        metaInstantie = mMetaInstanties[info.Naam];
                    }
                    else
                    {
                        //als nu nieuw aangemaakt, voeg hem toe ter registratie.
                        metaInstantie = new DhMetaInstantie(info.DoelInstantie.ObjectId, info.Naam);
                        mMetaInstanties.Add(info.Naam, metaInstantie);
                    }

                    // Recording the source model per name is what lets Unmerge undo this merge
                    // later.
                    metaInstantie.VoegBronToe(MetaModel.mMetaModelId, info.BronInstantie.ObjectId, info.BronIsBepalend);
                }
            }

            // 2. Verwerk alle opbouwitems en gebouwmodel-eigenschappen
            //
            foreach (DoelInstantieInfo info in doelInstantieInfo.Values)
            {
                // Step 2 runs after every target is known, because linking needs the target of
                // each parent.
                DhDbObjectType bronObjectType = AldeRenDictionary.ObjectType(info.BronInstantie.Klasse);

                foreach (var bronItem in info.BronInstantie.ItemsIncompleet.OfType<DhItemOpbouw>())
                {
                    if (bronItem.Relatie == null)
                        continue;

                    // Null when the target has no build item with this id, so the relation is
                    // created through the building model below.
                    DhItemOpbouw doelItem = info.DoelInstantie.Items[bronItem.ObjectId] as DhItemOpbouw;

                    for (int i = 0; i < bronItem.Relatie.Count; i++)
                    {
                        Guid bronOuderInstantieId = bronItem.Relatie[i];
                        // Parents in a source relation are collected in step 1; a parent outside
                        // the merged set gives a null info here and its relation is skipped.
                        DoelInstantieInfo bronOuderInfo = doelInstantieInfo[bronOuderInstantieId] as DoelInstantieInfo;
                        if (bronOuderInfo == null)
                            continue;
                        Guid doelOuderInstantieId = bronOuderInfo.DoelInstantie.ObjectId;

                        // Als een doelrelatie nog niet bestond, wordt hij nu alsnog aangemaakt
                        if (doelItem == null)
                        {
                            if (bronItem.IsVrijeRelatie)
                            {
                                // A free relation creates its build item on the target under the
                                // source item's name, so that item is looked up by name right
                                // after.
                                mGebouwModel.KoppelInstantieVrij(doelOuderInstantieId, bronItem.Naam, info.DoelInstantie.ObjectId);
                                DhItem vrijeOpbouwItem = info.DoelInstantie.ItemsIncompleet[bronItem.Naam];

                                // Each created relation is recorded with its source model so
                                // Unmerge can unlink it later.
                                mOpbouwRelaties.VoegToe(vrijeOpbouwItem.ObjectId, bronOuderInstantieId, doelOuderInstantieId, MetaModel.MetaModelId);
                            }
                            else
                            {
                                mGebouwModel.KoppelInstantie(doelOuderInstantieId, info.DoelInstantie.ObjectId);

                                mOpbouwRelaties.VoegToe(bronItem.ObjectId, bronOuderInstantieId, doelOuderInstantieId, MetaModel.MetaModelId);
                            }
                        }
                        else
                        {
                            // Als doelInstantie nieuw is toegevoegd, simpelweg relatie opnemen
                            if (info.DoelToevoegen)
                            {
                                doelItem.Relatie.Add(doelOuderInstantieId);
                                mOpbouwRelaties.VoegToe(doelItem.ObjectId, bronOuderInstantieId, doelOuderInstantieId, MetaModel.MetaModelId);
                                doelItem.WijzigStatus = eWijzigStatus.DhGewijzigd;
                            }
                            else
                            {
                                // anders instantie overnemen of niet

                                int aantRel = 0;
                                if (doelItem.Relatie != null)
                                {
                                    aantRel = doelItem.Relatie.Count;
                                }

                                // An empty relation, or one that allows more, gets the parent
                                // added; a full single relation is replaced only by a determining
                                // source.
                                if (aantRel == 0 || doelItem.MeerMag == true)
                                {
                                    // meer toegestaan, opnemen indien nog niet aanwezig
                                    if (doelItem.Relatie == null)
                                    {
                                        doelItem.Relatie = new DhRelatie();
                                    }

                                    // Duplicates are avoided, so merging the same parent twice
                                    // adds only one relation.
                                    if (doelItem.Relatie.IndexOf(doelOuderInstantieId) < 0)
                                    {
                                        doelItem.Relatie.Add(doelOuderInstantieId);
                                        doelItem.WijzigStatus = eWijzigStatus.DhGewijzigd;

                                        mOpbouwRelaties.VoegToe(doelItem.ObjectId, bronOuderInstantieId, doelOuderInstantieId, MetaModel.MetaModelId);
                                    }
                                }
                                else if (info.BronIsBepalend)
                                {
                                    // niet toegestaan, toepassen alleen bij bepalend
                                    doelItem.Relatie[0] = doelOuderInstantieId;
                                    doelItem.WijzigStatus = eWijzigStatus.DhGewijzigd;

                                    this.mOpbouwRelaties.Verwijder(doelItem.ObjectId, bronOuderInstantieId, doelOuderInstantieId);
                                    mOpbouwRelaties.VoegToe(doelItem.ObjectId, bronOuderInstantieId, doelOuderInstantieId, MetaModel.MetaModelId);
                                }
                            }
                        }
                    }
                }

                // Verwerk gebouwmodel-eigenschappen
                if (info.DoelToevoegen || info.BronIsBepalend)
                {
                    DhItemEigenschap bronEigenschap;

                    // Missing properties are skipped one by one; a source without a location keeps
                    // the target location.
                    bronEigenschap = info.BronInstantie.ItemsIncompleet[bronObjectType.LokatieGuid] as DhItemEigenschap;
                    if (bronEigenschap != null)
                    {
                        mGebouwModel.WijzigInstantieLokatie(info.DoelInstantie.ObjectId, bronEigenschap.Waarde as DhGeElement);
                        if (string.IsNullOrEmpty(bronEigenschap.MeetFlexData) == false)
                            mGebouwModel.WijzigInstantieLokatieMeetData(info.DoelInstantie.ObjectId, bronEigenschap.MeetFlexData);
                    }
                    bronEigenschap = info.BronInstantie.ItemsIncompleet[bronObjectType.RelatieveLokatieGuid] as DhItemEigenschap;
                    if (bronEigenschap != null)
                    {
                        mGebouwModel.WijzigInstantieRelatieveLokatie(info.DoelInstantie.ObjectId, bronEigenschap.Waarde as DhGeElement);
                        if (string.IsNullOrEmpty(bronEigenschap.MeetFlexData) == false)
                            mGebouwModel.WijzigInstantieEigenschapMeetData(info.DoelInstantie.ObjectId, bronEigenschap.ObjectId, bronEigenschap.MeetFlexData);
                    }
                    bronEigenschap = info.BronInstantie.ItemsIncompleet[bronObjectType.ConfigureerLokatieGuid] as DhItemEigenschap;
                    if (bronEigenschap != null)
                    {
                        mGebouwModel.WijzigInstantieConfigureerLokatie(info.DoelInstantie.ObjectId, bronEigenschap.Waarde as DhGeGeometrie);
                    }
                    bronEigenschap = info.BronInstantie.ItemsIncompleet[bronObjectType.ConfigureerAanwezigGuid] as DhItemEigenschap;
                    if (bronEigenschap != null)
                    {
                        mGebouwModel.WijzigInstantieConfigureerAanwezig(info.DoelInstantie.ObjectId, bronEigenschap.Waarde as string);
                    }
                }
            }
        }

        /// <summary>
        /// Maak een meta model ongedaan.
        /// </summary>
        /// <param name="MetaModelId">Het id van het meta model dat ongedaan gemaakt dient te worden.</param>
        public void Unmerge(string MetaModelId)
        {
            // Holds the instances to delete: first those whose last source was this model, then
            // the ones linked to them.
            DhBasisGuidLijst instantiesVerwijderen = new DhBasisGuidLijst();

            foreach (DhMetaInstantie metaInstantie in this.mMetaInstanties.Values)
            {
                // Every meta instance drops this model as a source; only those left with no source
                // give an id back.
                Guid instantieId = metaInstantie.VerwijderMetaModel(MetaModelId);
                if (instantieId != Guid.Empty)
                {
                    instantiesVerwijderen.Add(instantieId);
                }
            }

            // Alle opbouwrelaties afhandelen
            var opbouwRelaties = this.mOpbouwRelaties.VerwijderMetaModel(MetaModelId);

            // The loop bound is read each time, so ids added during the loop are also visited and
            // their relations followed.
            for (int i = 0; i < instantiesVerwijderen.Count; i++)
            {
                DhInstantie instantie = mGebouwModel.GeefInstantie(instantiesVerwijderen[i]);
                // Alleen de opbouwitems bekijken
                foreach (var item in instantie.ItemsIncompleet.OfType<DhItemOpbouw>())
                {
                    if (item.Relatie == null)
                    {
                        continue;
                    }

                    for (int j = 0; j < item.Relatie.Count; j++)
                    {
                        var relatieId = item.Relatie[j];
                        if (instantiesVerwijderen.Contains(relatieId))
                        {
                            continue;
                        }

                        // Only linked instances registered by name in this meta model are added
                        // for removal; others are left in place.
                        var naamId = this.VanInstantieIdNaarNaamId(relatieId);
                        if (naamId == null)
                        {
                            continue;
                        }

                        instantiesVerwijderen.Add(relatieId);
                    }
                }
            }

            for (int i = 0; i < instantiesVerwijderen.Count; i++)
            {
                mGebouwModel.VerwijderInstantie(instantiesVerwijderen[i]);
            }

            // Relations involving a deleted instance are skipped, since the instance is already
            // gone; the rest are unlinked.
            for (int i = 0; i < opbouwRelaties.Count; i++)
            {
                var opbouwRelatie = opbouwRelaties[i];
                if (instantiesVerwijderen.Contains(opbouwRelatie.DoelInstantieId)
                    || instantiesVerwijderen.Contains(opbouwRelatie.BronInstantieId))
                {
                    continue;
                }

                this.mGebouwModel.OntkoppelInstantie(opbouwRelatie.DoelInstantieId, opbouwRelatie.OpbouwItemId, opbouwRelatie.BronInstantieId);
            }
        }

		/// <summary>
		/// Verwijder specifieke items van een ander gebouwmodel
		/// </summary>
		void VerwijderGebouwModelSpecifiekeItems(DhInstantie Instantie, DhDbObjectType ObjectType)
		{
			// Each item is removed only if present, so an instance without these items is left
			// unchanged.
			if (Instantie.ItemsIncompleet[ObjectType.LokatieGuid] != null)
			{
				Instantie.ItemsIncompleet.Remove(ObjectType.LokatieGuid);
			}
			if (Instantie.ItemsIncompleet[ObjectType.RelatieveLokatieGuid] != null)
			{
				Instantie.ItemsIncompleet.Remove(ObjectType.RelatieveLokatieGuid);
			}
			if (Instantie.ItemsIncompleet[ObjectType.ConfigureerLokatieGuid] != null)
			{
				Instantie.ItemsIncompleet.Remove(ObjectType.ConfigureerLokatieGuid);
			}
			if (Instantie.ItemsIncompleet[ObjectType.ConfigureerAanwezigGuid] != null)
			{
				Instantie.ItemsIncompleet.Remove(ObjectType.ConfigureerAanwezigGuid);
			}

			// The instance build items of the type are removed as well, because they refer to ids
			// in the other building model.
			List<Guid> instOpbouw = ObjectType.InstantieOpbouwGuids;

			for (int i = 0; i < instOpbouw.Count; i++ )
			{
				if (Instantie.ItemsIncompleet[instOpbouw[i]] != null)
				{
					Instantie.ItemsIncompleet.Remove(instOpbouw[i]);
				}
			}
		}
        
        /// <summary>
        /// Voert vanuit een id de naam op van een instantie
        /// </summary>
        /// <param name="InstantieId">De id waarvan de naam gezocht wordt.</param>
        /// <returns>De naam.</returns>
        string VanInstantieIdNaarNaamId(Guid InstantieId)
        {
            // Linear search through all meta instances; the first match wins, and null means the
            // id is not registered.
            foreach (DhMetaInstantie metaInstantie in mMetaInstanties.Values)
            {
                if (metaInstantie.InstantieId == InstantieId)
                {
                    return metaInstantie.NaamId;
                }
            }

            return null;
        }

        #endregion

        #region Internal Classes

        /// <summary>
        /// Deze klasse houdt tijdens het mergen per broninstantie bij
        /// welke doelinstantie ermee overeenkomt.
        /// </summary>
        class DoelInstantieInfo
        {
            /// <summary>
            /// Constructor DoelInstantieInfo, maakt een lege DoelInstantieInfo aan.
            /// </summary>
            public DoelInstantieInfo()
            {
                // An empty name marks a child instance that was reached through its parent and not
                // registered by name.
                Naam = "";
                BronInstantie = null;
                BronIsBepalend = false;
                DoelInstantie = null;
                DoelToevoegen = false;
            }

            /// <summary>
            /// Naam van de instantie in kwestie.
            /// </summary>
            public string Naam;

            /// <summary>
            /// Referentie naar de instantie in het toe te voegen meta model.
            /// </summary>
            public DhInstantie BronInstantie;

            /// <summary>
            /// Indicatie of BronInstantie bepalend is voor de definitie van de instantie.
            /// </summary>
            public bool BronIsBepalend;

            /// <summary>
            /// Referentie naar de instantie die jouw positie in het doelmodel vervult,
            /// dus binnen het te bewerken meta-model en gebouwmodel.
            /// </summary>
            public DhInstantie DoelInstantie;

            /// <summary>
            /// Indicatie of DoelInstantie toegevoegd is aan de het gebouwmodel of niet.
            /// </summary>
            public bool DoelToevoegen;
        }

        #endregion
    }
    
    #endregion
}
