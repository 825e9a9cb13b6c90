/*
 * Abstract base for a placed window-frame element: it holds cached geometry views, the linked
 * model instance, a relation to neighbouring placements, a fresh object id and a draw style.
 * Subclasses build the cached geometry on demand, and Herteken clears most of it so the next
 * access rebuilds it. Most virtual members throw DhKozijnException by default, so a subclass must
 * override each one it expects callers to use. XmlWrite and XmlRead handle one class-named element
 * that holds a version number.
 */
using LorsaLin;
using DhGeometrie;
using DhObject;
using System;
using System.Collections.Generic;

namespace TelroRix
{
    [System.Diagnostics.DebuggerDisplay("{ToepassingOmschrijving}")]
    public abstract class DhKozijnPlaatsing
    {
        /// <summary>
        /// Name of the XML element this class writes; XmlRead passes it along when reading the
        /// version.
        /// </summary>
        private const string mKlasseNaam = "TelroRix.DhKozijnPlaatsing";
        private const int mKlasseVersie = 1;

        protected DhGeGeometrie mAanzichtSchematisch;
        protected DhGeGeometrie mGeometrie3D;
        protected DhGeGeometrie mGeometrie3DBewerkt;
        protected DhGeGeometrie mVooraanzicht;
        protected DhGeGeometrie mGeometrieExtrusie;
        protected DhInstantie mInstantie;
        protected DhKozijnPlaatsingRelatie mRelatie;
        /// <summary>
        /// A new Guid is made each time an instance is built, including copies, so a copy never
        /// shares the source's id.
        /// </summary>
        protected Guid mObjectId = Guid.NewGuid();
        /// <summary>
        /// Runs for every constructor, so a current session from DhKozijnSessieFactory must exist
        /// whenever a placement is created.
        /// </summary>
        private DhGeTekenStijl mTekenstijl = DhKozijnSessieFactory.Huidig().KleurSchema.TekenStijlAanzichtProfiel;

        public DhKozijnPlaatsing()
        {
        }

        internal DhKozijnPlaatsing(System.Xml.XmlNode node)
        {
        }

        internal DhKozijnPlaatsing(DhInstantie instantie, DhGebouwModel.DhGebouwModel project)
        {
        }

        /// <summary>
        /// Only the draw style is taken from the source, and only when it is non-null; otherwise
        /// the session default from the field initializer stays.
        /// </summary>
        protected DhKozijnPlaatsing(DhKozijnPlaatsing bron)
        {
            if (bron.mTekenstijl != null)
                mTekenstijl = bron.mTekenstijl;
        }

        public virtual List<DhKozijnBasisObject> GeefAllePlaatsingen()
        {
            throw new DhKozijnException("GeefAllePlaatsing niet geimplementeerd.");
        }

        public virtual DhGeGeometrie GeefGeometrie3DGezaagd()
        {
            throw new DhKozijnException("GeefGeometrieGezaagd niet geimplementeerd.");
        }

        public virtual DhGeGeometrie GeefSnede(DhGePolylijn snedelijn)
        {
            throw new DhKozijnException("Geef snede niet geimplementeerd.");
        }

        /// <summary>
        /// Clears four of the cached views so overriding getters such as AanzichtSchematisch
        /// rebuild them on next access; mGeometrieExtrusie and Geometrie are left as they are.
        /// </summary>
        public virtual void Herteken()
        {
            mAanzichtSchematisch = null;
            mGeometrie3D = null;
            mGeometrie3DBewerkt = null;
            mVooraanzicht = null;
        }

        public virtual DhGeElement ModelLocatie()
        {
            throw new DhKozijnException("ModelLocatie niet geimplementeerd.");
        }

        public virtual bool OpslaanIn(DhGebouwModel.DhInstantiesModel project, DhItemOpbouw opbouwrelatie, DhInstantie ouder)
        {
            throw new DhKozijnException("Opslaan in is niet geimplementeerd.");
        }

        /// <summary>
        /// Default answer is no intersection, with a null point.
        /// </summary>
        public virtual bool SnijdtLijn(DhGePolylijn snijlijn, out DhGePunt snijpunt)
        {
            snijpunt = null;
            return false;
        }

        internal virtual void OpslaanEigenschappen(DhInstantie projectInstantie)
        {
        }

        /// <summary>
        /// Writes an element named after the class, holding the version and ObjectId; subclasses
        /// nest this element inside their own.
        /// </summary>
        internal virtual void XmlWrite(System.Xml.XmlNode ParentNode)
        {
            System.Xml.XmlElement node = DhXml.XmlCreateElement(ParentNode, mKlasseNaam);
            DhXml.XmlWriteVersion(node, mKlasseVersie);
            DhXml.XmlWriteAttribute(node, "ObjectId", ObjectId);
        }

        internal virtual void XmlRead(System.Xml.XmlNode ParentNode)
        {
            DhXml.XmlReadInt(ParentNode, "Versie", mKlasseNaam);
        }

        public virtual DhGeGeometrie AanzichtSchematisch
        {
            get { return mAanzichtSchematisch; }
            set { mAanzichtSchematisch = value; }
        }

        public virtual DhKozijnPlaatsing Copy()
        {
            throw new DhKozijnException("Copy methode niet geimplementeerd.");
        }

        public virtual DhGeGeometrie Geometrie3D
        {
            get { return mGeometrie3D; }
            set { mGeometrie3D = value; }
        }

        public virtual DhGeGeometrie Geometrie3DBewerkt
        {
            get { return mGeometrie3DBewerkt; }
            protected set { mGeometrie3DBewerkt = value; }
        }

        public virtual DhGeGeometrie GeometrieExtrusie
        {
            get { return mGeometrieExtrusie; }
            protected set { mGeometrieExtrusie = value; }
        }

        /// <summary>
        /// Auto-property with its own storage, separate from the m-prefixed geometry fields that
        /// Herteken clears.
        /// </summary>
        public virtual DhGeGeometrie Geometrie { get; set; }

        public DhInstantie Instantie
        {
            get { return mInstantie; }
            set { mInstantie = value; }
        }

        /// <summary>
        /// Read-only; the id is only ever set by the field initializer.
        /// </summary>
        public Guid ObjectId
        {
            get { return mObjectId; }
        }

        public virtual DhGeObjectIds ObjectIds
        {
            get { throw new DhKozijnException("ObjectIds niet geimplementeerd."); }
        }

        public DhGeTekenStijl Tekenstijl
        {
            get { return mTekenstijl; }
            set { mTekenstijl = value; }
        }

        public DhKozijnPlaatsingRelatie Relatie
        {
            get { return mRelatie; }
            set { mRelatie = value; }
        }

        public virtual string ToepassingOmschrijving
        {
            get { throw new DhKozijnException("Toepassing omschrijving niet geimplementeerd."); }
        }
    }
}
