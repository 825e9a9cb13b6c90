/*
 * Carries a measurement result from an application back to DBB: file name, success status, import
 * progress and a list of DhMeetwaarde values. Write emits the base fields, then those three
 * scalars with enums as Int32, the value count and each value; Read mirrors that order, creating
 * each DhMeetwaarde and letting it read its own bytes.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.IO;
using IDhBerichtenService;

namespace DhBerichtenService
{
    [Guid("EE5315E0-8AF3-4191-9AB0-1A1B8644C493")]
    [ClassInterface(ClassInterfaceType.None)]
    public class DhBerichtMeetResultaatNaarDBB : DhBerichtApplicatieNaarDBB, IDhBerichtMeetResultaatNaarDBB
    {
        [Guid("533128C8-D29A-4AA9-8351-6489F4D94DDF")]
        public enum eMetingGelukt
        {
            DhKanNietsMeten    =     0,
            DhAfgebroken       =     1,
            DhMetingGelukt     =     100,
            /// <summary>
            /// These names are aliases, so JA, Ok and metingGelukt all equal 100 and NEE equals 0;
            /// only the three numbers 0, 1 and 100 are distinct.
            /// </summary>
            JA = DhMetingGelukt, Ok = DhMetingGelukt, metingGelukt = DhMetingGelukt, NEE = DhKanNietsMeten
        }
        [Guid("ADDC479B-36AC-46E2-AECB-D59498189DCE")]
        public enum eMetingImporteerVoortgang
        {
            DhGeenImporteerMeting = 0,
            DhMetingVoortgangMeer = 1,
            DhMetingVoortgangKlaar = 2,
            STARTGEGEVENS = 3
        }

        public string Bestandsnaam { get; set; }
        public eMetingGelukt MetenGelukt { get; set; }
        public eMetingImporteerVoortgang MetingImporteerVoortgang { get; set; }
        List<DhMeetwaarde> mMeetwaarden;

        /// <summary>
        /// constructor
        /// </summary>
        public DhBerichtMeetResultaatNaarDBB()
        {
            Meetwaarden = new List<DhMeetwaarde>();
        }

        /// <summary>
        /// De inhoud vq het bericht bijwerken
        /// </summary>
        /// <param name="Bestand"></param>
        public override void Write(BinaryWriter Bestand)
        {
            base.Write(Bestand);
            Bestand.Write(Bestandsnaam ?? "");
            Bestand.Write((int)MetenGelukt);
            Bestand.Write((int)MetingImporteerVoortgang);
            Bestand.Write(mMeetwaarden.Count);
            foreach(DhMeetwaarde mw in this.Meetwaarden)
                mw.Write(Bestand);
        }

        /// <summary>
        /// De inhoud lezen
        /// </summary>
        /// <param name="Bestand"></param>
        public override void Read(BinaryReader Bestand)
        {
            base.Read(Bestand);
            Bestandsnaam = Bestand.ReadString();
            MetenGelukt = (eMetingGelukt)Bestand.ReadInt32();
            MetingImporteerVoortgang = (eMetingImporteerVoortgang)Bestand.ReadInt32();
            Int32 cnt = Bestand.ReadInt32();
            for (Int32 i = 0; i < cnt; i++)
            {
                DhMeetwaarde Meetwaarde = new DhMeetwaarde();
                Meetwaarde.Read(Bestand);
                // Values are appended to the list created by the constructor, so Read expects an
                // instance with no values yet.
                VoegMeetWaardeToe(Meetwaarde);
            }
        }

        public void VoegMeetWaardeToe(DhMeetwaarde Meetwaarde)
        {
            this.mMeetwaarden.Add(Meetwaarde);
        }
        public int AantalMeetwaardes()
        {
            return this.mMeetwaarden.Count;
        }
        public DhMeetwaarde GeefMeetwaarde(int n)
        {
            // Indexes at or past the count return null, e.g. with 3 values n = 3 gives null; a
            // negative n still reaches the list indexer and throws.
            if (n >= AantalMeetwaardes()) return null;
            return Meetwaarden[n];
        }
        /// <summary>
        /// Hidden from COM, so COM callers go through VoegMeetWaardeToe, AantalMeetwaardes and
        /// GeefMeetwaarde instead.
        /// </summary>
        [ComVisible(false)]
        public List<DhMeetwaarde> Meetwaarden
        {
            get { return this.mMeetwaarden; }
            set { this.mMeetwaarden = value; }
        }


    }
}
