/*
 * Sends each message type of DhBerichtenService through the byte form a window receives with
 * WM_COPYDATA and reads it back. Bytes serialises a message with SchrijfBericht, and Verpak puts
 * the signature before the body and wraps both in unmanaged memory as a COPYDATASTRUCT. Ontvang
 * then passes that pointer to LeesDitBericht on a fresh service. Other cases check single fields,
 * the rejection of foreign data, the registrant list kept by DhBericht, and sending while no DBB
 * can be found, retried through ZonderDbb.
 */
using System;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using DhBerichtenService;
using DhGeometrie;
using Microsoft.VisualStudio.TestTools.UnitTesting;

namespace Dh.Tests.DhBerichtenService018
{
    [TestClass]
    public class BerichtenTests
    {
        /// <summary>
        /// A fixed 24-character WUID text, used so the value sent and the value read back can be
        /// compared.
        /// </summary>
        const string Wuid = "BAAAAAAACAAAAAAADAAAAAAA";

        /// <summary>
        /// Mirrors the Win32 COPYDATASTRUCT: pointer-sized dwData, int cbData and pointer lpData,
        /// kept in this order by the sequential layout; dwData stays zero here.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        struct KopieData { public IntPtr dwData; public int cbData; public IntPtr lpData; }

        /// <summary>
        /// The cast assumes SchrijfBericht writes into a MemoryStream; ToArray returns every
        /// written byte regardless of the stream position.
        /// </summary>
        static byte[] Bytes(DhBericht bericht) => ((MemoryStream)DhBericht.SchrijfBericht(bericht).BaseStream).ToArray();

        /// <summary>What a window receives as lParam of WM_COPYDATA: signature and body, as DhBerichtAPI.SendMessage sends it.</summary>
        static IntPtr Verpak(byte[] body, byte[] handtekening = null)
        {
            // The 16 bytes of the signature Guid come first, unless a replacement is passed to
            // simulate a foreign or short signature.
            byte[] data = (handtekening ?? DhBerichtAPI.Handtekening.ToByteArray()).Concat(body).ToArray();
            var cd = new KopieData { cbData = data.Length, lpData = Marshal.AllocHGlobal(data.Length) };
            Marshal.Copy(data, 0, cd.lpData, data.Length);
            // A second unmanaged block holds the structure itself; its address plays the role of
            // lParam.
            IntPtr p = Marshal.AllocHGlobal(Marshal.SizeOf(cd));
            Marshal.StructureToPtr(cd, p, false);
            return p;
        }

        /// <summary>
        /// A new service reads the message, so no state of the service that built it is involved.
        /// </summary>
        static DhBericht Ontvang(DhBericht bericht) => new DhBerichtenService.DhBerichtenService().LeesDitBericht(Verpak(Bytes(bericht)));

        /// <summary>
        /// Mono's process list also holds processes that ended a moment ago, whose name can no longer be read;
        /// while other programs start and end, the search for the DBB may take a few attempts.
        /// </summary>
        static T ZonderDbb<T>(Func<T> actie)
        {
            // Attempts 1 to 49 swallow InvalidOperationException and wait 100 ms each. On attempt
            // 50 the filter is false and the exception escapes, so the total wait is at most about
            // 4.9 s; other exceptions pass through at once.
            for (int poging = 1; ; poging++)
                try { return actie(); }
                catch (InvalidOperationException) when (poging < 50) { System.Threading.Thread.Sleep(100); }
        }

        [TestMethod]
        public void ElkeBerichtsoort_HeenEnTerug()
        {
            var service = new DhBerichtenService.DhBerichtenService();
            var zoek = service.NewDhBerichtZoekOpdrachtSolradexNaarDBB();
            zoek.VoegZoektermToe("kozijn");
            zoek.VoegDeelObjectGuidToe(Guid.NewGuid().ToString());
            zoek.WUIDAlsString = Wuid;
            zoek.VrijTekenenIndex = 3;
            var wijzig = service.NewDhBerichtWijzigWuidVerzoekNaarDBB();
            wijzig.VoegEigenschapToe(service.NewDhEigenschapMetWaarde("Breedte", "Getal", "1200"));
            var informatie = new DhWuidInformatie { WUIDAlsString = Wuid, Foutmelding = "onbekend" };
            informatie.VoegEigenschapToe(service.NewDhEigenschapMetWaarde("Kleur", "Tekst", "wit"));
            var verzoek = service.NewDhBerichtWuidInformatieVerzoekNaarDBB();
            verzoek.VoegWuidInformatieToe(informatie);
            var antwoord = new DhBerichtWuidInformatieNaarApplicatie();
            antwoord.WuidsMetInformatie.Add(informatie);
            var meting = service.NewDhBerichtDBBMeetResultaatNaarDBB();
            // One measured value with a PAID, so the list nested inside a measurement is
            // serialised too.
            meting.VoegMeetWaardeToe(service.NewDhMeetwaarde(3.5, "3,5 m", new DhGeInhoud()));
            meting.GeefMeetwaarde(0).VoegPAIDToe("p1");
            var model = service.NewDhBerichtModelNaarDBB();
            var specifiek = service.NewDhModelObjectSpecifiek();
            specifiek.BouwObjectType = "wand";
            model.VoegObjectToe(specifiek);
            // The é checks that non-ASCII text survives the round trip.
            var revit = new DhBerichtPlaatsingNaarRevit { BIMDataAlsString = "<bim>é</bim>", PlaatsingsActie = DhBerichtPlaatsingNaarRevit.eRevitPlaatsingsActie.BeamPlacing, KeyNote = "28.10" };

            // Equal type, equal SessieID and equal re-serialised bytes mean every written field
            // came back; the message argument names the failing type.
            foreach (DhBericht bericht in new DhBericht[] { zoek, wijzig, verzoek, antwoord, meting, model, revit,
                new DhBerichtRegistreerBijDBB { Registrant = (IntPtr)77, Project = "p" }, new DhBerichtPlaatsingNaarWoordpoort { Inhoud = "tekst" },
                new DhBerichtPlaatsingNaarKnaakbaak { Inhoud = "k" }, new DhBerichtPlaatsingNaarAlfa(), new DhBerichtMeetVerzoekNaarCAD { TeMetenEigenschap = "lengte" } })
            {
                DhBericht terug = Ontvang(bericht);
                Assert.AreEqual(bericht.GetType(), terug.GetType());
                Assert.AreEqual(bericht.SessieID, terug.SessieID);
                CollectionAssert.AreEqual(Bytes(bericht), Bytes(terug), bericht.GetType().Name);
            }
            var zoekTerug = (DhBerichtZoekOpdrachtSolradexNaarDBB)Ontvang(zoek);
            Assert.AreEqual("kozijn|3|" + Wuid + "|" + zoek.DeelObjectGuidAlsString(0), zoekTerug.Zoekterm(0) + "|" + zoekTerug.VrijTekenenIndex + "|" + zoekTerug.WUIDAlsString + "|" + zoekTerug.DeelObjectGuidAlsString(0));
            Assert.AreEqual("wit", ((DhBerichtWuidInformatieNaarApplicatie)Ontvang(antwoord)).GeefWuidInformatie(0).GeefEigenschap(0).WaardeAlsString);
            Assert.AreEqual("p1", ((DhBerichtMeetResultaatNaarDBB)Ontvang(meting)).GeefMeetwaarde(0).GeefPAID(0));
            Assert.AreEqual("<bim>é</bim>", ((DhBerichtPlaatsingNaarRevit)Ontvang(revit)).BIMDataAlsString);
        }

        [TestMethod]
        public void WuidAntwoord_BrengtDeFoutmeldingMee()
        {
            var antwoord = new DhBerichtWuidNaarApplicatie { WUIDAlsString = Wuid, Foutmelding = "niet gevonden" };
            Assert.AreEqual("niet gevonden", ((DhBerichtWuidNaarApplicatie)Ontvang(antwoord)).Foutmelding);
        }

        [TestMethod]
        public void Model_NieuweObjectenZonderTypeEnBeschrijving()
        {
            var service = new DhBerichtenService.DhBerichtenService();
            var model = service.NewDhBerichtModelNaarDBB();
            var specifiek = service.NewDhModelObjectSpecifiek();
            specifiek.OpbouwItems["laag"] = service.NewDhModelObjectAbstract();
            model.VoegObjectToe(specifiek);
            model.VoegObjectToe(service.NewDhModelObjectAbstract());
            var terug = (DhBerichtModelNaarDBB)Ontvang(model);
            // Objects whose type and description were never set come back as empty strings, not
            // null, and the nested build-up entry does not stop the read.
            Assert.AreEqual("", ((DhModelObjectSpecifiek)terug.Objecten[0]).BouwObjectType);
            Assert.AreEqual("", ((DhModelObjectAbstract)terug.Objecten[1]).Beschrijving);
        }

        [TestMethod]
        public void VreemdeBerichten_WordenNietGelezen()
        {
            var service = new DhBerichtenService.DhBerichtenService();
            byte[] handtekening = DhBerichtAPI.Handtekening.ToByteArray();
            // Flipping the lowest bit of index 15, the last of the 16 signature bytes, is enough
            // for the message to be ignored.
            handtekening[15] ^= 1;
            Assert.IsNull(service.LeesDitBericht(Verpak(Bytes(new DhBerichtWuidNaarApplicatie()), handtekening)));
            // Fourteen bytes are shorter than the 16-byte signature and also give null.
            Assert.IsNull(service.LeesDitBericht(Verpak(new byte[0], new byte[14])));
            var stroom = new MemoryStream();
            var schrijver = new BinaryWriter(stroom);
            // BinaryWriter writes the name with a length prefix and the number as four bytes; an
            // unknown type name followed by 1 gives null.
            schrijver.Write("DhBerichtOnbekend");
            schrijver.Write(1);
            Assert.IsNull(service.LeesDitBericht(Verpak(stroom.ToArray())));
            // SetLength(0) also moves the position back to 0, so the next writes start a new body;
            // a known name followed by 2 throws DhException instead of returning null.
            stroom.SetLength(0);
            schrijver.Write("DhBerichtWuidNaarApplicatie");
            schrijver.Write(2);
            Assert.ThrowsException<LorsaLin.DhException>(() => service.LeesDitBericht(Verpak(stroom.ToArray())));
        }

        [TestMethod]
        public void Aanmelding_RegistreertHetVensterBijDeDbb()
        {
            var venster = (IntPtr)4242;
            // Reading a registration also applies it: the handle joins the registrant list for
            // DhACAD, and the project becomes the active CAD project. The sign-off message sets no
            // sender, yet it removes the handle from the DhACAD list.
            Ontvang(new DhBerichtRegistreerBijDBB { Afzender = ePostAdres.DhACAD, IsDitAanmelden = true, Registrant = venster, Project = "woning" });
            CollectionAssert.Contains(DhBericht.GeefRegistranten(ePostAdres.DhACAD), venster);
            Assert.AreEqual("woning", DhBericht.GeefActiefCADProject());
            Ontvang(new DhBerichtRegistreerBijDBB { IsDitAanmelden = false, Registrant = venster });
            CollectionAssert.DoesNotContain(DhBericht.GeefRegistranten(ePostAdres.DhACAD), venster);
        }

        [TestMethod]
        public void ZonderDbb_GeenAanmeldingEnBerichtWacht()
        {
            var service = new DhBerichtenService.DhBerichtenService();
            // With no DBB found, signing on returns false, the file request's Verstuur returns
            // true and waiting for an answer returns null. The Form only supplies a real window
            // handle and is disposed afterwards.
            Assert.IsFalse(ZonderDbb(() => service.MeldJeAanBijDBB((IntPtr)1, (int)ePostAdres.DhRevit)));
            Assert.IsTrue(ZonderDbb(() => service.NewDhBerichtBestandVerzoekNaarDBB().Verstuur()));
            using (var form = new System.Windows.Forms.Form())
                Assert.IsNull(ZonderDbb(() => service.NewDhBerichtEigenschapVerzoekNaarDBB().VerstuurEnWachtOpAntwoord(form.Handle, ePostAdres.DhRevit)));
        }
    }
}
