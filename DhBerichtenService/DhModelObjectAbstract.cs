/*
 * Holds a model object with a number, a description, text properties keyed by name, and a list of
 * numbers of the objects it belongs to. Write sends the number, the description, the property
 * count and key-value pairs, then the HoortBij count and numbers. Read consumes them in the same
 * order.
 */
using System. Collections. Generic;
using System.Runtime.InteropServices;
using System.IO;

using IDhBerichtenService;

namespace DhBerichtenService
{
    [Guid("69CC7B99-5D15-4AC3-8EB1-70471301CE5C")]
    [ClassInterface(ClassInterfaceType.None)]
    public class DhModelObjectAbstract : IDhModelObjectAbstract, IDhModelObject
    {
        public string Beschrijving { get; set; }
        public int Nummer { get; set; }
	    
        [ComVisible(false)]
        public Dictionary<string, string> Eigenschappen { get; set; }

        [ComVisible(false)]
        public List<int> HoortBij { get; set; }

        public DhModelObjectAbstract()
        {
            Eigenschappen = new Dictionary<string, string>();
            HoortBij = new List<int>();
        }

        public void VoegToeEigenschapen(string naam, string waarde)
        {
            // Indexer assignment replaces the value for an existing name instead of throwing on a
            // duplicate.
            Eigenschappen[naam] = waarde;
        }

        public void VoegToeHoortBij(int i)
        {
            HoortBij.Add(i);
        }

        public void Read(BinaryReader Bestand)
        {
            Nummer = Bestand.ReadInt32();
            Beschrijving = Bestand.ReadString();

            {
                // Read adds into the existing dictionary and list, so it expects a fresh instance.
                // If a key repeats in the stream, the last value wins.
                int aantalEigenschappen = Bestand.ReadInt32();
                for (int i = 0; i < aantalEigenschappen; i++)
                {
                    string sleutel = Bestand.ReadString();
                    Eigenschappen[sleutel] = Bestand.ReadString();
                }
            }

            {
                int aantalCorresponderend = Bestand.ReadInt32();
                for (int i = 0; i < aantalCorresponderend; i++)
                {
                    HoortBij.Add(Bestand.ReadInt32());
                }
            }
        }

        public void Write(BinaryWriter Bestand)
        {
            Bestand.Write(Nummer);
            // A null description is written as empty, so BinaryWriter.Write(string) never gets
            // null and Read returns empty text.
            Bestand.Write(Beschrijving ?? string.Empty);
            Bestand.Write(Eigenschappen.Keys.Count);
            foreach (var sleutel in Eigenschappen.Keys)
            {
                Bestand.Write(sleutel);
                Bestand.Write(Eigenschappen[sleutel]);
            }
            Bestand.Write(HoortBij.Count);
            foreach (var i in HoortBij)
            {
                Bestand.Write(i);
            }
        }
    }
}
