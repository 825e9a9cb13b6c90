/*
 * Holds a model object with a number, an object type, text maps of sub-objects and properties, a
 * list of the numbers it belongs to, and named nested model objects that may themselves be
 * abstract or specific. Write and Read share one order: number, type, sub-objects, properties,
 * HoortBij, then the nested items. Each nested item is written as its key, a kind flag and its own
 * data. Nesting therefore recurses through the Write and Read of this class to any depth.
 */
using System. Collections. Generic;
using System.Runtime.InteropServices;
using System.IO;

using IDhBerichtenService;

namespace DhBerichtenService
{
    [Guid("76F2650E-1FB3-458B-A0AC-D47785D2237A")]
    [ClassInterface(ClassInterfaceType.None)]
    public class DhModelObjectSpecifiek : IDhModelObjectSpecifiek, IDhModelObject
    {
        
		[ComVisible(false)]
        public Dictionary<string, IDhModelObject> OpbouwItems { get; set; }
        
		[ComVisible(false)]
        public Dictionary<string, string> DeelObjecten { get; set; }
        
		[ComVisible(false)]
        public Dictionary<string, string> Eigenschappen { get; set; }
       
        [ComVisible(false)]
        public List<int> HoortBij { get; set; }

        public string BouwObjectType { get; set; }
        public int Nummer { get; set; }

        public DhModelObjectSpecifiek()
        {
            DeelObjecten = new Dictionary<string, string>();
            Eigenschappen = new Dictionary<string, string>();
            OpbouwItems = new Dictionary<string, IDhModelObject>();
            HoortBij = new List<int>();
        }

        public void Write(BinaryWriter Bestand)
        {
            Bestand.Write(Nummer);
            // A null type is written as empty, since BinaryWriter.Write(string) does not accept
            // null.
            Bestand.Write(BouwObjectType ?? string.Empty);

            Bestand.Write(DeelObjecten.Keys.Count);
            foreach (string sleutel in DeelObjecten.Keys)
            {
                Bestand.Write(sleutel);
                Bestand.Write(DeelObjecten[sleutel]);
            }

            Bestand.Write(Eigenschappen.Keys.Count);
            foreach (string sleutel in Eigenschappen.Keys)
            {
                Bestand.Write(sleutel);
                Bestand.Write(Eigenschappen[sleutel]);
            }

            Bestand.Write(HoortBij.Count);
            foreach (int i in HoortBij)
            {
                Bestand.Write(i);
            }

            Bestand.Write(OpbouwItems.Count);
            foreach (var sleutel in OpbouwItems.Keys)
            {
                Bestand.Write(sleutel);
                // True, for any IDhModelObjectSpecifiek, makes Read build a
                // DhModelObjectSpecifiek; false makes it build a DhModelObjectAbstract.
                bool isSpecifiekModelObject = OpbouwItems[sleutel] is IDhModelObjectSpecifiek;
                Bestand.Write(isSpecifiekModelObject);
                OpbouwItems[sleutel].Write(Bestand);
            }
        }

        public void Read(BinaryReader Bestand)
        {
            Nummer = Bestand.ReadInt32();
            BouwObjectType = Bestand.ReadString();

            {
                // Each section starts with its Int32 count. Read adds into the collections the
                // constructor created, so it expects a fresh instance.
                int aantalDeelObjecten = Bestand.ReadInt32();
                for (int i = 0; i < aantalDeelObjecten; i++)
                {
                    string sleutel = Bestand.ReadString();
                    // A repeated key in the stream overwrites the earlier value here, unlike
                    // OpbouwItems further down.
                    DeelObjecten[sleutel] = Bestand.ReadString();
                }
            }

            {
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

            {
                int aantalModelObjecten = Bestand.ReadInt32();
                for (int i = 0; i < aantalModelObjecten; i++)
                {
                    string sleutel = Bestand.ReadString();
                    IDhModelObject modelObject;
                    bool isSpecifiekModelObject = Bestand.ReadBoolean();
                    if (!isSpecifiekModelObject)
                    {
                        modelObject = new DhModelObjectAbstract();
                    } else
                    {
                        modelObject = new DhModelObjectSpecifiek();
                    }

                    modelObject.Read(Bestand);
                    // Add throws ArgumentException for a key that is already present, so a stream
                    // that names the same nested item twice fails.
                    OpbouwItems.Add(sleutel, modelObject);
                }
            }
        }

        public void VoegToeEigenschapen(string naam, string waarde)
        {
            Eigenschappen[naam] = waarde;
        }

        public void VoegToeDeelObject(string doType, string doNaam)
        {
            // Entries are keyed by sub-object type, so a second name for the same type replaces
            // the first.
            DeelObjecten[doType] = doNaam;
        }

        public void VoegToeOpbouwItem(string naam, IDhModelObject item)
        {
            // Indexer assignment replaces an existing item of that name, where the Add in Read
            // would throw.
            OpbouwItems[naam] = item;
        }

        public void VoegToeHoortBij(int i)
        {
            HoortBij.Add(i);
        }

    }
}
