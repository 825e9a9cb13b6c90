/*
 * Creates aktiviteit and persoon instances in the open gebouwmodel and links or unlinks them
 * through relations: aktiviteiten are attached under a ruimtegroep, and personen under an
 * aktiviteit. Every public method first requires mGebouwModel to be set. Each method then checks
 * that the object ids it receives resolve to objects of the expected Klasse, and only after that
 * calls the shared helpers of the partial class: ZoekDeelObject, ZoekBouwObject,
 * GeefObjectTypeRelatieId, VoegRelatieToe, VerwijderRelatie, GeefRelaties and
 * GeefInstantiesVanType. Creation builds an ordered Delen list of deel object ids, passes it with
 * a bouwtype id to the DhInstantieDefinitie constructor, and marks the result DhNieuw. Each link
 * and unlink operation has three overloads, which pick the relation by the default Klasse pair, by
 * an id, or by a name.
 */
using LorsaLin;
using DorviNo;
using DhDbData;
using DhObject;
using System;

namespace DhGebouwModel
{
    public partial class DhInstantiesModel
    {
        /// <summary>
        /// voeg aktiviteit toe (bodl implementatie)
        /// </summary>
        /// <param name="Soort"></param>
        /// <param name="Kenmerk"></param>
        /// <returns></returns>
        public Guid VoegAktiviteitToe(string Soort, string Kenmerk)
        {
            // This guard opens every method here because each later step indexes mGebouwModel;
            // without it, a call before a model is opened would fail with a null reference instead
            // of this DhException.
            if (mGebouwModel == null)
            {
                throw (new DhException("Er is nog geen gebouwmodel geopend"));
            }

            // maak de lijst met delen
            DhBasisGuidLijst Delen = new DhBasisGuidLijst();
            // Resolves the Soort text to the id of an AKTSO deel object. Guid.Empty means no
            // match, and the method stops before anything is created.
            Guid DeelObjectId = ZoekDeelObject(DhDbKlasseEnum.AKTSO, Soort);
            if (DeelObjectId ==Guid.Empty)
            {
                throw (new DhException("Aktiviteit Soort " + Soort + " niet gevonden"));
            }
            // Delen gets Soort first and Kenmerk second, which is the same order the Guid overload
            // uses when it assembles its list.
            Delen.Add(DeelObjectId);
            // The same local is reused for the second lookup. The Soort id is already stored in
            // Delen, so overwriting it here loses nothing.
            DeelObjectId = ZoekDeelObject(DhDbKlasseEnum.AKTKM, Kenmerk);
            if (DeelObjectId == Guid.Empty)
            {
                throw (new DhException("Aktiviteit Kenmerk " + Kenmerk + " niet gevonden"));
            }
            Delen.Add(DeelObjectId);
            
            // haal het id van het bouwobject type op
            Guid BouwTypeId = ZoekBouwObject(DhDbKlasseEnum.AKT, Delen);
            // ZoekBouwObject looks for an AKT bouwtype built from these deel objects. Both parts
            // can exist on their own while no bouwtype combines them, and that case gets the
            // combined message below.
            if (BouwTypeId == Guid.Empty)
            {
                throw (new DhException("Aktiviteit met Soort " + Soort + " Kenmerk " + Kenmerk + " niet gevonden"));
            }

            // maak het nieuwe object aan
            DhInstantie Aktiviteit = new DhInstantieDefinitie(mGebouwModel, BouwTypeId, Delen);
            // The instance is flagged DhNieuw after construction. The caller receives only its
            // ObjectId, which the Koppel and Ontkoppel methods below take as AktiviteitId.
            Aktiviteit.WijzigStatus = LorsaLin.eWijzigStatus.DhNieuw;
            return Aktiviteit.ObjectId;
        }


        /// <summary>
        /// voegt een nieuw aktiviteit instantie toe
        /// er wordt een nieuw object aangemaakt op basis van het bouwtype object.
        /// er wordt geen controle gedaan op toegestane tweedelingen
        /// </summary>
        /// <param name="BouwObjectId"></param>
        /// <param name="SoortId"></param>
        /// <param name="KenmerkId"></param>
        /// <returns></returns>
        public Guid VoegAktiviteitToe(Guid BouwObjectId, Guid SoortId, Guid KenmerkId)
        {
            if (mGebouwModel == null)
            {
                throw (new DhException("Er is nog geen gebouwmodel geopend"));
            }

            // check BouwObjectId
            DhDbObject BouwObject = mGebouwModel[BouwObjectId];
            // Unlike the string overload, the bouwtype is taken as given. The id only has to exist
            // and be of Klasse AKT, and nothing below checks whether the chosen Soort and Kenmerk
            // belong to this bouwtype.
            if (BouwObject == null)
            {
                throw (new DhException("Object " + BouwObjectId.ToString() + " niet gevonden"));
            }
            if (BouwObject.Klasse != DhDbKlasseEnum.AKT)
            {
                throw (new DhException("Object " + BouwObjectId.ToString() + " is geen aktiviteit"));
            }

            // hier wordt verder niet controle op gedaan!!

            // stel de delen samen
            DhBasisGuidLijst Delen = new DhBasisGuidLijst();
            // BouwObject is reused for each part check. Each id must exist and have the exact
            // Klasse for its slot, so passing SoortId and KenmerkId in swapped order fails here
            // with "is geen aktiviteit soort".
            BouwObject = mGebouwModel[SoortId];
            if (BouwObject == null)
            {
                throw (new DhException("Object " + SoortId.ToString() + " niet gevonden"));
            }
            if (BouwObject.Klasse != DhDbKlasseEnum.AKTSO)
            {
                throw (new DhException("Object " + SoortId.ToString() + " is geen aktiviteit soort"));
            }
            // Only the checked ids go into Delen, in the order Soort then Kenmerk.
            Delen.Add(SoortId);
            BouwObject = mGebouwModel[KenmerkId];
            if (BouwObject == null)
            {
                throw (new DhException("Object " + KenmerkId.ToString() + " niet gevonden"));
            }
            if (BouwObject.Klasse != DhDbKlasseEnum.AKTKM)
            {
                throw (new DhException("Object " + KenmerkId.ToString() + " is geen aktiviteit kenmerk"));
            }
            Delen.Add(KenmerkId);
            // maak het nieuwe object
            DhInstantie Instantie = new DhInstantieDefinitie(mGebouwModel, BouwObjectId, Delen);
            // The instance is marked DhNieuw just as in the string overload, so both creation
            // paths leave the same status.
            Instantie.WijzigStatus = LorsaLin.eWijzigStatus.DhNieuw;
            return Instantie.ObjectId;
        }


        /// <summary>
        /// koppel aktiviteit aan ruimtegroep via de standaardn relatie
        /// </summary>
        /// <param name="AktiviteitId"></param>
        /// <param name="RuimtegroepId"></param>
        public void KoppelAktiviteit(Guid AktiviteitId, Guid RuimtegroepId)
        {
            if (mGebouwModel == null)
            {
                throw (new DhException("Er is nog geen gebouwmodel geopend"));
            }
            DhDbObject GebruikObject = mGebouwModel[RuimtegroepId];
            // The is test is also false for a null lookup result. An unknown ruimtegroep id and an
            // object that is not a DhInstantie therefore end in this same message.
            if (GebruikObject is DhInstantie == false)
            {
                throw (new DhException("Object is geen instantie in het gebouwmodel"));
            }
            DhInstantie Ruimtegroep = GebruikObject as DhInstantie;
            // Being an instance is not enough; the instance must also have Klasse RUG to act as
            // the owner of the relation.
            if (Ruimtegroep.Klasse != DhDbKlasseEnum.RUG)
            {
                throw (new DhException(RuimtegroepId.ToString() + " is geen ruimtegroep"));
            }
            // Here as is used instead of is. An unknown id and a non-instance object both give
            // null and the "niet gevonden" message.
            DhInstantie Aktiviteit = mGebouwModel[AktiviteitId] as DhInstantie;
            if (Aktiviteit == null)
            {
                throw (new DhException("Object " + AktiviteitId.ToString() + " niet gevonden"));
            }
            if (Aktiviteit.Klasse != DhDbKlasseEnum.AKT)
            {
                throw (new DhException(AktiviteitId.ToString() + " is geen aktiviteit"));
            }

            // The relation id comes from the Klasse pair RUG and AKT and not from this
            // ruimtegroep, so every ruimtegroep is linked through the same default relation.
            // Guid.Empty means the pair has none.
            Guid RelatieId = GeefObjectTypeRelatieId(DhDbKlasseEnum.RUG, DhDbKlasseEnum.AKT);
            if (RelatieId == Guid.Empty)
            {
                throw (new DhException("Relatie tussen Ruimtegroep en aktiviteit ontbreekt"));
            }
            // The ruimtegroep is the owner and the aktiviteit the target. OntkoppelAktiviteit with
            // two ids passes the same kind of values to VerwijderRelatie, so it undoes this call.
            VoegRelatieToe(Ruimtegroep, RelatieId, Aktiviteit);
        }


        /// <summary>
        /// koppel een aktiviteit aan een relatie van een ruimtegroep
        /// </summary>
        /// <param name="AktiviteitId"></param>
        /// <param name="RelatieId"></param>
        /// <param name="RuimtegroepId"></param>
        public void KoppelAktiviteit(Guid AktiviteitId, Guid RelatieId, Guid RuimtegroepId)
        {
            if (mGebouwModel == null)
            {
                throw (new DhException("Er is nog geen gebouwmodel geopend"));
            }
            // This overload validates the aktiviteit first and the ruimtegroep second, which is
            // the reverse of its siblings. When both ids are bad, the message is about the
            // aktiviteit.
            DhDbObject GebruikObject = mGebouwModel[AktiviteitId];
            if (GebruikObject is DhInstantie == false)
            {
                throw (new DhException("Object is geen instantie in het gebouwmodel"));
            }
            DhInstantie Aktiviteit = GebruikObject as DhInstantie;
            if (Aktiviteit.Klasse != DhDbKlasseEnum.AKT)
            {
                throw (new DhException(AktiviteitId.ToString() + " is geen aktiviteit"));
            }
            DhInstantie Ruimtegroep = mGebouwModel[RuimtegroepId] as DhInstantie;
            if (Ruimtegroep == null)
            {
                throw (new DhException("Object " + RuimtegroepId.ToString() + " niet gevonden"));
            }
            if (Ruimtegroep.Klasse != DhDbKlasseEnum.RUG)
            {
                throw (new DhException(RuimtegroepId.ToString() + " is geen ruimtegroep"));
            }

            // RelatieId is looked up among the ruimtegroep's own Items. A missing item and an item
            // that is not a DhItemOpbouw both give null here.
            DhItemOpbouw ruimtegroeprelatie = Ruimtegroep.Items[RelatieId] as DhItemOpbouw;
            if (ruimtegroeprelatie == null)
            {
                throw (new DhException("Object " + RuimtegroepId.ToString() + " kent geen relatie " + RelatieId.ToString()));
            }
            // The ObjectId of the found DhItemOpbouw is what VoegRelatieToe receives, not the
            // RelatieId argument itself.
            VoegRelatieToe(Ruimtegroep, ruimtegroeprelatie.ObjectId, Aktiviteit);
        }


        /// <summary>
        /// koppel een aktiviteit aan een relatienaam van de ruimtegroep
        /// </summary>
        /// <param name="AktiviteitId"></param>
        /// <param name="RelatieNaam"></param>
        /// <param name="RuimtegroepId"></param>
        public void KoppelAktiviteit(Guid AktiviteitId, string RelatieNaam, Guid RuimtegroepId)
        {
            if (mGebouwModel == null)
            {
                throw (new DhException("Er is nog geen gebouwmodel geopend"));
            }
            // Apart from how the relation is chosen, the checks match the two-id overload:
            // ruimtegroep first, then aktiviteit.
            DhDbObject GebruikObject = mGebouwModel[RuimtegroepId];
            if (GebruikObject is DhInstantie == false)
            {
                throw (new DhException("Object is geen instantie in het gebouwmodel"));
            }
            DhInstantie Ruimtegroep = GebruikObject as DhInstantie;
            if (Ruimtegroep.Klasse != DhDbKlasseEnum.RUG)
            {
                throw (new DhException(RuimtegroepId.ToString() + " is geen ruimtegroep"));
            }
            DhInstantie Aktiviteit = mGebouwModel[AktiviteitId] as DhInstantie;
            if (Aktiviteit == null)
            {
                throw (new DhException("Object " + AktiviteitId.ToString() + " niet gevonden"));
            }
            if (Aktiviteit.Klasse != DhDbKlasseEnum.AKT)
            {
                throw (new DhException(AktiviteitId.ToString() + " is geen aktiviteit"));
            }

            // The relation is found by name among the ruimtegroep's Items. After that, this path
            // ends in the same VoegRelatieToe call as the id overload.
            DhItemOpbouw ruimtegroeprelatie = Ruimtegroep.Items[RelatieNaam] as DhItemOpbouw;
            if (ruimtegroeprelatie == null)
            {
                throw (new DhException("Object " + RuimtegroepId.ToString() + " kent geen relatie " + RelatieNaam));
            }
            // Only a relation the ruimtegroep itself holds can be used. A name that exists
            // elsewhere in the model but not in these Items throws above.
            VoegRelatieToe(Ruimtegroep, ruimtegroeprelatie.ObjectId, Aktiviteit);
        }


        /// <summary>
        /// ontkoppel de aktiviteit van een ruimtegroep via de standaard relatie
        /// </summary>
        /// <param name="AktiviteitId"></param>
        /// <param name="RuimtegroepId"></param>
        public void OntkoppelAktiviteit(Guid AktiviteitId, Guid RuimtegroepId)
        {
            if (mGebouwModel == null)
            {
                throw (new DhException("Er is nog geen gebouwmodel geopend"));
            }
            // The unlink overloads repeat the validation of the matching link overloads, so the
            // same bad input gives the same message in both directions.
            DhDbObject GebruikObject = mGebouwModel[RuimtegroepId];
            if (GebruikObject is DhInstantie == false)
            {
                throw (new DhException("Object is geen instantie in het gebouwmodel"));
            }
            DhInstantie Ruimtegroep = GebruikObject as DhInstantie;
            if (Ruimtegroep.Klasse != DhDbKlasseEnum.RUG)
            {
                throw (new DhException(RuimtegroepId.ToString() + " is geen ruimtegroep"));
            }
            DhInstantie Aktiviteit = mGebouwModel[AktiviteitId] as DhInstantie;
            if (Aktiviteit == null)
            {
                throw (new DhException("Object " + AktiviteitId.ToString() + " niet gevonden"));
            }
            if (Aktiviteit.Klasse != DhDbKlasseEnum.AKT)
            {
                throw (new DhException(AktiviteitId.ToString() + " is geen aktiviteit"));
            }

            // This uses the same RUG and AKT default relation as the two-id KoppelAktiviteit, so
            // an aktiviteit linked there is found and removed here.
            Guid RelatieId = GeefObjectTypeRelatieId(DhDbKlasseEnum.RUG, DhDbKlasseEnum.AKT);
            if (RelatieId == Guid.Empty)
            {
                throw (new DhException("Relatie tussen ruimtegroep en aktiviteit ontbreekt"));
            }
            // The ruimtegroep is the owner and the aktiviteit the target, matching the order used
            // when linking.
            VerwijderRelatie(Ruimtegroep, RelatieId, Aktiviteit);
        }


        /// <summary>
        /// ontkoppel een aktiviteit aan een relatie van een ruimtegroep
        /// </summary>
        /// <param name="AktiviteitId"></param>
        /// <param name="RelatieId"></param>
        /// <param name="RuimtegroepId"></param>
        public void OntkoppelAktiviteit(Guid AktiviteitId, Guid RelatieId, Guid RuimtegroepId)
        {
            if (mGebouwModel == null)
            {
                throw (new DhException("Er is nog geen gebouwmodel geopend"));
            }
            DhDbObject GebruikObject = mGebouwModel[RuimtegroepId];
            if (GebruikObject is DhInstantie == false)
            {
                throw (new DhException("Object is geen instantie in het gebouwmodel"));
            }
            DhInstantie Ruimtegroep = GebruikObject as DhInstantie;
            if (Ruimtegroep.Klasse != DhDbKlasseEnum.RUG)
            {
                throw (new DhException(RuimtegroepId.ToString() + " is geen ruimtegroep"));
            }
            DhInstantie Aktiviteit = mGebouwModel[AktiviteitId] as DhInstantie;
            if (Aktiviteit == null)
            {
                throw (new DhException("Object " + AktiviteitId.ToString() + " niet gevonden"));
            }
            if (Aktiviteit.Klasse != DhDbKlasseEnum.AKT)
            {
                throw (new DhException(AktiviteitId.ToString() + " is geen aktiviteit"));
            }

            // Unlike the linking overload with a RelatieId, the id goes to VerwijderRelatie as
            // given, with no lookup in the ruimtegroep's Items first.
            VerwijderRelatie(Ruimtegroep, RelatieId, Aktiviteit);
        }


        /// <summary>
        /// ontkoppel de aktiviteit van een ruimtegroep via de relatienaam
        /// </summary>
        /// <param name="AktiviteitId"></param>
        /// <param name="RelatieNaam"></param>
        /// <param name="RuimtegroepId"></param>
        public void OntkoppelAktiviteit(Guid AktiviteitId, string RelatieNaam, Guid RuimtegroepId)
        {
            if (mGebouwModel == null)
            {
                throw (new DhException("Er is nog geen gebouwmodel geopend"));
            }
            DhDbObject GebruikObject = mGebouwModel[RuimtegroepId];
            if (GebruikObject is DhInstantie == false)
            {
                throw (new DhException("Object is geen instantie in het gebouwmodel"));
            }
            DhInstantie Ruimtegroep = GebruikObject as DhInstantie;
            if (Ruimtegroep.Klasse != DhDbKlasseEnum.RUG)
            {
                throw (new DhException(RuimtegroepId.ToString() + " is geen ruimtegroep"));
            }
            DhInstantie Aktiviteit = mGebouwModel[AktiviteitId] as DhInstantie;
            if (Aktiviteit == null)
            {
                throw (new DhException("Object " + AktiviteitId.ToString() + " niet gevonden"));
            }
            if (Aktiviteit.Klasse != DhDbKlasseEnum.AKT)
            {
                throw (new DhException(AktiviteitId.ToString() + " is geen aktiviteit"));
            }

            // The name is resolved through the ruimtegroep's Items before removal, so an unknown
            // name throws here before VerwijderRelatie is reached.
            DhItemOpbouw ruimtegroeprelatie = Ruimtegroep.Items[RelatieNaam] as DhItemOpbouw;
            if (ruimtegroeprelatie == null)
            {
                throw (new DhException("Object " + RuimtegroepId.ToString() + " kent geen relatie " + RelatieNaam));
            }
            // The ObjectId of the found item is passed on, the same value the name-based
            // KoppelAktiviteit used when linking.
            VerwijderRelatie(Ruimtegroep, ruimtegroeprelatie.ObjectId, Aktiviteit);
        }


        /// <summary>
        /// geeft de deelobjeten van de aktiviteit
        /// </summary>
        /// <param name="AktiviteitId"></param>
        /// <param name="Soort"></param>
        /// <param name="Kenmerk"></param>
        public void GeefAktiviteitDeelObjecten(Guid AktiviteitId, out string Soort, out string Kenmerk)
        {
            if (mGebouwModel == null)
            {
                throw (new DhException("Er is nog geen gebouwmodel geopend"));
            }
            DhDbObject GebruikObject = mGebouwModel[AktiviteitId];
            // Only an instance of Klasse AKT is accepted. A bouwtype id, even one of Klasse AKT,
            // is not a DhInstantie and fails this test.
            if (GebruikObject is DhInstantie == false)
            {
                throw (new DhException("Object is geen instantie in het gebouwmodel"));
            }
            DhInstantie Aktiviteit = GebruikObject as DhInstantie;
            if (Aktiviteit.Klasse != DhDbKlasseEnum.AKT)
            {
                throw (new DhException(AktiviteitId.ToString() + " is geen aktiviteit"));
            }
            // The instance must hold exactly one AKTSO deel object. A count of 0 and a count of 2
            // both throw here.
            DhDbObjectenLijst DeelObjecten = Aktiviteit.GeefDeelObjecten(DhDbKlasseEnum.AKTSO);
            if (DeelObjecten.Count != 1)
            {
                throw (new DhException("Aktiviteit instantie heeft geen soort"));
            }
            // The Naam of the deel object is returned, not its id, so callers get the text form of
            // the part.
            Soort = DeelObjecten[0].Naam;
            // The list is reused for the AKTKM lookup, under the same exactly-one rule.
            DeelObjecten = Aktiviteit.GeefDeelObjecten(DhDbKlasseEnum.AKTKM);
            if (DeelObjecten.Count != 1)
            {
                throw (new DhException("Aktiviteit instantie heeft geen kenmerk"));
            }
            // Both out values are assigned only when both counts are exactly one; otherwise the
            // method leaves by an exception.
            Kenmerk = DeelObjecten[0].Naam;
        }


        /// <summary>
        /// geeft aktiviteiten in het gebouwmodel
        /// </summary>
        /// <returns></returns>
        public DhBasisGuidLijst GeefAlleAktiviteiten()
        {
            if (mGebouwModel == null)
            {
                throw (new DhException("Er is nog geen gebouwmodel geopend"));
            }
            // GeefInstantiesVanType does the search by Klasse AKT. This wrapper only adds the
            // open-model guard.
            return GeefInstantiesVanType(DhDbKlasseEnum.AKT);
        }


        /// <summary>
        /// geeft aktiviteiten uit de relatie met de standaardnaam
        /// </summary>
        /// <param name="RuimtegroepId"></param>
        /// <returns></returns>
        public DhBasisGuidLijst GeefRuimtegroepAktiviteiten(Guid RuimtegroepId)
        {
            if (mGebouwModel == null)
            {
                throw (new DhException("Er is nog geen gebouwmodel geopend"));
            }
            // Using as here means an unknown id and a non-instance object both report "niet
            // gevonden".
            DhInstantie Ruimtegroep = mGebouwModel[RuimtegroepId] as DhInstantie;
            if(Ruimtegroep == null)
            {
                throw (new DhException("Object " + RuimtegroepId.ToString() + " niet gevonden"));
            }
            if(Ruimtegroep.Klasse != DhDbKlasseEnum.RUG)
            {
                throw (new DhException(RuimtegroepId.ToString() + " is geen ruimtegroep"));
            }
            // The relation argument here is the shared field mStandaardRelatie, whereas the two-id
            // KoppelAktiviteit uses the relation found by GeefObjectTypeRelatieId for RUG and AKT.
            return GeefRelaties(Ruimtegroep, DhDbKlasseEnum.AKT, mStandaardRelatie);
        }


        /// <summary>
        /// geef aktiviteiten uit een relatie van een ruimtegroep
        /// </summary>
        /// <param name="RuimtegroepId"></param>
        /// <param name="RelatieId"></param>
        /// <returns></returns>
        public DhBasisGuidLijst GeefRuimtegroepAktiviteiten(Guid RuimtegroepId, Guid RelatieId)
        {
            if (mGebouwModel == null)
            {
                throw (new DhException("Er is nog geen gebouwmodel geopend"));
            }
            DhInstantie Ruimtegroep = mGebouwModel[RuimtegroepId] as DhInstantie;
            if (Ruimtegroep == null)
            {
                throw (new DhException("Object " + RuimtegroepId.ToString() + " niet gevonden"));
            }
            if (Ruimtegroep.Klasse != DhDbKlasseEnum.RUG)
            {
                throw (new DhException(RuimtegroepId.ToString() + " is geen ruimtegroep"));
            }
            // RelatieId goes to GeefRelaties unchecked. Only the name overload below resolves the
            // relation through the ruimtegroep's Items first.
            return GeefRelaties(Ruimtegroep, DhDbKlasseEnum.AKT, RelatieId);
        }


        /// <summary>
        /// geeft aktiviteiten van een relatie van een ruimtegroep
        /// </summary>
        /// <param name="RuimtegroepId"></param>
        /// <param name="RelatieNaam"></param>
        /// <returns></returns>
        public DhBasisGuidLijst GeefRuimtegroepAktiviteiten(Guid RuimtegroepId, string RelatieNaam)
        {
            if (mGebouwModel == null)
            {
                throw (new DhException("Er is nog geen gebouwmodel geopend"));
            }
            DhInstantie Ruimtegroep = mGebouwModel[RuimtegroepId] as DhInstantie;
            if (Ruimtegroep == null)
            {
                throw (new DhException("Object " + RuimtegroepId.ToString() + " niet gevonden"));
            }
            if (Ruimtegroep.Klasse != DhDbKlasseEnum.RUG)
            {
                throw (new DhException(RuimtegroepId.ToString() + " is geen ruimtegroep"));
            }
            // The name is resolved to a DhItemOpbouw of this ruimtegroep, and its ObjectId is what
            // filters the relations returned.
            DhItemOpbouw ruimtegroeprelatie = Ruimtegroep.Items[RelatieNaam] as DhItemOpbouw;
            if (ruimtegroeprelatie == null)
            {
                throw (new DhException("Object " + RuimtegroepId.ToString() + " kent geen relatie " + RelatieNaam));
            }
            // The AKT Klasse argument limits the result to aktiviteiten, as in the other two
            // overloads.
            return GeefRelaties(Ruimtegroep, DhDbKlasseEnum.AKT, ruimtegroeprelatie.ObjectId);
        }


        /// <summary>
        /// voeg persoon toe (bodl implementatie)
        /// </summary>
        /// <param name="Naam"></param>
        /// <param name="Discipline"></param>
        /// <param name="Kenmerk"></param>
        /// <returns></returns>
        public Guid VoegPersoonToe(string Naam, string Discipline, string Kenmerk)
        {
            if (mGebouwModel == null)
            {
                throw (new DhException("Er is nog geen gebouwmodel geopend"));
            }

            // maak de lijst met delen
            DhBasisGuidLijst Delen = new DhBasisGuidLijst();
            // The three parts are resolved in the order Naam, Discipline, Kenmerk. The first
            // unknown one stops the method, so when two values are wrong only the first is
            // reported.
            Guid DeelObjectId = ZoekDeelObject(DhDbKlasseEnum.PSNM, Naam);
            if (DeelObjectId == Guid.Empty)
            {
                throw (new DhException("Persoon Naam " + Naam + " niet gevonden"));
            }
            // Delen is filled in the same Naam, Discipline, Kenmerk order that the Guid overload
            // uses.
            Delen.Add(DeelObjectId);
            DeelObjectId = ZoekDeelObject(DhDbKlasseEnum.PSDIS, Discipline);
            if (DeelObjectId == Guid.Empty)
            {
                throw (new DhException("Persoon Discipline " + Discipline + " niet gevonden"));
            }
            Delen.Add(DeelObjectId);
            DeelObjectId = ZoekDeelObject(DhDbKlasseEnum.PSKM, Kenmerk);
            if (DeelObjectId == Guid.Empty)
            {
                throw (new DhException("Persoon Kenmerk " + Kenmerk + " niet gevonden"));
            }
            Delen.Add(DeelObjectId);

            // haal het id van het bouwobject type op
            Guid BouwTypeId = ZoekBouwObject(DhDbKlasseEnum.PS, Delen);
            // ZoekBouwObject looks for a PS bouwtype combining all three deel objects. Three valid
            // parts with no bouwtype combining them end here.
            if (BouwTypeId == Guid.Empty)
            {
                throw (new DhException("Persoon met Naam " + Naam + " Discipline " + Discipline + " Kenmerk " + Kenmerk + " niet gevonden"));
            }

            // maak het nieuwe object aan
            DhInstantie Persoon = new DhInstantieDefinitie(mGebouwModel, BouwTypeId, Delen);
            // The persoon is marked DhNieuw, and its ObjectId is the PersoonId expected by
            // KoppelPersoon and OntkoppelPersoon.
            Persoon.WijzigStatus = LorsaLin.eWijzigStatus.DhNieuw;
            return Persoon.ObjectId;
        }


        /// <summary>
        /// voegt een nieuw persoon instantie toe
        /// er wordt een nieuw object aangemaakt op basis van het bouwtype object.
        /// er wordt geen controle gedaan op toegestane tweedelingen
        /// </summary>
        /// <param name="BouwObjectId"></param>
        /// <param name="NaamId"></param>
        /// <param name="DisciplineId"></param>
        /// <param name="KenmerkId"></param>
        /// <returns></returns>
        public Guid VoegPersoonToe(Guid BouwObjectId, Guid NaamId, Guid DisciplineId, Guid KenmerkId)
        {
            if (mGebouwModel == null)
            {
                throw (new DhException("Er is nog geen gebouwmodel geopend"));
            }

            // check BouwObjectId
            DhDbObject BouwObject = mGebouwModel[BouwObjectId];
            // The bouwtype id must exist and have Klasse PS. Whether the three parts below belong
            // to that bouwtype is not checked.
            if (BouwObject == null)
            {
                throw (new DhException("Object " + BouwObjectId.ToString() + " niet gevonden"));
            }
            if (BouwObject.Klasse != DhDbKlasseEnum.PS)
            {
                throw (new DhException("Object " + BouwObjectId.ToString() + " is geen persoon"));
            }

            // hier wordt verder niet controle op gedaan!!

            // stel de delen samen
            DhBasisGuidLijst Delen = new DhBasisGuidLijst();
            // Each part id is checked against its own Klasse, PSNM, PSDIS and PSKM, so ids passed
            // in the wrong order fail with the message for the first slot that mismatches.
            BouwObject = mGebouwModel[NaamId];
            if (BouwObject == null)
            {
                throw (new DhException("Object " + NaamId.ToString() + " niet gevonden"));
            }
            if (BouwObject.Klasse != DhDbKlasseEnum.PSNM)
            {
                throw (new DhException("Object " + NaamId.ToString() + " is geen persoon naam"));
            }
            Delen.Add(NaamId);
            BouwObject = mGebouwModel[DisciplineId];
            if (BouwObject == null)
            {
                throw (new DhException("Object " + DisciplineId.ToString() + " niet gevonden"));
            }
            if (BouwObject.Klasse != DhDbKlasseEnum.PSDIS)
            {
                throw (new DhException("Object " + DisciplineId.ToString() + " is geen persoon discipline"));
            }
            Delen.Add(DisciplineId);
            BouwObject = mGebouwModel[KenmerkId];
            if (BouwObject == null)
            {
                throw (new DhException("Object " + KenmerkId.ToString() + " niet gevonden"));
            }
            if (BouwObject.Klasse != DhDbKlasseEnum.PSKM)
            {
                throw (new DhException("Object " + KenmerkId.ToString() + " is geen persoon kenmerk"));
            }
            // Delen ends with three ids in the order Naam, Discipline, Kenmerk.
            Delen.Add(KenmerkId);
            // maak het nieuwe object
            DhInstantie Instantie = new DhInstantieDefinitie(mGebouwModel, BouwObjectId, Delen);
            // The status and return value follow the string overload, so both creation paths give
            // the same result.
            Instantie.WijzigStatus = LorsaLin.eWijzigStatus.DhNieuw;
            return Instantie.ObjectId;
        }


        /// <summary>
        /// koppel persoon aan aktiviteit via de standaardn relatie
        /// </summary>
        /// <param name="PersoonId"></param>
        /// <param name="AktiviteitId"></param>
        public void KoppelPersoon(Guid PersoonId, Guid AktiviteitId)
        {
            if (mGebouwModel == null)
            {
                throw (new DhException("Er is nog geen gebouwmodel geopend"));
            }
            // The aktiviteit is the owner of the relation here and the persoon the target, one
            // level below the ruimtegroep-to-aktiviteit links above.
            DhDbObject GebruikObject = mGebouwModel[AktiviteitId];
            if (GebruikObject is DhInstantie == false)
            {
                throw (new DhException("Object is geen instantie in het gebouwmodel"));
            }
            DhInstantie Aktiviteit = GebruikObject as DhInstantie;
            if (Aktiviteit.Klasse != DhDbKlasseEnum.AKT)
            {
                throw (new DhException(AktiviteitId.ToString() + " is geen aktiviteit"));
            }
            // A missing persoon id and a non-instance object both give null through as and report
            // "niet gevonden".
            DhInstantie Persoon = mGebouwModel[PersoonId] as DhInstantie;
            if (Persoon == null)
            {
                throw (new DhException("Object " + PersoonId.ToString() + " niet gevonden"));
            }
            if (Persoon.Klasse != DhDbKlasseEnum.PS)
            {
                throw (new DhException(PersoonId.ToString() + " is geen persoon"));
            }

            // The default relation comes from the Klasse pair AKT and PS, which mirrors the RUG
            // and AKT pair used for aktiviteiten.
            Guid RelatieId = GeefObjectTypeRelatieId(DhDbKlasseEnum.AKT, DhDbKlasseEnum.PS);
            if (RelatieId == Guid.Empty)
            {
                throw (new DhException("Relatie tussen aktiviteit en persoon ontbreekt"));
            }
            // The aktiviteit is the owner and the persoon the target. The two-id OntkoppelPersoon
            // removes the same relation.
            VoegRelatieToe(Aktiviteit, RelatieId, Persoon);
        }


        /// <summary>
        /// koppel een Persoon aan een relatie van een aktiviteit
        /// </summary>
        /// <param name="PersoonId"></param>
        /// <param name="RelatieId"></param>
        /// <param name="AktiviteitId"></param>
        public void KoppelPersoon(Guid PersoonId, Guid RelatieId, Guid AktiviteitId)
        {
            if (mGebouwModel == null)
            {
                throw (new DhException("Er is nog geen gebouwmodel geopend"));
            }
            // This overload checks the persoon first with the is test and then the aktiviteit, so
            // a bad persoon id is reported before a bad aktiviteit id.
            DhDbObject GebruikObject = mGebouwModel[PersoonId];
            if (GebruikObject is DhInstantie == false)
            {
                throw (new DhException("Object is geen instantie in het gebouwmodel"));
            }
            DhInstantie Persoon = GebruikObject as DhInstantie;
            if (Persoon.Klasse != DhDbKlasseEnum.PS)
            {
                throw (new DhException(PersoonId.ToString() + " is geen persoon"));
            }
            DhInstantie Aktiviteit = mGebouwModel[AktiviteitId] as DhInstantie;
            if (Aktiviteit == null)
            {
                throw (new DhException("Object " + AktiviteitId.ToString() + " niet gevonden"));
            }
            if (Aktiviteit.Klasse != DhDbKlasseEnum.AKT)
            {
                throw (new DhException(AktiviteitId.ToString() + " is geen aktiviteit"));
            }

            // RelatieId must name a DhItemOpbouw among the aktiviteit's Items, and that item's
            // ObjectId is what gets linked.
            DhItemOpbouw relatie = Aktiviteit.Items[RelatieId] as DhItemOpbouw;
            if (relatie == null)
            {
                throw (new DhException("Object " + AktiviteitId.ToString() + " kent geen relatie " + RelatieId.ToString()));
            }
            VoegRelatieToe(Aktiviteit, relatie.ObjectId, Persoon);
        }


        /// <summary>
        /// koppel een Persoon aan een relatienaam van de aktiviteit
        /// </summary>
        /// <param name="PersoonId"></param>
        /// <param name="RelatieNaam"></param>
        /// <param name="AktiviteitId"></param>
        public void KoppelPersoon(Guid PersoonId, string RelatieNaam, Guid AktiviteitId)
        {
            if (mGebouwModel == null)
            {
                throw (new DhException("Er is nog geen gebouwmodel geopend"));
            }
            // The validation order here is aktiviteit first, then persoon, as in the two-id
            // overload.
            DhDbObject GebruikObject = mGebouwModel[AktiviteitId];
            if (GebruikObject is DhInstantie == false)
            {
                throw (new DhException("Object is geen instantie in het gebouwmodel"));
            }
            DhInstantie Aktiviteit = GebruikObject as DhInstantie;
            if (Aktiviteit.Klasse != DhDbKlasseEnum.AKT)
            {
                throw (new DhException(AktiviteitId.ToString() + " is geen aktiviteit"));
            }
            DhInstantie Persoon = mGebouwModel[PersoonId] as DhInstantie;
            if (Persoon == null)
            {
                throw (new DhException("Object " + PersoonId.ToString() + " niet gevonden"));
            }
            if (Persoon.Klasse != DhDbKlasseEnum.PS)
            {
                throw (new DhException(PersoonId.ToString() + " is geen persoon"));
            }

            // The name is resolved in the aktiviteit's Items. A missing name and an item of
            // another type both throw below.
            DhItemOpbouw relatie = Aktiviteit.Items[RelatieNaam] as DhItemOpbouw;
            if (relatie == null)
            {
                throw (new DhException("Object " + AktiviteitId.ToString() + " kent geen relatie " + RelatieNaam));
            }
            VoegRelatieToe(Aktiviteit, relatie.ObjectId, Persoon);
        }


        /// <summary>
        /// ontkoppel de persoon van een aktiviteit via de standaard relatie
        /// </summary>
        /// <param name="PersoonId"></param>
        /// <param name="AktiviteitId"></param>
        public void OntkoppelPersoon(Guid PersoonId, Guid AktiviteitId)
        {
            if (mGebouwModel == null)
            {
                throw (new DhException("Er is nog geen gebouwmodel geopend"));
            }
            DhDbObject GebruikObject = mGebouwModel[AktiviteitId];
            if (GebruikObject is DhInstantie == false)
            {
                throw (new DhException("Object is geen instantie in het gebouwmodel"));
            }
            DhInstantie Aktiviteit = GebruikObject as DhInstantie;
            if (Aktiviteit.Klasse != DhDbKlasseEnum.AKT)
            {
                throw (new DhException(AktiviteitId.ToString() + " is geen aktiviteit"));
            }
            // The persoon must be a DhInstantie of Klasse PS; a persoon bouwtype id fails here.
            DhInstantie Persoon = mGebouwModel[PersoonId] as DhInstantie;
            if (Persoon == null)
            {
                throw (new DhException("Object " + PersoonId.ToString() + " niet gevonden"));
            }
            if (Persoon.Klasse != DhDbKlasseEnum.PS)
            {
                throw (new DhException(PersoonId.ToString() + " is geen persoon"));
            }

            // This is the same AKT and PS default relation as in the two-id KoppelPersoon, so the
            // link made there is the one removed.
            Guid RelatieId = GeefObjectTypeRelatieId(DhDbKlasseEnum.AKT, DhDbKlasseEnum.PS);
            if (RelatieId == Guid.Empty)
            {
                throw (new DhException("Relatie tussen aktiviteit en persoon ontbreekt"));
            }
            VerwijderRelatie(Aktiviteit, RelatieId, Persoon);
        }


        /// <summary>
        /// ontkoppel een persoon aan een relatie van een aktiviteit
        /// </summary>
        /// <param name="PersoonId"></param>
        /// <param name="RelatieId"></param>
        /// <param name="AktiviteitId"></param>
        public void OntkoppelPersoon(Guid PersoonId, Guid RelatieId, Guid AktiviteitId)
        {
            if (mGebouwModel == null)
            {
                throw (new DhException("Er is nog geen gebouwmodel geopend"));
            }
            DhDbObject GebruikObject = mGebouwModel[AktiviteitId];
            if (GebruikObject is DhInstantie == false)
            {
                throw (new DhException("Object is geen instantie in het gebouwmodel"));
            }
            DhInstantie Aktiviteit = GebruikObject as DhInstantie;
            if (Aktiviteit.Klasse != DhDbKlasseEnum.AKT)
            {
                throw (new DhException(AktiviteitId.ToString() + " is geen aktiviteit"));
            }
            DhInstantie Persoon = mGebouwModel[PersoonId] as DhInstantie;
            if (Persoon == null)
            {
                throw (new DhException("Object " + PersoonId.ToString() + " niet gevonden"));
            }
            if (Persoon.Klasse != DhDbKlasseEnum.PS)
            {
                throw (new DhException(PersoonId.ToString() + " is geen persoon"));
            }

            // RelatieId is passed to VerwijderRelatie as given, without the Items lookup that the
            // linking overload with a RelatieId performs.
            VerwijderRelatie(Aktiviteit, RelatieId, Persoon);
        }


        /// <summary>
        /// ontkoppel de persoon van een aktiviteit via de relatienaam
        /// </summary>
        /// <param name="PersoonId"></param>
        /// <param name="RelatieNaam"></param>
        /// <param name="AktiviteitId"></param>
        public void OntkoppelPersoon(Guid PersoonId, string RelatieNaam, Guid AktiviteitId)
        {
            if (mGebouwModel == null)
            {
                throw (new DhException("Er is nog geen gebouwmodel geopend"));
            }
            DhDbObject GebruikObject = mGebouwModel[AktiviteitId];
            if (GebruikObject is DhInstantie == false)
            {
                throw (new DhException("Object is geen instantie in het gebouwmodel"));
            }
            DhInstantie Aktiviteit = GebruikObject as DhInstantie;
            if (Aktiviteit.Klasse != DhDbKlasseEnum.AKT)
            {
                throw (new DhException(AktiviteitId.ToString() + " is geen aktiviteit"));
            }
            DhInstantie Persoon = mGebouwModel[PersoonId] as DhInstantie;
            if (Persoon == null)
            {
                throw (new DhException("Object " + PersoonId.ToString() + " niet gevonden"));
            }
            if (Persoon.Klasse != DhDbKlasseEnum.PS)
            {
                throw (new DhException(PersoonId.ToString() + " is geen persoon"));
            }

            // The relation name is resolved on the aktiviteit, which owns the relation, and not on
            // the persoon.
            DhItemOpbouw aktiviteitrelatie = Aktiviteit.Items[RelatieNaam] as DhItemOpbouw;
            if (aktiviteitrelatie == null)
            {
                throw (new DhException("Object " + AktiviteitId.ToString() + " kent geen relatie " + RelatieNaam));
            }
            // The ObjectId of the found item is passed on, the same value the name-based
            // KoppelPersoon used when linking.
            VerwijderRelatie(Aktiviteit, aktiviteitrelatie.ObjectId, Persoon);
        }
    }
}
