/*
 * Carries a list of WUID information entries and an error text. Write sends the count, each
 * DhWuidInformatie in its own format, then the error text. Read follows the same order and
 * replaces the list with newly read entries.
 */
using System. Collections. Generic;
using System.Runtime.InteropServices;
using System.IO;

using LorsaLin;
using IDhBerichtenService;

namespace DhBerichtenService
{
    [Guid("68F1EA4E-4EB5-49D3-A2FB-CB692A74D3BF")]
    [ClassInterface(ClassInterfaceType.None)]
    public class DhBerichtWuidInformatieNaarApplicatie : DhBerichtDBBNaarApplicatie, IDhBerichtWuidInformatieNaarApplicatie
    {
        byte[] mWUID = new byte[0];

        [ComVisible(false)]
        public List<DhWuidInformatie> WuidsMetInformatie { get; set; }
        public string Foutmelding { get; set; }

        public DhBerichtWuidInformatieNaarApplicatie()
        {
            WuidsMetInformatie = new List<DhWuidInformatie>();
            // Starts empty because Write passes Foutmelding straight to
            // BinaryWriter.Write(string), which does not accept null.
            Foutmelding = "";
        }

        public override void Write(BinaryWriter Bestand)
        {
            base.Write(Bestand);

            Bestand.Write(WuidsMetInformatie.Count);

            foreach (var wuidInformatie in WuidsMetInformatie)
            {
                wuidInformatie.Write(Bestand);
            }

            Bestand.Write(Foutmelding);
        }

        public override void Read(BinaryReader Bestand)
        {
            base.Read(Bestand);

            int aantalWuidInformatieObjecten = Bestand.ReadInt32();

            // A new list replaces the old one, so entries from an earlier read or from the
            // constructor do not survive.
            WuidsMetInformatie = new List<DhWuidInformatie>();
            for (int i = 0; i < aantalWuidInformatieObjecten; i++)
            {
                DhWuidInformatie wuidInformatie = new DhWuidInformatie();
                wuidInformatie.Read(Bestand);
                WuidsMetInformatie.Add(wuidInformatie);
            }

            Foutmelding = Bestand.ReadString();
        }

        public int AantalWuidsMetInformatie()
        {
            return WuidsMetInformatie.Count;
        }

        public DhWuidInformatie GeefWuidInformatie(int n)
        {
            // Out-of-range indexes return null instead of throwing; with one entry, only n = 0
            // gives a result.
            if (n < 0 || n >= AantalWuidsMetInformatie())
            {
                return null;
            }
            else
            {
                return WuidsMetInformatie[n];
            }
        }
    }
}
