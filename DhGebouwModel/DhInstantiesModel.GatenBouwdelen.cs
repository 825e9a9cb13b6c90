/*
 * Builds and links instances of the GAT and BD classes in the open building model held in
 * mGebouwModel, and reads back their parts, locations and relations. Creating a gat or bouwdeel
 * resolves each part into an ordered GUID list, finds the matching definition, and only then
 * constructs a DhInstantieDefinitie, so a failed lookup leaves no instance behind. The Koppel and
 * Ontkoppel methods check both ends by their Klasse, resolve a relation ID and pass the pair to
 * VoegRelatieToe or VerwijderRelatie. Every public method first requires mGebouwModel to be set
 * and reports each failure as a DhException.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

using LorsaLin;
using DhDocument;
using TorleVel;
using DhGeometrie;
using DhStramien;
using DhObject;
using DorviNo;
using DhAfbeeldstijl;

namespace DhGebouwModel
{
    public partial class DhInstantiesModel
    {
        /// <summary>
        /// Returns the ObjectId of a new GAT instance whose definition is chosen by four part
        /// names. The names are resolved in the order Soort (GATSO), SoortType (GATST), Vorm
        /// (GATVO) and Kenmerk (GATKM), and appended to opbouwObjecten in that order. That one list
        /// is used both to find the definition and to build the instance. A null Oppervlak gives an
        /// instance without a location property.
        /// </summary>
        public System.Guid VoegGatToe(string Soort, string SoortType, string Vorm, string Kenmerk, IDhGeometrie.IDhGeElement Oppervlak)
        {
            // Checked before anything else, because every later step reads from mGebouwModel; the
            // same guard opens each method here.
            if (mGebouwModel == null)
            {
                throw new DhException("Er is nog geen gebouwmodel geopend");
            }
            DhBasisGuidLijst opbouwObjecten = new DhBasisGuidLijst();
            // ZoekDeelObject reports a missing part as Guid.Empty rather than throwing, so each
            // result is tested and turned into a DhException that names the part that was not
            // found.
            System.Guid deelObjectId = ZoekDeelObject(DhDbKlasseEnum.GATSO, Soort);
            if (deelObjectId == System.Guid.Empty)
                throw new DhException("Gat Soort " + Soort + " niet gevonden");
            opbouwObjecten.Add(deelObjectId);

            deelObjectId = ZoekDeelObject(DhDbKlasseEnum.GATST, SoortType);
            if (deelObjectId == System.Guid.Empty)
                throw new DhException("Gat Soort type " + SoortType + " niet gevonden");
            opbouwObjecten.Add(deelObjectId);

            deelObjectId = ZoekDeelObject(DhDbKlasseEnum.GATVO, Vorm);
            if (deelObjectId == System.Guid.Empty)
                throw new DhException("Gat Vorm " + Vorm + " niet gevonden");
            opbouwObjecten.Add(deelObjectId);

            deelObjectId = ZoekDeelObject(DhDbKlasseEnum.GATKM, Kenmerk);
            if (deelObjectId == System.Guid.Empty)
                throw new DhException("Gat Kenmerk " + Kenmerk + " niet gevonden");
            opbouwObjecten.Add(deelObjectId);

            // Even when all four parts exist on their own, this can still fail, for example when
            // no GAT definition combines the given Vorm with the given Soort, which is why it has
            // its own message listing all four names.
            System.Guid gatId = ZoekBouwObject(DhDbKlasseEnum.GAT, opbouwObjecten);
            if (gatId == System.Guid.Empty)
                throw new DhException("Gat met Soort " + Soort + " Soort type " + SoortType + " Vorm " + Vorm + " Kenmerk " + Kenmerk + " niet gevonden");

            // Constructed only after every lookup has succeeded, so an exception on any earlier
            // step means no gat instance was created.
            DhObject.DhInstantie gat = new DhObject.DhInstantieDefinitie(mGebouwModel, gatId, opbouwObjecten);
            gat.WijzigStatus = LorsaLin.eWijzigStatus.DhNieuw;

            if (Oppervlak != null)
            {
                // The interface value is narrowed to the concrete DhGeElement that
                // MaakLokatieEigenschap takes; the as cast yields null for any other IDhGeElement
                // implementation.
                DhGeometrie.DhGeElement pGeomElement = Oppervlak as DhGeometrie.DhGeElement;

                MaakLokatieEigenschap(gat, pGeomElement);
            }
            return gat.ObjectId;
        }

        /// <summary>
        /// Adds the relation between a CON instance and a GAT instance, with the construction as
        /// source. The construction is checked before the gat, so when both IDs are wrong the error
        /// is about the construction. The relation ID comes from the class pair (CON, GAT), the
        /// same pair OntkoppelGat and GeefConstructieGaten use, so all three act on one relation.
        /// </summary>
        public void KoppelGat(System.Guid GatId, System.Guid ConstructieId)
        {
            if (mGebouwModel == null)
            {
                throw new DhException("Er is nog geen gebouwmodel geopend");
            }
            DhDbObject pConstructieDbObject = mGebouwModel[ConstructieId];
            // A null lookup result also fails the is test, so a missing ID and an object of
            // another kind raise the same message.
            if (!(pConstructieDbObject is DhObject.DhInstantie))
            {
                throw new DhException("Object is geen instantie in het gebouwmodel");
            }
            DhObject.DhInstantie pConstructie = pConstructieDbObject as DhObject.DhInstantie;
            if (pConstructie.Klasse != DhDbKlasseEnum.CON)
            {
                throw new DhException(ConstructieId.ToString() + " is geen constructie");
            }

            // Here as plus a null check is used instead, which likewise folds not found and not an
            // instance into one message, this time naming the ID.
            DhObject.DhInstantie pGat = mGebouwModel[GatId] as DhObject.DhInstantie;
            if (pGat == null)
            {
                throw new DhException("Object " + GatId.ToString() + " niet gevonden");
            }
            if (pGat.Klasse != DhDbKlasseEnum.GAT)
            {
                throw new DhException(GatId.ToString() + " is geen gat");
            }

            // Guid.Empty means the model has no relation defined between these two classes.
            System.Guid relatieId = GeefObjectTypeRelatieId(DhDbKlasseEnum.CON, DhDbKlasseEnum.GAT);
            if (relatieId == System.Guid.Empty)
            {
                throw new DhException("Relatie tussen constructie en gat ontbreekt");
            }
            // Added on the construction's side with the gat as target, the direction
            // GeefConstructieGaten reads back.
            VoegRelatieToe(pConstructie, relatieId, pGat);
        }

        /// <summary>
        /// Mirror of KoppelGat: the same checks in the same order, then VerwijderRelatie on the
        /// same (CON, GAT) relation with the construction as source.
        /// </summary>
        public void OntkoppelGat(System.Guid GatId, System.Guid ConstructieId)
        {
            if (mGebouwModel == null)
            {
                throw new DhException("Er is nog geen gebouwmodel geopend");
            }
            DhDbObject pConstructieDbObject = mGebouwModel[ConstructieId];
            if (!(pConstructieDbObject is DhObject.DhInstantie))
            {
                throw new DhException("Object is geen instantie in het gebouwmodel");
            }
            DhObject.DhInstantie pConstructie = pConstructieDbObject as DhObject.DhInstantie;
            if (pConstructie.Klasse != DhDbKlasseEnum.CON)
            {
                throw new DhException(ConstructieId.ToString() + " is geen constructie");
            }

            DhObject.DhInstantie pGat = mGebouwModel[GatId] as DhObject.DhInstantie;
            if (pGat == null)
            {
                throw new DhException("Object " + GatId.ToString() + " niet gevonden");
            }
            if (pGat.Klasse != DhDbKlasseEnum.GAT)
            {
                throw new DhException(GatId.ToString() + " is geen gat");
            }

            System.Guid relatieId = GeefObjectTypeRelatieId(DhDbKlasseEnum.CON, DhDbKlasseEnum.GAT);
            if (relatieId == System.Guid.Empty)
            {
                throw new DhException("Relatie tussen constructie en gat ontbreekt");
            }
            VerwijderRelatie(pConstructie, relatieId, pGat);
        }

        /// <summary>
        /// Passes Element to MaakLokatieEigenschap for an existing GAT instance, the same helper
        /// VoegGatToe calls at creation. It takes the concrete DhGeElement directly, so no cast is
        /// involved here.
        /// </summary>
        public void WijzigGatLokatie(System.Guid GatId, DhGeometrie.DhGeElement Element)
        {
            if (mGebouwModel == null)
            {
                throw new DhException("Er is nog geen gebouwmodel geopend");
            }
            DhDbObject pConstructieDbObject = mGebouwModel[GatId];
            if (!(pConstructieDbObject is DhObject.DhInstantie))
            {
                throw new DhException("Object is geen instantie in het gebouwmodel");
            }
            DhObject.DhInstantie pGat = pConstructieDbObject as DhObject.DhInstantie;
            if (pGat.Klasse != DhDbKlasseEnum.GAT)
            {
                throw new DhException(GatId.ToString() + " is geen gat");
            }

            MaakLokatieEigenschap(pGat, Element);
        }

        /// <summary>
        /// Reads back the location that VoegGatToe or WijzigGatLokatie stored. Returns null in two
        /// cases: the gat has no location property, or its Waarde is not a DhGeElement, because the
        /// as cast then yields null.
        /// </summary>
        public DhGeometrie.DhGeElement GeefGatLokatie(System.Guid GatId)
        {
            if (mGebouwModel == null)
            {
                throw new DhException("Er is nog geen gebouwmodel geopend");
            }
            DhDbObject pGatDbObject = mGebouwModel[GatId];
            if (!(pGatDbObject is DhObject.DhInstantie))
            {
                throw new DhException("Object is geen instantie in het gebouwmodel");
            }
            DhObject.DhInstantie pGat = pGatDbObject as DhObject.DhInstantie;
            if (pGat.Klasse != DhDbKlasseEnum.GAT)
            {
                throw new DhException(GatId.ToString() + " is geen gat");
            }

            DhItemEigenschap pGeomEigenschap = GeefLokatieEigenschap(pGat);
            if (pGeomEigenschap == null)
            {
                return null;
            }
            return (pGeomEigenschap.Waarde as DhGeometrie.DhGeElement);
        }

        /// <summary>
        /// Inverse of the name lookups in VoegGatToe: reports the Naam of the gat's part for each
        /// of GATSO, GATST, GATVO and GATKM. Each class must hold exactly one part, and the classes
        /// are checked in that fixed order, so the first class that fails decides the message.
        /// </summary>
        public void GeefGatDeelObjecten(System.Guid GatId, out string Soort, out string SoortType, out string Vorm, out string Kenmerk)
        {
            if (mGebouwModel == null)
            {
                throw new DhException("Er is nog geen gebouwmodel geopend");
            }
            DhDbObject pGatDbObject = mGebouwModel[GatId];
            if (!(pGatDbObject is DhObject.DhInstantie))
            {
                throw new DhException("Object is geen instantie in het gebouwmodel");
            }
            DhObject.DhInstantie pGat = pGatDbObject as DhObject.DhInstantie;
            if (pGat.Klasse != DhDbKlasseEnum.GAT)
            {
                throw new DhException(GatId.ToString() + " is geen gat");
            }
            // GeefDeelObjecten gives the gat's parts of one class; the four calls use the same
            // classes VoegGatToe resolved the names in.
            DhDbObjectenLijst gatDeelObjecten = pGat.GeefDeelObjecten(DhDbKlasseEnum.GATSO);
            // Count != 1 covers both a missing part and more than one; a Count of 2 also raises
            // the geen soort message.
            if (gatDeelObjecten.Count != 1)
            {
                throw new DhException("Gat instantie heeft geen soort");
            }
            Soort = gatDeelObjecten[0].Naam;
            gatDeelObjecten = pGat.GeefDeelObjecten(DhDbKlasseEnum.GATST);
            if (gatDeelObjecten.Count != 1)
            {
                throw new DhException("Gat instantie heeft geen soort type");
            }
            SoortType = gatDeelObjecten[0].Naam;
            gatDeelObjecten = pGat.GeefDeelObjecten(DhDbKlasseEnum.GATVO);
            if (gatDeelObjecten.Count != 1)
            {
                throw new DhException("Gat instantie heeft geen vorm");
            }
            Vorm = gatDeelObjecten[0].Naam;
            gatDeelObjecten = pGat.GeefDeelObjecten(DhDbKlasseEnum.GATKM);
            if (gatDeelObjecten.Count != 1)
            {
                throw new DhException("Gat instantie heeft geen kenmerk");
            }
            Kenmerk = gatDeelObjecten[0].Naam;
        }

        /// <summary>
        /// Lists the IDs linked to a CON instance through the (CON, GAT) relation that KoppelGat
        /// adds to and OntkoppelGat removes from. Only the construction is checked; the listed
        /// gaten are returned as GeefRelaties gives them.
        /// </summary>
        public LorsaLin.DhBasisGuidLijst GeefConstructieGaten(System.Guid ConstructieId)
        {
            if (mGebouwModel == null)
            {
                throw new DhException("Er is nog geen gebouwmodel geopend");
            }
            DhInstantie pConstructie = mGebouwModel[ConstructieId] as DhInstantie;
            if (pConstructie == null)
            {
                throw new DhException("Object " + ConstructieId.ToString() + " niet gevonden");
            }
            if (pConstructie.Klasse != DhDbKlasseEnum.CON)
            {
                throw new DhException(ConstructieId.ToString() + " is geen constructie");
            }
            System.Guid relatieId = GeefObjectTypeRelatieId(DhDbKlasseEnum.CON, DhDbKlasseEnum.GAT);
            if (relatieId == System.Guid.Empty)
            {
                throw new DhException("Relatie tussen constructie en gat ontbreekt");
            }
            return GeefRelaties(pConstructie, relatieId);
        }

        #region Bouwdeel

        /// <summary>
        /// Returns the BDG IDs that belong to a CON instance, by one of two routes chosen by
        /// ModelType. For IFC models the groups are found through sub-instances and RelatieNaam and
        /// InclusiefSubBouwdeelGroepen are not consulted. Otherwise they come from the
        /// construction's relation item named RelatieNaam, optionally extended with subgroups. An
        /// unknown RelatieNaam gives an empty list, not an exception.
        /// </summary>
        public DhBasisGuidLijst GeefConstructieBouwdeelgroepen(Guid ConstructieId, string RelatieNaam, bool InclusiefSubBouwdeelGroepen)
        {
            if (mGebouwModel == null)
            {
                throw new DhException("Er is nog geen gebouwmodel geopend");
            }
            DhInstantie pConstructie = mGebouwModel[ConstructieId] as DhInstantie;
            if (pConstructie == null)
            {
                throw new DhException("Object " + ConstructieId.ToString() + " niet gevonden");
            }
            if (pConstructie.Klasse != DhDbKlasseEnum.CON)
            {
                throw new DhException(ConstructieId.ToString() + " is geen constructie");
            }

            // Filled only by the IFC branch; the other branch returns the list built by
            // GeefRelaties.
            var bouwdeelGroepenIds = new DhBasisGuidLijst();

            if (ModelType == DhObject.InstantiesModelType.IfcModelType)
            {
                // Special case for ifc: The bouwdeelgroepen of a constructie, are the constructie fillings of the openings of a constructie object
                var ifcOpeningElementTypeId = new Guid("446ac441-b9e2-4392-a820-6131c1b18d41"); // Ifc Opening Element

                // the bouwdeelgroepen are fillings of the openings
                var constructionFillingTypeId = new Guid("a4b6cc2d-25ac-47c5-9b77-a98e2f7661b8"); // Construction filling

                // Two-level walk: first the construction's sub-instances of the opening type, then
                // for each opening its BDG sub-instances of the filling type. Cast<Guid>() turns
                // the returned lists into typed sequences. For example, two openings with one
                // filling each give two IDs, in opening order.
                foreach (var openingId in GeefInstantieSubInstanties(ConstructieId, DhDbKlasseEnum.CON, ifcOpeningElementTypeId).Cast<Guid>())
                {
                    foreach (Guid bouwdeelGroepId in GeefInstantieSubInstanties(openingId, DhDbKlasseEnum.BDG, constructionFillingTypeId).Cast<Guid>())
                    {
                        bouwdeelGroepenIds.Add(bouwdeelGroepId);
                    }
                }

                // Returns here, so an IFC model never reaches the relation lookup below, even when
                // RelatieNaam is set.
                return bouwdeelGroepenIds;
            }

            // The as cast gives null for an item that is not a DhItemOpbouw, and that case is
            // answered with an empty list.
            var relatie = (pConstructie.Items[RelatieNaam] as DhItemOpbouw);
            if (relatie == null)
            {
                return new DhBasisGuidLijst(); // return an empty collection
            }

            // Only BDG instances reached through this item's ObjectId are returned; this same list
            // is extended below and returned.
            var relevantGuids = GeefRelaties(pConstructie, DhDbKlasseEnum.BDG, relatie.ObjectId);

            if (InclusiefSubBouwdeelGroepen)
            {
                // ToList takes a snapshot of the direct groups first, so the loop visits only
                // those while AddRange appends to relevantGuids. For example, direct groups A and
                // B, where A has subgroup C, give A, B, C; with the flag false the result is A, B.
                // The flag is passed on unchanged.
                foreach (var bouwdeelGroepId in relevantGuids.Cast<Guid>().ToList())
                {
                    relevantGuids.AddRange(GeefBouwdeelgroepSubBouwdeelgroepen(bouwdeelGroepId, InclusiefSubBouwdeelGroepen));
                }
            }

            return relevantGuids;
        }

        /// <summary>
        /// Same scheme as VoegGatToe with five parts for a BD instance: Soort (BDSO), Patroon
        /// (BDPA), Opbouw (BDOPB), MerkSerie (BDMS) and Kenmerk (BDKM), resolved and appended in
        /// that order and then matched by ZoekBouwObject. The first missing part stops the method
        /// before any instance is constructed. A null Volume leaves the bouwdeel without a location
        /// property.
        /// </summary>
        public System.Guid VoegBouwdeelToe(string Soort, string Patroon, string Opbouw, string MerkSerie, string Kenmerk, IDhGeometrie.IDhGeElement Volume)
        {
            if (mGebouwModel == null)
            {
                throw new DhException("Er is nog geen gebouwmodel geopend");
            }
            DhBasisGuidLijst opbouwObjecten = new DhBasisGuidLijst();
            System.Guid deelObjectId = ZoekDeelObject(DhDbKlasseEnum.BDSO, Soort);
            if (deelObjectId == System.Guid.Empty)
                throw new DhException("Bouwdeel Soort " + Soort + " niet gevonden");
            opbouwObjecten.Add(deelObjectId);

            deelObjectId = ZoekDeelObject(DhDbKlasseEnum.BDPA, Patroon);
            if (deelObjectId == System.Guid.Empty)
                throw new DhException("Bouwdeel Patroon " + Patroon + " niet gevonden");
            opbouwObjecten.Add(deelObjectId);

            deelObjectId = ZoekDeelObject(DhDbKlasseEnum.BDOPB, Opbouw);
            if (deelObjectId == System.Guid.Empty)
                throw new DhException("Bouwdeel Opbouw " + Opbouw + " niet gevonden");
            opbouwObjecten.Add(deelObjectId);

            deelObjectId = ZoekDeelObject(DhDbKlasseEnum.BDMS, MerkSerie);
            if (deelObjectId == System.Guid.Empty)
                throw new DhException("Bouwdeel MerkSerie " + MerkSerie + " niet gevonden");
            opbouwObjecten.Add(deelObjectId);

            deelObjectId = ZoekDeelObject(DhDbKlasseEnum.BDKM, Kenmerk);
            if (deelObjectId == System.Guid.Empty)
                throw new DhException("Bouwdeel Kenmerk " + Kenmerk + " niet gevonden");
            opbouwObjecten.Add(deelObjectId);

            System.Guid bouwdeelId = ZoekBouwObject(DhDbKlasseEnum.BD, opbouwObjecten);
            if (bouwdeelId == System.Guid.Empty)
                throw new DhException("Bouwdeel met Soort " + Soort + " Patroon " + Patroon + " Opbouw " + Opbouw + " MerkSerie " + MerkSerie + " Kenmerk " + Kenmerk + " niet gevonden");

            DhObject.DhInstantie bouwdeel = new DhObject.DhInstantieDefinitie(mGebouwModel, bouwdeelId, opbouwObjecten);
            bouwdeel.WijzigStatus = LorsaLin.eWijzigStatus.DhNieuw;

            if (Volume != null)
            {
                DhGeometrie.DhGeElement pGeomElement = Volume as DhGeometrie.DhGeElement;

                MaakLokatieEigenschap(bouwdeel, pGeomElement);
            }

            return bouwdeel.ObjectId;
        }

        /// <summary>
        /// Variant that takes IDs instead of names. The BD definition is given directly as
        /// BouwObjectId instead of being searched with ZoekBouwObject. Each part ID is fetched from
        /// mGebouwModel and checked for its class before it is appended. This overload takes no
        /// geometry.
        /// </summary>
        public System.Guid VoegBouwdeelToe(Guid BouwObjectId, Guid SoortId, Guid PatroonId, Guid OpbouwId, Guid MerkSerieId, Guid KenmerkId)
        {
            if (mGebouwModel == null)
            {
                throw new DhException("Er is nog geen gebouwmodel geopend");
            }
            DhDbObject pBouwObject = mGebouwModel[BouwObjectId];

            if (pBouwObject == null)
            {
                throw new DhException("Object " + BouwObjectId.ToString() + " niet gevonden");
            }
            if (pBouwObject.Klasse != DhDbKlasseEnum.BD)
            {
                throw new DhException("Object " + BouwObjectId.ToString() + " is geen bouwdeel");
            }
            DhBasisGuidLijst opbouwObjecten = new DhBasisGuidLijst();
            // pBouwObject is reused for every part. Each step repeats null check, class check,
            // append, so the list keeps the order Soort, Patroon, Opbouw, MerkSerie, Kenmerk used
            // by the name-based overload.
            pBouwObject = mGebouwModel[SoortId];
            if (pBouwObject == null)
            {
                throw new DhException("Object " + SoortId.ToString() + " niet gevonden");
            }
            if (pBouwObject.Klasse != DhDbKlasseEnum.BDSO)
            {
                throw new DhException("Object " + SoortId.ToString() + " is geen bouwdeel soort");
            }
            opbouwObjecten.Add(SoortId);

            pBouwObject = mGebouwModel[PatroonId];
            if (pBouwObject == null)
            {
                throw new DhException("Object " + PatroonId.ToString() + " niet gevonden");
            }
            if (pBouwObject.Klasse != DhDbKlasseEnum.BDPA)
            {
                throw new DhException("Object " + PatroonId.ToString() + " is geen patroon");
            }
            opbouwObjecten.Add(PatroonId);

            pBouwObject = mGebouwModel[OpbouwId];
            if (pBouwObject == null)
            {
                throw new DhException("Object " + OpbouwId.ToString() + " niet gevonden");
            }
            if (pBouwObject.Klasse != DhDbKlasseEnum.BDOPB)
            {
                throw new DhException("Object " + OpbouwId.ToString() + " is geen bouwdeel opbouw");
            }
            opbouwObjecten.Add(OpbouwId);

            pBouwObject = mGebouwModel[MerkSerieId];
            if (pBouwObject == null)
            {
                throw new DhException("Object " + MerkSerieId.ToString() + " niet gevonden");
            }
            if (pBouwObject.Klasse != DhDbKlasseEnum.BDMS)
            {
                throw new DhException("Object " + MerkSerieId.ToString() + " is geen bouwdeel merkserie");
            }
            opbouwObjecten.Add(MerkSerieId);
            pBouwObject = mGebouwModel[KenmerkId];
            if (pBouwObject == null)
            {
                throw new DhException("Object " + KenmerkId.ToString() + " niet gevonden");
            }
            if (pBouwObject.Klasse != DhDbKlasseEnum.BDKM)
            {
                throw new DhException("Object " + KenmerkId.ToString() + " is geen bouwdeel kenmerk");
            }
            opbouwObjecten.Add(KenmerkId);
            // Constructed only after all five checks have passed, so a wrong KenmerkId still
            // leaves no instance behind.
            DhObject.DhInstantie bouwdeel = new DhObject.DhInstantieDefinitie(mGebouwModel, BouwObjectId, opbouwObjecten);
            bouwdeel.WijzigStatus = LorsaLin.eWijzigStatus.DhNieuw;
            return bouwdeel.ObjectId;
        }

        /// <summary>
        /// Links a bouwdeel to an instance of class RU, CON, GAT or KL. The relation is picked from
        /// the target's own class: a GAT target uses the (GAT, BD) relation and an RU target uses
        /// (RU, BD). It is added on the target's side with the bouwdeel as the related object. The
        /// two overloads below pick the relation explicitly, by ID or by name.
        /// </summary>
        public void KoppelBouwdeel(Guid BouwdeelId, Guid RuimteOfConstructieOfGatOfKnooplijnId)
        {
            if (mGebouwModel == null)
            {
                throw new DhException("Er is nog geen gebouwmodel geopend");
            }
            DhDbObject pBouwdeelDbObject = mGebouwModel[BouwdeelId];
            if (!(pBouwdeelDbObject is DhObject.DhInstantie))
            {
                throw new DhException("Object is geen instantie in het gebouwmodel");
            }
            DhObject.DhInstantie pBouwdeel = pBouwdeelDbObject as DhObject.DhInstantie;
            if (pBouwdeel.Klasse != DhDbKlasseEnum.BD)
            {
                throw new DhException(BouwdeelId.ToString() + " is geen bouwdeel");
            }

            DhObject.DhInstantie pRuimteOfConstructieOfGatOfKnooplijn = mGebouwModel[RuimteOfConstructieOfGatOfKnooplijnId] as DhObject.DhInstantie;
            if (pRuimteOfConstructieOfGatOfKnooplijn == null)
            {
                throw new DhException("Object " + RuimteOfConstructieOfGatOfKnooplijnId.ToString() + " niet gevonden");
            }
            if (pRuimteOfConstructieOfGatOfKnooplijn.Klasse != DhDbKlasseEnum.RU && pRuimteOfConstructieOfGatOfKnooplijn.Klasse != DhDbKlasseEnum.CON && pRuimteOfConstructieOfGatOfKnooplijn.Klasse != DhDbKlasseEnum.GAT && pRuimteOfConstructieOfGatOfKnooplijn.Klasse != DhDbKlasseEnum.KL)
            {
                throw new DhException(RuimteOfConstructieOfGatOfKnooplijnId.ToString() + " is geen ruimte, constructie, gat of knoooplijn");
            }
            // The source class varies with the target and the target class is always BD;
            // Guid.Empty means that class has no relation to BD in the model.
            System.Guid relatieId = GeefObjectTypeRelatieId(pRuimteOfConstructieOfGatOfKnooplijn.Klasse, DhDbKlasseEnum.BD);
            if (relatieId == System.Guid.Empty)
            {
                throw new DhException("Relatie tussen ruimte, constructie, gat of knooplijn en bouwdeel ontbreekt");
            }
            VoegRelatieToe(pRuimteOfConstructieOfGatOfKnooplijn, relatieId, pBouwdeel);
        }

        /// <summary>
        /// Same checks as the class-based overload, but the relation is taken from the target's
        /// Items by RelatieId. VoegRelatieToe receives the ObjectId of that DhItemOpbouw, not
        /// RelatieId itself, just as GeefConstructieBouwdeelgroepen passes an item's ObjectId to
        /// GeefRelaties.
        /// </summary>
        public void KoppelBouwdeel(Guid BouwdeelId, Guid RelatieId, Guid RuimteOfConstructieOfGatOfKnooplijnId)
        {
            if (mGebouwModel == null)
            {
                throw new DhException("Er is nog geen gebouwmodel geopend");
            }
            DhDbObject pBouwdeelDbObject = mGebouwModel[BouwdeelId];
            if (!(pBouwdeelDbObject is DhObject.DhInstantie))
            {
                throw new DhException("Object is geen instantie in het gebouwmodel");
            }
            DhObject.DhInstantie pBouwdeel = pBouwdeelDbObject as DhObject.DhInstantie;
            if (pBouwdeel.Klasse != DhDbKlasseEnum.BD)
            {
                throw new DhException(BouwdeelId.ToString() + " is geen bouwdeel");
            }

            DhObject.DhInstantie pRuimteOfConstructieOfGatOfKnooplijn = mGebouwModel[RuimteOfConstructieOfGatOfKnooplijnId] as DhObject.DhInstantie;
            if (pRuimteOfConstructieOfGatOfKnooplijn == null)
            {
                throw new DhException("Object " + RuimteOfConstructieOfGatOfKnooplijnId.ToString() + " niet gevonden");
            }
            if (pRuimteOfConstructieOfGatOfKnooplijn.Klasse != DhDbKlasseEnum.RU && pRuimteOfConstructieOfGatOfKnooplijn.Klasse != DhDbKlasseEnum.CON && pRuimteOfConstructieOfGatOfKnooplijn.Klasse != DhDbKlasseEnum.GAT && pRuimteOfConstructieOfGatOfKnooplijn.Klasse != DhDbKlasseEnum.KL)
            {
                throw new DhException(RuimteOfConstructieOfGatOfKnooplijnId.ToString() + " is geen ruimte, constructie, gat of knoooplijn");
            }
            // A RelatieId that the target does not hold as a DhItemOpbouw gives null and an error
            // naming both IDs.
            DhObject.DhItemOpbouw relatie = (pRuimteOfConstructieOfGatOfKnooplijn.Items[RelatieId] as DhObject.DhItemOpbouw);
            if (relatie == null)
            {
                throw new DhException("Object " + RuimteOfConstructieOfGatOfKnooplijnId.ToString() + " kent geen relatie " + RelatieId.ToString());
            }
            VoegRelatieToe(pRuimteOfConstructieOfGatOfKnooplijn, relatie.ObjectId, pBouwdeel);
        }

        /// <summary>
        /// Same as the RelatieId overload, but the item is found by RelatieNaam, the same lookup by
        /// name that GeefConstructieBouwdeelgroepen does on a CON target. A missing name throws
        /// here, whereas that reader returns an empty list.
        /// </summary>
        public void KoppelBouwdeel(Guid BouwdeelId, string RelatieNaam, Guid RuimteOfConstructieOfGatOfKnooplijnId)
        {
            if (mGebouwModel == null)
            {
                throw new DhException("Er is nog geen gebouwmodel geopend");
            }
            DhDbObject pBouwdeelDbObject = mGebouwModel[BouwdeelId];
            if (!(pBouwdeelDbObject is DhObject.DhInstantie))
            {
                throw new DhException("Object is geen instantie in het gebouwmodel");
            }
            DhObject.DhInstantie pBouwdeel = pBouwdeelDbObject as DhObject.DhInstantie;
            if (pBouwdeel.Klasse != DhDbKlasseEnum.BD)
            {
                throw new DhException(BouwdeelId.ToString() + " is geen bouwdeel");
            }

            DhObject.DhInstantie pRuimteOfConstructieOfGatOfKnooplijn = mGebouwModel[RuimteOfConstructieOfGatOfKnooplijnId] as DhObject.DhInstantie;
            if (pRuimteOfConstructieOfGatOfKnooplijn == null)
            {
                throw new DhException("Object " + RuimteOfConstructieOfGatOfKnooplijnId.ToString() + " niet gevonden");
            }
            if (pRuimteOfConstructieOfGatOfKnooplijn.Klasse != DhDbKlasseEnum.RU && pRuimteOfConstructieOfGatOfKnooplijn.Klasse != DhDbKlasseEnum.CON && pRuimteOfConstructieOfGatOfKnooplijn.Klasse != DhDbKlasseEnum.GAT && pRuimteOfConstructieOfGatOfKnooplijn.Klasse != DhDbKlasseEnum.KL)
            {
                throw new DhException(RuimteOfConstructieOfGatOfKnooplijnId.ToString() + " is geen ruimte, constructie, gat of knoooplijn");
            }
            DhObject.DhItemOpbouw relatie = (pRuimteOfConstructieOfGatOfKnooplijn.Items[RelatieNaam] as DhObject.DhItemOpbouw);
            if (relatie == null)
            {
                throw new DhException("Object " + RuimteOfConstructieOfGatOfKnooplijnId.ToString() + " kent geen relatie " + RelatieNaam);
            }
            VoegRelatieToe(pRuimteOfConstructieOfGatOfKnooplijn, relatie.ObjectId, pBouwdeel);
        }

    /// <summary>
    /// Reverse of the class-based KoppelBouwdeel: the same checks and the same relation chosen from
    /// the target's class, then VerwijderRelatie on the target's side.
    /// </summary>
    public void OntkoppelBouwdeel(Guid BouwdeelId, Guid RuimteOfConstructieOfGatOfKnooplijnId)
        {
            if (mGebouwModel == null)
            {
                throw new DhException("Er is nog geen gebouwmodel geopend");
            }
            DhDbObject pBouwdeelDbObject = mGebouwModel[BouwdeelId];
            if (!(pBouwdeelDbObject is DhObject.DhInstantie))
            {
                throw new DhException("Object is geen instantie in het gebouwmodel");
            }
            DhObject.DhInstantie pBouwdeel = pBouwdeelDbObject as DhObject.DhInstantie;
            if (pBouwdeel.Klasse != DhDbKlasseEnum.BD)
            {
                throw new DhException(BouwdeelId.ToString() + " is geen bouwdeel");
            }

            DhObject.DhInstantie pRuimteOfConstructieOfGatOfKnooplijn = mGebouwModel[RuimteOfConstructieOfGatOfKnooplijnId] as DhObject.DhInstantie;
            if (pRuimteOfConstructieOfGatOfKnooplijn == null)
            {
                throw new DhException("Object " + RuimteOfConstructieOfGatOfKnooplijnId.ToString() + " niet gevonden");
            }
            if (pRuimteOfConstructieOfGatOfKnooplijn.Klasse != DhDbKlasseEnum.RU && pRuimteOfConstructieOfGatOfKnooplijn.Klasse != DhDbKlasseEnum.CON && pRuimteOfConstructieOfGatOfKnooplijn.Klasse != DhDbKlasseEnum.GAT && pRuimteOfConstructieOfGatOfKnooplijn.Klasse != DhDbKlasseEnum.KL)
            {
                throw new DhException(RuimteOfConstructieOfGatOfKnooplijnId.ToString() + " is geen ruimte, constructie, gat of knoooplijn");
            }
            System.Guid relatieId = GeefObjectTypeRelatieId(pRuimteOfConstructieOfGatOfKnooplijn.Klasse, DhDbKlasseEnum.BD);
            if (relatieId == System.Guid.Empty)
            {
                throw new DhException("Relatie tussen ruimte, constructie, gat of knooplijn en bouwdeel ontbreekt");
            }
            VerwijderRelatie(pRuimteOfConstructieOfGatOfKnooplijn, relatieId, pBouwdeel);
        }

        /// <summary>
        /// Reverse of linking with an explicit relation, after the same bouwdeel and target checks.
        /// RelatieId is passed to VerwijderRelatie as given, with no lookup in the target's Items
        /// as the matching KoppelBouwdeel overload does.
        /// </summary>
        public void OntkoppelBouwdeel(Guid BouwdeelId, Guid RelatieId, Guid RuimteOfConstructieOfGatOfKnooplijnId)
        {
            if (mGebouwModel == null)
            {
                throw new DhException("Er is nog geen gebouwmodel geopend");
            }
            DhDbObject pBouwdeelDbObject = mGebouwModel[BouwdeelId];
            if (!(pBouwdeelDbObject is DhObject.DhInstantie))
            {
                throw new DhException("Object is geen instantie in het gebouwmodel");
            }
            DhObject.DhInstantie pBouwdeel = pBouwdeelDbObject as DhObject.DhInstantie;
            if (pBouwdeel.Klasse != DhDbKlasseEnum.BD)
            {
                throw new DhException(BouwdeelId.ToString() + " is geen bouwdeel");
            }

            DhObject.DhInstantie pRuimteOfConstructieOfGatOfKnooplijn = mGebouwModel[RuimteOfConstructieOfGatOfKnooplijnId] as DhObject.DhInstantie;
            if (pRuimteOfConstructieOfGatOfKnooplijn == null)
            {
                throw new DhException("Object " + RuimteOfConstructieOfGatOfKnooplijnId.ToString() + " niet gevonden");
            }
            if (pRuimteOfConstructieOfGatOfKnooplijn.Klasse != DhDbKlasseEnum.RU && pRuimteOfConstructieOfGatOfKnooplijn.Klasse != DhDbKlasseEnum.CON && pRuimteOfConstructieOfGatOfKnooplijn.Klasse != DhDbKlasseEnum.GAT && pRuimteOfConstructieOfGatOfKnooplijn.Klasse != DhDbKlasseEnum.KL)
            {
                throw new DhException(RuimteOfConstructieOfGatOfKnooplijnId.ToString() + " is geen ruimte, constructie, gat of knoooplijn");
            }
            VerwijderRelatie(pRuimteOfConstructieOfGatOfKnooplijn, RelatieId, pBouwdeel);
        }

        #endregion
    }
}
