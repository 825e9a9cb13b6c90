/*
 * Builds one instance of each message class, fills it from the arguments, serialises it with
 * DhBericht.SchrijfBericht, wraps the bytes behind the signature in a COPYDATASTRUCT through
 * Verpak and reads it back with LeesDitBericht. Each round trip is checked by comparing SessieID
 * and by rewriting the read message to bytes, while Toon lists only the properties that differ
 * from a fresh instance. Crafted bodies then test a changed signature, a version 2 header and an
 * unknown class name. Probeer wraps every call that reaches the DBB process or other windows, so
 * each failure is printed and the run continues.
 */
using System;
using System.Collections;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using DhBerichtenService;
using DhGeometrie;
using LorsaLin;

namespace Examples
{
    /// <summary>
    /// Berichten WUID TERM... [NAAM=TYPE:WAARDE...]: builds every message kind of the message service,
    /// filled from the arguments (terms are search terms and property names; NAAM=TYPE:WAARDE a property,
    /// TYPE as DhWaarde names it: Getal, Tekst, Logisch, ...), puts each in a COPYDATASTRUCT as the sender
    /// does (signature, class name, fields) and reads it through DhBerichtenService.LeesDitBericht, as a
    /// window does with the lParam of WM_COPYDATA; prints the fields that differ from a new message and
    /// whether writing the message read gives the same bytes. Then a wrong signature, a wrong version and an
    /// unknown class; signing on with the DBB, starting it (the program named in the registry, see README)
    /// and sending to it (queued while it does not run); a sign-on read on the DBB side and a placement sent
    /// to the registered window through Win32 SendMessage.
    /// </summary>
    public static class Berichten
    {
        /// <summary>
        /// Sequential layout mirrors the Win32 COPYDATASTRUCT: a pointer-sized dwData, a 32-bit
        /// byte count and a pointer to the data; dwData stays zero here.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        struct KopieData { public IntPtr dwData; public int cbData; public IntPtr lpData; }

        /// <summary>Signature and body in a COPYDATASTRUCT, as DhBerichtAPI.SendMessage builds it.</summary>
        public static IntPtr Verpak(byte[] body, Func<int, IntPtr> reserveer)
        {
            // Guid.ToByteArray gives 16 bytes, so a 40-byte body yields a 56-byte block with
            // cbData 56.
            byte[] data = DhBerichtAPI.Handtekening.ToByteArray().Concat(body).ToArray();
            // reserveer is called twice, once for the data block and once for the structure that
            // points to it.
            var cd = new KopieData { cbData = data.Length, lpData = reserveer(data.Length) };
            Marshal.Copy(data, 0, cd.lpData, data.Length);
            IntPtr p = reserveer(Marshal.SizeOf(cd));
            // false is passed because the memory is freshly allocated and holds no earlier
            // structure to release.
            Marshal.StructureToPtr(cd, p, false);
            // The returned pointer plays the role of the lParam a window receives with
            // WM_COPYDATA.
            return p;
        }

        public static byte[] Bytes(DhBericht bericht)
        {
            // The cast expects SchrijfBericht to return a writer over a MemoryStream; ToArray
            // copies the whole stream regardless of its position.
            return ((MemoryStream)DhBericht.SchrijfBericht(bericht).BaseStream).ToArray();
        }

        public static void Run(string[] args)
        {
            var service = new DhBerichtenService.DhBerichtenService();
            string wuid = args[0];
            // The first argument is always the WUID; of the rest, arguments containing = become
            // properties and all others become terms.
            var termen = args.Skip(1).Where(a => !a.Contains("=")).ToList();
            // Split with a count of 2 keeps any further = in the value; TYPE is the text before
            // the first colon and the value everything after it. For "Dikte=Getal:0,3" that gives
            // name Dikte, type Getal, value "0,3"; without a colon IndexOf returns -1 and
            // Substring(0) makes the value equal to the whole text, e.g. "Getal".
            var eigenschappen = args.Skip(1).Where(a => a.Contains("=")).Select(a => a.Split(new[] { '=' }, 2))
                .Select(d => service.NewDhEigenschapMetWaarde(d[0], d[1].Split(':')[0], d[1].Substring(d[1].IndexOf(':') + 1))).ToList();
            var info = new DhWuidInformatie { WUIDAlsString = wuid };
            // The same property instances are passed to info here and later to wijzig and eigApp.
            eigenschappen.ForEach(info.VoegEigenschapToe);

            var zoek = service.NewDhBerichtZoekOpdrachtNaarDBB();
            zoek.Afzender = ePostAdres.DhKnaakBaak;
            termen.ForEach(zoek.VoegZoektermToe);
            zoek.VoegDeelObjectGuidToe(Guid.NewGuid().ToString());
            zoek.VoegDeelObjectGuidToe(Guid.NewGuid().ToString());
            zoek.ZoekgeschiedenisAlsString = "stap 1;stap 2";
            zoek.ZoekOpdrachtViaNlSfb = true;
            var solradex = service.NewDhBerichtZoekOpdrachtSolradexNaarDBB();
            solradex.Zoektermen = termen;
            solradex.WUIDAlsString = wuid;
            solradex.VrijTekenenIndex = 2;
            var stijl = service.NewDhBerichtAfbeeldstijlVerzoekNaarDBB();
            stijl.GrondstofId = Guid.NewGuid();
            stijl.VoegDeelObjectGuidToe(Guid.NewGuid().ToString());
            var bestand = service.NewDhBerichtBestandVerzoekNaarDBB();
            bestand.StoragePad = "opslag.dhs";
            bestand.DoelPad = "project/model.dhg";
            var eigVerzoek = service.NewDhBerichtEigenschapVerzoekNaarDBB();
            eigVerzoek.WUIDAlsString = wuid;
            termen.ForEach(eigVerzoek.VoegEigenschapToe);
            eigVerzoek.Timestamp = 20240101;
            var wijzig = service.NewDhBerichtWijzigWuidVerzoekNaarDBB();
            wijzig.WUIDAlsString = wuid;
            eigenschappen.ForEach(wijzig.VoegEigenschapToe);
            var infoVerzoek = service.NewDhBerichtWuidInformatieVerzoekNaarDBB();
            infoVerzoek.WUIDAlsString = wuid;
            infoVerzoek.VoegWuidInformatieToe(info);
            var model = service.NewDhBerichtModelNaarDBB();
            var woning = service.NewDhModelObjectAbstract();
            woning.Nummer = 1;
            woning.Beschrijving = "woning";
            var wand = service.NewDhModelObjectSpecifiek();
            wand.Nummer = 2;
            wand.BouwObjectType = "wand";
            wand.VoegToeDeelObject("kern", "kalkzandsteen");
            wand.VoegToeOpbouwItem("laag", woning);
            model.VoegObjectToe(woning);
            model.VoegObjectToe(wand);
            // The two numbers refer to the Nummer values set on woning and wand above.
            model.RelateerObjecten(1, 2);
            var meet = service.NewDhBerichtDBBMeetResultaatNaarDBB();
            meet.Bestandsnaam = "model.dwg";
            meet.MetenGelukt = DhBerichtMeetResultaatNaarDBB.eMetingGelukt.DhMetingGelukt;
            meet.VoegMeetWaardeToe(service.NewDhMeetwaarde(3.5, "3,5 m", new DhGeInhoud()));
            var leeg = service.NewDhMeetwaardeLeeg();
            leeg.VoegPAIDToe("p1");
            leeg.VoegPAIDToe("p2");
            // The measurement result now holds two values: one measured value and one empty value
            // carrying two PAIDs.
            meet.VoegMeetWaardeToe(leeg);
            var meetCad = service.NewDhBerichtMeetVerzoekNaarCAD();
            meetCad.TeMetenWaarde = DhBerichtMeetVerzoekNaarApplicatie.eTeMetenWaarde.DhOppervlakte;
            meetCad.TeMetenEigenschap = termen.FirstOrDefault();
            meetCad.MeetActie = DhBerichtMeetVerzoekNaarCAD.eMeetActie.DhVrijTekenen;
            var kozijn = service.newDhBerichtStartKozijnModuleOpdrachtNaarDBB();
            kozijn.Sjabloon = "<kozijn/>";
            // The same handle value is passed again to MeldJeAanBijDBB further down.
            var aanmelding = new DhBerichtRegistreerBijDBB { Afzender = ePostAdres.DhRevit, IsDitAanmelden = true, Registrant = (IntPtr)0x1234, Project = "woning", VersieCadPakket = "2024" };

            var cad = new DhBerichtPlaatsingNaarCAD { WUIDAlsString = wuid, Omschrijving = "kozijn", IFCKlasse = "IfcWindow", Schaal = 50 };
            cad.BitmapNaam.Add("hout.bmp");
            cad.BitmapData.Add(new byte[] { 66, 77, 0 });
            var alfa = new DhBerichtPlaatsingNaarAlfa { WUIDAlsString = wuid, PlaatsingsActie = DhBerichtPlaatsingNaarAlfa.eAlfaPlaatsingsActie.DhWand };
            var solradexPlaatsing = new DhBerichtPlaatsingNaarSOLRADEX { PlaatsingsLaag = "21.10", PlaatsingsLaagDefault = "21", PlaatsoptieSOLRADEXSymbool = true };
            var knaakbaak = new DhBerichtPlaatsingNaarKnaakbaak { WUIDAlsString = wuid, Inhoud = string.Join(";", termen) };
            var woordpoort = new DhBerichtPlaatsingNaarWoordpoort { Inhoud = string.Join(";", termen), ZoekgeschiedenisAlsString = "stap 1" };
            var revit = new DhBerichtPlaatsingNaarRevit { RevitCategory = "Windows", BIMDataAlsString = "<bim/>", Merk = "K1", PlaatsingsActie = DhBerichtPlaatsingNaarRevit.eRevitPlaatsingsActie.ExtrusieGeom };
            var meetApp = new DhBerichtMeetVerzoekNaarApplicatie { TeMetenWaarde = DhBerichtMeetVerzoekNaarApplicatie.eTeMetenWaarde.DhLengte, TeMetenEigenschap = termen.LastOrDefault() };
            var controle = new DhBerichtControleOpdrachtNaarApplicatie { Bestandsnaam = "model.dwg", ControleActie = DhBerichtControleOpdrachtNaarApplicatie.eControleActie.DhOplichten };
            var meting = new DhBerichtControleMeting { TeMetenEigenschap = "lengte" };
            meting.VoegPAIDToe("p1");
            controle.VoegControleMetingToe(meting);
            var eigApp = new DhBerichtEigenschappenNaarApplicatie();
            eigApp.Eigenschappen.AddRange(eigenschappen);
            var modelVerzoek = new DhBerichtModelVerzoekNaarApplicatie { Bestandsnaam = "model.dwg" };
            var wuidApp = new DhBerichtWuidNaarApplicatie { WUIDAlsString = wuid };
            var infoApp = new DhBerichtWuidInformatieNaarApplicatie();
            infoApp.WuidsMetInformatie.Add(info);

            // The array holds 24 messages, and its order is the printed order.
            foreach (DhBericht bericht in new DhBericht[] { zoek, solradex, stijl, bestand, eigVerzoek, wijzig, infoVerzoek, model, meet, meetCad, kozijn,
                aanmelding, cad, alfa, solradexPlaatsing, knaakbaak, woordpoort, revit, meetApp, controle, eigApp, modelVerzoek, wuidApp, infoApp })
            {
                byte[] body = Bytes(bericht);
                // Each read gets its own unmanaged blocks from Marshal.AllocHGlobal.
                DhBericht gelezen = service.LeesDitBericht(Verpak(body, Marshal.AllocHGlobal));
                // The result is "zelfde bytes" only when SessieID matches and re-serialising the
                // read message gives exactly the original body; otherwise it is ANDERS.
                Console.WriteLine($"{gelezen.GetType().Name} {gelezen.Afzender}->{gelezen.Ontvanger}, {body.Length} bytes, "
                    + (gelezen.SessieID == bericht.SessieID && Bytes(gelezen).SequenceEqual(body) ? "zelfde bytes" : "ANDERS") + ": " + Toon(gelezen));
            }

            Console.WriteLine("WuidCompactNaarString: " + service.WuidCompactNaarString(solradex.GeefWUIDAlsByteArray()));
            // The wuidApp body with the lowest bit of its last byte flipped.
            byte[] fout = Bytes(wuidApp);
            fout[fout.Length - 1] ^= 1;
            byte[] handtekening = DhBerichtAPI.Handtekening.ToByteArray();
            handtekening[0] ^= 1;
            IntPtr vreemd = Verpak(fout, Marshal.AllocHGlobal);
            // PtrToStructure reads the structure back to find lpData, and the altered 16 bytes
            // overwrite the signature Verpak put at the start of the block.
            Marshal.Copy(handtekening, 0, Marshal.PtrToStructure<KopieData>(vreemd).lpData, 16);
            // The ?. prints "null" when LeesDitBericht returns no message.
            Console.WriteLine("andere handtekening: " + (service.LeesDitBericht(vreemd)?.ToString() ?? "null"));
            var versie = new MemoryStream();
            var schrijver = new BinaryWriter(versie);
            // BinaryWriter writes a string as a length prefix followed by UTF-8 text, and
            // Write(int) adds four little-endian bytes, so this body is a class name and version 2
            // with no fields.
            schrijver.Write("DhBerichtWuidNaarApplicatie");
            schrijver.Write(2);
            try { service.LeesDitBericht(Verpak(versie.ToArray(), Marshal.AllocHGlobal)); }
            catch (Exception e) { Console.WriteLine("versie 2: " + e.GetType().Name + ": " + e.Message); }
            // SetLength(0) truncates the stream and moves its position back to 0, so the second
            // body starts at offset 0 with the same writer.
            versie.SetLength(0);
            schrijver.Write("DhBerichtOnbekend");
            schrijver.Write(1);
            Console.WriteLine("onbekende klasse: " + (service.LeesDitBericht(Verpak(versie.ToArray(), Marshal.AllocHGlobal))?.ToString() ?? "null"));

            // DraaitDBB is asked both before and after StartDBB.
            Probeer("DraaitDBB", () => service.DraaitDBB());
            Probeer("MeldJeAanBijDBB", () => service.MeldJeAanBijDBB((IntPtr)0x1234, (int)ePostAdres.DhRevit));
            Probeer("StartDBB", () => service.StartDBB(termen.FirstOrDefault()));
            Probeer("DraaitDBB", () => service.DraaitDBB());
            Probeer("naar de DBB verstuurd (in de wachtrij)", () => zoek.Verstuur());
            Probeer("melding dat de DBB gestart is", () => { DhBerichtAPI.VerstuurBerichtDatDBBGestartIs(); return "verstuurd"; });
            // Registrants are listed for the same Revit address used in MeldJeAanBijDBB above.
            Console.WriteLine("aangemeld bij de DBB: " + string.Join(", ", DhBericht.GeefRegistranten(ePostAdres.DhRevit)) + ", project " + DhBericht.GeefActiefCADProject());
            Probeer("plaatsing naar Revit verstuurd", () => revit.Verstuur());
        }

        /// <summary>Process.GetProcesses under Mono also lists processes that have just ended; reading their name throws.</summary>
        static void Probeer(string wat, Func<object> actie)
        {
            try { Console.WriteLine(wat + ": " + actie()); }
            catch (Exception e) { Console.WriteLine(wat + ": " + e.GetType().Name + ": " + e.Message); }
        }

        static string Toon(object bericht)
        {
            // Activator needs a public parameterless constructor on every message type, or it
            // throws MissingMethodException; the fresh instance is the baseline for comparison.
            object nieuw = Activator.CreateInstance(bericht.GetType());
            // Indexers are skipped because GetValue would need index arguments; SessieID is left
            // out because Run compares it separately. Values are compared as text, so two lists
            // with the same printed contents count as equal.
            return string.Join(", ", bericht.GetType().GetProperties().Where(p => p.GetIndexParameters().Length == 0 && p.Name != "SessieID")
                .Select(p => new { p.Name, Waarde = Tekst(p.GetValue(bericht)), Leeg = Tekst(p.GetValue(nieuw)) })
                .Where(p => p.Waarde != p.Leeg).Select(p => p.Name + "=" + p.Waarde));
        }

        static string Tekst(object waarde)
        {
            // null and strings are both quoted, so a null property prints as "" and matches an
            // empty-string one.
            if (waarde is string || waarde == null) return "\"" + waarde + "\"";
            if (waarde is byte[] b) return b.Length + " bytes";
            // Strings are handled above even though they are IEnumerable too; other enumerables
            // are expanded element by element, e.g. a DhEigenschap as Naam:WaardeAlsString, while
            // unknown elements fall back to ToString.
            if (!(waarde is IEnumerable lijst)) return waarde.ToString();
            return "[" + string.Join(" ", lijst.Cast<object>().Select(x => x is DhEigenschap e ? e.Naam + ":" + e.WaardeAlsString
                : x is DhWuidInformatie i ? i.WUIDAlsString.Length + " tekens, " + i.AantalEigenschappen() + " eigenschappen"
                : x is DhMeetwaarde m ? m.GemetenWaardeAlsString + " (" + m.AantalPAIDs() + " PAIDs)"
                : x is System.Collections.Generic.KeyValuePair<string, string> kv ? kv.Key + ":" + kv.Value : x.ToString())) + "]";
        }
    }
}
