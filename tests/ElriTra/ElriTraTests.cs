/*
 * Builds a three-node configuration graph, Dak to Goot to Kleur, for two dwellings, and checks how
 * a session propagates, undoes, refuses or forces values. It also covers processing several wishes
 * at once, cloning a session and reloading the graph from a binary file. Bouw gives each test a
 * new graph and session, while the log and config are set up once for the class. The nested Keuze
 * node decides which choices are possible from its parents' values, and the session keeps one
 * value per node per dwelling instance.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using DorviNo;
using ElriTra;
using Microsoft.VisualStudio.TestTools.UnitTesting;

namespace ElriTraTests
{
    [TestClass]
    public class ElriTraTests
    {
        /// <summary>The configurator's part: choices 1.. up to the lowest parent value are possible.</summary>
        class Keuze : WcGrKeuzeNode
        {
            public override int ApplicatieNodeId { get; set; }
            public override int GraphNodeId { get; set; }
            public override string ApplicatieNodeTag { get; set; }
            public override byte AantalKeuzes { get; set; }
            public override bool MogelijkeKeuzesIsTypologieAfhankelijk { get; set; }
            public byte Default;
            public override uint MogelijkeKeuzes(List<WcGrNodeInputWaarde> In, byte Typologie)
            {
                // The highest allowed choice is the lowest parent value, or AantalKeuzes - 1 when
                // there is no parent input; a null list counts as no input.
                int max = (In ?? new List<WcGrNodeInputWaarde>()).Select(w => Convert.ToInt32(w.Waarde)).DefaultIfEmpty(AantalKeuzes - 1).Min();
                uint m = 0;
                // Sets bit k for each allowed choice k from 1 up; for Goot with AantalKeuzes 4 and
                // parent Dak at 1 this gives only bit 1, 0b10.
                for (int k = 1; k <= Math.Min(max, AantalKeuzes - 1); k++) m |= 1u << k;
                // If no choice from 1 up is allowed, only bit 0 is returned.
                return m == 0 ? 1 : m;
            }
            public override byte GeefDefaultKeuze(byte Typologie) { return Default; }
        }

        static string Map;
        Keuze[] Nodes;
        int[] Instanties;
        WcGrGraph Graph;
        WcGrSessie Sessie;

        [ClassInitialize]
        public static void Config(TestContext c)
        {
            Map = Path.Combine(Path.GetTempPath(), "elritra" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(Map);
            DhDbLog.SetLogFileDir(Map, "LOG", "_TEST");
            new AldeRenConfig(Path.Combine(Map, "geen.cfg"));
        }

        /// <summary>The refused values log errors, after which the log prints everything for a while; back to the start state.</summary>
        [ClassCleanup(ClassCleanupBehavior.EndOfClass)]
        public static void LogTerug()
        {
            DhDbLog.TraceLevelLock = false;
            DhDbLog.CurTraceLevel = DhDbLogSeverity.TraceMax;
        }

        /// <summary>
        /// Each row holds an edge id, then the ApplicatieNodeId of the parent and of the child.
        /// </summary>
        static readonly int[][] Edges = { new[] { 1, 10, 20 }, new[] { 2, 20, 30 } };

        /// <summary>Dak (3 options, default 3) -> Goot (default 2) -> Kleur (2 options, default 1), two dwellings.</summary>
        [TestInitialize]
        public void Bouw()
        {
            // Defaults are 3, 2 and 1 in node order, and all three are allowed at the start, since
            // no parent value is lower.
            Nodes = new[] { new Keuze { ApplicatieNodeId = 10, ApplicatieNodeTag = "Dak", AantalKeuzes = 4, Default = 3 },
                new Keuze { ApplicatieNodeId = 20, ApplicatieNodeTag = "Goot", AantalKeuzes = 4, Default = 2 },
                new Keuze { ApplicatieNodeId = 30, ApplicatieNodeTag = "Kleur", AantalKeuzes = 3, Default = 1 } };
            Graph = new WcGrGraph(1, "test", 0, WcGrGraph.eWcGrGraphMutatieFrequentieNaCondenseren.VrijwelNul);
            // The graph assigns the node ids, which are copied back into each node for the helpers
            // below.
            foreach (var n in Nodes) { Graph.VoegToeNode(n, out int id); n.GraphNodeId = id; }
            foreach (var e in Edges) Graph.VoegToeEdge(e[0], Node(e[1]).GraphNodeId, Node(e[2]).GraphNodeId, out int _);
            // The graph is condensed after all nodes and edges are added and before a session is
            // opened on it.
            Graph.CondenseerGraph();
            Sessie = OpenSessie(1);
        }

        WcGrSessie OpenSessie(int id)
        {
            // Two graph instances, both typology 0, numbered 1 and 2; their ids come back in
            // Instanties, which Waarden and Zet index by dwelling 0 or 1.
            var wijk = new WcGrWijkInfo(id, "wijk", new[] { 0, 0 }.Select((t, i) => new WcGrWijkInfo.sWcGrGraphInstantieDefinitie(i + 1, (byte)t)).ToList(), out Instanties);
            var s = new WcGrSessie(id, "sessie", new WcGrSessieSet(id, "set", Graph, wijk));
            s.Activeer();
            return s;
        }

        Keuze Node(int id) { return Nodes.First(n => n.ApplicatieNodeId == id); }

        string Waarden(WcGrSessie s, int i) { return string.Join(",", Nodes.Select(n => s.GeefToestandNode(Instanties[i], n.GraphNodeId).Waarde)); }

        void Zet(int i, int node, byte waarde, bool forceer = false) { Sessie.ZetWaarde(Instanties[i], Node(node).GraphNodeId, waarde, forceer); }

        /// <summary>
        /// Walks to the innermost exception, so the tag is found whether the DhDbException is
        /// thrown directly or wrapped.
        /// </summary>
        static string Tag(Exception e) { while (e.InnerException != null) e = e.InnerException; return ((DhDbException)e).Tag; }

        [TestMethod]
        public void ZetWaardePropageertNaarDeKinderenVanDieWoning()
        {
            Assert.AreEqual("3,2,1", Waarden(Sessie, 0));
            Zet(0, 10, 1);
            // Dak 1 limits Goot to choice 1, which in turn limits Kleur to min(1, 2) = 1.
            Assert.AreEqual("1,1,1", Waarden(Sessie, 0));
            Assert.AreEqual(0b10u, Sessie.GeefToestandNode(Instanties[0], Node(20).GraphNodeId).MogelijkeWaarden);
            Assert.AreEqual("3,2,1", Waarden(Sessie, 1));
            Zet(1, 20, 3);
            // With Dak at 3, Goot may be 3; Kleur may then go up to min(3, 2) = 2 but keeps its
            // value 1, which is still allowed.
            Assert.AreEqual("3,3,1", Waarden(Sessie, 1));
        }

        [TestMethod]
        public void UndoZetStapVoorStapTerug()
        {
            Zet(0, 10, 1);
            Zet(1, 20, 3);
            Assert.AreEqual(2, Sessie.GeefUndoAantal());
            // Each undo reverts one ZetWaarde, the latest first, and a third undo with nothing
            // left reports false.
            Sessie.Undo(out bool ok);
            Assert.IsTrue(ok);
            Assert.AreEqual("1,1,1|3,2,1", Waarden(Sessie, 0) + "|" + Waarden(Sessie, 1));
            Sessie.Undo(out ok);
            Assert.AreEqual("3,2,1", Waarden(Sessie, 0));
            Sessie.Undo(out ok);
            Assert.IsFalse(ok);
        }

        [TestMethod]
        public void VerbodenWaardeAlleenMetForceren()
        {
            Zet(0, 10, 1);
            // After Dak 1 only Goot 1 is allowed, so 3 is refused and the values stay as they
            // were.
            Assert.AreEqual("WG_GR_G_ZETWRDS_WRDMAGNITF", Tag(Assert.ThrowsException<DhDbException>(() => Zet(0, 20, 3))));
            Assert.AreEqual("1,1,1", Waarden(Sessie, 0));
            Zet(0, 20, 3, true);
            var goot = Sessie.GeefToestandNode(Instanties[0], Node(20).GraphNodeId);
            // Forcing stores the value but marks it invalid.
            Assert.IsTrue(goot.WaardeInvalid && (byte)goot.Waarde == 3);
            // 7 is past Kleur's three choices and is refused with a different tag than a merely
            // disallowed value.
            Assert.AreEqual("WG_GR_G_ZETWRDS_KNDWRDBIG", Tag(Assert.ThrowsException<DhDbException>(() => Zet(0, 30, 7))));
        }

        [TestMethod]
        public void WensWaardesVoorMeerNodesEnWoningenEnGeenDubbelen()
        {
            WcGrSessie.sWcGrWensWaardeSpec Wens(int i, int node, byte w) { return new WcGrSessie.sWcGrWensWaardeSpec(Instanties[i], Node(node).GraphNodeId, w); }
            Sessie.VerwerkWensWaardes(new List<WcGrSessie.sWcGrWensWaardeSpec> { Wens(0, 10, 2), Wens(1, 20, 1), Wens(1, 30, 2) });
            // In dwelling 0, Dak 2 lets Goot keep 2; in dwelling 1, Goot 1 caps Kleur at 1, so the
            // wish for Kleur 2 is not applied.
            Assert.AreEqual("2,2,1|3,1,1", Waarden(Sessie, 0) + "|" + Waarden(Sessie, 1));
            Assert.AreEqual("WG_SE_SE_CHNEGICOD_NEGICDUBBEL", Tag(Assert.ThrowsException<DhDbException>(() =>
                Sessie.VerwerkWensWaardes(new List<WcGrSessie.sWcGrWensWaardeSpec> { Wens(0, 20, 1), Wens(0, 20, 2) }))));
            Assert.AreEqual("2,2,1", Waarden(Sessie, 0));
        }

        [TestMethod]
        public void ResetUitsluitingenVanNodeZonderUitsluitingDoetNiets()
        {
            // Adds exclusion bit 2 on Kleur for dwelling 0, while Dak has no exclusions.
            Sessie.SessieSet.VoegToeUitsluitingen(Node(30).GraphNodeId, Instanties[0], 0b100u, out List<int> _);
            // Resetting a node without exclusions returns null and leaves those of other nodes
            // untouched.
            Assert.IsNull(Sessie.SessieSet.ResetUitsluitingen(Node(10).GraphNodeId, Instanties[0]));
            Assert.AreEqual(0b100u, Sessie.SessieSet.GeefUitsluitingen(Node(30).GraphNodeId, Instanties[0]));
        }

        [TestMethod]
        public void KloonVolgtHaarEigenWeg()
        {
            Zet(0, 10, 2);
            // The clone copies the current values; afterwards, changes in the clone do not reach
            // the original.
            WcGrSessie kloon = Sessie.KloonSessie(2, "kloon");
            Assert.AreEqual("2,2,1", Waarden(kloon, 0));
            kloon.ZetWaarde(Instanties[0], Node(10).GraphNodeId, 1, false);
            Assert.AreEqual("1,1,1|2,2,1", Waarden(kloon, 0) + "|" + Waarden(Sessie, 0));
        }

        [TestMethod]
        public void BinFileNaUndoTerugGelezen()
        {
            // An undo must leave no wish marks behind, or the consistency check refuses the file.
            Zet(0, 10, 1);
            Sessie.Undo(out bool _);
            // Writes the graph under the version label v1; reading it back as v2 fails with the
            // tag below.
            Graph.MaakBinFile(Map, "graph.bin", "v1");
            var specs = Nodes.Select(n => new WcGrGraph.WcGrNodeSpecificatie(n)).ToList();
            var edges = Edges.Select(e => new WcGrGraph.WcGrEdgeSpecificatie(e[0], e[1], e[2], WcGrBuurRelatie.eWcGrBuurManFlags.Eigen)).ToList();
            Assert.AreEqual("WG_GBC_G_BINRDMETAINF_VINGRAFDRK", Tag(Assert.ThrowsException<DhDbException>(() =>
                new WcGrGraph(2, "fout", WcGrGraph.eWcGrGraphMutatieFrequentieNaCondenseren.VrijwelNul, Map, "graph.bin", "v2", specs, edges))));
            Graph = new WcGrGraph(2, "gelezen", WcGrGraph.eWcGrGraphMutatieFrequentieNaCondenseren.VrijwelNul, Map, "graph.bin", "v1", specs, edges);
            // The read graph puts the node ids in the specifications, and they are copied back
            // into each Keuze before the session is opened.
            foreach (var s in specs) ((Keuze)s.ApplicNode).GraphNodeId = s.GraphNodeId;
            Sessie = OpenSessie(2);
            // The reloaded graph starts from the defaults and still propagates, as Dak 1 in the
            // second dwelling shows.
            Assert.AreEqual("3,2,1", Waarden(Sessie, 0));
            Zet(1, 10, 1);
            Assert.AreEqual("1,1,1", Waarden(Sessie, 1));
        }
    }
}
