/*
 * Builds a small catalogue database in a folder and reports how instances made from it are
 * classified. Run prepares the library and folder, then calls Magazijn to save the catalogue and
 * read it back as a separate model. It opens a project store on that model and, for each SOORT
 * argument, calls the matching maker from mMakers. Magazijn must fill mNamen through Naam before
 * any Bo call, because Obj gives a name item only to classes already listed there. A DhException
 * is printed for its argument and the loop moves on to the next one.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using DhDbData;
using DhDbData.Kluis2;
using DhDocument;
using DhObject;
using DorviNo;
using GalreLin;
using LorsaLin;
using DhDll = DhObject.DhDll;
using K = DorviNo.DhDbKlasseEnum;
using DhInstantiesModel = DhGebouwModel.DhInstantiesModel;

namespace Examples
{
    /// <summary>
    /// Instanties MAP SOORT[=NAAM]...: a store database in MAP with the catalogue objects (by their fixed ids) of facade, interior
    /// wall and roof constructions and of residential, toilet and bath rooms; per SOORT (gevel, binnenwand, dak, verblijf, toilet,
    /// bad, vloer) an instance made by DhInstanceCreator in a project store, named NAAM, and classified by DhInstanceQuery.
    /// </summary>
    public static class Instanties
    {
        /// <summary>
        /// Keys are the SOORT words from the command line; each maker takes the project store, the
        /// catalogue and a name, which may be null.
        /// </summary>
        static readonly Dictionary<string, Func<DhInstantiesModel, DhModel, string, DhInstantie>> mMakers = new Dictionary<string, Func<DhInstantiesModel, DhModel, string, DhInstantie>>
        {
            ["gevel"] = DhInstanceCreator.InstantiateFacadeConstruction,
            ["binnenwand"] = DhInstanceCreator.InstantiateInteriorWallConstruction,
            ["dak"] = DhInstanceCreator.InstantiateRoofConstruction,
            ["vloer"] = DhInstanceCreator.InstantiateFloorConstruction,
            ["verblijf"] = DhInstanceCreator.InstantiateResidentialRoom,
            ["toilet"] = DhInstanceCreator.InstantiateToiletRoom,
            ["bad"] = DhInstanceCreator.InstantiateBathRoom,
        };

        public static void Run(string[] args)
        {
            DhDll.ApplicatieType = DhDbDataManager.DhDbApplicatieType.TestApplicatie01;
            // The full path is used both as the catalogue folder and as the library's support
            // folder.
            string map = Path.GetFullPath(args[0]);
            Directory.CreateDirectory(map);
            DhDbFiler.SupportDirPad = map;
            DhDll.Opstarten();
            DhDbDataManager.ZetCallbackGeefGebruikteBestandenInRecept((pad, lijst) => { });
            DhModel magazijn = Magazijn(map);
            var model = new DhGebouwModel.DhProjectMagazijn();
            model.Nieuw(magazijn);
            // "gevel=Voorgevel" splits into ["gevel", "Voorgevel"]; a bare "dak" gives one
            // element, so its maker gets null as the name.
            foreach (string[] a in args.Skip(1).Select(a => a.Split('=')))
            {
                try
                {
                    // An unknown SOORT throws KeyNotFoundException, which is not a DhException, so
                    // it ends Run instead of being printed.
                    DhInstantie i = mMakers[a[0]](model, magazijn, a.Length > 1 ? a[1] : null);
                    // Instances of class CON report only the roof test; every other class reports
                    // the four room tests.
                    Console.WriteLine(a[0] + ": " + model.GeefInstantieNaam(i.ObjectId) + " (" + i.Klasse + ", naam " + i.Items[Property.Name(i)].Waarde + ")"
                        + (i.Klasse == K.CON ? " dak " + DhInstanceQuery.IsRoofConstruction(i)
                        : " verblijf " + DhInstanceQuery.IsResidentialRoom(i) + ", sanitair " + DhInstanceQuery.IsSanitaryRoom(i) + ", toilet " + DhInstanceQuery.IsToiletRoom(i) + ", bad " + DhInstanceQuery.IsBathRoom(i)));
                }
                catch (DhException e) { Console.WriteLine(a[0] + ": " + e.Message); }
            }
            Console.WriteLine("instanties: " + model.GeefAlleInstanties().Count + ", constructies " + model.GeefAlleConstructies().Count + ", ruimtes " + model.GeefAlleRuimtes().Count);
            // Closes the catalogue database that Magazijn opened; its id is the one stored in
            // magazijn.DatabaseId.
            DhDbKluis2Manager.CloseDatabase(magazijn.DatabaseId);
        }

        /// <summary>
        /// Returns a model read from the saved database with LezenIncompleet, not the model built
        /// in memory here.
        /// </summary>
        internal static DhModel Magazijn(string map)
        {
            // Opens a new single-partition file database named "catalogus" in map, as its main
            // partition and without upgrading.
            Guid db = DhDbKluis2Manager.OpenNieuweSinglePartitieFileDatabaseEnPartitie("catalogus", map, DhDbKluis2Manager.DhDbDbPartitieType.Hoofd, DhDbKluis2Manager.eDhDbDatabaseUpgradenActie.NietUpgraden, 0);
            DhDbKluis2Manager.ZetPartitieWriterGroep(db, db, DhDbDBPartitieWriterInfo.eDhDbDBPartitieWriterGroep.VulProgramma);
            var model = new DhModel();
            // These name properties must exist before the Bo calls below, since Obj gives an
            // object a name item only if its class has an entry here.
            mNamen[K.CONKM] = Naam(model, K.CONKM, Property.ConstructionName);
            mNamen[K.RUKM] = Naam(model, K.RUKM, Property.RoomName);
            Bo(model, K.CON, CON.CylebexVerticaalVlakGevel, (K.CONVO, CONVO.ConceptueleConstructie), (K.CONST, CONST.Gevel), (K.CONSO, CONSO.VerticaalVlak), (K.CONKM, CONKM.Nieuw2));
            Bo(model, K.CON, CON.CylebexVerticaalVlakBinnenwand, (K.CONVO, CONVO.ConceptueleConstructie), (K.CONST, CONST.Binnenwand), (K.CONSO, CONSO.VerticaalVlak), (K.CONKM, CONKM.Nieuw4));
            Bo(model, K.CON, CON.CylebexDakConstructie, (K.CONVO, CONVO.ConceptueleConstructie), (K.CONST, CONST.Dak), (K.CONSO, CONSO.Dakconstructie), (K.CONKM, CONKM.Onderlegger));
            Bo(model, K.RU, RU.VerblijfsRuimte, (K.RUSO, RUSO.VerblijfsRuimte), (K.RUST, RUST.Empty), (K.RUOPB, RUOPB.Standaard), (K.RUKM, RUKM.Empty));
            // The sanitary room gets two RUST parts, toilet and bath, so it can serve both room
            // kinds.
            Bo(model, K.RU, RU.SanitaireRuimte, (K.RUSO, RUSO.SanitaireRuimte), (K.RUST, RUST.ToiletRuimte), (K.RUST, RUST.BadRuimte), (K.RUOPB, RUOPB.Standaard), (K.RUKM, RUKM.Empty));
            // The id must be set before saving, because the document is saved under the same
            // database id.
            model.DatabaseId = db;
            DhResultaat r = new DhObjectDocument { DatabaseId = db, BestandsNaam = Path.Combine(map, "catalogus.xml"), Inhoud = model }.Opslaan();
            Console.WriteLine("catalogus: " + r.Resultaat + " " + r.Melding);
            var magazijn = new DhModel { DatabaseId = db, DatabaseGroepId = db };
            magazijn.LezenIncompleet(false);
            return magazijn;
        }

        /// <summary>
        /// Static and filled by Magazijn; calling Magazijn again overwrites the entries for CONKM
        /// and RUKM.
        /// </summary>
        static readonly Dictionary<K, DhItem> mNamen = new Dictionary<K, DhItem>();

        static DhItem Naam(DhModel model, K klasse, Guid id)
        {
            var item = new DhItemEigenschap(id) { Naam = "Naam", WaardeType = eItemWaardeType.DhString };
            model.GeefItemContainer(klasse).Items.Add(item);
            item.WijzigStatus = eWijzigStatus.DhNieuw;
            return item;
        }

        /// <summary>
        /// A part whose id is already in the model is reused, so a shared part such as
        /// CONVO.ConceptueleConstructie is created only once.
        /// </summary>
        static void Bo(DhModel model, K klasse, Guid id, params (K klasse, Guid id)[] delen)
        {
            var bo = (DhBouwObject)Obj(model, klasse, id);
            foreach (var d in delen)
                bo.VoegDeelObjectToe((DhDeelObject)(model[d.id] ?? Obj(model, d.klasse, d.id)));
        }

        static DhDbObject Obj(DhModel model, K klasse, Guid id)
        {
            DhDbObject o = DhModel.MaakObject(klasse);
            o.ObjectId = id;
            o.NaamTaalRegel = "";
            // For example, class CON gives "CON " followed by the first eight characters of the
            // id's string form.
            o.Naam = klasse + " " + id.ToString().Substring(0, 8);
            model.Objecten.Add(o);
            o.WijzigStatus = eWijzigStatus.DhNieuw;
            if (mNamen.TryGetValue(klasse, out DhItem naam))
            {
                // The object's item depends on the class-wide name property that Naam registered.
                DhItem i = naam.MaakAfhankelijkItem(naam);
                o.Items.Add(i);
                i.WijzigStatus = eWijzigStatus.DhNieuw;
            }
            return o;
        }
    }
}
