/*
 * These are the material and sfeer/fenomeen operations of the instances model. They create a
 * material instance from five typed part objects and link or unlink material instances to a
 * ruimte, knooplijn or onderdeel. They also store and read a material's location, return the names
 * of its part objects, and list the materials related to a container. Every method first requires
 * mGebouwModel to be set, then resolves each Guid through the model indexer and checks the
 * object's Klasse before handing off to shared helpers such as VoegRelatieToe, VerwijderRelatie
 * and GeefRelaties. Most link, unlink and list operations take the relation in one of three ways:
 * a default, an explicit relation id, or a relation name resolved through the container's Items.
 * Any failed check throws DhException before the helper is reached.
 */
using System;
using LorsaLin;
using DhDbData;
using DorviNo;
using DhGeometrie;
using DhObject;

#pragma warning disable OLE1

namespace DhGebouwModel
{
    /// <summary>
    /// Instanties model bouwblok
    /// </summary>
    public partial class DhInstantiesModel
    {
        /// <summary>
        /// Builds a new material instance for a building object. The building object and then the
        /// soort, grondstof, vorm, merkserie and kenmerk ids are checked in that fixed order, each
        /// by lookup and by its expected Klasse. Only when all six pass are the five part ids, in
        /// that same order, given to a new DhInstantieDefinitie, so a bad id never leaves a
        /// half-built instance. For example, if VormId points to a MATGRS object, the soort and
        /// grondstof checks pass, the vorm check throws, and nothing is created.
        /// </summary>
        public Guid VoegMateriaalToe(Guid BouwObjectId, Guid SoortId, Guid GrondstofId, Guid VormId, Guid MerkSerieId, Guid KenmerkId)
        {
            if (mGebouwModel == null)
            {
                throw new DhException("Er is nog geen gebouwmodel geopend");
            }
            DhDbObject MijnObject;

            // The indexer yields null for an unknown id, which is tested next. MijnObject is
            // reused for every later lookup, so each check only sees the object just fetched.
            MijnObject = mGebouwModel[BouwObjectId];
            if (MijnObject == null)
            {
                throw new DhException("Object " + BouwObjectId.ToString() + " niet gevonden");
            }
            // The building object itself must be of class MAT; any other class stops the method
            // here.
            if (MijnObject.Klasse != DhDbKlasseEnum.MAT)
            {
                throw new DhException("Object " + BouwObjectId.ToString() + " is geen onderdeel");
            }

            // Ids are appended in the order soort, grondstof, vorm, merkserie, kenmerk, and the
            // list is passed whole to the instance constructor.
            DhBasisGuidLijst MateriaalSoortDeelObjectIds = new DhBasisGuidLijst();

            MijnObject = mGebouwModel[SoortId];
            if (MijnObject == null)
            {
                throw new DhException("Object " + SoortId.ToString() + " niet gevonden");
            }
            if (MijnObject.Klasse != DhDbKlasseEnum.MATSO)
            {
                throw new DhException("Object " + SoortId.ToString() + " is geen materiaal soort");
            }
            MateriaalSoortDeelObjectIds.Add(SoortId);

            MijnObject = mGebouwModel[GrondstofId];
            if (MijnObject == null)
            {
                throw new DhException("Object " + GrondstofId.ToString() + " niet gevonden");
            }
            if (MijnObject.Klasse != DhDbKlasseEnum.MATGRS)
            {
                throw new DhException("Object " + GrondstofId.ToString() + " is geen grondstof");
            }
            MateriaalSoortDeelObjectIds.Add(GrondstofId);

            MijnObject = mGebouwModel[VormId];
            if (MijnObject == null)
            {
                throw new DhException("Object " + VormId.ToString() + " niet gevonden");
            }
            if (MijnObject.Klasse != DhDbKlasseEnum.MATVO)
            {
                throw new DhException("Object " + VormId.ToString() + " is geen materiaal vorm");
            }
            MateriaalSoortDeelObjectIds.Add(VormId);

            MijnObject = mGebouwModel[MerkSerieId];
            if (MijnObject == null)
            {
                throw new DhException("Object " + MerkSerieId.ToString() + " niet gevonden");
            }
            if (MijnObject.Klasse != DhDbKlasseEnum.MATMS)
            {
                throw new DhException("Object " + MerkSerieId.ToString() + " is geen materiaal merkserie");
            }
            MateriaalSoortDeelObjectIds.Add(MerkSerieId);

            MijnObject = mGebouwModel[KenmerkId];
            if (MijnObject == null)
            {
                throw new DhException("Object " + KenmerkId.ToString() + " niet gevonden");
            }
            if (MijnObject.Klasse != DhDbKlasseEnum.MATKM)
            {
                throw new DhException("Object " + KenmerkId.ToString() + " is geen materiaal kenmerk");
            }
            MateriaalSoortDeelObjectIds.Add(KenmerkId);

            // The instance is constructed against the open model with the building object id and
            // the collected part ids. It is flagged DhNieuw through WijzigStatus before its
            // ObjectId is returned to the caller.
            DhInstantie NieuweInstantie = new DhInstantieDefinitie(mGebouwModel, BouwObjectId, MateriaalSoortDeelObjectIds);
            NieuweInstantie.WijzigStatus = eWijzigStatus.DhNieuw;
            return NieuweInstantie.ObjectId;

        }

        /// <summary>
        /// Links a material to a ruimte, knooplijn or onderdeel using the default relation type for
        /// that container's class. Note the argument order: material id first, container id last.
        /// The container must be a DhInstantie of class RU, KL or OD and the material a DhInstantie
        /// of class MAT. The relation type comes from GeefObjectTypeRelatieId for the pair
        /// (container class, MAT), and the link itself is made by VoegRelatieToe.
        /// </summary>
        public void KoppelMateriaal(Guid MateriaalId, Guid RuimteOfKnooplijnOfOnderdeelId)
        {
            if (mGebouwModel == null)
            {
                throw new DhException("Er is nog geen gebouwmodel geopend");
            }
            // An `is` test is false both for an id the model does not know (null) and for an
            // object that is not a DhInstantie, so both cases produce this one message. The
            // indexer is then called a second time to obtain the typed reference.
            if (!(mGebouwModel[RuimteOfKnooplijnOfOnderdeelId] is DhInstantie))
            {
                throw new DhException("Object is geen instantie in het gebouwmodel");
            }
            DhInstantie RuimteOfKnooplijnOfOnderdeel = mGebouwModel[RuimteOfKnooplijnOfOnderdeelId] as DhInstantie;
            // Only the three container classes RU, KL and OD are accepted; any other instance
            // class is rejected before the material is looked up.
            if ((RuimteOfKnooplijnOfOnderdeel.Klasse != DhDbKlasseEnum.RU) && (RuimteOfKnooplijnOfOnderdeel.Klasse != DhDbKlasseEnum.KL) && (RuimteOfKnooplijnOfOnderdeel.Klasse != DhDbKlasseEnum.OD))
            {
                throw new DhException(RuimteOfKnooplijnOfOnderdeelId.ToString() + " is geen ruimte, knooplijn of onderdeel");
            }

            // `as` returns null for an unknown id and for a non-instance object alike, so this
            // "niet gevonden" message covers both.
            DhInstantie Materiaal = mGebouwModel[MateriaalId] as DhInstantie;
            if (Materiaal == null)
            {
                throw new DhException("Object " + MateriaalId.ToString() + " niet gevonden");
            }
            if (Materiaal.Klasse != DhDbKlasseEnum.MAT)
            {
                throw new DhException(MateriaalId.ToString() + " is geen materiaal");
            }

            // An empty Guid from the lookup means no relation type is defined between this
            // container class and MAT, and the method stops instead of linking with an empty type.
            Guid MateriaalRelatieType = GeefObjectTypeRelatieId(RuimteOfKnooplijnOfOnderdeel.Klasse, DhDbKlasseEnum.MAT);
            if (MateriaalRelatieType == Guid.Empty)
            {
                throw new DhException("Relatie tussen ruimte, knooplijn of onderdeel en materiaal ontbreekt");
            }

            VoegRelatieToe(RuimteOfKnooplijnOfOnderdeel, MateriaalRelatieType, Materiaal);
        }

        /// <summary>
        /// Links a material through an explicitly chosen relation id instead of the default type.
        /// The container and material checks are the same as in the default overload. RelatieId
        /// must also resolve in the container's Items to a DhItemOpbouw, so an id of another item
        /// kind is refused.
        /// </summary>
        public void KoppelMateriaal(Guid MateriaalId, Guid RelatieId, Guid RuimteOfKnooplijnOfOnderdeelId)
        {
            if (mGebouwModel == null)
            {
                throw new DhException("Er is nog geen gebouwmodel geopend");
            }
            if (!(mGebouwModel[RuimteOfKnooplijnOfOnderdeelId] is DhInstantie))
            {
                throw new DhException("Object is geen instantie in het gebouwmodel");
            }
            DhInstantie RuimteOfKnooplijnOfOnderdeel = mGebouwModel[RuimteOfKnooplijnOfOnderdeelId] as DhInstantie;
            if ((RuimteOfKnooplijnOfOnderdeel.Klasse != DhDbKlasseEnum.RU) && (RuimteOfKnooplijnOfOnderdeel.Klasse != DhDbKlasseEnum.KL) && (RuimteOfKnooplijnOfOnderdeel.Klasse != DhDbKlasseEnum.OD))
            {
                throw new DhException(RuimteOfKnooplijnOfOnderdeelId.ToString() + " is geen ruimte, knooplijn of onderdeel");
            }

            DhInstantie Materiaal = mGebouwModel[MateriaalId] as DhInstantie;
            if (Materiaal == null)
            {
                throw new DhException("Object " + MateriaalId.ToString() + " niet gevonden");
            }
            if (Materiaal.Klasse != DhDbKlasseEnum.MAT)
            {
                throw new DhException(MateriaalId.ToString() + " is geen materiaal");
            }

            // The looked-up item is only used to prove the relation exists on this container as a
            // DhItemOpbouw; RelatieId itself is what gets passed on.
            DhItemOpbouw MateriaalRelatie = RuimteOfKnooplijnOfOnderdeel.Items[RelatieId] as DhItemOpbouw;
            if (MateriaalRelatie == null)
            {
                throw new DhException("Object " + RuimteOfKnooplijnOfOnderdeelId.ToString() + " kent geen relatie " + RelatieId.ToString());
            }

            VoegRelatieToe(RuimteOfKnooplijnOfOnderdeel, RelatieId, Materiaal);
        }

        /// <summary>
        /// Links a material through a relation given by name. The name is resolved in the
        /// container's Items, and the resulting DhItemOpbouw's ObjectId is used as the relation id.
        /// For example, if the name resolves to an item whose ObjectId is G, the call becomes
        /// VoegRelatieToe(container, G, material).
        /// </summary>
        public void KoppelMateriaal(Guid MateriaalId, string RelatieNaam, Guid RuimteOfKnooplijnOfOnderdeelId)
        {
            if (mGebouwModel == null)
            {
                throw new DhException("Er is nog geen gebouwmodel geopend");
            }
            if (!(mGebouwModel[RuimteOfKnooplijnOfOnderdeelId] is DhInstantie))
            {
                throw new DhException("Object is geen instantie in het gebouwmodel");
            }
            DhInstantie RuimteOfKnooplijnOfOnderdeel = mGebouwModel[RuimteOfKnooplijnOfOnderdeelId] as DhInstantie;
            if ((RuimteOfKnooplijnOfOnderdeel.Klasse != DhDbKlasseEnum.RU) && (RuimteOfKnooplijnOfOnderdeel.Klasse != DhDbKlasseEnum.KL) && (RuimteOfKnooplijnOfOnderdeel.Klasse != DhDbKlasseEnum.OD))
            {
                throw new DhException(RuimteOfKnooplijnOfOnderdeelId.ToString() + " is geen ruimte, knooplijn of onderdeel");
            }

            DhInstantie Materiaal = mGebouwModel[MateriaalId] as DhInstantie;
            if (Materiaal == null)
            {
                throw new DhException("Object " + MateriaalId.ToString() + " niet gevonden");
            }
            if (Materiaal.Klasse != DhDbKlasseEnum.MAT)
            {
                throw new DhException(MateriaalId.ToString() + " is geen materiaal");
            }

            DhItemOpbouw MateriaalRelatie = RuimteOfKnooplijnOfOnderdeel.Items[RelatieNaam] as DhItemOpbouw;
            if (MateriaalRelatie == null)
            {
                throw new DhException("Object " + RuimteOfKnooplijnOfOnderdeelId.ToString() + " kent geen relatie " + RelatieNaam);
            }

            VoegRelatieToe(RuimteOfKnooplijnOfOnderdeel, MateriaalRelatie.ObjectId, Materiaal);
        }

        /// <summary>
        /// Removes a material link of the default relation type. It applies the same container and
        /// material checks and the same GeefObjectTypeRelatieId lookup as the matching
        /// KoppelMateriaal, then calls VerwijderRelatie with the same three values that linking
        /// would have used.
        /// </summary>
        public void OntkoppelMateriaal(Guid MateriaalId, Guid RuimteOfKnooplijnOfOnderdeelId)
        {
            if (mGebouwModel == null)
            {
                throw new DhException("Er is nog geen gebouwmodel geopend");
            }
            if (!(mGebouwModel[RuimteOfKnooplijnOfOnderdeelId] is DhInstantie))
            {
                throw new DhException("Object is geen instantie in het gebouwmodel");
            }
            DhInstantie RuimteOfKnooplijnOfOnderdeel = mGebouwModel[RuimteOfKnooplijnOfOnderdeelId] as DhInstantie;
            if ((RuimteOfKnooplijnOfOnderdeel.Klasse != DhDbKlasseEnum.RU) && (RuimteOfKnooplijnOfOnderdeel.Klasse != DhDbKlasseEnum.KL) && (RuimteOfKnooplijnOfOnderdeel.Klasse != DhDbKlasseEnum.OD))
            {
                throw new DhException(RuimteOfKnooplijnOfOnderdeelId.ToString() + " is geen ruimte, knooplijn of onderdeel");
            }

            DhInstantie Materiaal = mGebouwModel[MateriaalId] as DhInstantie;
            if (Materiaal == null)
            {
                throw new DhException("Object " + MateriaalId.ToString() + " niet gevonden");
            }
            if (Materiaal.Klasse != DhDbKlasseEnum.MAT)
            {
                throw new DhException(MateriaalId.ToString() + " is geen materiaal");
            }

            // The relation type must be found the same way as when linking, so that the same
            // relation is addressed for removal.
            Guid MateriaalRelatieType = GeefObjectTypeRelatieId(RuimteOfKnooplijnOfOnderdeel.Klasse, DhDbKlasseEnum.MAT);
            if (MateriaalRelatieType == Guid.Empty)
            {
                throw new DhException("Relatie tussen ruimte, knooplijn of onderdeel en materiaal ontbreekt");
            }

            VerwijderRelatie(RuimteOfKnooplijnOfOnderdeel, MateriaalRelatieType, Materiaal);

        }

        /// <summary>
        /// Removes a material link through an explicit relation id. Unlike the linking overload
        /// with an id, RelatieId is not looked up in the container's Items here; it goes straight
        /// to VerwijderRelatie after the container and material checks.
        /// </summary>
        public void OntkoppelMateriaal(Guid MateriaalId, Guid RelatieId, Guid RuimteOfKnooplijnOfOnderdeelId)
        {
            if (mGebouwModel == null)
            {
                throw new DhException("Er is nog geen gebouwmodel geopend");
            }
            if (!(mGebouwModel[RuimteOfKnooplijnOfOnderdeelId] is DhInstantie))
            {
                throw new DhException("Object is geen instantie in het gebouwmodel");
            }
            DhInstantie RuimteOfKnooplijnOfOnderdeel = mGebouwModel[RuimteOfKnooplijnOfOnderdeelId] as DhInstantie;
            if ((RuimteOfKnooplijnOfOnderdeel.Klasse != DhDbKlasseEnum.RU) && (RuimteOfKnooplijnOfOnderdeel.Klasse != DhDbKlasseEnum.KL) && (RuimteOfKnooplijnOfOnderdeel.Klasse != DhDbKlasseEnum.OD))
            {
                throw new DhException(RuimteOfKnooplijnOfOnderdeelId.ToString() + " is geen ruimte, knooplijn of onderdeel");
            }

            DhInstantie Materiaal = mGebouwModel[MateriaalId] as DhInstantie;
            if (Materiaal == null)
            {
                throw new DhException("Object " + MateriaalId.ToString() + " niet gevonden");
            }
            if (Materiaal.Klasse != DhDbKlasseEnum.MAT)
            {
                throw new DhException(MateriaalId.ToString() + " is geen materiaal");
            }


            VerwijderRelatie(RuimteOfKnooplijnOfOnderdeel, RelatieId, Materiaal);
        }

        /// <summary>
        /// Removes a material link through a relation name. The name is resolved in the container's
        /// Items to a DhItemOpbouw exactly as in the linking overload, and that item's ObjectId is
        /// handed to VerwijderRelatie.
        /// </summary>
        public void OntkoppelMateriaal(Guid MateriaalId, string RelatieNaam, Guid RuimteOfKnooplijnOfOnderdeelId)
        {
            if (mGebouwModel == null)
            {
                throw new DhException("Er is nog geen gebouwmodel geopend");
            }
            if (!(mGebouwModel[RuimteOfKnooplijnOfOnderdeelId] is DhInstantie))
            {
                throw new DhException("Object is geen instantie in het gebouwmodel");
            }
            DhInstantie RuimteOfKnooplijnOfOnderdeel = mGebouwModel[RuimteOfKnooplijnOfOnderdeelId] as DhInstantie;
            if ((RuimteOfKnooplijnOfOnderdeel.Klasse != DhDbKlasseEnum.RU) && (RuimteOfKnooplijnOfOnderdeel.Klasse != DhDbKlasseEnum.KL) && (RuimteOfKnooplijnOfOnderdeel.Klasse != DhDbKlasseEnum.OD))
            {
                throw new DhException(RuimteOfKnooplijnOfOnderdeelId.ToString() + " is geen ruimte, knooplijn of onderdeel");
            }

            DhInstantie Materiaal = mGebouwModel[MateriaalId] as DhInstantie;
            if (Materiaal == null)
            {
                throw new DhException("Object " + MateriaalId.ToString() + " niet gevonden");
            }
            if (Materiaal.Klasse != DhDbKlasseEnum.MAT)
            {
                throw new DhException(MateriaalId.ToString() + " is geen materiaal");
            }

            DhItemOpbouw MateriaalRelatie = RuimteOfKnooplijnOfOnderdeel.Items[RelatieNaam] as DhItemOpbouw;
            if (MateriaalRelatie == null)
            {
                throw new DhException("Object " + RuimteOfKnooplijnOfOnderdeelId.ToString() + " kent geen relatie " + RelatieNaam);
            }

            VerwijderRelatie(RuimteOfKnooplijnOfOnderdeel, MateriaalRelatie.ObjectId, Materiaal);

        }

        /// <summary>
        /// Sets the location of a material instance. The id must resolve to a DhInstantie of class
        /// MAT; the geometry element is then passed as given to MaakLokatieEigenschap, which
        /// creates or updates the location property.
        /// </summary>
        public void WijzigMateriaalLokatie(Guid MateriaalId, DhGeElement Element)
        {
            if (mGebouwModel == null)
            {
                throw new DhException("Er is nog geen gebouwmodel geopend");
            }
            // As elsewhere, a missing id and a non-instance object both fail this `is` test and
            // share one message.
            if (!(mGebouwModel[MateriaalId] is DhInstantie))
            {
                throw new DhException("Object is geen instantie in het gebouwmodel");
            }
            DhInstantie Materiaal = mGebouwModel[MateriaalId] as DhInstantie;
            if (Materiaal.Klasse != DhDbKlasseEnum.MAT)
            {
                throw new DhException(MateriaalId.ToString() + " is geen materiaal");
            }
            MaakLokatieEigenschap(Materiaal, Element);
        }

        /// <summary>
        /// Reads a material's location back. It returns null when GeefLokatieEigenschap finds no
        /// location property. It also returns null when the property's Waarde holds something other
        /// than a DhGeElement, because the final `as` cast yields null in that case.
        /// </summary>
        public DhGeElement GeefMateriaalLokatie(Guid MateriaalId)
        {
            if (mGebouwModel == null)
            {
                throw new DhException("Er is nog geen gebouwmodel geopend");
            }
            if (!(mGebouwModel[MateriaalId] is DhInstantie))
            {
                throw new DhException("Object is geen instantie in het gebouwmodel");
            }
            DhInstantie Materiaal = mGebouwModel[MateriaalId] as DhInstantie;
            if (Materiaal.Klasse != DhDbKlasseEnum.MAT)
            {
                throw new DhException(MateriaalId.ToString() + " is geen materiaal");
            }
            DhItemEigenschap LokatieEigenschap = GeefLokatieEigenschap(Materiaal);
            if (LokatieEigenschap == null)
            {
                return null;
            }
            return LokatieEigenschap.Waarde as DhGeElement;
        }

        /// <summary>
        /// Returns the names of a material's five part objects through out parameters, in the order
        /// soort, grondstof, vorm, merkserie, kenmerk. Each class must have exactly one part
        /// object. The first class that fails throws, and no later class is read.
        /// </summary>
        public void GeefMateriaalDeelObjecten(Guid MateriaalId, out string Soort, out string Grondstof, out string Vorm, out string MerkSerie, out string Kenmerk)
        {
            if (mGebouwModel == null)
            {
                throw new DhException("Er is nog geen gebouwmodel geopend");
            }
            if (!(mGebouwModel[MateriaalId] is DhInstantie))
            {
                throw new DhException("Object is geen instantie in het gebouwmodel");
            }
            DhInstantie Materiaal = mGebouwModel[MateriaalId] as DhInstantie;
            if (Materiaal.Klasse != DhDbKlasseEnum.MAT)
            {
                throw new DhException(MateriaalId.ToString() + " is geen materiaal");
            }

            // The Count test demands exactly one: zero parts and more than one part both throw.
            // For example, two MATSO parts give Count 2 and an exception before grondstof is
            // examined.
            DhDbObjectenLijst DeelObjecten = Materiaal.GeefDeelObjecten(DhDbKlasseEnum.MATSO);
            if (DeelObjecten.Count != 1)
            {
                throw new DhException("Materiaal instantie heeft geen soort");
            }
            Soort = DeelObjecten[0].Naam;

            DeelObjecten = Materiaal.GeefDeelObjecten(DhDbKlasseEnum.MATGRS);
            if (DeelObjecten.Count != 1)
            {
                throw new DhException("Materiaal instantie heeft geen grondstof");
            }
            Grondstof = DeelObjecten[0].Naam;

            DeelObjecten = Materiaal.GeefDeelObjecten(DhDbKlasseEnum.MATVO);
            if (DeelObjecten.Count != 1)
            {
                throw new DhException("Materiaal instantie heeft geen vorm");
            }
            Vorm = DeelObjecten[0].Naam;

            DeelObjecten = Materiaal.GeefDeelObjecten(DhDbKlasseEnum.MATMS);
            if (DeelObjecten.Count != 1)
            {
                throw new DhException("Materiaal instantie heeft geen merkserie");
            }
            MerkSerie = DeelObjecten[0].Naam;

            DeelObjecten = Materiaal.GeefDeelObjecten(DhDbKlasseEnum.MATKM);
            if (DeelObjecten.Count != 1)
            {
                throw new DhException("Materiaal instantie heeft geen kenmerk");
            }
            Kenmerk = DeelObjecten[0].Naam;
        }

        /// <summary>
        /// Returns the name of a single part object of any requested class. Klasse is passed to
        /// GeefDeelObjecten unchanged and is not limited to the material part classes. The call
        /// succeeds only when that class has exactly one part object.
        /// </summary>
        public string GeefMateriaalDeelObjectNaam(Guid MateriaalId, DhDbKlasseEnum Klasse)
        {
            if (mGebouwModel == null)
            {
                throw new DhException("Er is nog geen gebouwmodel geopend");
            }
            // A single `as` cast covers both an unknown id and a non-instance object, so both
            // produce the same message.
            DhInstantie Materiaal = mGebouwModel[MateriaalId] as DhInstantie;
            if (Materiaal == null)
            {
                throw new DhException("Object is geen instantie in het gebouwmodel");
            }
            if (Materiaal.Klasse != DhDbKlasseEnum.MAT)
            {
                throw new DhException("Object is geen materiaal in het gebouwmodel");
            }

            DhDbObjectenLijst DeelObjecten = Materiaal.GeefDeelObjecten(Klasse);
            // Zero or several part objects of the requested class are both treated as "not
            // present" and throw.
            if (DeelObjecten.Count != 1)
            {
                throw new DhException("Instantie heeft het gewenste deelobjecttype niet");
            }
            return DeelObjecten[0].Naam;
        }

        /// <summary>
        /// Lists the materials related to a ruimte through the mStandaardRelatie relation. The id
        /// must resolve to a DhInstantie of class RU. The result is whatever list GeefRelaties
        /// builds for the ruimte, filtered to class MAT.
        /// </summary>
        public DhBasisGuidLijst GeefRuimteMaterialen(Guid RuimteId)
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

            return GeefRelaties(Ruimte, DhDbKlasseEnum.MAT, mStandaardRelatie);
        }

        /// <summary>
        /// Same as the default ruimte overload, but with the caller's RelatieId. That id is not
        /// checked against the ruimte's Items before GeefRelaties is called.
        /// </summary>
        public DhBasisGuidLijst GeefRuimteMaterialen(Guid RuimteId, Guid RelatieId)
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

            return GeefRelaties(Ruimte, DhDbKlasseEnum.MAT, RelatieId);
        }

        /// <summary>
        /// Resolves a relation name in the ruimte's Items to a DhItemOpbouw and lists MAT objects
        /// through that item's ObjectId. An unknown name, or one naming another item kind, throws.
        /// </summary>
        public DhBasisGuidLijst GeefRuimteMaterialen(Guid RuimteId, string RelatieNaam)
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
            DhItemOpbouw MateriaalRelatie = Ruimte.Items[RelatieNaam] as DhItemOpbouw;
            if (MateriaalRelatie == null)
            {
                throw new DhException("Object " + RuimteId.ToString() + " kent geen relatie " + RelatieNaam);
            }

            return GeefRelaties(Ruimte, DhDbKlasseEnum.MAT, MateriaalRelatie.ObjectId);
        }

        /// <summary>
        /// Lists the materials related to an onderdeel through mStandaardRelatie. The id must
        /// resolve to a DhInstantie of class OD before GeefRelaties is asked for MAT objects.
        /// </summary>
        public DhBasisGuidLijst GeefOnderdeelMaterialen(Guid OnderdeelId)
        {
            if (mGebouwModel == null)
            {
                throw new DhException("Er is nog geen gebouwmodel geopend");
            }
            DhInstantie Onderdeel = mGebouwModel[OnderdeelId] as DhInstantie;
            if (Onderdeel == null)
            {
                throw new DhException("Object " + OnderdeelId.ToString() + " niet gevonden");
            }
            if (Onderdeel.Klasse != DhDbKlasseEnum.OD)
            {
                throw new DhException(OnderdeelId.ToString() + " is geen onderdeel");
            }

            return GeefRelaties(Onderdeel, DhDbKlasseEnum.MAT, mStandaardRelatie);
        }

        /// <summary>
        /// Onderdeel variant with an explicit relation id. The id is passed straight to
        /// GeefRelaties without an Items check.
        /// </summary>
        public DhBasisGuidLijst GeefOnderdeelMaterialen(Guid OnderdeelId, Guid RelatieId)
        {
            if (mGebouwModel == null)
            {
                throw new DhException("Er is nog geen gebouwmodel geopend");
            }
            DhInstantie Onderdeel = mGebouwModel[OnderdeelId] as DhInstantie;
            if (Onderdeel == null)
            {
                throw new DhException("Object " + OnderdeelId.ToString() + " niet gevonden");
            }
            if (Onderdeel.Klasse != DhDbKlasseEnum.OD)
            {
                throw new DhException(OnderdeelId.ToString() + " is geen onderdeel");
            }

            return GeefRelaties(Onderdeel, DhDbKlasseEnum.MAT, RelatieId);
        }

        /// <summary>
        /// Onderdeel variant with a relation name. The name must resolve in the onderdeel's Items
        /// to a DhItemOpbouw, whose ObjectId is then used as the relation id.
        /// </summary>
        public DhBasisGuidLijst GeefOnderdeelMaterialen(Guid OnderdeelId, string RelatieNaam)
        {
            if (mGebouwModel == null)
            {
                throw new DhException("Er is nog geen gebouwmodel geopend");
            }
            DhInstantie Onderdeel = mGebouwModel[OnderdeelId] as DhInstantie;
            if (Onderdeel == null)
            {
                throw new DhException("Object " + OnderdeelId.ToString() + " niet gevonden");
            }
            if (Onderdeel.Klasse != DhDbKlasseEnum.OD)
            {
                throw new DhException(OnderdeelId.ToString() + " is geen onderdeel");
            }

            DhItemOpbouw MateriaalRelatie = Onderdeel.Items[RelatieNaam] as DhItemOpbouw;
            if (MateriaalRelatie == null)
            {
                throw new DhException("Object " + OnderdeelId.ToString() + " kent geen relatie " + RelatieNaam);
            }

            return GeefRelaties(Onderdeel, DhDbKlasseEnum.MAT, MateriaalRelatie.ObjectId);
        }

        /// <summary>
        /// Lists the materials related to a knooplijn through mStandaardRelatie. The id must
        /// resolve to a DhInstantie of class KL.
        /// </summary>
        public DhBasisGuidLijst GeefKnooplijnMaterialen(Guid KnooplijnId)
        {
            if (mGebouwModel == null)
            {
                throw new DhException("Er is nog geen gebouwmodel geopend");
            }
            DhInstantie Knooplijn = mGebouwModel[KnooplijnId] as DhInstantie;
            if (Knooplijn == null)
            {
                throw new DhException("Object " + KnooplijnId.ToString() + " niet gevonden");
            }
            if (Knooplijn.Klasse != DhDbKlasseEnum.KL)
            {
                throw new DhException(KnooplijnId.ToString() + " is geen knooplijn");
            }

            return GeefRelaties(Knooplijn, DhDbKlasseEnum.MAT, mStandaardRelatie);
        }

        /// <summary>
        /// Knooplijn variant with an explicit relation id. The id is passed straight to
        /// GeefRelaties without an Items check.
        /// </summary>
        public DhBasisGuidLijst GeefKnooplijnMaterialen(Guid KnooplijnId, Guid RelatieId)
        {
            if (mGebouwModel == null)
            {
                throw new DhException("Er is nog geen gebouwmodel geopend");
            }
            DhInstantie Knooplijn = mGebouwModel[KnooplijnId] as DhInstantie;
            if (Knooplijn == null)
            {
                throw new DhException("Object " + KnooplijnId.ToString() + " niet gevonden");
            }
            if (Knooplijn.Klasse != DhDbKlasseEnum.KL)
            {
                throw new DhException(KnooplijnId.ToString() + " is geenkKnooplijn");
            }

            return GeefRelaties(Knooplijn, DhDbKlasseEnum.MAT, RelatieId);
        }

        /// <summary>
        /// Knooplijn variant with a relation name. The name is resolved in the knooplijn's Items to
        /// a DhItemOpbouw, and its ObjectId selects the relation.
        /// </summary>
        public DhBasisGuidLijst GeefKnooplijnMaterialen(Guid KnooplijnId, string RelatieNaam)
        {
            if (mGebouwModel == null)
            {
                throw new DhException("Er is nog geen gebouwmodel geopend");
            }
            DhInstantie Knooplijn = mGebouwModel[KnooplijnId] as DhInstantie;
            if (Knooplijn == null)
            {
                throw new DhException("Object " + KnooplijnId.ToString() + " niet gevonden");
            }
            if (Knooplijn.Klasse != DhDbKlasseEnum.KL)
            {
                throw new DhException(KnooplijnId.ToString() + " is geen knooplijn");
            }
            DhItemOpbouw MateriaalRelatie = Knooplijn.Items[RelatieNaam] as DhItemOpbouw;
            if (MateriaalRelatie == null)
            {
                throw new DhException("Object " + KnooplijnId.ToString() + " kent geen relatie " + RelatieNaam);
            }

            return GeefRelaties(Knooplijn, DhDbKlasseEnum.MAT, MateriaalRelatie.ObjectId);
        }

        //Sfeer/fenomeen

        /// <summary>
        /// Haalt de deelobjecten van de sfeer/fenomeen op
        /// </summary>
        /// <param name="SfeerFenomeenId">Id van het sfeer/fenomeen</param>
        /// <param name="Soort">Soort van het sfeer/fenomeen</param>
        /// <param name="Kenmerk">Kenmerk van het sfeer/fenomeen</param>
        public void GeefSfeerFenomeenDeelObjecten(Guid SfeerFenomeenId, out string Soort, out string Kenmerk)
        {
            //Controleer of gebouwmodel geopend
            if (mGebouwModel == null)
            {
                throw new DhException("Er is nog geen gebouwmodel geopend");
            }

            //Haal de sfeer/fenomeen op
            if (!(mGebouwModel[SfeerFenomeenId] is DhInstantie))
            {
                // A missing id and an object that is not a DhInstantie both fail this test, so
                // they cannot be told apart from the message.
                throw new DhException("Object is geen instantie in het gebouwmodel");
            }
            DhInstantie SfeerFenomeen = mGebouwModel[SfeerFenomeenId] as DhInstantie;
            // Only instances of class SFN are accepted; a material or any other instance class is
            // rejected here.
            if (SfeerFenomeen.Klasse != DhDbKlasseEnum.SFN)
            {
                throw new DhException(SfeerFenomeenId.ToString() + " is geen sfeer/fenomeen");
            }

            //Haal het soort deelobject op
            DhDbObjectenLijst DeelObjecten = SfeerFenomeen.GeefDeelObjecten(DhDbKlasseEnum.SFNSO);
            // Exactly one SFNSO part object is required; none and several both throw before the
            // kenmerk is read.
            if (DeelObjecten.Count != 1)
            {
                throw new DhException("Sfeer/fenomeen instantie heeft geen soort");
            }
            Soort = DeelObjecten[0].Naam;

            //Haal het kenmerk deelobject op
            DeelObjecten = SfeerFenomeen.GeefDeelObjecten(DhDbKlasseEnum.SFNKM);
            // The kenmerk follows the same exactly-one rule with class SFNKM, so Soort is only of
            // use to the caller when this check also passes.
            if (DeelObjecten.Count != 1)
            {
                throw new DhException("Sfeer/fenomeen instantie heeft geen kenmerk");
            }
            Kenmerk = DeelObjecten[0].Naam;
        }
    }
}
