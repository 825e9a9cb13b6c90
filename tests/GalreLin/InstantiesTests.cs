/*
 * Builds one catalogue model in a class-wide setup, then checks that DhInstanceCreator makes
 * construction and room instances from it and that DhInstanceQuery classifies them. Start creates
 * the catalogue folder and adds a name property and three opening-size properties to the K.CONKM
 * item container. It then registers building objects and their part objects through Bo and Obj.
 * The static item fields must be filled before Obj runs for a K.CONKM object, because Obj copies
 * them onto it. Each test calls Model to get its own new DhProjectMagazijn started from the same
 * catalogue.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using DhDbData;
using DhGebouwModel;
using DhObject;
using DhTests.Gebouwmodel;
using GalreLin;
using LorsaLin;
using Microsoft.VisualStudio.TestTools.UnitTesting;
using K = DorviNo.DhDbKlasseEnum;

namespace DhTests.GalreLin
{
    /// <summary>Instances made by DhInstanceCreator from catalogue objects stored under their fixed ids, and classified by DhInstanceQuery.</summary>
    [TestClass]
    public class InstantiesTests
    {
        /// <summary>
        /// Built once in Start and passed to every DhInstanceCreator call in this class.
        /// </summary>
        static DhModel mCatalogus;
        /// <summary>
        /// Obj adds a dependent copy of this item to every K.CONKM object, so it must be set before
        /// the first Bo call in Start.
        /// </summary>
        static DhItem mNaam;
        /// <summary>
        /// Holds width, length and depth in that order; Obj copies them after mNaam.
        /// </summary>
        static readonly List<DhItem> mGatMaten = new List<DhItem>();

        [ClassInitialize]
        public static void Start(TestContext c)
        {
            // The shared setup runs before Basis is read for the catalogue folder path.
            GebouwModelTests.Init();
            string map = Path.Combine(GebouwModelTests.Basis, "catalogus");
            // CreateDirectory also succeeds when the folder already exists, so a rerun on the same
            // base folder does not fail here.
            Directory.CreateDirectory(map);
            mCatalogus = GebouwModelTests.MaakMagazijn(map, m =>
            {
                mNaam = new DhItemEigenschap(Property.ConstructionName) { Naam = "Naam", WaardeType = eItemWaardeType.DhString };
                m.GeefItemContainer(K.CONKM).Items.Add(mNaam);
                mNaam.WijzigStatus = eWijzigStatus.DhNieuw;
                // The three opening sizes share the name "Maat" and the double type and differ
                // only in their Guid, which is what the stairwell test depends on.
                foreach (Guid maat in new[] { Property.OpeningWidth, Property.OpeningLength, Property.OpeningDepth })
                {
                    var item = new DhItemEigenschap(maat) { Naam = "Maat", WaardeType = eItemWaardeType.DhDouble };
                    m.GeefItemContainer(K.CONKM).Items.Add(item);
                    item.WijzigStatus = eWijzigStatus.DhNieuw;
                    mGatMaten.Add(item);
                }
                // Bo looks part objects up by id before creating them, so parts named in several
                // calls, such as CONVO.ConceptueleConstructie, are made once and shared.
                Bo(m, K.CON, CON.CylebexDakConstructie, (K.CONVO, CONVO.ConceptueleConstructie), (K.CONST, CONST.Dak), (K.CONSO, CONSO.Dakconstructie), (K.CONKM, CONKM.Onderlegger));
                Bo(m, K.CON, CON.CylebexVerticaalVlakGevel, (K.CONVO, CONVO.ConceptueleConstructie), (K.CONST, CONST.Gevel), (K.CONSO, CONSO.VerticaalVlak), (K.CONKM, CONKM.Nieuw2));
                Bo(m, K.CON, CON.CylebexGatConstructieTrapgat, (K.CONVO, CONVO.ConceptueleConstructie), (K.CONST, CONST.Trapgat), (K.CONSO, CONSO.GatConstructie), (K.CONKM, CONKM.OnderleggerTrapgat));
                // No floor construction is registered here, and the last test expects
                // InstantiateFloorConstruction to throw DhException.
                Bo(m, K.RU, RU.SanitaireRuimte, (K.RUSO, RUSO.SanitaireRuimte), (K.RUST, RUST.ToiletRuimte), (K.RUST, RUST.BadRuimte), (K.RUOPB, RUOPB.Standaard), (K.RUKM, RUKM.Empty));
            });
        }

        /// <summary>
        /// Creates the building object through Obj, then links each (klasse, id) pair as a part.
        /// The casts throw InvalidCastException if a class does not yield a DhBouwObject or
        /// DhDeelObject.
        /// </summary>
        static void Bo(DhModel m, K klasse, Guid id, params (K klasse, Guid id)[] delen)
        {
            var bo = (DhBouwObject)Obj(m, klasse, id);
            // The model indexer is expected to return null for an unknown id. For example,
            // CONVO.ConceptueleConstructie is created on the first Bo call and found by id on the
            // second and third.
            foreach (var d in delen) bo.VoegDeelObjectToe((DhDeelObject)(m[d.id] ?? Obj(m, d.klasse, d.id)));
        }

        /// <summary>
        /// Makes an object of the given class under a fixed id, named after the id's text, with an
        /// empty language line, and adds it to the model as new.
        /// </summary>
        static DhDbObject Obj(DhModel m, K klasse, Guid id)
        {
            DhDbObject o = DhModel.MaakObject(klasse);
            o.ObjectId = id;
            o.NaamTaalRegel = "";
            o.Naam = id.ToString();
            m.Objecten.Add(o);
            o.WijzigStatus = eWijzigStatus.DhNieuw;
            // Only K.CONKM objects receive items: four dependent copies, in the order name, width,
            // length, depth.
            if (klasse == K.CONKM)
            {
                foreach (DhItem item in new[] { mNaam }.Concat(mGatMaten))
                {
                    // The copy returned by MaakAfhankelijkItem goes into the object, not the
                    // catalogue item itself.
                    DhItem i = item.MaakAfhankelijkItem(item);
                    o.Items.Add(i);
                    i.WijzigStatus = eWijzigStatus.DhNieuw;
                }
            }
            return o;
        }

        /// <summary>
        /// A fresh project per call keeps counts such as GeefAlleConstructies limited to the
        /// instances made in one test.
        /// </summary>
        static DhProjectMagazijn Model()
        {
            var model = new DhProjectMagazijn();
            model.Nieuw(mCatalogus);
            return model;
        }

        [TestMethod]
        public void Constructies_KrijgenHunCatalogusdelenEnNaam_DakWordtHerkend()
        {
            DhProjectMagazijn model = Model();
            DhInstantie dak = DhInstanceCreator.InstantiateRoofConstruction(model, mCatalogus, "kap");
            DhInstantie gevel = DhInstanceCreator.InstantiateFacadeConstruction(model, mCatalogus);
            // The key comes from Property.Name for this instance; the last test shows
            // Property.Name is not defined for every class.
            Assert.AreEqual("kap", dak.Items[Property.Name(dak)].Waarde);
            Assert.IsTrue(dak.GeefDeelObjectIds().Contains(CONST.Dak));
            Assert.IsTrue(DhInstanceQuery.IsRoofConstruction(dak));
            Assert.IsFalse(DhInstanceQuery.IsRoofConstruction(gevel));
            // Counts the roof and the facade made just above.
            Assert.AreEqual(2, model.GeefAlleConstructies().Count);
        }

        [TestMethod]
        public void Trapgat_BreedteLengteEnDiepte_BlijvenElkHunEigenMaat()
        {
            DhInstantie gat = DhInstanceCreator.InstantiateTrapGatConstruction(Model(), mCatalogus);
            // Three different values are written, so two sizes sharing a key would show up as a
            // repeated number in the joined string.
            gat.Items[Property.OpeningWidth].Waarde = 900.0;
            gat.Items[Property.OpeningLength].Waarde = 2600.0;
            gat.Items[Property.OpeningDepth].Waarde = 300.0;
            // string.Join formats each boxed double, and whole doubles such as 900.0 print as
            // "900".
            Assert.AreEqual("900|2600|300", string.Join("|", gat.Items[Property.OpeningWidth].Waarde, gat.Items[Property.OpeningLength].Waarde, gat.Items[Property.OpeningDepth].Waarde));
        }

        [TestMethod]
        public void Ruimtes_ToiletEnBad_WordenOpSoortEnTypeOnderscheiden()
        {
            DhProjectMagazijn model = Model();
            DhInstantie toilet = DhInstanceCreator.InstantiateToiletRoom(model, mCatalogus);
            DhInstantie bad = DhInstanceCreator.InstantiateBathRoom(model, mCatalogus);
            Assert.IsTrue(DhInstanceQuery.IsToiletRoom(toilet) && DhInstanceQuery.IsSanitaryRoom(toilet) && !DhInstanceQuery.IsBathRoom(toilet));
            // The bath room must also not count as a residential room.
            Assert.IsTrue(DhInstanceQuery.IsBathRoom(bad) && !DhInstanceQuery.IsToiletRoom(bad) && !DhInstanceQuery.IsResidentialRoom(bad));
        }

        [TestMethod]
        public void OntbrekendCatalogusobject_EnNaamVanOnbekendeKlasse_WordenGeweigerd()
        {
            DhProjectMagazijn model = Model();
            // The catalogue holds no floor construction, and Property.Name has no case for a K.MAT
            // definition.
            Assert.ThrowsException<DhException>(() => DhInstanceCreator.InstantiateFloorConstruction(model, mCatalogus));
            Assert.ThrowsException<NotImplementedException>(() => Property.Name(new DhInstantieDefinitie(K.MAT)));
        }
    }
}
