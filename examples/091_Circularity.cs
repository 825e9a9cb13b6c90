/*
 * Builds an object library for a dwelling in a new file database and opens it as a building model.
 * It then adds one building part with one product for each command-line part and scores the
 * model's circularity. Object and Bo fill mIds and mDelen while the library is built, and the
 * instantiation phase reads those ids back, so every library object must exist before
 * VoegInstantieToe is called. The result is printed as JSON and as summary lines, then saved as a
 * PDF report.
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
using Regelgeving.Circularity;
using Regelgeving.CommonData;
using Regelgeving.Rapportage;
using WUIDService;
using K = DorviNo.DhDbKlasseEnum;
using DhDll = DhObject.DhDll;

namespace Examples
{
    /// <summary>
    /// Circulariteit MAP UIT.pdf NAAM:OCIt:DP:GEWICHT[:NLSFB]...: a dwelling model in MAP whose installation construction
    /// (Bouwwerk, GBO, energy building, climate zone, installation room) holds one part per NAAM, with its OCIt, disassembly
    /// potential, MRPI weight, NL-SfB code and a product (MCI 0.6; 20 kg, 50 % recycled input); its circularity score
    /// (Regelgeving.Circularity.Calculation) as JSON and summary, and the report saved as UIT.pdf. Short WUID links go to the
    /// service at DH_WUID_SERVICE_URL (stubs/WUIDService, started on 127.0.0.1 when it is not set), only for links over 1500 characters (a long NLSFB).
    /// </summary>
    public static class Circulariteit
    {
        /// <summary>
        /// Object ids by key. Bo stores each building object under its plain name ("woning").
        /// Object stores every object under its numeric class value followed by its name, and
        /// repeated requests find the existing object by that key.
        /// </summary>
        static readonly Dictionary<string, Guid> mIds = new Dictionary<string, Guid>();
        /// <summary>
        /// Per building object name, the ids of its part objects in the order Bo received them;
        /// VoegInstantieToe takes this list.
        /// </summary>
        static readonly Dictionary<string, DhBasisGuidLijst> mDelen = new Dictionary<string, DhBasisGuidLijst>();

        public static void Run(string[] args)
        {
            DhDll.ApplicatieType = DhDbDataManager.DhDbApplicatieType.TestApplicatie01;
            string map = Path.GetFullPath(args[0]);
            Directory.CreateDirectory(Path.Combine(map, "model"));
            DhDbFiler.SupportDirPad = map;
            DhDll.Opstarten();
            DhDbDataManager.ZetCallbackGeefGebruikteBestandenInRecept((pad, lijst) => { });
            Guid db = DhDbKluis2Manager.OpenNieuweSinglePartitieFileDatabaseEnPartitie("magazijn", map, DhDbKluis2Manager.DhDbDbPartitieType.Hoofd, DhDbKluis2Manager.eDhDbDatabaseUpgradenActie.NietUpgraden, 0);
            DhDbKluis2Manager.ZetPartitieWriterGroep(db, db, DhDbDBPartitieWriterInfo.eDhDbDBPartitieWriterGroep.VulProgramma);
            var m = new DhModel { DatabaseId = db };
            // The fixed Guids become the ids of these part objects. A later Bo request for the
            // same class and name reuses them: "bouwwerk" gets this RUGSO object "Bouwwerk".
            Object(m, K.RUGSO, "Bouwwerk", RUGSO.Bouwwerk); Object(m, K.RUGST, "GBO", RUGST.GebruiksoppervlakteNEN2580);
            Object(m, K.RUGST, "Energie", RUGST.EnergieGebouw); Object(m, K.RUGST, "Zone", RUGST.Klimatiseringszone);
            Object(m, K.RUST, "Installatieruimte", RUST.EPGInstallatieRuimte); Object(m, K.CONSO, "Installatie", CONSO.EPGInstallatie);
            Bo(m, K.GEB, "woning", (K.GEBTYP, ""), (K.GEBFNC, ""), (K.GEBSTR, ""), (K.GEBOPB, ""), (K.GEBKM, "Standaard"));
            // Parts with the same class and name are shared. The RUGSO part named "" is created
            // for "gbo" and returned again for "energie" and "zone", and all four use one RUGKM
            // "Standaard" object.
            foreach (var g in new[] { ("bouwwerk", "Bouwwerk", ""), ("gbo", "", "GBO"), ("energie", "", "Energie"), ("zone", "", "Zone") })
                Bo(m, K.RUG, g.Item1, (K.RUGSO, g.Item2), (K.RUGST, g.Item3), (K.RUGOPB, ""), (K.RUGKM, "Standaard"));
            Bo(m, K.RU, "ruimte", (K.RUSO, ""), (K.RUST, "Installatieruimte"), (K.RUOPB, ""), (K.RUKM, "Standaard"));
            Bo(m, K.CON, "installatie", (K.CONSO, "Installatie"), (K.CONST, ""), (K.CONVO, ""), (K.CONKM, "Standaard"));
            Bo(m, K.BD, "toestel", (K.BDSO, "Toestel"), (K.BDPA, ""), (K.BDOPB, ""), (K.BDMS, ""), (K.BDKM, "Standaard"));
            Bo(m, K.OD, "product", (K.ODSO, "Product"), (K.ODPA, ""), (K.ODOPB, ""), (K.ODMS, ""), (K.ODKM, "Standaard"));
            foreach (var p in new[] { (K.BDKM, PropertyIds.BuildingPartOCIt), (K.BDKM, PropertyIds.BuildingPartDP), (K.BDKM, PropertyIds.BuildingPartMRPI), (K.BDKM, PropertyIds.BuildingPartNLSfB),
                (K.ODKM, PropertyIds.SubPartMCI), (K.ODKM, PropertyIds.SubPartWeightPerPiece), (K.ODKM, PropertyIds.SubPartBronGerecycled) })
            {
                // On the building part, MRPI and NL-SfB are strings while OCIt and DP are doubles;
                // every product property is a double. This matches the values set per part further
                // down.
                var item = new DhItemEigenschap(p.Item2) { Naam = p.Item2.ToString(), WaardeType = p.Item1 == K.BDKM && p.Item2 != PropertyIds.BuildingPartOCIt && p.Item2 != PropertyIds.BuildingPartDP ? eItemWaardeType.DhString : eItemWaardeType.DhDouble };
                m.GeefItemContainer(p.Item1).Items.Add(item);
                item.WijzigStatus = eWijzigStatus.DhNieuw;
                DhItem i = item.MaakAfhankelijkItem(item);
                // Looks up the "Standaard" part of the BD or OD class that Bo created above, so
                // this loop depends on those two Bo calls having run first.
                m[mIds[(int)p.Item1 + "Standaard"]].Items.Add(i);
                i.WijzigStatus = eWijzigStatus.DhNieuw;
            }
            Console.WriteLine("magazijn: " + new DhObjectDocument { DatabaseId = db, BestandsNaam = Path.Combine(map, "magazijn.xml"), Inhoud = m }.Opslaan().Resultaat);
            var magazijn = new DhModel { DatabaseId = db, DatabaseGroepId = db };
            magazijn.LezenIncompleet(false);
            var gm = new DhGebouwModel.DhGebouwModel();
            gm.Open(magazijn, Path.Combine(map, "model", "Opslag.sdf"), true);

            var inst = new Dictionary<string, Guid>();
            foreach (string n in new[] { "woning", "bouwwerk", "gbo", "energie", "zone", "ruimte", "installatie" })
                inst[n] = gm.VoegInstantieToe(mIds[n], mDelen[n]);
            // Nests the space groups woning > bouwwerk > gbo > energie > zone. The room then goes
            // into the zone and the installation into the room.
            foreach (var (onder, boven) in new[] { ("bouwwerk", "woning"), ("gbo", "bouwwerk"), ("energie", "gbo"), ("zone", "energie") })
                gm.KoppelRuimtegroep(inst[onder], inst[boven]);
            gm.KoppelRuimte(inst["ruimte"], inst["zone"]);
            gm.KoppelConstructie(inst["installatie"], inst["ruimte"]);
            // Each argument after the report path is NAAM:OCIt:DP:GEWICHT[:NLSFB], and the numbers
            // parse in the current culture. For example, "pomp:1:2:12" makes a part "pomp" with
            // OCIt 1 and DP 2, a product "pomp product", and MRPI text "Weight: 12; Schaduwkosten:
            // 2". Fewer than four fields fails on the index.
            foreach (var d in args.Skip(2).Select(a => a.Split(':')))
            {
                Guid bd = gm.VoegInstantieToe(mIds["toestel"], mDelen["toestel"]), od = gm.VoegInstantieToe(mIds["product"], mDelen["product"]);
                gm.WijzigInstantieNaam(bd, d[0]);
                gm.WijzigInstantieNaam(od, d[0] + " product");
                gm.KoppelBouwdeel(bd, inst["installatie"]);
                gm.KoppelOnderdeel(od, bd);
                gm.WijzigInstantieEigenschapWaarde(bd, PropertyIds.BuildingPartOCIt, double.Parse(d[1]));
                gm.WijzigInstantieEigenschapWaarde(bd, PropertyIds.BuildingPartDP, double.Parse(d[2]));
                gm.WijzigInstantieEigenschapWaarde(bd, PropertyIds.BuildingPartMRPI, "Weight: " + d[3] + "; Schaduwkosten: 2");
                if (d.Length > 4) gm.WijzigInstantieEigenschapWaarde(bd, PropertyIds.BuildingPartNLSfB, d[4]);
                gm.WijzigInstantieEigenschapWaarde(od, PropertyIds.SubPartMCI, 0.6);
                gm.WijzigInstantieEigenschapWaarde(od, PropertyIds.SubPartWeightPerPiece, 20.0);
                gm.WijzigInstantieEigenschapWaarde(od, PropertyIds.SubPartBronGerecycled, 50.0);
            }
            WUIDServiceHost host = null;
            // Only when no service address is set does this start a local host, trust its
            // certificate and put its endpoint in DH_WUID_SERVICE_URL.
            if (Environment.GetEnvironmentVariable("DH_WUID_SERVICE_URL") == null)
            {
                host = new WUIDServiceHost();
                host.VertrouwCertificaat();
                Environment.SetEnvironmentVariable("DH_WUID_SERVICE_URL", host.Eindpunt);
            }
            Results resultaat;
            // Passing a null host to using is allowed, and then nothing is disposed. A started
            // host is disposed once the score is computed, before the summary and report are
            // built.
            using (host) resultaat = new Calculation { BuildingModel = gm, BuildingId = inst["woning"] }.CalculateCircularityScore();
            Console.WriteLine(resultaat.JsonOutput);
            foreach (var i in Report.GenerateResultsSummary(resultaat).Items)
                Console.WriteLine($"{i.Melding}: {i.GehaaldUitleg}");
            var rapport = new RegelgevingRapport();
            new Report().GeneratePdfReport(rapport, resultaat);
            rapport.OpslaanAlsPdf(Path.GetFullPath(args[1]));
            Console.WriteLine("rapport: " + args[1]);
        }

        /// <summary>
        /// Creates or reuses a building object and its parts through Object, records its id under
        /// the plain name and collects the part ids in argument order. The cast requires klasse to
        /// produce a DhBouwObject.
        /// </summary>
        static void Bo(DhModel m, K klasse, string naam, params (K klasse, string naam)[] delen)
        {
            var bo = (DhBouwObject)Object(m, klasse, naam);
            mIds[naam] = bo.ObjectId;
            mDelen[naam] = new DhBasisGuidLijst();
            foreach (var d in delen) { var o = (DhDeelObject)Object(m, d.klasse, d.naam); bo.VoegDeelObjectToe(o); mDelen[naam].Add(o.ObjectId); }
        }

        static DhDbObject Object(DhModel m, K klasse, string naam, Guid id = default(Guid))
        {
            // A second request for the same class and name returns the first object, and the id
            // given with it is ignored.
            if (mIds.TryGetValue((int)klasse + naam, out Guid bestaand)) return m[bestaand];
            DhDbObject o = DhModel.MaakObject(klasse);
            if (id != Guid.Empty) o.ObjectId = id;
            o.NaamTaalRegel = "";
            o.Naam = naam;
            m.Objecten.Add(o);
            o.WijzigStatus = eWijzigStatus.DhNieuw;
            // The key is the numeric class value followed by the name, for example that value plus
            // "Standaard"; the property loop in Run rebuilds keys this way.
            mIds[(int)klasse + naam] = o.ObjectId;
            return o;
        }
    }
}
