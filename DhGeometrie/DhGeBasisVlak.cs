using LorsaLin;
using System;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;

namespace DhGeometrie
{
    /// <summary>
    /// Klasse voor zowel platte als gekromde basisvlakken.
    /// </summary>
    [GuidAttribute("BDA2AE21-BE63-484F-B530-C58480A5C5F5"), ClassInterface(ClassInterfaceType.None)]
    public class DhGeBasisVlak : DhGeObject, IDhGeometrie.IDhGeBasisVlak
    {
        private const String mKlasseNaam="DhGeometrie.DhGeBasisVlak";

        private bool mRechtsDraaiend;

        protected DhGeBasisVlak()
        {
            // New surfaces are right-turning by default; the binary reader for version 1 uses the
            // same default.
            mRechtsDraaiend = true;
        }

        protected DhGeBasisVlak(DhGeBasisVlak Object)
            : base(Object)
        {
            // The copy constructor copies the turning direction as well as the base object state,
            // so Copy keeps it.
            mRechtsDraaiend=Object.mRechtsDraaiend;
        }

        public override String TypeNaam
        {
            get { return "Basisvlak"; }
        }

        public bool IsPlat
        {
            // Flat means an instance of DhGeBasisVlakPlat or a subclass of it; every other
            // subclass counts as curved.
            get { return this is DhGeBasisVlakPlat; }
        }

        /// <summary>
        /// Geeft aan of het basisvlak rechtsdraaiend is.
        /// </summary>
        public bool IsRechtsDraaiend
        {
            get { return mRechtsDraaiend; }
            set { mRechtsDraaiend = value; }
        }

        /// <summary>
        /// Override
        /// </summary>
        public override bool Equals(object BV)
        {
            // Subclasses must supply Equals; the base class throws so that a missing override
            // shows up at run time instead of falling back to reference equality.
            throw new DhException("Override van DhGeBasisVlak.Equals vergeten");
        }

        /// <summary>
        /// Override
        /// </summary>
        public override bool GeometrieEquals(DhGeObject GeometrieObject, DhResultaten Verschillen)
        {
            // A mismatch is recorded in Verschillen under a named key and the method stops at the
            // first difference, so at most one entry is added.
            if (GeometrieObject is DhGeBasisVlak == false)
            {
                Verschillen.Add(new DhResultaat("Objecttype", this));
                return false;
            }
            DhGeBasisVlak bvl = GeometrieObject as DhGeBasisVlak;
            // The cast cannot yield null here because the type was checked just above.
            if (mRechtsDraaiend != bvl.mRechtsDraaiend)
            {
                Verschillen.Add(new DhResultaat("Rechtsdraaiend", this));
                return false;
            }
            return true;
        }

        // De hash code is al gedefinieerd in DhGeObject, maar we willen de compiler
        // waarschuwing onderdrukken --> daarom hier
        public override int GetHashCode()
        {
            // Only delegates; the hash code stays that of DhGeObject and does not depend on the
            // turning direction.
            return base.GetHashCode();
        }

        public override Object Copy()
        {
            // Creates a plain DhGeBasisVlak, so subclasses must override Copy to keep their own
            // type and data.
            return new DhGeBasisVlak(this);
        }

        public override void Write(BinaryWriter Bestand)
        {
            // Version 2 added the turning direction; Read still accepts version 1 streams, which
            // carry no flag.
            int VersieNr = 2;
            Bestand.Write(VersieNr);

            Bestand.Write(mRechtsDraaiend);
        }

        public override void Read(BinaryReader Bestand)
        {
            int Versie = Bestand.ReadInt32();
            // Only versions 1 and 2 are known; anything else means the stream is not positioned on
            // a base surface record.
            if (Versie < 1 || Versie > 2)
            {
                throw new DhException("Versienummer bij lezen van DhGeBasisVlak onjuist");
            }

            if (Versie >= 2)
            {
                mRechtsDraaiend = Bestand.ReadBoolean();
            }
            else
            {
                // Version 1 data predates the flag and gets the same default as a new object from
                // the parameterless constructor.
                mRechtsDraaiend = true;
            }
        }

        /// <summary>
        /// Override
        /// </summary>
        public override void Dump()
        {
            Console.Write("Object: ");Console.WriteLine("DhGeBasisVlak");
            // The flag is printed before the base object's data.
            Console.Write("Rechts Draaiend: ");Console.WriteLine(mRechtsDraaiend);
            base.Dump();
        }

        public override String BoomViewerInfo
        {
            get
            {
                StringBuilder Info = new StringBuilder();
                // The tree view shows only the turning direction for this class.
                Info.Append("Rechtsdraaiend: ");
                Info.Append(mRechtsDraaiend);
                return Info.ToString();
            }
        }

        /// <summary>
        /// XSchaal and YSchaal are passed by reference so an override can return the scale factors
        /// of the transformation.
        /// </summary>
        public virtual void Transformeer(DhGeTransformatie Trans, ref double XSchaal, ref double YSchaal)
        {
            throw new DhException("Override van DhGeBasisVlak.Transformeer vergeten");
        }

        /// <summary>
        /// Berekent een normaal voor een punt op het basisvlak.
        /// </summary>
        /// <param name="Punt">Punt op basisvlak</param>
        public virtual DhGeRichting GeefNormaal(DhGePunt Punt)
        {
            throw new DhException("Override van DhGeBasisVlak.GeefNormaal vergeten");
        }

        /// <summary>
        /// Ligt een punt op het vlak?
        /// </summary>
        /// <param name="Punt">Te onderzoeken punt</param>
        public virtual bool PuntOp(DhGePunt Punt)
        {
            throw new DhException("Override van DhGeBasisVlak.PuntOp vergeten");
        }

        /// <summary>
        /// Splits het basisvlak in subvlakken met maximaal N punten op de rand.
        /// </summary>
        /// <param name="Max">Maximaal aantal punten op de rand</param>
        /// <param name="Precisie">Wanneer punten nog als "gelijk" worden beschouwd (range)</param>
        /// <param name="Buitenkant">De begrenzing van het Basisvlak</param>
        /// <param name="Gaten">Gaten in basisvlak</param>
        public virtual DhGeOppervlakken SplitsInVlakken(int Max, double Precisie,
            DhGePolygoon Buitenkant, DhGePolygonen Gaten)
        {
            throw new DhException("Override van DhGeBasisVlak.SplitsInVlakken vergeten");
        }

        /// <summary>
        /// Geeft de BoundingBox van de opgegeven polygoon, maar dan gebaseerd op het basisvlak
        /// zelf.
        /// </summary>
        public virtual DhGeBoundingBox BepaalBoundingBox(DhGePolygoon Polygoon)
        {
            throw new DhException("Override van DhGeBasisVlak.BoundingBox vergeten");
        }

        /// <summary>
        /// Bepaalt de transformatie ten opzichte van een ander vlak.
        /// </summary>
        /// <param name="Vlak">Bronvlak</param>
        public virtual DhGeTransformatie BepaalTransformatie(DhGeBasisVlak Vlak)
        {
            throw new DhException("Override van DhGeBasisVlak.BepaalTransformatie vergeten");
        }

        /// <summary>
        /// Zet een lokaal punt om naar een globaal punt
        /// </summary>
        public virtual DhGePunt TransformeerNaarGlobaal(DhGePunt Punt)
        {
            throw new DhException("Override van DhGeBasisVlak.TransformeerNaarGlobaal vergeten");
        }

        /// <summary>
        /// Zet lokale punten om naar globale punten
        /// </summary>
        public virtual DhGePunten TransformeerNaarGlobaal(DhGePunten Punten)
        {
            throw new DhException("Override van DhGeBasisVlak.TransformeerNaarGlobaal vergeten");
        }

        /// <summary>
        /// Zet een lokale polylijn om naar een globale polylijn
        /// </summary>
        public virtual DhGePolylijn TransformeerNaarGlobaal(DhGePolylijn Polylijn)
        {
            throw new DhException("Override van DhGeBasisVlak.TransformeerNaarGlobaal vergeten");
        }

        public virtual DhGePolylijnen TransformeerNaarGlobaal(DhGePolylijnen Polylijnen)
        {
            throw new DhException("Override van DhGeBasisVlak.TransformeerNaarGlobaal vergeten");
        }

        /// <summary>
        /// A polygon is transformed as a polyline and then wrapped again, so subclasses only need
        /// to override the polyline overload.
        /// </summary>
        public virtual DhGePolygoon TransformeerNaarGlobaal(DhGePolygoon Polygoon)
        {
            return new DhGePolygoon(TransformeerNaarGlobaal((DhGePolylijn)Polygoon));
        }

        public virtual DhGePolygonen TransformeerNaarGlobaal(DhGePolygonen Polygonen)
        {
            // Transforms each polygon through the virtual single-polygon overload, keeping the
            // order; an empty collection gives an empty result.
            DhGePolygonen gl = new DhGePolygonen();
            for (int i = 0; i < Polygonen.Count; i++)
            {
                gl.Add(TransformeerNaarGlobaal(Polygonen[i]));
            }
            return gl;
        }

        /// <summary>
        /// Transformeert een punt naar lokale coordinaten van een vlak.
        /// </summary>
        /// <param name="Punt">globale coördinaten van een punt</param>
        /// <returns>Lokale coördinaten in een basisvlak</returns>
        public virtual DhGePunt TransformeerNaarLokaal(DhGePunt Punt)
        {
            throw new DhException("Override van DhGeBasisVlak.TransformeerNaarLokaal vergeten");
        }

        /// <summary>
        /// Transformeert een collectie punten naar lokale coordinaten
        /// </summary>
        public virtual DhGePunten TransformeerNaarLokaal(DhGePunten Punten)
        {
            throw new DhException("Override van DhGeBasisVlak.TransformeerNaarLokaal vergeten");
        }

        public virtual DhGePolylijn TransformeerNaarLokaal(DhGePolylijn Polylijn)
        {
            throw new DhException("Override van DhGeBasisVlak.TransformeerNaarLokaal vergeten");
        }

        public virtual DhGePolylijnen TransformeerNaarLokaal(DhGePolylijnen Polylijnen)
        {
            throw new DhException("Override van DhGeBasisVlak.TransformeerNaarLokaal vergeten");
        }

        /// <summary>
        /// Mirrors the global version: only the polyline overload has to be implemented by
        /// subclasses.
        /// </summary>
        public virtual DhGePolygoon TransformeerNaarLokaal(DhGePolygoon Polygoon)
        {
            return new DhGePolygoon(TransformeerNaarLokaal((DhGePolylijn)Polygoon));
        }

        public virtual DhGePolygonen TransformeerNaarLokaal(DhGePolygonen Polygonen)
        {
            DhGePolygonen gl = new DhGePolygonen();
            for (int i = 0; i < Polygonen.Count; i++)
            {
                gl.Add(TransformeerNaarLokaal(Polygonen[i]));
            }
            return gl;
        }

        /// <summary>
        /// Projecteer een globaal punt loodrecht naar het het basisvlak (lokaal transf.)
        /// </summary>
        /// <param name="Punt">globaal punt</param>
        /// <returns>globaal punt loodrecht op het basisvlak geprojecteerd</returns>
        public virtual DhGePunt Projecteer(DhGePunt Punt)
        {
            // Projection relies on the subclass transformations: in local coordinates the surface
            // is z = 0, so dropping z and transforming back gives the perpendicular foot in global
            // coordinates.
            DhGePunt punt = TransformeerNaarLokaal(Punt);
            punt.z = 0.0;       // is een lokaal punt, op basisvlak zelf z=0.0
            return TransformeerNaarGlobaal(punt);
        }

        /// <summary>
        /// Projecteert een series globale punten loodrecht op het basisvlak
        /// </summary>
        public virtual DhGePunten Projecteer(DhGePunten Punten)
        {
            // A new collection is built, one projected point per input point, in the same order.
            DhGePunten Resultaat = new DhGePunten();
            for (int i=0; i<Punten.Count; i++)
            {
                Resultaat.Add(Projecteer(Punten[i]));
            }
            return Resultaat;
        }

        /// <summary>
        /// Parametriseert het Basisvlak en geeft eventueel resultaat in een geparametriseerd
        /// basisvlak
        /// </summary>
        public virtual DhGeBasisVlak Parametriseer(DhGeParameterMotor Motor, DhGeBoundingBox LokaleBox)
        {
            throw new DhException("Override van DhGeBasisVlak.Parametriseer vergeten");
        }

        /// <summary>
        /// Parametriseert het Basisvlak en geeft eventueel resultaat in een geparametriseerd
        /// basisvlak
        /// </summary>
        public virtual DhGeBasisVlak Parametriseer(DhGeObleroParameterMotor Motor, DhGeBoundingBox LokaleBox)
        {
            throw new DhException("Override van DhGeBasisVlak.Parametriseer vergeten");
        }

        /// <summary>
        /// Snijdt het huidige basisvlak met een ander basisvlak, en geeft de snijdende
        /// polylijnen terug.
        /// </summary>
        public virtual DhGePolylijnen Snij(DhGeBasisVlak BasisVlak)
        {
            // Dispatches on the runtime type so the Plat or Gekromd overload in the subclass is
            // chosen; the cast is needed because overload resolution uses the static type. Any
            // other subclass throws.
            if (BasisVlak is DhGeBasisVlakPlat)
            {
                DhGeBasisVlakPlat bv = (DhGeBasisVlakPlat)BasisVlak;
                return Snij(bv);
            }
            if (BasisVlak is DhGeBasisVlakGekromd)
            {
                DhGeBasisVlakGekromd bv = (DhGeBasisVlakGekromd)BasisVlak;
                return Snij(bv);
            }

            throw new DhException("Niet ondersteund basisvlak in DhGeBasisVlak.Snij");
        }

        /// <summary>
        /// Snijdt het huidige basisvlak met een plat basisvlak, en geeft de snijdende
        /// polylijnen terug.
        /// </summary>
        public virtual DhGePolylijnen Snij(DhGeBasisVlakPlat BasisVlak)
        {
            throw new DhException("Override van DhGeBasisVlak.Snij vergeten");
        }

        /// <summary>
        /// Snijdt het huidige basisvlak met een gekromd basisvlak, en geeft de snijdende
        /// polylijnen terug.
        /// </summary>
        public virtual DhGePolylijnen Snij(DhGeBasisVlakGekromd BasisVlak)
        {
            throw new DhException("Override van DhGeBasisVlak.Snij vergeten");
        }

        /// <summary>
        /// Bepaalt de delen van een polylijn die op het basisvlak liggen; het resultaat wordt in een polylijnen object geplaatst.
        /// </summary>
        public virtual DhGePolylijnen LigtOp(DhGePolylijn Polylijn)
        {
            // Works in local coordinates, where the surface itself is z = 0, so "on the surface"
            // reduces to a z test per defining point.
            DhGePolylijn lUitsnede = TransformeerNaarLokaal(Polylijn);
            DhGePolylijnen retUitsnede = new DhGePolylijnen();

            // Null means no run is open, so an empty polyline is never added to the result; an
            // empty input gives an empty collection.
            DhGePolylijn huidigeSegment = null;
            for (int i = 0; i < lUitsnede.Count; i++)
            {
                DhGeSegment lSeg = lUitsnede[i];
                DhGePunten bepPuntSeg = lSeg.GeefBepalendePunten();

                // A segment counts as lying on the surface only if every defining point has |z|
                // within DhGePunt.PuntTolerantie; the loop stops at the first point outside it.
                bool alleenNul = true;
                for (int j = 0; j < bepPuntSeg.Count && alleenNul; j++)
                {
                    // Het punt valt niet op de precieze waarde 0, maar is 0 +/- tolerantie.
                    if (Math.Abs(bepPuntSeg[j].z) > DhGePunt.PuntTolerantie)
                    {
                        alleenNul = false;
                    }
                }

                // Consecutive segments on the surface are gathered into one polyline; the first
                // segment off the surface closes the current run. For example, segments on, on,
                // off, on give two polylines of two and one segment.
                if (alleenNul)
                {
                    if (huidigeSegment == null)
                    {
                        huidigeSegment = new DhGePolylijn();
                    }
                    huidigeSegment.Add(lSeg);
                }
                else
                {
                    if (huidigeSegment != null)
                    {
                        retUitsnede.Add(huidigeSegment);
                        huidigeSegment = null;
                    }
                }
            }
            // Als de lijn tot het einde in het vlak ligt, dan werd dit overgeslagen
            if (huidigeSegment != null)
            {
                retUitsnede.Add(huidigeSegment);
            }

            return retUitsnede;
        }

        public override void XmlRead(System.Xml.XmlNode Node)
        {
            System.Xml.XmlElement TNode = DhXml.XmlGetElement(Node);
            // Only XML version 1 is read; for any other accepted version the flag keeps its
            // current value.
            int VersieNr = DhXml.XmlReadVersion(TNode, 1, mKlasseNaam);
            if (VersieNr == 1)
            {
                mRechtsDraaiend = DhXml.XmlReadBool(TNode, "RechtsDraaiend", mKlasseNaam);
            }
        }

        public override void XmlWrite(System.Xml.XmlNode ParentNode)
        {
            // The element name is the class name constant, which XmlRead passes to DhXml along
            // with the node, so renaming mKlasseNaam changes the element name that is written.
            System.Xml.XmlElement TNode = DhXml.XmlCreateElement(ParentNode, mKlasseNaam);
            DhXml.XmlWriteVersion(TNode, 1);
            DhXml.XmlWriteAttribute(TNode, "RechtsDraaiend", mRechtsDraaiend);
        }

        /// <summary>
        /// Maakt een offset van het basisvlak; de basisklasse geeft null terug.
        /// </summary>
        /// <param name="Afstand">Offset afstand</param>
        public virtual DhGeBasisVlak MaakOffset(double Afstand)
        {
            // Null means the surface type has no offset; callers must check for it.
            return null;
        }
    }
}
