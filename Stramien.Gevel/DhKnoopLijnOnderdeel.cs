/*
 * Wraps a building-part instance (DhInstantie) and exposes its properties and geometry to the
 * knooplijn code. Numeric sizes are read through leesDoubleWaarde, which falls back to a default
 * when the property is missing. Writes go through the virtual ZetEigenschap overloads, so subclass
 * overrides apply. Nested components are reached by walking DhKnooplijn.GeefOpbouwItems one level
 * per Guid. The Geometrie getter lazily caches a copy of the instance's geometry in mContainerVan
 * until ResetGeometrie clears it, and the extrusion methods read their section from that cache.
 */
using System;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using LorsaLin;
using DhGebouwModel.Grid;
using DhGebouwModel;
using DhGebouwModel;
using DhGeometrie;
using DhGeometrieBewerkingen;
using DhInvoegen;
using DhObject;
using FenteNia;
using LantaLio;
using GalreLin;
using Stramien.Geometrie;
using Stramien.Ruimte;

namespace Stramien.Gevel {
    public abstract class DhKnoopLijnOnderdeel {
        /// <summary>
        /// ThreadStatic gives each thread its own flag, so a value set on one thread is not seen on
        /// another.
        /// </summary>
        [ThreadStatic]
        public static bool GeometrieAanHetBerekenen = false;
        /// <summary>
        /// Cache behind the Geometrie property; null means not yet computed, or cleared by
        /// ResetGeometrie.
        /// </summary>
        DhGeGeometrie mContainerVan;
        #region constructor
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="OpbouwOnderdeel">Opbouwonderdeel van een knooplijndeel</param>
        public DhKnoopLijnOnderdeel(DhInstantie OpbouwOnderdeel) {
            // Every new part resets the calling thread's flag to false.
            GeometrieAanHetBerekenen = false;
            // With a null instance, ObjectVerwijzing and Instantie stay null; most members then
            // dereference Instantie, so only OpbouwInstantie and IsOnderdeelObjectGeen handle that
            // case.
            if (OpbouwOnderdeel != null) {
                ObjectVerwijzing = OpbouwOnderdeel.ObjectId.ToString();
                Instantie = OpbouwOnderdeel;
            }
        }
        #endregion constructor

        #region Properties
        public string ObjectVerwijzing { get; set; }

        DhInstantie Instantie { get; set; }

        public DhInstantie OpbouwInstantie {
            get { return Instantie; }
        }

        /// <summary>
        /// True only when the instance's source reference is OD.OnderdeelObjectGeen. TekenExtrusie
        /// and DhKnoopLijnOnderdeelVlak.Plaats check it and place nothing; with no instance it
        /// returns false.
        /// </summary>
        public bool IsOnderdeelObjectGeen {
            get {
                if (Instantie == null)
                    return false;
                return Instantie.BronVerwijzing == OD.OnderdeelObjectGeen;
            }
        }

        /// <summary>
        /// Virtual so that subclasses can read another property; the fascia board returns "hoogte"
        /// for some variants.
        /// </summary>
        public virtual double Breedte {
            get { return leesDoubleWaarde("breedte"); }
        }

        public virtual double Dikte {
            get { return leesDoubleWaarde("dikte"); }
        }

        public virtual double Hoogte {
            get { return leesDoubleWaarde("hoogte"); }
        }

        public virtual double Lengte {
            get { return leesDoubleWaarde("lengte"); }

        }

        public DhModel Model {
            get { return Instantie.Model; }
        }
        #endregion Properties

        #region Methoden

        public DhItemLijst GeefOpbouwItems() {
            return Instantie.GeefOpbouwItems();
        }

        protected bool HeeftEigenschap(string eigenschapNaam) {
            // Only items of type DhItem whose Naam matches exactly are considered; other item
            // types are skipped.
            if (Instantie.Items.OfType<DhItem>().FirstOrDefault(i => i.Naam == eigenschapNaam) != null) {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Returns def only when the property is not found at all; a found value goes through
        /// ObjectToDouble, whose success flag is ignored. Example: the knikpan passes Breedte as
        /// def, so a missing "werkende breedte" yields the width.
        /// </summary>
        internal double leesDoubleWaarde(string eigenschap, double def = 0d) {
            bool gevonden = false;
            object waarde = Instantie.GeefEigenschap(eigenschap, ref gevonden);
            if (!gevonden)
                return def;
            return DhWaarde.ObjectToDouble(waarde, out gevonden);
        }

        [Obsolete("zetLengte(double breedte) is deprecated, please use ZetLengte(double waarde) instead.")]
        public virtual DhGeGeometrie zetLengte(double lengte) {
            CheckOfIkEigenschapMagZetten();
            Instantie.ZetEigenschap("lengte", lengte);
            // Recomputes the geometry from the instance directly instead of going through the
            // cached Geometrie, so the returned geometry reflects the new length. The cache itself
            // is not cleared.
            DhGeGeometrie g = GeometrieBewerking.BepaalGeometrie(Instantie).Copy() as DhGeGeometrie;
            GeometrieBewerking.HackAfbeeldstijlenOpBCBManier(g, Instantie.Model);
            return g;
        }

        /// <summary>
        /// These helpers route through the virtual ZetEigenschap, so an override there applies to
        /// all four sizes.
        /// </summary>
        public virtual void ZetLengte(double waarde) {
            this.ZetEigenschap("lengte", waarde);
        }

        public virtual void ZetHoogte(double waarde) {
            this.ZetEigenschap("hoogte", waarde);
        }

        public virtual void ZetBreedte(double waarde) {
            this.ZetEigenschap("breedte", waarde);
        }

        public virtual void ZetDikte(double waarde) {
            this.ZetEigenschap("dikte", waarde);
        }

        /// <summary>
        /// Returns what the instance reports. The cached Geometrie is not cleared, so call
        /// ResetGeometrie before reading geometry that depends on the new value.
        /// </summary>
        public virtual bool ZetEigenschap(string eigenschapNaam, object waarde) {
            CheckOfIkEigenschapMagZetten();
            return Instantie.ZetEigenschap(eigenschapNaam, waarde);
        }

        public virtual bool IsEigenschapWijzigbaar(Guid eigenschapId) {
            return Instantie.IsEigenschapWijzigbaar(eigenschapId);
        }
        public virtual bool ZetEigenschap(Guid eigenschapId, object waarde) {
            CheckOfIkEigenschapMagZetten();
            return Instantie.ZetEigenschap(eigenschapId, waarde);
        }

        [Obsolete("ZetEigenschapVanOpbouwItem(string opbouwItem, string eigenschap, object waarde) is deprecated, please use ZetEigenschapVanGenesteOpbouwItem(Guid eigenschapID, object waarde, , params Guid[] opbouwIds) instead.")]
        public virtual bool ZetEigenschapVanOpbouwItem(string opbouwItem, string eigenschap, object waarde) {
            CheckOfIkEigenschapMagZetten();
            // Matches Item1 exactly and takes the first hit. The result of the inner ZetEigenschap
            // is discarded, so true only means that the item was found.
            var opbouwItemTuple = DhKnooplijn.GeefOpbouwItems(Instantie).Where(x => x.Item1 == opbouwItem).FirstOrDefault();
            if (opbouwItemTuple == null)
                return false;

            opbouwItemTuple.Item2.ZetEigenschap(eigenschap, waarde);
            return true;
        }

        [Obsolete("ZetEigenschapVanOpbouwItem(string opbouwItem, Guid eigenschapID, object waarde) is deprecated, please use ZetEigenschapVanGenesteOpbouwItem(Guid eigenschapID, object waarde, , params Guid[] opbouwIds) instead.")]
        public virtual bool ZetEigenschapVanOpbouwItem(string opbouwItem, Guid eigenschapID, object waarde) {
            CheckOfIkEigenschapMagZetten();
            var opbouwItemTuple = DhKnooplijn.GeefOpbouwItems(Instantie).Where(x => x.Item1 == opbouwItem).FirstOrDefault();
            if (opbouwItemTuple == null)
                return false;

            opbouwItemTuple.Item2.ZetEigenschap(eigenschapID, waarde);
            return true;
        }

        [Obsolete("ZetEigenschapVanOpbouwItem(Guid opbouwItem, Guid eigenschapID, object waarde) is deprecated, please use ZetEigenschapVanGenesteOpbouwItem(Guid eigenschapID, object waarde, , params Guid[] opbouwIds) instead.")]
        public virtual bool ZetEigenschapVanOpbouwItem(Guid opbouwItem, Guid eigenschapID, object waarde) {
            CheckOfIkEigenschapMagZetten();
            // Compares Item3 with the Guid text case-insensitively, whereas the nested variants
            // below use exact string equality.
            var opbouwItemTuple = DhKnooplijn.GeefOpbouwItems(Instantie).Where(x => string.Compare(x.Item3, opbouwItem.ToString(), true) == 0).FirstOrDefault();
            if (opbouwItemTuple == null)
                return false;

            opbouwItemTuple.Item2.ZetEigenschap(eigenschapID, waarde);
            return true;
        }

        /// <summary>
        /// Walks one level per Guid: for {A, B} it finds A among this instance's items, then B
        /// among A's items, and sets the property on B. Returns false for a null or empty path or
        /// for any level that is not found, and true once the set is attempted, whatever its
        /// outcome.
        /// </summary>
        public virtual bool ZetEigenschapVanGenesteOpbouwItem(Guid eigenschapID, object waarde, params Guid[] opbouwIds) {
            CheckOfIkEigenschapMagZetten();
            if (opbouwIds== null) {
                return false;
            }
            uint opbouwIdsCount = (uint)opbouwIds.Count();
            if ( opbouwIdsCount== 0) {
                return false;
            }
            DhInstantie pInstantie = this.Instantie;
            foreach (var nesting in opbouwIds) {
                // Item3 must equal nesting.ToString() exactly, with no case folding.
                var opbouwItemTuple = DhKnooplijn.GeefOpbouwItems(pInstantie).Where(x => x.Item3 == nesting.ToString()).FirstOrDefault();
                if (opbouwItemTuple == null)
                    return false;

                pInstantie = opbouwItemTuple.Item2;
            }
            // Covers a matching tuple whose Item2 is null.
            if (pInstantie == null) {
                return false;
            }
            pInstantie.ZetEigenschap(eigenschapID, waarde);
            return true;
        }
 
        /// <summary>
        /// Read-only counterpart of the walk above; it does not call CheckOfIkEigenschapMagZetten.
        /// It returns null for a bad path, for a missing property, and for a property whose value
        /// is null, so callers cannot tell these cases apart.
        /// </summary>
        public object GeefEigenschapVanGenesteOpbouwItem(Guid eigenschapId, params Guid[] opbouwIds) {
            object eigenschap = null;
            if (opbouwIds == null) {
                return eigenschap;
            }
            uint opbouwIdsCount = (uint)opbouwIds.Count();
            if (opbouwIdsCount == 0) {
                return eigenschap;
            }
            DhInstantie opbouwInstantie = this.Instantie;
            foreach (var nesting in opbouwIds) {
                var opbouwItemTuple = DhKnooplijn.GeefOpbouwItems(opbouwInstantie).Where(x => x.Item3 == nesting.ToString()).FirstOrDefault();
                if (opbouwItemTuple == null) {
                    return eigenschap;
                }
                opbouwInstantie = opbouwItemTuple.Item2;
            }
            if (opbouwInstantie == null) {
                return eigenschap;
            }
            bool items3 = false;
            eigenschap = opbouwInstantie.GeefEigenschap(eigenschapId, ref items3);
            // items3 is the found flag from GeefEigenschap; when it is false, any returned object
            // is discarded.
            if (!items3) {
                return null;
            }
            return eigenschap;
        }

        [Conditional("DEBUG")]
        [DebuggerHidden()]
        void DebugBreak() {
        }

        void CheckOfIkEigenschapMagZetten() {
        }
        #endregion Methoden

        #region 3d geometries en bijbehorende hulpmethoden
        [ObsoleteAttribute("TekenExtrusie(double breedte, double hoogte, DhGeLijnSegment segment) is deprecated, please use TekenExtrusie(DhGeLijnSegment segment, DhGeTransformatie tr, DhGeGeometrie doelGeometrie) instead.", false)]
        public DhGeometrie.DhGeElement TekenExtrusie(double breedte, double hoogte, DhGeometrie.DhGeLijnSegment segment, DhGeTransformatie tr, DhGeGeometrie doelGeometrie) {
            if (IsOnderdeelObjectGeen)
                return null;
            // The new breedte and hoogte only reach the section because ResetGeometrie below
            // forces the next Geometrie read to recompute.
            ZetEigenschap("breedte", breedte);
            ZetEigenschap("hoogte", hoogte);
            ResetGeometrie();

            // Prefers the profile section and falls back to the frame section; if both are null,
            // null is passed on to tekenExtrusie.
            DhGe2DModel element = Geometrie.Snedes[SnedeType.Profiel];
            if (element == null)
                element = Geometrie.Snedes[SnedeType.Raamwerk];

            // Merges the definitions so that the extruded element's references resolve in the
            // target geometry.
            doelGeometrie.MergeDefinities(Geometrie);

            return DhKnooplijnGeometrie.tekenExtrusie(element, tr, segment);
        }

        /// <summary>
        /// Uses the cached geometry as it is; after changing sizes, call ResetGeometrie first or
        /// the old section is extruded.
        /// </summary>
        public DhGeElement TekenExtrusie(DhGeLijnSegment segment, DhGeTransformatie tr, DhGeGeometrie doelGeometrie) {
            if (IsOnderdeelObjectGeen)
                return null;

            DhGe2DModel element = Geometrie.Snedes[SnedeType.Profiel];
            if (element == null)
                element = Geometrie.Snedes[SnedeType.Raamwerk];

            doelGeometrie.MergeDefinities(Geometrie);

            return DhKnooplijnGeometrie.tekenExtrusie(element, tr, segment);
        }

        /// <summary>
        /// With a material, takes the solid from the material's part geometry, replaces its shape
        /// with the polygon extruded over -lengte, and adds it to the target. Without one, adds a
        /// flat "dakvlak" placement with height 0 to -lengte. Both paths then apply the same two
        /// rotations followed by positie.
        /// </summary>
        public DhGeElementen PlaatsAlsExtrusie(DhGeGeometrie doelGeometrie, DhGeTransformatie positie, DhSchilLaag materiaal, DhGePolylijn vorm, double lengte) {
            DhGeOppervlak oppervlak = new DhGeOppervlak(new DhGePolygoon(vorm));
            DhGe3DModel elementen = new DhGe3DModel();
            if (materiaal != null) {
                // No part geometry, or no solid element in it, makes the method return null
                // without adding anything.
                DhGeGeometrie geometrie = materiaal.Instantie.GeefEigenschapWaarde<DhGeGeometrie>(Property.PartGeometry, null);
                if (geometrie is null) {
                    return null;
                }
                DhGeElement element = GeometrieBewerking.GeefMassiefElementUitModel3D(geometrie, geometrie.Model3D);
                var massiefElement = element as DhGeMassiefElement;
                if (massiefElement is null) {
                    return null;
                }
                DhGePunt punt = new DhGePunt();
                DhGeTransformatie fixTrans = new DhGeTransformatie(DhGeRichting.XAs(), DhGeRichting.YAs(), DhGeRichting.ZAs(), punt);
                // The extrusion over -lengte mirrors HoogteInfo(0, -lengte) in the material-less
                // path.
                DhGeRDFEngineConcept concept = new DhGeExtrudedPolygon(new DhGePolygoon(vorm), -lengte, fixTrans);
                massiefElement.Vorm = concept;
                massiefElement.SchaalSet = new DhGeSchaalSet(true);
                massiefElement.Transformeer(fixTrans);
                doelGeometrie.Model3D.Add(massiefElement);
                // Verwijder de BCB correctie
                DhGeTransformatie trans1 = new DhGeTransformatie();
                trans1.RoteerZ(-DhKnooplijn.HalfPI);
                trans1.RoteerY(-DhKnooplijn.HalfPI);
                massiefElement.Transformeer(trans1);
                massiefElement.Transformeer(positie);

                // On this path the element is only added to doelGeometrie.Model3D; the returned
                // collection stays empty.
                return elementen;
            }

            // Creates the "dakvlak" base definition with the roof-plane style before the placement
            // refers to it by that code.
            DhGeTekenStijl ts = DhKnooplijnGeometrie.MaakDakVlakTekenStijl(doelGeometrie, DhKnooplijnGeometrie.DakVlakKleur, true);
            DhGeometrieBewerking.MaakBasisDefinitieVlakvormig("dakvlak", doelGeometrie, ts);
            DhGe2DVlakvormigePlaatsing plaatsing = new DhGe2DVlakvormigePlaatsing("dakvlak", new DhGeOppervlak(oppervlak), new DhGeSchaalSet(true))
            {
                HoogteInfo = new DhGeHoogteInfo(0, -lengte),
                WeergaveStatus = WeergaveStatusType.Verplicht
            };

            // Verwijder de BCB correctie
            DhGeTransformatie trans = new DhGeTransformatie();
            // Rotates about Z, then Y, then applies positie; rotations do not commute, so this
            // order must match the material path.
            trans.RoteerZ(-DhKnooplijn.HalfPI);
            trans.RoteerY(-DhKnooplijn.HalfPI);
            plaatsing.Transformeer(trans);
            plaatsing.Transformeer(positie);
            doelGeometrie.Model3D.Add(plaatsing);
            elementen.Add(plaatsing);
            return elementen;
        }
        #endregion 3d geometries

        #region Afschermen van de geometrie afstuksel/knooplijn
        /// <summary>
        /// The first read computes and caches a copy. A null result is not cached, so each later
        /// read retries.
        /// </summary>
        public DhGeGeometrie Geometrie {
            get {
                if(mContainerVan==null) {
                    DhGeGeometrie geom = GeometrieBewerking.BepaalGeometrie(Instantie);
                    if (geom == null) {
                        return null;
                    }
                    mContainerVan = geom.Copy() as DhGeGeometrie;
                }

                return mContainerVan;
            }
        }

        /// <summary>
        /// The next Geometrie read recomputes from the instance's current properties.
        /// </summary>
        public void ResetGeometrie() {
            mContainerVan = null;
        }
        #endregion Afschermen van de geometrie

    }
}
