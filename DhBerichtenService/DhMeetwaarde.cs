using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;
using LorsaLin;
using DhGeometrie;
using IDhBerichtenService;

namespace DhBerichtenService
{
    /// <summary>
    /// One measured value: as number and as text, with the measured geometry, the kind of value,
    /// the elements measured (PAIDs) and the WUID of the object.
    /// </summary>
    [Guid("8182181C-42C2-4384-980B-5D814875DB17")]
    [ClassInterface(ClassInterfaceType.None)]
    public class DhMeetwaarde : IDhMeetwaarde
    {
        public double GemetenWaardeAlsDouble { get; set; }
        public string GemetenWaardeAlsString { get; set; }
        public DhGeInhoud Inhoud { get; set; }
        public DhBerichtMeetVerzoekNaarApplicatie.eTeMetenWaarde TeMetenWaarde { get; set; }
        [ComVisible(false)]
        public List<string> PAIDs { get; set; }
        public string WUID { get; set; }
        public string Naam { get; set; }
        /// <summary>
        /// The version of the stored measurement (003's sums of measurements write it).
        /// </summary>
        public int Versie { get; set; } = 1;

        public DhMeetwaarde()
        {
            GemetenWaardeAlsString = "";
            PAIDs = new List<string>();
            WUID = "";
        }

        /// <summary>
        /// Only geometry content (DhGeInhoud) is kept; another object gives no content.
        /// </summary>
        public DhBasisObject InhoudAlsBasisObject
        {
            get { return Inhoud; }
            set { Inhoud = value as DhGeInhoud; }
        }

        /// <summary>
        /// Stream layout: number, text, kind, WUID, Int32 count and PAIDs, then a presence flag and
        /// the content.
        /// </summary>
        public void Write(BinaryWriter Bestand)
        {
            Bestand.Write(GemetenWaardeAlsDouble);
            Bestand.Write(GemetenWaardeAlsString ?? "");
            Bestand.Write((int)TeMetenWaarde);
            Bestand.Write(WUID ?? "");
            Bestand.Write(PAIDs.Count);
            foreach (string paid in PAIDs)
                Bestand.Write(paid ?? "");
            Bestand.Write(Inhoud != null);
            if (Inhoud != null)
                ((DhBasisObject)Inhoud).Write(Bestand);
        }

        public void Read(BinaryReader Bestand)
        {
            GemetenWaardeAlsDouble = Bestand.ReadDouble();
            GemetenWaardeAlsString = Bestand.ReadString();
            TeMetenWaarde = (DhBerichtMeetVerzoekNaarApplicatie.eTeMetenWaarde)Bestand.ReadInt32();
            WUID = Bestand.ReadString();
            int aantal = Bestand.ReadInt32();
            PAIDs = new List<string>();
            for (int i = 0; i < aantal; i++)
                PAIDs.Add(Bestand.ReadString());
            Inhoud = null;
            if (Bestand.ReadBoolean())
            {
                Inhoud = new DhGeInhoud();
                ((DhBasisObject)Inhoud).Read(Bestand);
            }
        }

        public int AantalPAIDs()
        {
            return PAIDs.Count;
        }

        public string GeefPAID(int n)
        {
            return PAIDs[n];
        }

        public void VoegPAIDToe(string paidWaarde)
        {
            PAIDs.Add(paidWaarde);
        }
    }
}
