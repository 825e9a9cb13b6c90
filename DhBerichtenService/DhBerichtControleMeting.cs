/*
 * Holds one measurement in a check order: a list of PAID strings plus what to measure, reusing the
 * enums nested in DhBerichtMeetVerzoekNaarApplicatie, and converts it to and from a binary stream.
 * Write and Read must keep the same field order: PAID count, each PAID, the two enum values as
 * Int32, then the property string.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.IO;
using IDhBerichtenService;


namespace DhBerichtenService
{
    [Guid("4126E844-2706-42B9-9F36-2A0B656F0BF2")]
    [ClassInterface(ClassInterfaceType.None)]
    public class DhBerichtControleMeting : IDhBerichtControleMeting
    {
        private List<string> mPAID;

        public DhBerichtControleMeting()
        {
            this.mPAID = new List<string>();
        }

        public void Write(BinaryWriter Bestand)
        {
            // PAIDs builds a new array from the list, so the count written always matches the
            // number of strings that follow.
            Bestand.Write(this.PAIDs.Length);
            foreach(string paid in PAIDs)
                Bestand.Write(paid ?? "");
            Bestand.Write((int)TeMetenWaarde);
            Bestand.Write((int)TeMetenWaardeType);
            Bestand.Write(TeMetenEigenschap ?? "");
        }

        public void Read(BinaryReader Bestand)
        {
            Int32 aantal = Bestand.ReadInt32();
            for(Int32 i = 0; i < aantal; i++)
                VoegPAIDToe(Bestand.ReadString());

            // Enum values travel as their position number, so reordering the nested enums changes
            // what existing streams decode to.
            this.TeMetenWaarde = (DhBerichtMeetVerzoekNaarApplicatie.eTeMetenWaarde)Bestand.ReadInt32();
            this.TeMetenWaardeType = (DhBerichtMeetVerzoekNaarApplicatie.eTeMetenWaardeType)Bestand.ReadInt32();
            TeMetenEigenschap = Bestand.ReadString();
        }


        public string TeMetenEigenschap  { get; set; }

        public DhBerichtMeetVerzoekNaarApplicatie.eTeMetenWaarde TeMetenWaarde { get; set; }

        public DhBerichtMeetVerzoekNaarApplicatie.eTeMetenWaardeType TeMetenWaardeType { get; set; }

        public string[] PAIDs
        {
            get
            {
                return mPAID.ToArray();
            }

        }
        public int AantalPAIDs()
        {
            return this.mPAID.Count;
        }


        /// <summary>
        /// An out-of-range n throws from the List indexer; there is no null fallback here.
        /// </summary>
        public string GeefPAID(int n)
        {
            return this.mPAID[n];
        }
        public void VoegPAIDToe(string paidWaarde)
        {
            mPAID.Add(paidWaarde);

        }

    }
}
