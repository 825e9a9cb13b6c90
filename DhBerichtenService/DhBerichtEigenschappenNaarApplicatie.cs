/*
 * Carries a list of properties and an error text. Write sends the count, each DhEigenschap in its
 * own format, then the error text. Read follows the same order and replaces the list with newly
 * built entries. Indexed access returns null outside the list.
 */
using System. Collections. Generic;
using System.Runtime.InteropServices;
using System.IO;

using IDhBerichtenService;

namespace DhBerichtenService
{
    [Guid("A0D89170-81E0-4113-B6D0-963C3B630246")]
    [ClassInterface(ClassInterfaceType.None)]
    public class DhBerichtEigenschappenNaarApplicatie : DhBerichtDBBNaarApplicatie, IDhBerichtEigenschappenNaarApplicatie
    {
        List<DhEigenschap> mEigenschappen;
        string mFoutmelding;

        [ComVisible(false)]
        public List<DhEigenschap> Eigenschappen
        {
            get { return mEigenschappen; }
            set { mEigenschappen = value; }
        }

        public string Foutmelding
        {
            get { return mFoutmelding; }
            set { mFoutmelding = value; }
        }

        public DhBerichtEigenschappenNaarApplicatie()
        {
            Eigenschappen = new List<DhEigenschap>();
            // Starts as an empty text, which Write can send as is; BinaryWriter.Write(string) does
            // not accept null.
            Foutmelding = "";
        }

        public override void Write(BinaryWriter Bestand)
        {
            base.Write(Bestand);

            Bestand.Write(Eigenschappen.Count);

            foreach (DhEigenschap eig in Eigenschappen)
            {
                eig.Write(Bestand);
            }

            Bestand.Write(Foutmelding);
        }

        public override void Read(BinaryReader Bestand)
        {
            base.Read(Bestand);

            int aantalEigenschappen = Bestand.ReadInt32();

            // A new list replaces any earlier one, so reading into a used instance does not keep
            // old entries.
            Eigenschappen = new List<DhEigenschap>();
            for (int i = 0; i < aantalEigenschappen; i++)
            {
                DhEigenschap eigenschap = new DhEigenschap();
                eigenschap.Read(Bestand);
                Eigenschappen.Add(eigenschap);
            }

            Foutmelding = Bestand.ReadString();
        }

        public int AantalEigenschappen()
        {
            return Eigenschappen.Count;
        }

        public DhEigenschap GeefEigenschap(int n)
        {
            // Indexes below zero, or at or past the count, return null. With two entries, n = 2
            // gives null and n = 1 gives the second entry.
            if (n < 0 || n >= AantalEigenschappen())
            {
                return null;
            }
            else
            {
                return Eigenschappen[n];
            }
        }
    }
}
