/*
 * Keeps stramien constructions, knooplijnen and their bouwdeelgroep links in an object model.
 * ZekerItem and ZekerOpbouwRelatie return a named item on an object, creating it when absent: they
 * first find or add a definition on the class item container, or on a source object through
 * recursion, and then derive a dependent item from it. VoegConstructieToe and VoegKnooplijnToe add
 * a new bouwobject that shares deelobjects found or created through ZekerDeelObject, which keeps a
 * static per-class cache tied to one model. The koppel, ontkoppel and geef methods work on the
 * "vulling" relation of Guids and the "vulling plaatsing" string. They use the construction's
 * instance when it has one, and otherwise its kenmerk with its soort as the definition source.
 */
namespace DhStramien
{
    using LorsaLin;
    using DorviNo;
    using DhObject;
    using System;
    using System.Collections.Generic;

    public class DhStramienDb
    {
        /// <summary>
        /// Model the cache belongs to; ZekerDeelObject compares by reference and rebuilds the whole
        /// cache when a different model is passed.
        /// </summary>
        private static DhModel mHuidigeModel;
        /// <summary>
        /// One slot per DhDbKlasseEnum value, indexed by (int)Klasse, so every enum value must be
        /// below the number of values; a slot stays null until its class is first looked up.
        /// </summary>
        private static List<DhDbObjectenLijst> mObjectenCache;
        public const string AantalLijnenXEigenschap = "aantal lijnen x";
        public const string AantalLijnenYEigenschap = "aantal lijnen y";
        public const string AantalLijnenZEigenschap = "aantal lijnen z";
        /// <summary>
        /// The methods below use the literals "vulling" and "vulling plaatsing", not this constant
        /// or BouwdeelgroepPlaatsingEigenschap, so changing a constant alone does not change what
        /// they read or write.
        /// </summary>
        public const string BouwdeelgroepOpbouwRelatie = "vulling";
        public const string BouwdeelgroepPlaatsingEigenschap = "vulling plaatsing";
        public const string BuitenConstructieEigenschap = "buitenconstructie";
        public const string ConstructieGroepEigenschap = "constructiegroep";
        public const string ConstructieOpbouwRelatie = "stramien constructies";
        public const string HoekEigenschap = "hoek";
        public const string KnooplijnOpbouwRelatie = "stramien knooplijnen";
        public const string MaatEigenschap = "maat ";
        public const string NormaalEigenschap = "normaal";
        public const string OorsprongEigenschap = "nulpunt";
        public const string ParameterEigenschap = "parameter ";
        public const string PlaatsingEigenschap = " plaatsing";
        public const string RichtingEigenschap = "stramien richting";
        public const string SubstramienOpbouwRelatie = "sub ";
        public const string VanEigenschap = "van";

        public DhStramienDb()
        {
        }

        /// <summary>
        /// Returns the existing property item named Naam; only when it is missing are WaardeType
        /// and DefaultWaarde used to build a new one.
        /// </summary>
        public static DhItemEigenschap ZekerItem(DhDbObject StramienInDb, string Naam, eItemWaardeType WaardeType, object DefaultWaarde, DhDbObject EigenschapBron = null)
        {
            // The as-cast makes an item of that name but of another item type count as missing.
            DhItemEigenschap item = StramienInDb.Items[Naam] as DhItemEigenschap;
            if (item == null)
            {
                DhItem definitie = null;
                // Without a source, the definition comes from the class item container; a missing
                // one is created as a fixed-value property of WaardeType with an empty
                // classification.
                if (EigenschapBron == null)
                {
                    DhDbObject objekt = StramienInDb.Model.GeefItemContainer(StramienInDb.Klasse);
                    definitie = objekt.Items[Naam];
                    if (definitie == null)
                    {
                        definitie = new DhItemEigenschap();
                        definitie.Naam = Naam;
                        definitie.WaardeType = WaardeType;
                        definitie.WaardeStatus = eItemWaardeStatus.DhVast;
                        objekt.VoegItemToe(definitie);
                        definitie.WijzigStatus = eWijzigStatus.DhNieuw;
                        definitie.Classificatie = new DhItemClassificatie();
                    }
                }
                else
                {
                    // The recursive call returns an item on EigenschapBron itself, creating it
                    // there with a null value if needed, so the new item is derived from the
                    // source's item rather than from a class definition.
                    definitie = ZekerItem(EigenschapBron, Naam, WaardeType, null, null);
                }
                item = definitie.MaakAfhankelijkItem(definitie) as DhItemEigenschap;
                item.Waarde = DefaultWaarde;
                StramienInDb.VoegItemToe(item);
                item.WijzigStatus = eWijzigStatus.DhNieuw;
            }
            return item;
        }

        /// <summary>
        /// Same get-or-create pattern as ZekerItem, but for an opbouw relation; newly made
        /// definitions allow many targets, are not fixed and are hidden.
        /// </summary>
        public static DhItemOpbouw ZekerOpbouwRelatie(DhDbObject StramienInDb, string Naam, DhDbObject RelatieBron = null)
        {
            DhItemOpbouw item = StramienInDb.Items[Naam] as DhItemOpbouw;
            if (item == null)
            {
                DhItemOpbouw definitie = null;
                if (RelatieBron == null)
                {
                    DhDbObject objekt = StramienInDb.Model.GeefItemContainer(StramienInDb.Klasse);
                    // A definition of that name that is not a DhItemOpbouw counts as missing, so a
                    // new one is added to the container.
                    definitie = objekt.Items[Naam] as DhItemOpbouw;
                    if (definitie == null)
                    {
                        definitie = new DhItemOpbouw();
                        definitie.Naam = Naam;
                        definitie.MeerMag = true;
                        definitie.Vastgelegd = false;
                        definitie.Verborgen = true;
                        objekt.VoegItemToe(definitie);
                        definitie.WijzigStatus = eWijzigStatus.DhNieuw;
                    }
                }
                else
                {
                    definitie = ZekerOpbouwRelatie(RelatieBron, Naam, null);
                }
                item = definitie.MaakAfhankelijkItem(definitie) as DhItemOpbouw;
                // Each new item starts with an empty relation, though an existing item can still
                // have a null Relatie.
                item.Relatie = new DhRelatie();
                StramienInDb.VoegItemToe(item);
                item.WijzigStatus = eWijzigStatus.DhNieuw;
            }
            return item;
        }

        /// <summary>
        /// The rectangle, kenmerkengroep (named after the construction's group) and bouwgelaagdeel
        /// deelobjects are shared through ZekerDeelObject, but each call adds its own new kenmerk
        /// and bouwobject even when the name already exists.
        /// </summary>
        public static DhDbObject VoegConstructieToe(DhModel Model, DhStramienConstructie StramienConstructie)
        {
            DhDeelObject rechthoekDeelObject = ZekerDeelObject(Model, DhDbKlasseEnum.StramienRechthoek, "stramienrechthoek");
            DhDeelObject kenmerkDeelObject = ZekerDeelObject(Model, DhDbKlasseEnum.KenmerkenGroep, StramienConstructie.Groep.Naam);
            DhDeelObject bouwGelaagdeelDeelObject = ZekerDeelObject(Model, DhDbKlasseEnum.BouwGelaagdeel, " ");
            DhKenmerk kenmerk2 = new DhKenmerk(DhDbKlasseEnum.KenmerkStramien);
            kenmerk2.Naam = StramienConstructie.Naam;
            kenmerk2.WijzigStatus = eWijzigStatus.DhNieuw;
            Model.VoegObjectToe(kenmerk2);
            DhBouwObject objekt = new DhBouwObject(DhDbKlasseEnum.StramienConstructie);
            objekt.NaamTaalRegel = "";
            objekt.Naam = StramienConstructie.Naam;
            objekt.Populariteit = 0x62;
            Model.VoegObjectToe(objekt);
            objekt.VoegDeelObjectToe(rechthoekDeelObject, false);
            objekt.VoegDeelObjectToe(kenmerkDeelObject, false);
            objekt.VoegDeelObjectToe(bouwGelaagdeelDeelObject, false);
            objekt.VoegDeelObjectToe(kenmerk2, false);
            objekt.WijzigStatus = eWijzigStatus.DhNieuw;
            return objekt;
        }

        /// <summary>
        /// Shares the herkomst, uitbreiding and normaal deelobjects, each named " ", across
        /// knooplijnen; the kenmerk and bouwobject are new on every call.
        /// </summary>
        public static DhDbObject VoegKnooplijnToe(DhModel Model, DhStramienKnooplijn StramienKnooplijn)
        {
            DhDeelObject herkomstDeelObject = ZekerDeelObject(Model, DhDbKlasseEnum.StramienHerkomst, " ");
            DhDeelObject uitbreidingDeelObject = ZekerDeelObject(Model, DhDbKlasseEnum.StramienUitbreiding, " ");
            DhDeelObject normaalDeelObject = ZekerDeelObject(Model, DhDbKlasseEnum.StramienNormaal, " ");
            DhKenmerk kenmerk2 = new DhKenmerk(DhDbKlasseEnum.KenmerkKnooplijn);
            kenmerk2.Naam = StramienKnooplijn.Naam;
            kenmerk2.WijzigStatus = eWijzigStatus.DhNieuw;
            Model.VoegObjectToe(kenmerk2);
            DhBouwObject objekt = new DhBouwObject(DhDbKlasseEnum.StramienKnooplijn);
            objekt.NaamTaalRegel = "";
            objekt.Naam = StramienKnooplijn.Naam;
            objekt.Populariteit = 0x62;
            Model.VoegObjectToe(objekt);
            objekt.VoegDeelObjectToe(herkomstDeelObject, false);
            objekt.VoegDeelObjectToe(uitbreidingDeelObject, false);
            objekt.VoegDeelObjectToe(normaalDeelObject, false);
            objekt.VoegDeelObjectToe(kenmerk2, false);
            objekt.WijzigStatus = eWijzigStatus.DhNieuw;
            return objekt;
        }

        /// <summary>
        /// Finds a deelobject of class Klasse by exact name, or creates one. The cached list is
        /// filled from the model only on first use of that class, so objects added to the model by
        /// other code afterwards are not seen; objects created here are added to both the model and
        /// the cache.
        /// </summary>
        private static DhDeelObject ZekerDeelObject(DhModel Model, DhDbKlasseEnum Klasse, string Naam)
        {
            DhDeelObject item = null;
            if (mHuidigeModel != Model)
            {
                InitialiseerCache(Model);
            }
            int index = (int) Klasse;
            if (mObjectenCache[index] == null)
            {
                mObjectenCache[index] = new DhDbObjectenLijst(Model, Model.GeefObjecten(Klasse));
            }
            DhDbObjectenLijst list = mObjectenCache[index];
            // A name match that is not a DhDeelObject leaves item null, so the search goes on to
            // later matches.
            for (int i = 0; (i < list.Count) && (item == null); i++)
            {
                DhDbObject objekt = list[i];
                if (objekt.Naam == Naam)
                {
                    item = objekt as DhDeelObject;
                }
            }
            if (item == null)
            {
                item = new DhDeelObject(Klasse);
                item.Naam = Naam;
                Model.VoegObjectToe(item);
                mObjectenCache[index].Add(item);
                item.WijzigStatus = eWijzigStatus.DhNieuw;
            }
            return item;
        }

        /// <summary>
        /// Fails with DhException unless the stramien has a DeelObject. A null Plaatsing is
        /// replaced once by the group default, and that same value goes to every construction
        /// instead of each one's own default.
        /// </summary>
        public static void KoppelBouwdeelgroep(DhStramienObject Stramien, DhStramienConstructieGroep ConstructieGroep, Guid BouwdeelgroepId, DhStramienPlaatsingInwendig Plaatsing)
        {
            if (Stramien.DeelObject == null)
            {
                throw new DhException("Bouwdeelgroepen kan je alleen koppelen aan stramienen die in een objectenmodel zitten");
            }
            if (Plaatsing == null)
            {
                Plaatsing = Stramien.GeefDefaultConstructieGroepPlaatsing(ConstructieGroep);
            }
            foreach (DhStramienConstructie constructie in Stramien.GeefGroepConstructies(ConstructieGroep))
            {
                KoppelBouwdeelgroep(Stramien, constructie, BouwdeelgroepId, Plaatsing);
            }
        }

        /// <summary>
        /// Links only a stramien that has a DeelObject. The Guid is added once, with duplicates
        /// skipped, but the item is marked changed even when the Guid was already present.
        /// </summary>
        public static void KoppelBouwdeelgroep(DhStramienObject Stramien, DhStramienConstructie Constructie, Guid BouwdeelgroepId, DhStramienPlaatsingInwendig Plaatsing)
        {
            DhItemOpbouw item;
            if (Stramien.DeelObject == null)
            {
                throw new DhException("Bouwdeelgroepen kan je alleen koppelen aan stramienen die in een objectenmodel zitten");
            }
            if (Constructie.Instantie != null)
            {
                item = ZekerOpbouwRelatie(Constructie.Instantie, "vulling", null);
            }
            else
            {
                item = ZekerOpbouwRelatie(Constructie.Kenmerk, "vulling", Constructie.Soort);
            }
            DhRelatie relatie = item.Relatie;
            if (relatie == null)
            {
                relatie = new DhRelatie();
                relatie.Add(BouwdeelgroepId);
                item.Relatie = relatie;
            }
            else if (relatie.IndexOf(BouwdeelgroepId) < 0)
            {
                relatie.Add(BouwdeelgroepId);
            }
            item.WijzigStatus = eWijzigStatus.DhGewijzigd;
            if (Plaatsing == null)
            {
                Plaatsing = Stramien.GeefDefaultConstructiePlaatsing(Constructie);
            }
            // Without an instance the property sits on the kenmerk, with the construction's soort
            // as its definition source, which matches how the relation is chosen above.
            DhItemEigenschap eigenschap2 = Constructie.Instantie == null ? ZekerItem(Constructie.Kenmerk, "vulling plaatsing", eItemWaardeType.DhString, "", Constructie.Soort) : ZekerItem(Constructie.Instantie, "vulling plaatsing", eItemWaardeType.DhString, "", null);
            // Stored as a string; GeefBouwdeelgroepen reads it back through the
            // DhStramienPlaatsingInwendig string constructor.
            eigenschap2.Waarde = Plaatsing.ToString();
            eigenschap2.WijzigStatus = eWijzigStatus.DhGewijzigd;
        }

        /// <summary>
        /// Reads only the first construction of the group, which stands for all of them because the
        /// group forms of koppel and ontkoppel write the same Guid and plaatsing to each. An empty
        /// group, or a first construction without a kenmerk, gives an empty list and a null
        /// Plaatsing.
        /// </summary>
        public static DhBasisGuidLijst GeefBouwdeelgroepen(DhStramienObject Stramien, DhStramienConstructieGroep ConstructieGroep, out DhStramienPlaatsingInwendig Plaatsing)
        {
            Plaatsing = null;
            DhBasisGuidLijst lijst = new DhBasisGuidLijst();
            List<DhStramienConstructie> list = Stramien.GeefGroepConstructies(ConstructieGroep);
            if ((list.Count > 0) && (list[0].Kenmerk != null))
            {
                lijst = GeefBouwdeelgroepen(Stramien, list[0], out Plaatsing);
            }
            return lijst;
        }

        /// <summary>
        /// Copies the Guids of the vulling relation into a new list. Because the Zeker calls create
        /// missing items, reading can add new items to the instance or kenmerk. Plaatsing stays
        /// null when there is no BouwObject, no relation or an empty stored string.
        /// </summary>
        public static DhBasisGuidLijst GeefBouwdeelgroepen(DhStramienObject Stramien, DhStramienConstructie Constructie, out DhStramienPlaatsingInwendig Plaatsing)
        {
            Plaatsing = null;
            DhBasisGuidLijst lijst = new DhBasisGuidLijst();
            if (Constructie.BouwObject != null)
            {
                DhItemOpbouw item;
                if (Constructie.Instantie != null)
                {
                    item = ZekerOpbouwRelatie(Constructie.Instantie, "vulling", null);
                }
                else
                {
                    item = ZekerOpbouwRelatie(Constructie.Kenmerk, "vulling", Constructie.Soort);
                }
                DhRelatie relatie = item.Relatie;
                if (relatie != null)
                {
                    int num;
                    DhItemEigenschap eigenschap;
                    for (num = 0; num < relatie.Count; num++)
                    {
                        lijst.Add(relatie[num]);
                    }
                    if (Constructie.Instantie == null)
                    {
                        eigenschap = ZekerItem(Constructie.Kenmerk, "vulling plaatsing", eItemWaardeType.DhString, "", Constructie.Soort);
                    }
                    else
                    {
                        eigenschap = ZekerItem(Constructie.Instantie, "vulling plaatsing", eItemWaardeType.DhString, "", null);
                    }
                    string str = eigenschap.Waarde as string;
                    if (!string.IsNullOrEmpty(str))
                    {
                        Plaatsing = new DhStramienPlaatsingInwendig(str);
                    }
                }
            }
            return lijst;
        }

        /// <summary>
        /// Resets every slot to null, one per enum value, so each class is reloaded from the new
        /// model on its next lookup.
        /// </summary>
        private static void InitialiseerCache(DhModel Model)
        {
            mHuidigeModel = Model;
            mObjectenCache = new List<DhDbObjectenLijst>();
            foreach (object objekt in Enum.GetValues(typeof(DhDbKlasseEnum)))
            {
                mObjectenCache.Add(null);
            }
        }

        /// <summary>
        /// Like the group form of KoppelBouwdeelgroep, this requires a DeelObject and applies the
        /// removal to every construction in the group.
        /// </summary>
        public static void OntkoppelBouwdeelgroep(DhStramienObject Stramien, DhStramienConstructieGroep ConstructieGroep, Guid BouwdeelgroepId)
        {
            if (Stramien.DeelObject == null)
            {
                throw new DhException("Bouwdeelgroepen kan je alleen ontkoppelen van stramienen die in een objectenmodel zitten");
            }
            foreach (DhStramienConstructie constructie in Stramien.GeefGroepConstructies(ConstructieGroep))
            {
                OntkoppelBouwdeelgroep(Stramien, constructie, BouwdeelgroepId);
            }
        }

        /// <summary>
        /// Removes only the first occurrence, which is the only one since koppel skips duplicates.
        /// A Guid that is not present changes nothing and sets no status, although the relation
        /// item may still have been created.
        /// </summary>
        public static void OntkoppelBouwdeelgroep(DhStramienObject Stramien, DhStramienConstructie Constructie, Guid BouwdeelgroepId)
        {
            DhItemOpbouw item;
            if (Stramien.DeelObject == null)
            {
                throw new DhException("Bouwdeelgroepen kan je alleen ontkoppelen van stramienen die in een objectenmodel zitten");
            }
            if (Constructie.Instantie != null)
            {
                item = ZekerOpbouwRelatie(Constructie.Instantie, "vulling", null);
            }
            else
            {
                item = ZekerOpbouwRelatie(Constructie.Kenmerk, "vulling", Constructie.Soort);
            }
            DhRelatie relatie = item.Relatie;
            if (relatie != null)
            {
                int index = relatie.IndexOf(BouwdeelgroepId);
                if (index >= 0)
                {
                    relatie.RemoveAt(index);
                    item.WijzigStatus = eWijzigStatus.DhGewijzigd;
                    // Once the last Guid is gone the plaatsing is cleared to null, so
                    // GeefBouwdeelgroepen then returns a null Plaatsing.
                    if (relatie.Count == 0)
                    {
                        DhItem eigenschap2;
                        if (Constructie.Instantie == null)
                        {
                            eigenschap2 = ZekerItem(Constructie.Kenmerk, "vulling plaatsing", eItemWaardeType.DhString, "", Constructie.Soort);
                        }
                        else
                        {
                            eigenschap2 = ZekerItem(Constructie.Instantie, "vulling plaatsing", eItemWaardeType.DhString, "", null);
                        }
                        eigenschap2.Waarde = null;
                        eigenschap2.WijzigStatus = eWijzigStatus.DhGewijzigd;
                    }
                }
            }
        }
    }
}
