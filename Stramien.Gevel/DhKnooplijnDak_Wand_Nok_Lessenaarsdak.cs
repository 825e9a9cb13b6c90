/*
 * Abstract base for a lean-to roof ridge that meets a wall. It adds its identifying ids and
 * supplies a default slope and a vertical perpendicular direction. It also builds the overhang
 * correction and a preview section of the roof package. The preview depends on CorrigeerOverstek
 * and on the setback methods, which subclasses override, so its shape changes with the concrete
 * ridge variant.
 */
using System;
using System.Collections.Generic;

using LorsaLin;
using DhGeometrie;
using DhObject;
using LantaLio;
using DhStramien;
using GalreLin;

namespace Stramien.Gevel
{

    public abstract class DhKnooplijnDak_Wand_Nok_Lessenaarsdak : DhKnooplijnDak_Wand
    {
        /// <summary>
        /// Cached result of CorrigeerOverstek: it is built on the first call and returned as is on
        /// every later call.
        /// </summary>
        private DhGeTransformatie mOverstekCorrectieTransformatie;

        /// <summary>
        /// Instantie van klasse DhKnooplijnDak_Wand_Nok_Lessenaarsdak.
        /// </summary>
        /// <param name="instantie">De instantie in DGB.</param>
        public DhKnooplijnDak_Wand_Nok_Lessenaarsdak(DhInstantie instantie)
          : base(instantie)
        {
            // The cast selects the DhKnooplijn analysis; this class's own Analyseer runs only when
            // that returns true.
            if (((DhKnooplijn)this).Analyseer())
                Analyseer();
        }

        public override List<Guid> OnderscheidendeDOIDs()
        {
            List<Guid> a = base.OnderscheidendeDOIDs();

            a.Add(KNST.NokLessenaarsDak);              //=> diverse varianten, waaronder.
            a.Add(KNOPB.NokLessenaarStandaard);       //=> lessenaardak, nok op muur.

            return a;
        }

        private bool Analyseer()
        {
            List<Tuple<string, DhInstantie, string>> opbouwItems = this.GeefOpbouwItems();

            foreach (Tuple<string, DhInstantie, string> opbouwItem in opbouwItems)
            {
                string naamOpbouwItem = opbouwItem.Item1;
            }

            return true;
        }

        public override double DefaultDakHelling()
        {
            return 25;
        }

        protected override DhGeRichting HaaksDakHoek
        {
            // Points straight up along Z; the nok-op-muur variant overrides this with a direction
            // that depends on the slope.
            get { return new DhGeRichting(0, 0, 1); }
        }

        protected override DhGeTransformatie CorrigeerOverstek()
        {
            if (mOverstekCorrectieTransformatie != null)
                return mOverstekCorrectieTransformatie;

            DhGePunt verplaatsingD = new DhGePunt();

            // Moves back in y by the outer leaf thickness and up by the slope's rise over that
            // thickness. Example: a slope tangent of 0.5 and an outer leaf of 100 give (0, -100,
            // 50).
            double bovenBinnenhoek = Math.Tan(mHelling);
            double dikteBuiten = GeefDikteBuitenBlad();
            double ph = bovenBinnenhoek * dikteBuiten;

            verplaatsingD.y = -dikteBuiten;
            verplaatsingD.z = ph;

            mOverstekCorrectieTransformatie = new DhGeTransformatie(verplaatsingD);

            return mOverstekCorrectieTransformatie;
        }

        protected override DhGeElementen VoorbeeldDakVorm
        (
          string CodeDakVlak
        , string CodeDakConstructie
        , string CodeNaIsolatie
        , string CodeLijnSegment
        )
        {
            DhGeLijnSegment stramienknooplijn = new DhGeLijnSegment(this.StramienKnooplijn);
            DhGePolygoon polygoon;
            DhGe3DModel _3dmodel = new DhGe3DModel();

            // Turns the overhang into a length along the slope. Example: 300 with a cosine of 0.8
            // gives -375, moving the layers toward negative y before they are tilted.
            double extraOverstek = -(OverstekMaat / (Math.Cos(-Helling)));
            double y = stramienknooplijn.EindPunt.x;

            DhGeTransformatie roteerX = new DhGeTransformatie();

            DhGeTransformatie correctieOmDak = CorrigeerOverstek();

            roteerX.RoteerX(-Helling);

            double HoogteInaanbouw = DakConstructieDikte;

            double isolatie = 0;
            double yIsol1 = DakVlakDikte - DakAfwerkingDikte;
            double yIsol2 = DakVlakDikte;

            // Each layer is a rectangle in the YZ plane at x=0, running from its setback to
            // y=1000, with its thickness in z; the setbacks come from subclass overrides.
            double terugStep = TerugleggingDakConstructie();
            DhGePunten punten = new DhGePunten();
            punten.Add(new DhGePunt(0, 0 + terugStep, isolatie));
            punten.Add(new DhGePunt(0, 1000, isolatie));
            punten.Add(new DhGePunt(0, 1000, HoogteInaanbouw));
            punten.Add(new DhGePunt(0, terugStep, HoogteInaanbouw));

            polygoon = new DhGePolygoon(punten);
            polygoon.Sluit();
            // The overhang shift is applied while the layer is still flat, so after the tilt it
            // runs along the slope; the correction comes last, after the tilt.
            polygoon.Transformeer(new DhGeTransformatie(new DhGePunt(0, extraOverstek, 0)));
            polygoon.Transformeer(roteerX);
            polygoon.Transformeer(correctieOmDak);

            DhGe2DVlakvormigePlaatsing plaatsing0 = new DhGe2DVlakvormigePlaatsing(CodeDakConstructie, new DhGeOppervlak(polygoon), new DhGeSchaalSet(true));
            // This layer is given +y like the other two layers.
            plaatsing0.HoogteInfo = new DhGeHoogteInfo(0, y);
            _3dmodel.Add(plaatsing0);

            double terugToe1 = TerugleggingDakvlak();
            punten = new DhGePunten();
            punten.Add(new DhGePunt(0, 0 + terugToe1, isolatie));
            punten.Add(new DhGePunt(0, 1000, isolatie));
            punten.Add(new DhGePunt(0, 1000, yIsol1));
            punten.Add(new DhGePunt(0, terugToe1, yIsol1));

            polygoon = new DhGePolygoon(punten);
            polygoon.Sluit();
            polygoon.Transformeer(new DhGeTransformatie(new DhGePunt(0, extraOverstek, 0)));
            polygoon.Transformeer(roteerX);
            polygoon.Transformeer(correctieOmDak);

            DhGe2DVlakvormigePlaatsing plaatsing1 = new DhGe2DVlakvormigePlaatsing(CodeDakConstructie, new DhGeOppervlak(polygoon), new DhGeSchaalSet(true));
            plaatsing1.HoogteInfo = new DhGeHoogteInfo(0, y);
            _3dmodel.Add(plaatsing1);

            // Lies between yIsol1 and yIsol2, so it has the finish thickness and sits on the layer
            // below.
            double terug2 = TerugleggingDakAfwerking();
            punten = new DhGePunten();
            punten.Add(new DhGePunt(0, terug2, yIsol1));
            punten.Add(new DhGePunt(0, 1000, yIsol1));
            punten.Add(new DhGePunt(0, 1000, yIsol2));
            punten.Add(new DhGePunt(0, terug2, yIsol2));

            polygoon = new DhGePolygoon(punten);
            polygoon.Sluit();
            polygoon.Transformeer(new DhGeTransformatie(new DhGePunt(0, extraOverstek, 0)));
            polygoon.Transformeer(roteerX);
            polygoon.Transformeer(correctieOmDak);

            DhGe2DVlakvormigePlaatsing plaatsing2 = new DhGe2DVlakvormigePlaatsing(CodeDakVlak, new DhGeOppervlak(polygoon), new DhGeSchaalSet(true));
            plaatsing2.HoogteInfo = new DhGeHoogteInfo(0, y);
            _3dmodel.Add(plaatsing2);

            // Reference line at x=-1 over the first 1000 of y; it is tilted only, without the
            // overhang shift or the correction.
            punten = new DhGePunten();
            punten.Add(new DhGePunt(-1, 0, 0));
            punten.Add(new DhGePunt(-1, 1000, 0));
            DhGePolylijn polylijn = new DhGePolylijn(punten);
            DhGe2DLijnvormigePlaatsing plaatsing = new DhGe2DLijnvormigePlaatsing(CodeLijnSegment, polylijn, new DhGeSchaalSet(true));
            plaatsing.WeergaveStatus = WeergaveStatusType.Verplicht;
            (plaatsing as DhGeElement).Transformeer(roteerX);
            _3dmodel.Add(plaatsing);

            return _3dmodel;
        }

        public override void SetPropertiesAndValues()
        {
            base.SetPropertiesAndValues();
        }

        protected override void VerwerkKnoopGeometrie(DhGeGeometrie doelGeometrie)
        {
            base.VerwerkKnoopGeometrie(doelGeometrie);
        }
    }
}
