/*
 * Holds sixteen boolean classification flags in a DhBasisSet, addressed by eItemClassificatieType,
 * and converts them to and from a DhDbEigDiscipline bit mask. The mask constructor reads one bit
 * per flag, and NaarDiscipline ORs the flags back into a mask. Binary and XML persistence write a
 * version number of 1 before the base set's own data, and check it on read before handing off to
 * the base. TypeToString gives each flag a display label. DisciplineValues lists every enum member
 * except DhLaatste.
 */
using System;
using System.IO;
using System.Linq;
using System.Xml;
using System.Runtime.InteropServices;

using DhGeometrie;
using TorleVel;
using LorsaLin;
using DorviNo;
using DhDbData;
using DhAfbeeldstijl;
using BelroRia;
using DhDocument;
using DhEval;

namespace DhObject
{
    [ClassInterface(ClassInterfaceType.None)]
    public class DhItemClassificatie : DhBasisSet
    {
        /// <summary>
        /// Used as the XML element name in XmlWrite and passed to XmlReadVersion in XmlRead, so
        /// changing it affects how existing XML is matched.
        /// </summary>
        private const string mKlasseNaam = "DhObject.DhItemClassificatie";

        /// <summary>
        /// Sixteen flags, one per eItemClassificatieType member, all starting false.
        /// </summary>
        /// <summary>
        /// Every classification flag, in order.
        /// </summary>
        public static readonly System.Collections.ObjectModel.ReadOnlyCollection<eItemClassificatieType> DisciplineValues =
            Array.AsReadOnly(((eItemClassificatieType[])Enum.GetValues(typeof(eItemClassificatieType))).Where(c => c != eItemClassificatieType.DhLaatste).ToArray());

        /// <summary>
        /// Sizes the base set to 16 entries with the value false, one position per flag that the
        /// mask constructor and NaarDiscipline handle.
        /// </summary>
        public DhItemClassificatie() : base(16, false)
        {
        }

        /// <summary>
        /// Delegates the copy to the base set. Copy relies on this to produce an independent
        /// DhItemClassificatie.
        /// </summary>
        public DhItemClassificatie(DhItemClassificatie Object) : base(Object)
        {
        }

        /// <summary>
        /// Each flag tests exactly one bit of the mask, cast to int. For example, a mask of 0x0009
        /// sets DhFaseOntwerp (0x0001) and DhAppTekenen (0x0008) and leaves the other fourteen
        /// false. Bits above 0x8000 are not read.
        /// </summary>
        public DhItemClassificatie(DhDbEigDiscipline Discipline) : base(16, false)
        {
            // Bits 0x0001 to 0x0004 map to the three phase flags.
            this[eItemClassificatieType.DhFaseOntwerp] = ((int)Discipline & 0x0001) == 0x0001;
            this[eItemClassificatieType.DhFaseUitwerking] = ((int)Discipline & 0x0002) == 0x0002;
            this[eItemClassificatieType.DhFaseUitvoering] = ((int)Discipline & 0x0004) == 0x0004;

            // Bits 0x0008 to 0x0080 map to the five application flags.
            this[eItemClassificatieType.DhAppTekenen]     = ((int)Discipline & 0x0008) == 0x0008;
            this[eItemClassificatieType.DhAppBegroten]    = ((int)Discipline & 0x0010) == 0x0010;
            this[eItemClassificatieType.DhAppBestek]      = ((int)Discipline & 0x0020) == 0x0020;
            this[eItemClassificatieType.DhAppBouwfysica]  = ((int)Discipline & 0x0040) == 0x0040;
            this[eItemClassificatieType.DhAppRegelgeving] = ((int)Discipline & 0x0080) == 0x0080;

            // Bits 0x0100 to 0x0800 map to the four flags prefixed Int.
            this[eItemClassificatieType.DhIntEsthetiek]     = ((int)Discipline & 0x0100) == 0x0100;
            this[eItemClassificatieType.DhIntBouwtechnisch] = ((int)Discipline & 0x0200) == 0x0200;
            this[eItemClassificatieType.DhIntConstructie]   = ((int)Discipline & 0x0400) == 0x0400;
            this[eItemClassificatieType.DhIntBouwFysica]    = ((int)Discipline & 0x0800) == 0x0800;

            // Bits 0x1000 to 0x8000 map to the four flags prefixed HoortBij and HoortOokBij.
            this[eItemClassificatieType.DhHoortBijStabu]      = ((int)Discipline & 0x1000) == 0x1000;
            this[eItemClassificatieType.DhHoortBijVrijBestek] = ((int)Discipline & 0x2000) == 0x2000;
            this[eItemClassificatieType.DhHoortBijNBD]        = ((int)Discipline & 0x4000) == 0x4000;
            this[eItemClassificatieType.DhHoortOokBijNBD]     = ((int)Discipline & 0x8000) == 0x8000;
        }

        public override object Copy()
        {
            return new DhItemClassificatie(this);
        }

        /// <summary>
        /// The version int goes first and the base data after it. Read consumes them in the same
        /// order, so both methods must change together.
        /// </summary>
        public override void Write(BinaryWriter Bestand)
        {
            int versie = 1;
            Bestand.Write(versie);
            
            base.Write(Bestand);
        }

        public override void Read(BinaryReader Bestand)
        {
            int versie = Bestand.ReadInt32();
            // Only version 1 is accepted. Any other value throws DhException after the four
            // version bytes are read and before any base data is consumed.
            if (versie < 1 || versie > 1)
            { 
                throw new DhException("Versienummer bij lezen van DhItemClassificatie onjuist"); 
            }
            if (versie >= 1)
            {
                base.Read(Bestand);
            }
        }

        public override void Dump()
        {
            Console.Write("Object: ");  Console.WriteLine("DhItemClassificatie");
            base.Dump();
        }

        public override void XmlWrite(XmlNode ParentNode)
        {
            // Wraps the base data in its own element named by mKlasseNaam and writes the version
            // onto that element. The base data is written inside it, not beside it.
            XmlElement Node = DhXml.XmlCreateElement(ParentNode, mKlasseNaam);
            DhXml.XmlWriteVersion(Node, 1);
            base.XmlWrite(Node);
        }

        public override void XmlRead(XmlNode Node)
        {
            XmlElement Elem = DhXml.XmlGetElement(Node);
            int versie = DhXml.XmlReadVersion(Elem, 1, mKlasseNaam);
            if (versie >= 1)
            {
                // Expects the base set's data as the first child of this element, which is where
                // XmlWrite placed it through base.XmlWrite(Node).
                base.XmlRead(Elem.ChildNodes[0]);
            }
        }

        /// <summary>
        /// Uses the enum's numeric value as the position in the base set. The order of
        /// eItemClassificatieType members therefore fixes which stored entry each flag reads and
        /// writes, including in saved files.
        /// </summary>
        public bool this[eItemClassificatieType Clas]
        {
            get { return base[(int)Clas]; }
            set { base[(int)Clas] = value; }
        }

        /// <summary>
        /// Returns a Dutch display label for each of the sixteen flags. Any other value, such as
        /// DhLaatste, falls through to the default string.
        /// </summary>
        static public string TypeToString(eItemClassificatieType Clas)
        {
            switch (Clas)
            {
                case eItemClassificatieType.DhFaseOntwerp           : return "Fase ontwerp";
                case eItemClassificatieType.DhFaseUitwerking        : return "Fase uitwerking";
                case eItemClassificatieType.DhFaseUitvoering        : return "Fase uitvoering";
                case eItemClassificatieType.DhAppTekenen            : return "Applicatie tekenen";
                case eItemClassificatieType.DhAppBegroten           : return "Applicatie begroten";
                case eItemClassificatieType.DhAppBestek             : return "Applicatie bestek";
                case eItemClassificatieType.DhAppBouwfysica         : return "Applicatie bouwfysica";
                case eItemClassificatieType.DhAppRegelgeving        : return "Applicatie regelgeving";
                case eItemClassificatieType.DhIntEsthetiek          : return "Int. esthetiek";
                case eItemClassificatieType.DhIntBouwtechnisch      : return "Int. bouwtechnisch";
                case eItemClassificatieType.DhIntConstructie        : return "Int. constructie";
                case eItemClassificatieType.DhIntBouwFysica         : return "Int. bouwfysica";
                case eItemClassificatieType.DhHoortBijStabu         : return "Hoort bij Stabu";
                case eItemClassificatieType.DhHoortBijVrijBestek    : return "Hoort bij vrij bestek";
                case eItemClassificatieType.DhHoortBijNBD           : return "Hoort bij NBD";
                case eItemClassificatieType.DhHoortOokBijNBD        : return "Hoort ook bij NBD";
                default: return "Mag je niet gebruiken, sukkel";
            }  
        }

        /// <summary>
        /// Builds the mask in the opposite direction from the mask constructor. It starts from 0
        /// and ORs in the DhDbEigDiscipline member for each flag that is true. A round trip gives
        /// back the original mask only if those named members carry the same bit values the
        /// constructor tests.
        /// </summary>
        public DhDbEigDiscipline NaarDiscipline()
        {
            DhDbEigDiscipline Discipline = 0;

            if (this[eItemClassificatieType.DhFaseOntwerp])    { Discipline |= DhDbEigDiscipline.DhFaseOntwerp; }
            if (this[eItemClassificatieType.DhFaseUitwerking]) { Discipline |= DhDbEigDiscipline.DhFaseUitwerking; }
            if (this[eItemClassificatieType.DhFaseUitvoering]) { Discipline |= DhDbEigDiscipline.DhFaseUitvoering; }

            if (this[eItemClassificatieType.DhAppTekenen])     { Discipline |= DhDbEigDiscipline.DhAppTekenen; }
            if (this[eItemClassificatieType.DhAppBegroten])    { Discipline |= DhDbEigDiscipline.DhAppBegroten; }
            if (this[eItemClassificatieType.DhAppBestek])      { Discipline |= DhDbEigDiscipline.DhAppBestek; }
            if (this[eItemClassificatieType.DhAppBouwfysica])  { Discipline |= DhDbEigDiscipline.DhAppBouwfysica; }
            if (this[eItemClassificatieType.DhAppRegelgeving]) { Discipline |= DhDbEigDiscipline.DhAppRegelgeving; }

            if (this[eItemClassificatieType.DhIntEsthetiek])     { Discipline |= DhDbEigDiscipline.DhIntEsthetiek; }
            if (this[eItemClassificatieType.DhIntBouwtechnisch]) { Discipline |= DhDbEigDiscipline.DhIntBouwtechnisch; }
            if (this[eItemClassificatieType.DhIntConstructie])   { Discipline |= DhDbEigDiscipline.DhIntConstructie; }
            if (this[eItemClassificatieType.DhIntBouwFysica])    { Discipline |= DhDbEigDiscipline.DhIntBouwFysica; }

            if (this[eItemClassificatieType.DhHoortBijStabu])      { Discipline |= DhDbEigDiscipline.DhHoortBijStabu; }
            if (this[eItemClassificatieType.DhHoortBijVrijBestek]) { Discipline |= DhDbEigDiscipline.DhHoortBijVrijBestek; }
            if (this[eItemClassificatieType.DhHoortBijNBD])        { Discipline |= DhDbEigDiscipline.DhHoortBijNBD; }
            if (this[eItemClassificatieType.DhHoortOokBijNBD])     { Discipline |= DhDbEigDiscipline.DhHoortOokBijNBD; }

            // If no flag is set, the result is 0.
            return Discipline;
        }
    }
}
