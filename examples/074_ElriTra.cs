/*
 * Parses a whitespace-split script, builds a choice graph from its node and edge lines, condenses
 * it, and runs the remaining lines as steps on a session over one instance per listed typology.
 * Keuze supplies each node's allowed choices as a bit mask computed from its parents' values.
 * Nodes must be added before edges, because edges look up graph ids stored back on the Keuze
 * objects. The graph must be condensed before a session is built on it. A failing step is reported
 * and the run continues, while other errors end the run.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using DorviNo;
using ElriTra;

namespace Examples
{
    /// <summary>
    /// ElriTra GRAPH MAP [CONFIG]: reads the config file (none: defaults), builds the choice graph of the file GRAPH (lines "node ID TAG KEUZES DEFAULT",
    /// "edge ID OUDER KIND", typologieen "instanties T1 T2 ..."), condenses it and opens a session over
    /// the instances; then runs the steps of the file ("zet INSTANTIE NODE WAARDE [forceer]", "wens (INSTANTIE NODE WAARDE)...", "undo",
    /// "kloon", "print") and prints the node values after each; "bin" writes the graph to MAP and reads
    /// it back. The application nodes play the configurator's part: a choice 1.. is allowed when it
    /// is not above any parent's value, 0 (no option) only under a parent at 0.
    /// </summary>
    public static class ElriTra
    {
        public class Keuze : WcGrKeuzeNode
        {
            public override int ApplicatieNodeId { get; set; }
            public override int GraphNodeId { get; set; }
            public override string ApplicatieNodeTag { get; set; }
            public override byte AantalKeuzes { get; set; }
            public override bool MogelijkeKeuzesIsTypologieAfhankelijk { get; set; }
            public byte Default;

            /// <summary>
            /// Bit k of the result allows choice k; the cap is the lowest parent value, or
            /// AantalKeuzes-1 without parents. Example: AantalKeuzes 4 with parents at 2 and 3
            /// gives max 2, so bits 1 and 2 are set (6). With no parents, max is 3 and the mask is
            /// 14. Any parent at 0 gives 1, allowing only choice 0.
            /// </summary>
            public override uint MogelijkeKeuzes(List<WcGrNodeInputWaarde> NodeInputWaarden, byte Typologie)
            {
                int max = (NodeInputWaarden ?? new List<WcGrNodeInputWaarde>()).Select(w => Convert.ToInt32(w.Waarde)).DefaultIfEmpty(AantalKeuzes - 1).Min();
                if (max == 0) return 1;
                uint m = 0;
                for (int k = 1; k <= Math.Min(max, AantalKeuzes - 1); k++) m |= 1u << k;
                return m;
            }

            public override byte GeefDefaultKeuze(byte Typologie) { return Default; }
        }

        public static void Run(string[] args)
        {
            try
            {
                // Empty entries are removed, so blank lines become empty arrays; the Length test
                // must come before r[0][0] to drop them without an index error.
                var regels = File.ReadAllLines(args[0]).Select(r => r.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries)).Where(r => r.Length > 0 && r[0][0] != '#').ToList();
                string map = args.Length > 1 ? args[1] : Path.Combine(Path.GetTempPath(), "elritra");
                Directory.CreateDirectory(map);
                DhDbLog.SetLogFileDir(map, "LOG", "_VB");
                // The object is constructed only for its effect and is not kept.
                new AldeRenConfig(args.Length > 2 ? args[2] : Path.Combine(map, "geen.cfg"));
                // First throws when no "instanties" line exists, and Max at the next line throws
                // on an empty list; both end the run through the outer catch.
                byte[] typologieen = regels.First(r => r[0] == "instanties").Skip(1).Select(byte.Parse).ToArray();
                var nodes = new List<Keuze>();
                var graph = new WcGrGraph(1, "voorbeeld", typologieen.Max(), WcGrGraph.eWcGrGraphMutatieFrequentieNaCondenseren.VrijwelNul);
                foreach (var r in regels.Where(r => r[0] == "node"))
                {
                    var n = new Keuze { ApplicatieNodeId = int.Parse(r[1]), ApplicatieNodeTag = r[2], AantalKeuzes = byte.Parse(r[3]), Default = byte.Parse(r[4]) };
                    // The graph hands back its own id, which every later lookup uses instead of
                    // the application id.
                    graph.VoegToeNode(n, out int id);
                    n.GraphNodeId = id;
                    nodes.Add(n);
                }
                // Node throws for an unknown id, so an edge naming a missing node ends the whole
                // run.
                foreach (var r in regels.Where(r => r[0] == "edge"))
                    graph.VoegToeEdge(int.Parse(r[1]), Node(nodes, r[2]).GraphNodeId, Node(nodes, r[3]).GraphNodeId, out int _);
                graph.CondenseerGraph();
                Console.WriteLine(nodes.Count + " nodes, " + regels.Count(r => r[0] == "edge") + " edges gecondenseerd");

                // Instance definitions are numbered from 1, while step lines index the returned
                // array from 0; "zet 0 ..." targets the first typology.
                var wijk = new WcGrWijkInfo(1, "wijk", typologieen.Select((t, i) => new WcGrWijkInfo.sWcGrGraphInstantieDefinitie(i + 1, t)).ToList(), out int[] instanties);
                var set = new WcGrSessieSet(1, "set", graph, wijk);
                var sessie = new WcGrSessie(1, "sessie", set);
                sessie.Activeer();
                Print(sessie, nodes, instanties);
                foreach (var r in regels.Where(r => r[0] != "node" && r[0] != "edge" && r[0] != "instanties"))
                {
                    Console.WriteLine("> " + string.Join(" ", r));
                    try
                    {
                        switch (r[0])
                        {
                            // Forcing is on whenever a fifth token is present, whatever its text.
                            case "zet": sessie.ZetWaarde(instanties[int.Parse(r[1])], Node(nodes, r[2]).GraphNodeId, byte.Parse(r[3]), r.Length > 4); break;
                            case "wens":
                                // Tokens are read as triples; a trailing incomplete triple is
                                // ignored. Example: 7 tokens give (7-1)/3 = 2 wishes.
                                sessie.VerwerkWensWaardes(Enumerable.Range(0, (r.Length - 1) / 3).Select(j => new WcGrSessie.sWcGrWensWaardeSpec(instanties[int.Parse(r[1 + 3 * j])], Node(nodes, r[2 + 3 * j]).GraphNodeId, byte.Parse(r[3 + 3 * j]))).ToList());
                                break;
                            case "undo": sessie.Undo(out bool ok); Console.WriteLine("undo " + (ok ? "gelukt" : "niet gelukt")); break;
                            // Every later step and print acts on the clone.
                            case "kloon": sessie = sessie.KloonSessie(2, "kloon"); break;
                            case "bin":
                                graph.MaakBinFile(map, "graph.bin", "v1");
                                foreach (var f in new DirectoryInfo(map).GetFiles("graph.bin*")) Console.WriteLine("geschreven " + f.Name + " " + f.Length + " bytes");
                                var specs = nodes.Select(n => new WcGrGraph.WcGrNodeSpecificatie(n)).ToList();
                                // Edge specifications take the application ids straight from the
                                // script, not graph ids.
                                var edges = regels.Where(e => e[0] == "edge").Select(e => new WcGrGraph.WcGrEdgeSpecificatie(int.Parse(e[1]), int.Parse(e[2]), int.Parse(e[3]), WcGrBuurRelatie.eWcGrBuurManFlags.Eigen)).ToList();
                                graph = new WcGrGraph(1, "gelezen", WcGrGraph.eWcGrGraphMutatieFrequentieNaCondenseren.VrijwelNul, map, "graph.bin", r.Length > 1 ? r[1] : "v1", specs, edges);
                                // The read graph may assign different ids, so they are copied back
                                // because Node and Print rely on GraphNodeId.
                                foreach (var s in specs) ((Keuze)s.ApplicNode).GraphNodeId = s.GraphNodeId;
                                // The instance array is replaced, so later step indices refer to
                                // the new session's instances.
                                wijk = new WcGrWijkInfo(2, "wijk", typologieen.Select((t, i) => new WcGrWijkInfo.sWcGrGraphInstantieDefinitie(i + 1, t)).ToList(), out instanties);
                                set = new WcGrSessieSet(2, "set", graph, wijk);
                                sessie = new WcGrSessie(3, "sessie", set);
                                sessie.Activeer();
                                Console.WriteLine("gelezen, nieuwe sessie");
                                break;
                        }
                    }
                    catch (DhDbException e)
                    {
                        // Only DhDbException is handled per step, so the state is still printed
                        // after such a failure; any other exception reaches the outer handler.
                        for (Exception x = e; x != null; x = x.InnerException) Console.WriteLine("fout " + (x is DhDbException d ? d.Tag + " " : "") + x.Message);
                    }
                    Print(sessie, nodes, instanties);
                }
            }
            catch (Exception e)
            {
                for (Exception x = e; x != null; x = x.InnerException) Console.WriteLine(x.GetType().Name + (x is DhDbException d ? " " + d.Tag : "") + ": " + x.Message);
            }
        }

        static Keuze Node(List<Keuze> nodes, string id) { return nodes.First(n => n.ApplicatieNodeId == int.Parse(id)); }

        static void Print(WcGrSessie sessie, List<Keuze> nodes, int[] instanties)
        {
            foreach (int i in instanties)
                Console.WriteLine("  instantie " + i + ": " + string.Join(", ", nodes.Select(n =>
                {
                    var t = sessie.GeefToestandNode(i, n.GraphNodeId);
                    // The mask prints in binary, so 6 shows as "110", meaning choices 1 and 2.
                    return n.ApplicatieNodeTag + "=" + t.Waarde + " mogelijk " + Convert.ToString(t.MogelijkeWaarden, 2);
                })) + ", undo " + sessie.GeefUndoAantal());
        }
    }
}
