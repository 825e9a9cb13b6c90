/*
 * Sends a set of model objects, each either abstract or specific. Write puts a flag before every
 * object to say which kind it is. Read uses that flag to build the matching class before that
 * object reads its own fields. RelateerObjecten links objects by their numbers.
 */
using System. Collections. Generic;
using System.Runtime.InteropServices;
using System.Linq;

using IDhBerichtenService;

namespace DhBerichtenService
{
    [Guid("3AAD41B2-D7F5-4D09-B302-80E94E412EBA")]
    [ClassInterface(ClassInterfaceType.None)]
    public class DhBerichtModelNaarDBB : DhBerichtApplicatieNaarDBB, IDhBerichtModelNaarDBB
    {
        public List<IDhModelObject> Objecten { get; set; }

        public DhBerichtModelNaarDBB()
        {
            Objecten = new List<IDhModelObject>();
        }

        public override void Write(System.IO.BinaryWriter Bestand)
        {
            base.Write(Bestand);

            Bestand.Write(Objecten.Count);
            foreach (var modelObject in Objecten)
            {
                bool isSpecifiekModelObject = modelObject is IDhModelObjectSpecifiek;
                // True, for any object implementing IDhModelObjectSpecifiek, makes Read build a
                // DhModelObjectSpecifiek; false makes it build a DhModelObjectAbstract.
                Bestand.Write(isSpecifiekModelObject);
                modelObject.Write(Bestand);
            }
        }

        public override void Read(System.IO.BinaryReader Bestand)
        {
            base.Read(Bestand);

            int aantalModelObjecten = Bestand.ReadInt32();
            for (int i = 0; i < aantalModelObjecten; i++)
            {
                IDhModelObject modelObject;
                bool isSpecifiekModelObject = Bestand.ReadBoolean();
                if (!isSpecifiekModelObject)
                {
                    modelObject = new DhModelObjectAbstract();
                }
                else
                {
                    modelObject = new DhModelObjectSpecifiek();
                }

                modelObject.Read(Bestand);
                // Objects are appended to the existing list, which the constructor leaves empty.
                Objecten.Add(modelObject);
            }
        }

        public void VoegObjectToe(IDhModelObject modelObject)
        {
            Objecten.Add(modelObject);
        }

        public void RelateerObjecten(int ouder, int kind)
        {
            // Only the first object whose Nummer equals ouder is used; if none matches, nothing
            // happens. With objects numbered 4 and 7, RelateerObjecten(4, 7) adds 7 to the
            // HoortBij list of object 4.
            IDhModelObject parent = Objecten.Where(i => i.Nummer == ouder).FirstOrDefault();
            if (parent != null)
            {
                parent.VoegToeHoortBij(kind);
            }
        }
    }
}
