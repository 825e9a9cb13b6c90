using System;
using System.IO;
using System.Xml;
using System.Text;
using System.Runtime.InteropServices;
using LorsaLin;
using IDhGeometrie;

namespace DhGeometrie
{
    /// <summary>
    /// Een lijst van stijlen voor het kleuren en arceren van de vlakken omsloten door een polygoon.
    /// </summary>
    /// <remarks>Om de vlakstijl te gebruiken moet het object aan een DhGeGroep of een DhGeVormgeving
    /// worden toegevoegd.</remarks>
    [Guid("DE9AAA51-B202-4104-80B2-14B4FAF8EAE7")]
    [ClassInterface(ClassInterfaceType.None)]
    public class DhGeVlakStijl : DhGeObjecten<DhGeSchaalVlakStijl>, IDhGeVlakStijl
    {
        /// <summary>
        /// Maakt een nieuw lege instantie van de vlakstijl.
        /// </summary>
        public DhGeVlakStijl()
        {
        }

        /// <summary>
        /// Maakt een nieuw object gebaseerd op de opgegeven waarden.
        /// </summary>
        /// <param name="Objecten">Het andere object.</param>
        public DhGeVlakStijl(DhGeVlakStijl Objecten)
            : base(Objecten)
        {
        }

        /// <summary>
        /// Maakt een nieuw object gebaseerd op de opgegeven waarden.
        /// </summary>
        /// <param name="Aantal">Het te initialieren aantal elementen.</param>
        public DhGeVlakStijl(int Aantal)
            : base(Aantal)
        {
        }

        private const string mKlasseNaam = "DhGeometrie.DhGeVlakStijl";

        /// <summary>
        /// Geeft de naam van het type object.
        /// </summary>
        public override string TypeNaam
        {
            get { return "Vlakstijl"; }
        }

        #region op schrift stellen

        /// <summary>
        /// Geeft een kopie van het object.
        /// </summary>
        public override object Copy()
        {
            DhGeVlakStijl dhObject = new DhGeVlakStijl(this);
            return dhObject;
        }

        /// <summary>
        /// Schrijft het object naar het opgegeven bestand.
        /// </summary>
        /// <param name="Bestand">Het bestand.</param>
        public override void Write(BinaryWriter Bestand)
        {
            // Only a version number wraps the list data; the elements are handled by the base
            // class.
            int versie = 1;
            Bestand.Write(versie);
            base.Write(Bestand);
        }

        /// <summary>
        /// Leest het object uit het opgegeven bestand.
        /// </summary>
        /// <param name="Bestand">Het bestand.</param>
        public override void Read(BinaryReader Bestand)
        {
            int versie = Bestand.ReadInt32();
            // Only version 1 exists, so any other value is rejected.
            if (versie < 1 || versie > 1)
                throw new DhException("Versienummer bij lezen van DhGeVlakStijl onjuist");
            if (versie >= 1)
            {
                base.Read(Bestand);
            }
        }

        /// <summary>
        /// Schrijft het object naar het opgegeven xml-bestand.
        /// </summary>
        /// <param name="ParentNode">De xml-node van het object waaronder het object geplaatst moet worden.</param>
        public override void XmlWrite(XmlNode ParentNode)
        {
            XmlElement elem = DhXml.XmlCreateElement(ParentNode, mKlasseNaam);
            DhXml.XmlWriteVersion(elem, 1);
            base.XmlWrite(elem);
        }

        /// <summary>
        /// Leest het object uit het opgegeven xml-bestand.
        /// </summary>
        /// <param name="Node">De te lezen node.</param>
        public override void XmlRead(XmlNode Node)
        {
            XmlElement elem = DhXml.XmlGetElement(Node);
            int versie = DhXml.XmlReadVersion(elem, 1, mKlasseNaam);
            if (versie >= 1)
            {
                // XmlWrite puts the list data in the first child, so it is read from there.
                base.XmlRead(elem.ChildNodes[0]);
            }
        }

        /// <summary>
        /// Schrijft het object naar de console.
        /// </summary>
        public override void Dump()
        {
            Console.Write("Object: ");
            Console.WriteLine("DhGeVlakStijl");
            base.Dump();
        }
        #endregion op schrift stellen

        /// <summary>
        /// De stijl van het vlak met het opgegeven indexnummer.
        /// </summary>
        public new DhGeSchaalVlakStijl this[int Index]
        {
            get { return (DhGeSchaalVlakStijl)base[Index]; }
            set { base[Index] = value; }
        }

        /// <summary>
        /// De stijl omschreven als string.
        /// </summary>
        public override string BoomViewerInfo
        {
            get
            {
                StringBuilder sb = new StringBuilder();
                sb.Append("Aantal: ");
                sb.Append(Count);
                for (int i = 0; i < Count; i++)
                {
                    sb.AppendLine();
                    sb.Append(this[i].BoomViewerInfo);
                }
                return sb.ToString();
            }
        }

        /// <summary>
        /// Maakt een multilijnen object aan met de arceringen die bij de huidige instelling
        /// van het object horen.
        /// </summary>
        /// <param name="Schaal">De schaal.</param>
        /// <param name="Vlak">Het vlak waarvan een arcering gemaakt dient te worden.</param>
        /// <param name="Buitenkant">De polygoon die de buitenkant van het vlak omschrijft.</param>
        /// <param name="Gaten">De polygonen die de eventuele gaten omschrijven in het vlak.</param>
        public DhGeMultilijnen MaakArceringen(int Schaal, DhGeBasisVlak Vlak, DhGePolygoon Buitenkant, DhGePolygonen Gaten)
        {
            DhGeMultilijnen lijnen = new DhGeMultilijnen();
            for (int i = 0; i < Count; i++)
            {
                // Only hatch styles switched on for this scale in their SchaalSet produce lines;
                // other styles are skipped.
                if (this[i] is DhGeVlakArcering && this[i].SchaalSet[Schaal])
                {
                    DhGeMultilijn gewenst = ((DhGeVlakArcering)this[i]).MaakArcering(Schaal, Vlak, Buitenkant, Gaten);
                    lijnen.Add(gewenst);
                }
            }
            return lijnen;
        }

        /// <summary>
        /// De penids waar de stijl naar verwijst.
        /// </summary>
        public DhGeObjectIds GeefPennen()
        {
            DhGeObjectIds penIds = new DhGeObjectIds();
            for (int i = 0; i < Count; i++)
            {
                // Merge combines the pen ids of every style into one set.
                penIds.Merge(this[i].GeefPennen());
            }
            return penIds;
        }

        /// <summary>
        /// De stijl deels herschrijven aan de hand van een PinStijlSyncStempel
        /// </summary>
        /// <param name="Stempel">Het stempel.</param>
        public bool Stempel(DhGeAfbeeldStempel3D Stempel)
        {
            bool result = false;
            bool vlaktexturePresent = false;
            bool vlakmassiefPresent = false;
            System.Collections.Generic.List<int> teVerwijderenStijlen = new System.Collections.Generic.List<int>();
            for (int i = 0; i < Count; i++)
            {
                // Presence is noted before stamping, so a style that is removed below still counts
                // as present. The stamp then adds no new one of that type.
                if (this[i] is DhGeVlakTexture)
                {
                    vlaktexturePresent = true;
                }
                if (this[i] is DhGeVlakMassief)
                {
                    vlakmassiefPresent = true;
                }
                // Every style is stamped, even after an earlier one reports a change; |= keeps the
                // result true once any style changed.
                result |= this[i].Stempel(Stempel, out bool erBlijftIetsOver);
                if (!erBlijftIetsOver)
                {
                    teVerwijderenStijlen.Add(i);
                }
            }

            // verwijder items, van achter naar voren
            for (int i = teVerwijderenStijlen.Count - 1; i >= 0 ; i--)
            {
                result = true;
                RemoveAt(teVerwijderenStijlen[i]);
            }

            // A texture or solid fill is added only when the stamp produces one and the list did
            // not already have one of that type.
            if (Stempel.MaaktBitmap && !vlaktexturePresent)
            {
                Add(new DhGeVlakTexture(Stempel));
                result = true;
            }
            if (Stempel.MaaktKleur && !vlakmassiefPresent)
            {
                Add(new DhGeVlakMassief(Stempel));
                result = true;
            }
            return result;
        }
    }
}
