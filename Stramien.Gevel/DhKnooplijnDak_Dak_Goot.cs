/*
 * Builds the 3D roof geometry for a roof knot line that ends in a gutter, and serves as the
 * abstract base for more specific gutter knot lines. The constructor runs the inherited analysis
 * before its own. The geometry step runs only for a knot line without a parent. It registers the
 * "dakvlak" and "dakconstructie" definitions and then places flat strips beside the knot line:
 * construction and finish on the back and front of the roof plane, plus a gutter construction
 * strip on each side. Strip widths come from setback methods that subclasses can override, as
 * DhKnooplijnDak_Dak_Kilkeper does for the finish setback.
 */
using Stramien.Geometrie;
using DhGebouwModel;
using DhGeometrie;
using GalreLin;
using DhGebouwModel;


namespace Stramien.Gevel
{
    public abstract class DhKnooplijnDak_Dak_Goot : DhKnooplijnDak_Dak
    {

        /// <summary>
        /// The inherited analysis runs first and the local one only runs when it returns true; the
        /// local result is not kept.
        /// </summary>
        public DhKnooplijnDak_Dak_Goot(DhObject.DhInstantie instantie) : base(instantie)
        {
            if (base.Analyseer())
            {
                Analyseer();
            }
        }


        private bool Analyseer()
        {
            return true;
        }


        /// <summary>
        /// Builds geometry only for a knot line without a parent, so a child knot line gets nothing
        /// here. Every strip starts as a rectangle on the knot line, is shifted along Y by its
        /// setback and only then tilted about X. The setback is therefore measured in the flat
        /// plane before the tilt.
        /// </summary>
        protected override void VerwerkKnoopGeometrie(DhGeometrie.DhGeGeometrie doelGeometrie)
        {
            DhGeometrie.DhGeLijnSegment nokSegment = new DhGeometrie.DhGeLijnSegment(StramienKnooplijn);
            DhGeometrie.DhGeLijnSegment dakAfwerkingPakketBovenkantSegment = new DhGeometrie.DhGeLijnSegment(BovenkantDakPakket);
            // Depth of the roof shell, e.g. shell thickness 300 minus alignment 50 gives 250; the
            // construction strips take this depth minus the finish thickness and the finish strips
            // take the rest.
            double dakYpositie = SchilDikte - SchilUitlijning;

            if (Parent == null)
            {
                DhGeTekenStijl dakVlakStijl = DhKnooplijnGeometrie.MaakDakVlakTekenStijl(doelGeometrie, DhKnooplijnGeometrie.DakVlakKleur, true);
                DhGeTekenStijl dakConstructieStijl = DhKnooplijnGeometrie.MaakDakVlakTekenStijl(doelGeometrie, DhKnooplijnGeometrie.DakConstructieKleur, true);

                // The placements below refer to these definitions by the strings "dakvlak" and
                // "dakconstructie", so the names must match exactly.
                DhGeometrieBewerkingen.DhGeometrieBewerking.MaakBasisDefinitieVlakvormig("dakvlak", doelGeometrie, dakVlakStijl);
                DhGeometrieBewerkingen.DhGeometrieBewerking.MaakBasisDefinitieVlakvormig("dakconstructie", doelGeometrie, dakConstructieStijl);

                // Back strips are tilted with -Helling and front strips with +Helling, so the two
                // sides turn in opposite senses about the X axis.
                DhGeTransformatie middenUit = new DhGeTransformatie();
                middenUit.RoteerX(-Helling);

                DhGeTransformatie middenIn = new DhGeTransformatie();
                middenIn.RoteerX(Helling);

                //--- VLAK
                //-- Constructie achterkant
                DhGePunten o = new DhGePunten();
                o.Add(nokSegment.BeginPunt);
                o.Add(nokSegment.EindPunt);
                // The rectangle spans Y from 0 to -1000 + setback, and the shift below moves it to
                // -setback..-1000. A setback of 150 gives a strip from -150 to -1000, 850 wide, so
                // the far edge stays at 1000 whatever the setback.
                o.Add(nokSegment.EindPunt + new DhGePunt(0, -1000.0d + TerugleggingDakvlak(), 0));
                o.Add(nokSegment.BeginPunt + new DhGePunt(0, -1000.0d + TerugleggingDakvlak(), 0));
                DhGePolygoon p = new DhGePolygoon(o);
                p.Sluit();

                p.Transformeer(new DhGeTransformatie(new DhGePunt(0, -TerugleggingDakvlak(), 0)));
                p.Transformeer(middenUit);

                DhGe2DVlakvormigePlaatsing x = new DhGe2DVlakvormigePlaatsing("dakconstructie", new DhGeOppervlak(p), new DhGeSchaalSet(true));
                // Construction height is the shell depth minus the finish thickness, e.g. 250 - 50
                // = 200.
                x.HoogteInfo = new DhGeometrie.DhGeHoogteInfo(0, dakYpositie - DakAfwerkingDikte);
                if (Parent == null) doelGeometrie.Model3D.Add(x);
                //-- Afwerking achterkant
                DhGePunten q = new DhGePunten();
                q.Add(nokSegment.BeginPunt);
                q.Add(nokSegment.EindPunt);
                q.Add(nokSegment.EindPunt + new DhGePunt(0, -1000.0d + TerugleggingDakAfwerking(), 0));
                q.Add(nokSegment.BeginPunt + new DhGePunt(0, -1000.0d + TerugleggingDakAfwerking(), 0));
                p = new DhGePolygoon(q);
                p.Sluit();

                // The finish strip is lifted by that same 200 and gets the finish thickness as
                // height, so it sits on top of the construction strip.
                p.Transformeer(new DhGeTransformatie(new DhGePunt(0, -TerugleggingDakAfwerking(), dakYpositie - DakAfwerkingDikte)));
                p.Transformeer(middenUit);

                DhGe2DVlakvormigePlaatsing y = new DhGe2DVlakvormigePlaatsing("dakvlak", new DhGeOppervlak(p), new DhGeSchaalSet(true));
                y.HoogteInfo = new DhGeometrie.DhGeHoogteInfo(0, DakAfwerkingDikte);
                doelGeometrie.Model3D.Add(y);

                //-- Constructie voorkant
                DhGePunten r = new DhGePunten();
                r.Add(nokSegment.BeginPunt);
                r.Add(nokSegment.EindPunt);
                // Mirror of the back side: Y runs from 0 to 1000 - setback and is then shifted by
                // +setback, so the strip runs from setback to 1000.
                r.Add(nokSegment.EindPunt + new DhGePunt(0, 1000.0d - TerugleggingDakvlak(), 0));
                r.Add(nokSegment.BeginPunt + new DhGePunt(0, 1000.0d - TerugleggingDakvlak(), 0));
                p = new DhGePolygoon(r);
                p.Sluit();

                p.Transformeer(new DhGeTransformatie(new DhGePunt(0, TerugleggingDakvlak(), 0)));
                p.Transformeer(middenIn);

                x = new DhGe2DVlakvormigePlaatsing("dakconstructie", new DhGeOppervlak(p), new DhGeSchaalSet(true));
                x.HoogteInfo = new DhGeometrie.DhGeHoogteInfo(0, dakYpositie - DakAfwerkingDikte);
                if (Parent == null) doelGeometrie.Model3D.Add(x);
                //-- AFwerking voorkant
                DhGePunten s = new DhGePunten();
                s.Add(nokSegment.BeginPunt);
                s.Add(nokSegment.EindPunt);
                s.Add(nokSegment.EindPunt + new DhGePunt(0, 1000.0d - TerugleggingDakAfwerking(), 0));
                s.Add(nokSegment.BeginPunt + new DhGePunt(0, 1000.0d - TerugleggingDakAfwerking(), 0));
                p = new DhGePolygoon(s);
                p.Sluit();

                p.Transformeer(new DhGeTransformatie(new DhGePunt(0, TerugleggingDakAfwerking(), dakYpositie - DakAfwerkingDikte)));
                p.Transformeer(middenIn);

                y = new DhGe2DVlakvormigePlaatsing("dakvlak", new DhGeOppervlak(p), new DhGeSchaalSet(true));
                y.HoogteInfo = new DhGeometrie.DhGeHoogteInfo(0, DakAfwerkingDikte);
                doelGeometrie.Model3D.Add(y);

                //--- GOOT
                //-- Constructie
                DhGePunten u = new DhGePunten();
                u.Add(nokSegment.BeginPunt);
                u.Add(nokSegment.EindPunt);
                // Gutter strips use the construction setback instead of the roof-plane setbacks
                // and exist on both sides, the front one tilted with +Helling and the back one
                // with -Helling.
                u.Add(nokSegment.EindPunt + new DhGePunt(0, 1000.0d - TerugleggingDakConstructie(), 0));
                u.Add(nokSegment.BeginPunt + new DhGePunt(0, 1000.0d - TerugleggingDakConstructie(), 0));
                p = new DhGePolygoon(u);
                p.Sluit();

                p.Transformeer(new DhGeTransformatie(new DhGePunt(0, TerugleggingDakConstructie(), 0)));
                p.Transformeer(middenIn);

                x = new DhGe2DVlakvormigePlaatsing("dakconstructie", new DhGeOppervlak(p), new DhGeSchaalSet(true));
                // The height here is the negated shell depth, e.g. -250, the opposite sign of the
                // depth used for the roof-plane strips.
                x.HoogteInfo = new DhGeometrie.DhGeHoogteInfo(0, (SchilUitlijning - SchilDikte));
                if (Parent == null) doelGeometrie.Model3D.Add(x);

                DhGePunten v = new DhGePunten();
                v.Add(nokSegment.BeginPunt);
                v.Add(nokSegment.EindPunt);
                v.Add(nokSegment.EindPunt + new DhGePunt(0, -1000.0d + TerugleggingDakConstructie(), 0));
                v.Add(nokSegment.BeginPunt + new DhGePunt(0, -1000.0d + TerugleggingDakConstructie(), 0));
                p = new DhGePolygoon(v);
                p.Sluit();

                p.Transformeer(new DhGeTransformatie(new DhGePunt(0, -TerugleggingDakConstructie(), 0)));
                p.Transformeer(middenUit);

                x = new DhGe2DVlakvormigePlaatsing("dakconstructie", new DhGeOppervlak(p), new DhGeSchaalSet(true));
                x.HoogteInfo = new DhGeometrie.DhGeHoogteInfo(0, (SchilUitlijning - SchilDikte));
                if (Parent == null) doelGeometrie.Model3D.Add(x);
            }
        }
    }
}
