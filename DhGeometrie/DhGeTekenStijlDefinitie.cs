using System;
using System.Xml;
using System.IO;
using System.Text;
using System.Diagnostics;
using System.Runtime.InteropServices;

using LorsaLin;
using IDhGeometrie;

namespace DhGeometrie
{
    /// <summary>
    /// DhGeTekenStijlDefinitie definition cached in DhGeEncoder. 
    /// DhGeTekenStijlDefinitie contains DhGeTekenStijl. 
    ///
    /// Datastructure:
    /// DhGeTekenStijlDefinitie[
    ///     DhGeTekenStijl
    /// ]
    /// </summary>
    [ClassInterface(ClassInterfaceType.None)]
    [Guid("6D1C6026-70E3-4EC0-81D8-6970586F7749")]
    [DebuggerDisplay("{ObjectId}: TekenstijlDefinitie")]
    public class DhGeTekenStijlDefinitie:
        DhGeStijlDefinitie, IDhGeTekenStijlDefinitie
    {
        /// <summary>
        /// The drawing style is stored in addition to the info set inherited from
        /// DhGeStijlDefinitie.
        /// </summary>
        private DhGeTekenStijl mTekenStijl;

        private const string mKlasseNaam = "DhGeometrie.DhGeTekenStijlDefinitie";

        /// <summary>Constructor</summary>
        public DhGeTekenStijlDefinitie()
        {
            mTekenStijl = new DhGeTekenStijl();
        }
        /// <summary>Copy constructor</summary>
        /// <param name="Object">Te kopieren object</param>
        public DhGeTekenStijlDefinitie(
                DhGeTekenStijlDefinitie Object):
        base (Object)
        {
            mTekenStijl = new DhGeTekenStijl(Object.mTekenStijl);
        }
        /// <summary>Teken stijling</summary>
        public DhGeTekenStijl TekenStijl {
            get
            {
                return mTekenStijl;
            }
            set
            {
                mTekenStijl = value;
            }
        }
        /// <summary>Vrije eigenschappen worden genegeerd</summary>
        /// <param name="PA">Eigenschappen object</param>
        public override bool Equals(
                IDhBasisObject PA)
        {
            // als objecten van hetzelfde type zijn
            if (PA is DhGeTekenStijlDefinitie)
            {
                if ((PA as DhGeTekenStijlDefinitie).mTekenStijl
                        .Equals(mTekenStijl) == false)
                    return false;
            }
            return base.Equals(PA);
        }
        /// <summary>Gelijkheid; overridden</summary>
        /// <param name="Verschillen">Verschillenlijst</param>
        /// <param name="GeometrieObject">Object om mee te testen</param>
        public override bool GeometrieEquals(
                IDhBasisObject GeometrieObject, 
                DhResultaten Verschillen)
        {
            if (GeometrieObject is DhGeTekenStijlDefinitie == false)
            {
                Verschillen.Add(new DhResultaat("Objecttype", this));
                return false;
            }
            DhGeTekenStijlDefinitie xdef = GeometrieObject 
                    as DhGeTekenStijlDefinitie;
            if (mTekenStijl.GeometrieEquals(
                    xdef.mTekenStijl, Verschillen) == false)
            {
                Verschillen.Add(new DhResultaat("Tekenstijl", this));
                return false;
            }
            return base.GeometrieEquals(GeometrieObject, Verschillen);
        }
        /// <summary>Copy; Implementatie IDhBasisObject</summary>
        public override IDhBasisObject Copy()
        {
            return new DhGeTekenStijlDefinitie(this);
        }
        /// <summary>Contexteigenschappen gelijkheid testen.</summary>
        /// <param name="Obj">Te vergelijken obj.</param>
        public override bool ContextEquals(
                IDhBasisObject Obj)
        {
            if (Obj is DhGeTekenStijlDefinitie == true)
            {
                DhGeTekenStijlDefinitie obj =
                        Obj as DhGeTekenStijlDefinitie;

                // Only here does context compare the style with ContextEquals; in turn it throws
                // when the style is null.
                if (mTekenStijl.ContextEquals(obj.mTekenStijl) == false)
                    return false;

                return base.ContextEquals(Obj);
            }

            throw new DhException("Illegale aanroep van " +
                    "DhGeTekenStijlDefinitie.ContextEquals");
        }
        /// <summary>Omslachtige kopie, omdat Copy en
        /// CopyContext niet automatisch dieper kgen.
        /// </summary>
        public override IDhBasisObject ContextCopy()
        {
            var result = new DhGeTekenStijlDefinitie(this);
            // Unlike Copy, the context copy keeps this object's id, so it can take the place of
            // the original.
            result.ObjectId = ObjectId;
            return result;
        }
        /// <summary>
        /// Teksteigenschappen overnemen van Obj naar this.
        /// </summary>
        /// <param name="Obj">Te kopieren object.</param>
        public override void ContextReplace(
                IDhBasisObject Obj)
        {
            if (Obj is DhGeTekenStijlDefinitie == true)
            {
                DhGeTekenStijlDefinitie src =
                        Obj as DhGeTekenStijlDefinitie;
                mTekenStijl = new DhGeTekenStijl(
                        src.mTekenStijl);
                base.ContextReplace(Obj);
                return;
            }
            throw new DhException("Illegale aanroep van " +
                    "DhGeTekenStijlDefinitie.ContextReplace");
        }

        #region Opslaan en ontsluiten objecttoestand
        /// <summary>Overschrijf deze methode om een object 
        /// te kunnen opslaan</summary>
        /// <param name="Bestand">Binair bestand</param>
        public override void Write(BinaryWriter Bestand)
        {
            // Version 3 has the same own layout as 2; the base data after it is not tied to this
            // number.
            int versie = 3; // actuele versienummer
            Bestand.Write(versie);
            mTekenStijl.Write(Bestand);

			// base wordt aangeroepen
            base.Write(Bestand);
        }

        /// <summary>Overschrijf deze methode om een object 
        /// te kunnen ontsluiten</summary>
        /// <param name="Bestand">Binair bestand</param>
        public override void Read(BinaryReader Bestand)
        {
          // De methode is enigszins complex gemaakt omdat er object
          // data is tijdens 3.0 tot 3.3
          int versie = Bestand.ReadInt32();
          // Versions 1 to 3 are readable; versions 2 and 3 are read the same way here.
          if (versie < 1 || versie > 3)
              throw new DhException("Versienummer bij lezen van " +
                  "DhGeTekenStijlDefinitie onjuist");

          // nu kunnen we versienummerafhankelijke code uitvoeren
          if (versie == 1)
          {
              // Version 1 stored the bare line and surface styles without the style's own version
              // number or name.
              DhGeLijnStijl lstijl = new DhGeLijnStijl();
              lstijl.Read(Bestand);
              DhGeVlakStijl vstijl = new DhGeVlakStijl();
              vstijl.Read(Bestand);
              mTekenStijl.LijnStijl = lstijl;
              mTekenStijl.VlakStijl = vstijl;
          }
          if (versie >= 2)
          {
              // From version 2 the style saves its own versioned block.
              mTekenStijl.Read(Bestand);
          }
          // base wordt aangeroepen
          base.Read(Bestand);
      }
        #endregion

        #region DhDwgDocument debugging
        /// <summary>DhDwgDocument debugging</summary>
        public override void Dump()
        {
            System.Console.Write("Object: ");
            System.Console.WriteLine("DhGeTekenStijlDefinitie");

            System.Console.Write("Tekenstijl: ");
            mTekenStijl.Dump();

            base.Dump();
        }
        #endregion

        #region Opslaan en ontsluiten met behulp van XML
        /// <summary>XML export</summary>
        public override void XmlWrite(XmlNode ParentNode)
        {
            // instanties van dit object opslaan
            XmlElement node;
            node = DhXml.XmlCreateElement(ParentNode, mKlasseNaam);

            // XML version 2 is written; any version from 1 on is read the same way.
            DhXml.XmlWriteVersion(node, 2);

            XmlElement child;

			// base wordt aangeroepen
            base.XmlWrite(node);

            if (mTekenStijl != null)
            {
                child = DhXml.XmlCreateElement(
                        node, "TekenStijl");
                mTekenStijl.XmlWrite((XmlNode)child);
            }
        }
        /// <summary>XML import</summary>
        public override void XmlRead(XmlNode Node)
        {
            XmlElement node = DhXml.XmlGetElement(Node);

            // nu kunnen we versienummerafhankelijke code uitvoeren
            if (DhXml.XmlReadVersion(node, 2, mKlasseNaam) >= 1)
            {
                // eerst het ouderobject inlezen, zodat bekend is
                // welke objecten er ingebed zijn.
                base.XmlRead(node.ChildNodes[0]);

                XmlElement child;
                int childIndex;

                // nodes moeten ter controle meegegeven worden
				childIndex = DhXml.XmlFindNode(node,
						"TekenStijl");
                // Cleared first so a missing "TekenStijl" element leaves a null style, which Dump
                // and BoomViewerInfo do not handle.
                mTekenStijl
						= null;
				if (childIndex >= 0)
                {
					mTekenStijl = new DhGeTekenStijl();
					child = DhXml.XmlGetElement(node,
							childIndex, "TekenStijl", mKlasseNaam);
                    mTekenStijl.XmlRead(
							child.ChildNodes[0]);
				}
            }
        }
        #endregion

        /// <summary>Korte beschrijving zonder objectnummer</summary>
        public override string BoomViewerNaam
        {
            get
            {
                return ObjectId.ToString()
                        + ": TekenstijlDefinitie";
            }
        }

        /// <summary>Netjes object gegevens overzichten in boom viewer</summary>
        public override string BoomViewerInfo
        {
            get
            {
                StringBuilder sb = new StringBuilder();
                // The inherited info set text comes first, then the style on a new line.
                sb.Append(base.BoomViewerInfo);
                sb.AppendLine();
                sb.Append("Tekenstijl: ");
                sb.Append(mTekenStijl.BoomViewerInfo);
                return sb.ToString();
            }
        }
	}
}
