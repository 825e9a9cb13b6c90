/*
 * Holds one named property with an optional value, a unit and a type text. It writes them in a
 * fixed order: name, a flag for whether a value exists, the value when present, unit, then type
 * text.
 */
using System;
using System.IO;
using System.Runtime.InteropServices;
using LorsaLin;
using IDhBerichtenService;

namespace DhBerichtenService
{
    [Guid("BE54FB6B-641D-4E34-8A66-32CDFF17235C")]
    [ClassInterface(ClassInterfaceType.None)]
    public class DhEigenschap : IDhEigenschap
    {
        public string Naam { get; set; }
        public object Waarde { get; set; }
        public string Eenheid { get; set; }
        public string Waardetype { get; set; }

        public DhEigenschap()
        {
            Naam = "";
            Eenheid = "";
            Waardetype = "";
        }

        public void Write(BinaryWriter Bestand)
        {
            Bestand.Write(Naam);
            Bestand.Write(Waarde != null);
            if (Waarde != null)
            {
                // The type passed on comes from the value itself through DhWaarde.WaardeToType,
                // not from the Waardetype text.
                DhWaarde.WriteObject(Bestand, DhWaarde.WaardeToType(Waarde), Waarde, false);
            }
            Bestand.Write(Eenheid);
            Bestand.Write(Waardetype);
        }

        public void Read(BinaryReader Bestand)
        {
            Naam = Bestand.ReadString();
            // When the flag is false, Waarde keeps whatever it held, which is null for a new
            // instance.
            if (Bestand.ReadBoolean())
            {
				eItemWaardeType ItemType;
				Waarde = DhWaarde.ReadObject(Bestand, false, out ItemType);
            }
            Eenheid = Bestand.ReadString();
            Waardetype = Bestand.ReadString();
        }

        public string WaardeAlsString
        {
            get
            {
                if (Waarde == null)
                {
                    return "";
                }

                // Formatting follows the Waardetype text, read through DhWaarde.TypeFromString,
                // rather than the value's own type.
                return DhWaarde.WaardeToString(DhWaarde.TypeFromString(Waardetype), Waarde);
            }
        }
    }
}
