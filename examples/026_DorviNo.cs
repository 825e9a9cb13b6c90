/*
 * Command-line exercise of the DorviNo library. Run picks one of four subcommands from the first
 * argument, passes the remaining arguments on, and prints any exception chain instead of letting
 * it escape. Dictionary only reads class metadata. Filer, Relaties and Log each first point the
 * library log at a folder with SetLogFileDir. Filer then round-trips marked strings through a
 * binary file, Relaties builds owner/member and partner relations on Knoop nodes, and Log writes
 * and prints a leveled log file.
 */
using System;
using System.IO;
using System.Linq;
using DorviNo;

namespace Examples
{
    /// <summary>
    /// DhDb dictionary KLASSE...   : object types of the named classes, their sub-object types and BOT pairs.
    /// DhDb filer MAP TEKST...     : writes the texts marked to MAP/filer.bin (the first as default) and reads them back.
    /// DhDb log MAP CONFIG MELDING...: opens the log in MAP, reads the config file CONFIG (e.g. tracelevel=2), logs each
    ///                                  message as error, warning and trace level 1..3, prints the log file.
    /// DhDb relaties EIGENAAR LID...: links each LID to EIGENAAR (1:N:1) and every two LIDs to each other (N:M),
    ///                                  removes the first LID, checks both relations and prints them; a LID named twice
    ///                                  is refused by the code (it already has an owner).
    /// </summary>
    public static class DhDb
    {
        public static void Run(string[] args)
        {
            try
            {
                // An empty argument list falls through to the usage line. A subcommand given too
                // few arguments throws IndexOutOfRangeException from args[1] or args[2], which the
                // catch below prints.
                switch (args.Length > 0 ? args[0] : "")
                {
                    case "dictionary": Dictionary(args.Skip(1).ToArray()); break;
                    case "filer": Filer(args[1], args.Skip(2).ToArray()); break;
                    case "relaties": Relaties(args[1], args.Skip(2).ToArray()); break;
                    case "log": Log(args[1], args[2], args.Skip(3).ToArray()); break;
                    default: Console.WriteLine("DhDb dictionary|filer|log|relaties ..."); break;
                }
            }
            catch (Exception e)
            {
                // Walks the InnerException chain from the outermost exception inward, so each
                // wrapped layer is printed; a DhDbException also shows its Tag.
                for (Exception x = e; x != null; x = x.InnerException) Console.WriteLine(x.GetType().Name + (x is DhDbException d ? " " + d.Tag : "") + ": " + x.Message);
            }
        }

        static void Dictionary(string[] klassen)
        {
            Console.WriteLine("BOTs " + AldeRenDictionary.AantBots + ", DOTs " + AldeRenDictionary.AantDots + ", ModelInfos " + AldeRenDictionary.AantModelInfos);
            foreach (string k in klassen)
            {
                // Enum.Parse throws on a name that is no DhDbKlasseEnum member, which ends the
                // whole loop through Run's catch; a known member without an object type skips only
                // that name.
                DhDbObjectType ot = AldeRenDictionary.ObjectType((DhDbKlasseEnum)Enum.Parse(typeof(DhDbKlasseEnum), k));
                if (ot == null) { Console.WriteLine(k + ": geen objecttype"); continue; }
                Console.WriteLine(k + ": " + ot.AfbeeldNaam + " " + ot.DbKlasseType + " index " + ot.KlasseIndex + " taalregel " + ot.StandaardTaalregel);
                // DOTs are looked up by the BOT's enum and build-up DOTs by its index; both return
                // indexes that are fed back into ObjectType(int).
                foreach (int i in AldeRenDictionary.GeefDOTsVanBOT(ot.KlasseEnum))
                    Console.WriteLine("  DOT " + AldeRenDictionary.ObjectType(i).KlasseEnum + " " + AldeRenDictionary.ObjectType(i).DbDeelobjectType);
                foreach (int i in AldeRenDictionary.GeefOpbouwDOTsNaarBOT(ot.KlasseIndex))
                    Console.WriteLine("  opbouw van " + AldeRenDictionary.ObjectType(i).KlasseEnum);
            }
        }

        static void Filer(string map, string[] teksten)
        {
            DhDbLog.SetLogFileDir(map, "LOG", "_VB");
            string pad = DhDbFiler.PathCombine(map, "filer.bin");
            using (var w = new BinaryWriter(File.Create(pad)))
            {
                // The count is written first, so the reader below knows how many strings follow.
                DhDbFiler.BinFileWriteAantal(w, (uint)teksten.Length);
                foreach (string t in teksten)
                    DhDbFiler.BinFileWriteStringMarked(w, t == "null" ? null : t, teksten[0], true);
            }
            Console.WriteLine(pad + ": " + DhDbFiler.GetFileSize(pad) + " bytes");
            using (var r = new BinaryReader(File.OpenRead(pad)))
            {
                uint n = DhDbFiler.BinFileReadAantal(r);
                // With no texts the count 0 is still written, but this indexing then throws and
                // Run prints the exception.
                string vorige = teksten[0];
                for (uint i = 0; i < n; i++)
                {
                    // t is reset to the first text before every read, so each read starts from the
                    // same reference value that every write used.
                    string t = vorige;
                    DhDbFiler.BinFileReadStringMarked(r, ref t, true);
                    Console.WriteLine("gelezen: " + (t ?? "(null)"));
                }
            }
        }

        /// <summary>A record as the object database links them: one owner/member and one N:M interface.</summary>
        class Knoop : DhDbRelaties.iDhDbR1N1Owner, DhDbRelaties.iDhDbR1N1Member, DhDbRelaties.iDhDbRNMPartner
        {
            public string Naam;
            public DhDbRelaties.sDhDbR1N1MemberSet Leden;
            public DhDbRelaties.sDhDbR1N1OwnerRef Eigenaar;
            public DhDbRelaties.sDhDbRNMPartnerRefSet Partners;
            /// <summary>
            /// IndexNr starts at -1 rather than 0 before any relation exists; once linked, Relaties
            /// prints it as the member's position under its owner.
            /// </summary>
            public Knoop(string Naam) { this.Naam = Naam; Eigenaar.IndexNr = -1; }
            /// <summary>
            /// Every accessor ignores Nr, so a Knoop carries one relation of each kind, and all
            /// calls in Relaties pass 0.
            /// </summary>
            public void SetMemberSet(int Nr, DhDbRelaties.sDhDbR1N1MemberSet Set) { Leden = Set; }
            public DhDbRelaties.sDhDbR1N1MemberSet GetMemberSet(int Nr, out DhDbRelaties.DhDbRResizeInfo Info) { Info = Groei; return Leden; }
            public void SetOwnerRef(int Nr, DhDbRelaties.sDhDbR1N1OwnerRef Ref) { Eigenaar = Ref; }
            public DhDbRelaties.sDhDbR1N1OwnerRef GetOwnerRef(int Nr) { return Eigenaar; }
            public void SetPartnerRefSet(int Nr, DhDbRelaties.sDhDbRNMPartnerRefSet Set) { Partners = Set; }
            public DhDbRelaties.sDhDbRNMPartnerRefSet GetPartnerRefSet(int Nr, out DhDbRelaties.DhDbRResizeInfo Info) { Info = Groei; return Partners; }
            /// <summary>
            /// One static resize setting, shared by both growable sets of every Knoop and handed
            /// out through the out Info parameters.
            /// </summary>
            static readonly DhDbRelaties.DhDbRResizeInfo Groei = new DhDbRelaties.DhDbRResizeInfo(2, 4, 0, 0, 50, 1);
        }

        static void Relaties(string eigenaar, string[] leden)
        {
            DhDbLog.SetLogFileDir(Path.Combine(Path.GetTempPath(), "dorvino-log"), "LOG", "_VB");
            var e = new Knoop(eigenaar);
            // Distinct makes one Knoop per name, so a name given twice maps to a single node.
            var knopen = leden.Distinct().ToDictionary(n => n, n => new Knoop(n));
            foreach (string n in leden)
                DhDbRelaties.Add1OpNOp1Relatie(e, 0, knopen[n], 0);
            var lijst = knopen.Values.ToList();
            // Each unordered pair of distinct nodes gets exactly one N:M link, because j starts
            // after i: 3 names give 3 links, 4 names give 6.
            for (int i = 0; i < lijst.Count; i++)
                for (int j = i + 1; j < lijst.Count; j++)
                    DhDbRelaties.AddNOpMRelatie(lijst[i], 0, lijst[j], 0);
            // The removed member comes back as the interface and is cast to Knoop; its partner
            // links are dropped next, so it leaves both relations.
            var weg = (Knoop)DhDbRelaties.Remove1OpNOp1RelatieOwner(e, 0, 0, 0);
            DhDbRelaties.RemoveNOpMRelatieAlles(weg, 0, 0);
            // Only a null Owner is printed as such; any other owner shows as a question mark.
            Console.WriteLine("weg: " + weg.Naam + " (eigenaar " + (weg.Eigenaar.Owner == null ? "geen" : "?") + ", partners " + weg.Partners.Count + ")");
            DhDbRelaties.Test1OpNOp1RelatieOwner(e, 0, 0);
            for (int i = 0; i < e.Leden.Count; i++)
            {
                var k = (Knoop)e.Leden.MemberRow[i];
                DhDbRelaties.TestNOpMRelatie(k, 0, 0);
                Console.WriteLine(eigenaar + "[" + k.Eigenaar.IndexNr + "] = " + k.Naam + ", partners: " + string.Join(",", Enumerable.Range(0, k.Partners.Count).Select(p => ((Knoop)k.Partners.PartnerRefRow[p].Partner).Naam)));
            }
        }

        static void Log(string map, string config, string[] meldingen)
        {
            DhDbLog.SetLogFileDir(map, "LOG", "_VB");
            // Constructed only for its effect; the next line prints the trace level it leaves in
            // DhDbLog.
            new AldeRenConfig(config);
            Console.WriteLine("tracelevel " + DhDbLog.CurTraceLevel);
            foreach (string m in meldingen)
            {
                DhDbLog.LogError("VB_ERR", DhDbLogSeverity.Error_Algemeen, m);
                DhDbLog.LogWarning("VB_WRN", DhDbLogSeverity.Warning_Algemeen, m);
                DhDbLog.LogTrace("VB_TR1", DhDbLogSeverity.Trace01, m);
                DhDbLog.LogTrace("VB_TR2", DhDbLogSeverity.Detail, m);
                DhDbLog.LogTrace("VB_TR3", DhDbLogSeverity.Trace03, m);
            }
            // Flushing first puts the buffered entries into the file before the reads below.
            DhDbLog.FlushLogFile();
            // Matches files whose names contain LOG_VB, which joins the prefix and suffix passed
            // to SetLogFileDir.
            foreach (string f in Directory.GetFiles(map, "*LOG_VB*"))
            {
                Console.WriteLine("== " + Path.GetFileName(f));
                // FileShare.ReadWrite allows the file to be opened while another handle still has
                // it open for writing.
                using (var s = new StreamReader(new FileStream(f, FileMode.Open, FileAccess.Read, FileShare.ReadWrite)))
                    Console.Write(s.ReadToEnd());
            }
        }
    }
}
