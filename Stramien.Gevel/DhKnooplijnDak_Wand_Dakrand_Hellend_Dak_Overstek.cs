/*
 * Builds the gable-edge detail of a sloped roof with an overhang. The constructor sorts the node's
 * build-up items into windveer, waterbord, afwerking, eindpan, klos and regel parts. Most public
 * methods first call BerekenBenodigdeWaardes, which derives thicknesses, offsets and tile and klos
 * spacing from those parts and the current roof dimensions and stores them in fields. The
 * Teruglegging methods turn these fields into setbacks for the roof layers, and
 * SetPropertiesAndValues sizes the parts. VerwerkKnoopGeometrie places the parts as extrusions in
 * the target geometry and then hands over to the base class.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DhGeometrie;
using DhGeometrieBewerkingen;
using DhGebouwModel;
using LorsaLin;
using DhInvoegen;
using DhGebouwModel.Grid;
using DhObject;
using LantaLio;
using GalreLin;
using DhDaken;
using DorviNo;

namespace Stramien.Gevel
{
    public class DhKnooplijnDak_Wand_Dakrand_Hellend_Dak_Overstek : DhKnooplijnDak_Wand_Dakrand_Hellend_Dak
    {
        #region constructor

        public DhKnooplijnDak_Wand_Dakrand_Hellend_Dak_Overstek(DhInstantie instantie) : base(instantie)
        {
            // The parts are read only when the base analysis succeeds; otherwise the part fields
            // stay null and the steps that use them skip them.
            if (((DhKnooplijn)this).Analyseer())
            {
                Analyseer();
            }
        }

        #endregion

        #region core

        public override List<Guid> OnderscheidendeDOIDs()
        {
            // Appends KNOPB.ZijkantDakStandaard to the list from the base class and returns that
            // same list.
            var guidList = base.OnderscheidendeDOIDs();
            guidList.Add(KNOPB.ZijkantDakStandaard);
            return guidList;
        }
        public override List<Guid> OnderscheidendeSamenstellingDOIDS()
        {
            return base.OnderscheidendeSamenstellingDOIDS();
        }
        protected override Guid KenmerkGuidVoorHoek()
        {
            // Returns the ObjectId of the first sub-object of class enuObjectOnderdeelKenmerk, and
            // falls back to KNKM.OnderleggerMetOverstek only when the instance has none.
            foreach (DhDbObject deelobject in Instantie.GeefDeelObjecten())
            {
                if (deelobject.Klasse == DhDbKlasseEnum.enuObjectOnderdeelKenmerk)
                {
                    return deelobject.ObjectId;
                }
            }
            return KNKM.OnderleggerMetOverstek;
        }

        #endregion

        #region private functions

        /// <summary>
        /// Each build-up item is matched on its name string and unknown names are ignored. When a
        /// name occurs twice, the later item replaces the earlier part. The method always returns
        /// true.
        /// </summary>
        private bool Analyseer()
        {
            foreach (var deelObject in GeefOpbouwItems())
            {
                switch (deelObject.Item1)
                {
                    case "windveer":
                        this.mWindveer = new DhKnoopLijnOnderdeelWindveer(deelObject.Item2);
                        break;
                    case "waterbord":
                        this.mWaterbord = new DhKnoopLijnOnderdeelWaterbord(deelObject.Item2);
                        break;
                    case "afwerking":
                        this.mAfwerking = new DhKnoopLijnOnderdeelAfwerking(deelObject.Item2);
                        break;
                    case "eindpan":
                        this.mEindPan = new DhKnoopLijnOnderdeelEindPan(deelObject.Item2);
                        break;
                    case "klos":
                        this.mKlos = new DhKnoopLijnOnderdeelKlos(deelObject.Item2);
                        break;
                    case "regel":
                        this.mRegel = new DhKnoopLijnOnderdeelRegel(deelObject.Item2);
                        break;
                    default:
                        break;
                }
            }

            return true;
        }
        public override double TerugleggingDakvlak()
        {
            BerekenBenodigdeWaardes();
            // A real windveer, together with a plate thicker than the 50 minimum and a klos, gives
            // klos length plus regel plus windveer thickness. A real windveer alone gives only the
            // windveer correction, e.g. 15 when the overhang is 15 and the windveer is 22 thick.
            // Without a windveer the outer leaf thickness is used.
            if (this.mWindveer != null && this.mWindveer.OpbouwInstantie.BronVerwijzing != OD.OnderdeelObjectGeen)
            {
                if (this.mDakplaatDikte > this.mDakplaatDikteMinimaal && this.mKlos != null && this.mKlos.OpbouwInstantie.BronVerwijzing != OD.OnderdeelObjectGeen)
                {
                    return this.mKlos.Lengte + this.mRegelDikte + this.mWindveerDikte;
                }

                return this.mWindveerCorrectie;
            }

            return GeefDikteBuitenBlad();
        }
        public override double TerugleggingDakAfwerking()
        {
            BerekenBenodigdeWaardes();
            if (this.mEindPan != null)
            {
                // With windveer thickness 22 and correction 22, a gevelpan gives -10 and any other
                // end tile gives 32.
                if (this.mPanOpbouwNaam.Contains("gevelpan"))
                {
                    return -10 - this.mWindveerDikte + this.mWindveerCorrectie;
                }
                else
                {
                    return 10 + this.mWindveerCorrectie;
                }
            }
            else
            {
                return base.TerugleggingDakAfwerking();
            }
        }
        public override double TerugleggingDakConstructie()
        {
            BerekenBenodigdeWaardes();
            // Wall thickness minus inner leaf plus overhang, e.g. 300 - 100 + 250 = 450.
            return this.mDikteBuitenwand - GeefDikteBinnenBlad() + this.OverstekMaat;
        }
        public override double TerugleggingBuitenblad()
        {
            BerekenBenodigdeWaardes();
            // With no real windveer, or with a visible gootklos, the outer leaf is pulled back by
            // the plate thickness; otherwise it is pulled back by the klos underside offset.
            if (this.mWindveer == null || this.mWindveer.OpbouwInstantie.BronVerwijzing == OD.OnderdeelObjectGeen || this.mKlosInZicht == true)
            {
                return -this.mDakplaatDikte;
            }

            return -this.mKlosOffsetOnderKant;
        }
        public override double TerugleggingIsolatie()
        {
            // BerekenBenodigdeWaardes is not called here, so the plate thickness and the klos test
            // use the values from the last call. A new instance still has thickness 0 and takes
            // the base result.
            if (this.mDakplaatDikte > this.mDakplaatDikteMinimaal && this.mKlos != null && this.mKlos.OpbouwInstantie.BronVerwijzing != OD.OnderdeelObjectGeen)
            {
                return -(this.mDakplaatDikte - TengelDikte);
            }

            return base.TerugleggingIsolatie();
        }
        public override void SetPropertiesAndValues()
        {
            base.SetPropertiesAndValues();

            // The values are recomputed here because this runs outside VerwerkKnoopGeometrie, and
            // apart from the batten spacing the fields hold no state between calls.
            BerekenBenodigdeWaardes();

            // windveer
            if (this.mWindveer != null && this.mWindveer.OpbouwInstantie.BronVerwijzing != OD.OnderdeelObjectGeen)
            {
                // The windveer runs the full length of the top edge of the roof package.
                this.mWindveer.ZetLengte(BovenkantDakPakket.Lengte());
                this.mWindveer.ZetHoogte(this.mWindveerHoogte);
            }

            // waterbord
            if (this.mWaterbord != null)
            {
                this.mWaterbord.ZetLengte(BovenkantDakPakket.Lengte());
            }

            // afwerking
            if (this.mAfwerking != null)
            {
                this.mAfwerking.ZetLengte(BovenkantDakPakket.Lengte());
                // The width is the overhang less the windveer and a margin on each side, e.g. 300
                // - 22 - 2 * 5 = 268.
                this.mAfwerking.ZetBreedte(this.OverstekMaat - this.mWindveerDikte - this.mMarge * 2);
            }

            // klos
            if (this.mKlos != null && this.mKlos.OpbouwInstantie.BronVerwijzing != OD.OnderdeelObjectGeen)
            {
                // Overhang plus outer wall, less inner leaf and windveer; a hidden klos is also
                // shortened by the regel, e.g. 300 + 300 - 100 - 22 - 38 = 440.
                double klosLength = this.OverstekMaat + this.mDikteBuitenwand - GeefDikteBinnenBlad() - this.mWindveerDikte;
                if (this.mKlosInZicht == false)
                {
                    klosLength = klosLength - this.mRegelDikte;
                }
                this.mKlos.ZetLengte(klosLength);
            }
        }
        private void BerekenBenodigdeWaardes()
        {
            // The constants are reset on every call; parts that are absent leave their derived
            // fields at earlier values.
            this.mAfstandTotBuitenWand = 0;
            this.mDikteBuitenwand = GeefDikteWand();
            this.mOverstekMinimaal = 50;
            this.mMarge = 5;

            // The plate thickness is what remains of the roof plane once the finish and battens
            // are removed, e.g. 200 - 60 - 22 = 118, which is above the 50 minimum.
            this.mDakplaatDikte = DakVlakDikte - DakAfwerkingDikte - TengelDikte;
            this.mDakplaatDikteMinimaal = 50;

            if (this.mEindPan != null)
            {
                // A working width of 0 falls back to the tile width minus 25, e.g. 300 gives 275.
                if (this.mEindPan.WerkendeBreedte == 0)
                {
                    this.mPanWerkendeBreedte = this.mEindPan.Breedte - 25;
                }
                else
                {
                    this.mPanWerkendeBreedte = this.mEindPan.WerkendeBreedte;
                }

                this.mPanOpbouwNaam = this.mEindPan.OpbouwInstantie.Naam;

                // A name containing rechter turns the tile -90 degrees with no shift. Any other
                // name turns it 90 degrees and shifts it by the working width for linker, or by
                // the full tile width otherwise.
                if (this.mPanOpbouwNaam.Contains("rechter"))
                {
                    this.mPanRotatie = -90;
                    this.mPanVerplaatsing = 0;
                }
                else
                {
                    this.mPanRotatie = 90;
                    if (this.mPanOpbouwNaam.Contains("linker"))
                    {
                        this.mPanVerplaatsing = this.mPanWerkendeBreedte;
                    }
                    else
                    {
                        this.mPanVerplaatsing = this.mEindPan.Breedte;
                    }
                }

                // The spacing is read once, so the repeat written back below does not become the
                // input of a later call.
                if (this.mPanlatAfstand == 0)
                {
                    if (this.mEindPan.Panlatafstand == 0)
                    {
                        // A spacing of 0 on the tile falls back to the tile length minus 10.
                        this.mPanlatAfstand = this.mEindPan.Lengte - 10;
                    }
                    else
                    {
                        this.mPanlatAfstand = this.mEindPan.Panlatafstand;
                    }
                }
                this.mPanlatAfstandMin = this.mEindPan.GeefMinimalePanlatAfstand();
                this.mPanlatAfstandMax = this.mEindPan.GeefMaximalePanlatAfstand();


                this.mPanverdelingLengte = this.BovenkantDakPakket.Lengte();

                // Rounding the count up keeps the spacing at or just under the nominal value, with
                // at least one tile, and the tolerance stops an exact multiple from adding a tile.
                // For example, length 3100 and spacing 340 give ceil(9.12) = 10 tiles and a
                // repetition of round(310) = 310.
                this.mPanAantal = Math.Max(1, (int)Math.Ceiling((this.mPanverdelingLengte - DhGePunt.PuntTolerantie) / this.mPanlatAfstand));
                this.mRepetitiePan = Math.Round((this.mPanverdelingLengte) / this.mPanAantal);

                double alternatiefAfstandMin = 0;
                double alternatiefAfstandMax = 0;

                int j;
                // The loop corrects at most twice. A repetition below the minimum removes one
                // tile, one above the maximum adds one, and the repetition is then recomputed.
                // With minimum 320, the 310 above becomes 9 tiles at round(344.4) = 344, and the
                // loop breaks if 344 is within the maximum.
                for (j = 0; j < 2; j++)
                {
                    if (this.mPanlatAfstandMin.HasValue && (this.mRepetitiePan + DhGePunt.PuntTolerantie < this.mPanlatAfstandMin && this.mPanAantal > 1))
                    {
                        this.mPanAantal--;
                        alternatiefAfstandMin = (double)mPanlatAfstandMin - this.mRepetitiePan;
                    }
                    else if (this.mPanlatAfstandMax.HasValue && (this.mRepetitiePan - DhGePunt.PuntTolerantie > this.mPanlatAfstandMax))
                    {
                        this.mPanAantal++;
                        alternatiefAfstandMax = this.mRepetitiePan - (double)mPanlatAfstandMax;
                    }
                    else
                    {
                        break; // exit the for loop if neither condition is true
                    }

                    this.mRepetitiePan = Math.Round((this.mPanverdelingLengte) / this.mPanAantal);
                }

                // j reaches 2 only when both passes made a correction. The repetition is clamped
                // only when both alternatief values are non-zero, meaning one pass went each way,
                // and it then takes the limit that was missed by less. Two passes in the same
                // direction keep the last recomputed value.
                if(j >= 2)
                {
                    if (alternatiefAfstandMin <= alternatiefAfstandMax && alternatiefAfstandMin != 0)
                    {
                        this.mRepetitiePan = (double)mPanlatAfstandMin;
                    }
                    else if (alternatiefAfstandMin > alternatiefAfstandMax && alternatiefAfstandMax != 0)
                    {
                        this.mRepetitiePan = (double)mPanlatAfstandMax;
                    }
                }


                // The chosen repetition is written back to the tile as its panlatafstand property.
                this.mEindPan.ZetEigenschap("panlatafstand", mRepetitiePan);
            }

            if (this.mAfwerking != null)
            {
                this.mAfwerkingDikte = this.mAfwerking.Dikte;
            }

            if (this.mKlos != null && this.mKlos.OpbouwInstantie.BronVerwijzing != OD.OnderdeelObjectGeen)
            {
                this.mKlosHoogte = this.mKlos.Hoogte;
                this.mKlosInZicht = false;

                // A klos whose name contains gootklos counts as visible, which sets the spacing to
                // 1000 instead of 610.
                if (this.mKlos.OpbouwInstantie.Naam.Contains("gootklos"))
                {
                    this.mKlosInZicht = true;
                }

                this.mKlosHoh = 610;
                if (this.mKlosInZicht)
                {
                    this.mKlosHoh = 1000;
                }

                // With a line of 3000 and spacing 610, the count is 4 and the Restmaat is 3 * 610
                // - 3000 = -1170. It is later negated and halved (+585) to shift the first klos
                // along the line.
                this.mKlosAantal = (int)Math.Floor(this.StramienKnooplijn.Lengte() / this.mKlosHoh);
                this.mKlosRestmaat = (this.mKlosAantal - 1) * this.mKlosHoh - this.StramienKnooplijn.Lengte();
                // The offset starts at minus the klos height. A thick plate raises it by plate
                // minus battens, and a visible klos lowers it by the finish thickness. For
                // example, height 70, plate 118 and battens 22 on a hidden klos give -70 + 96 =
                // 26.
                this.mKlosOffsetOnderKant = -this.mKlosHoogte;

                if (this.mDakplaatDikte > this.mDakplaatDikteMinimaal)
                {
                    this.mKlosOffsetOnderKant = this.mKlosOffsetOnderKant + (this.mDakplaatDikte - this.TengelDikte);
                }
                
                if (this.mKlosInZicht)
                {
                    this.mKlosOffsetOnderKant = this.mKlosOffsetOnderKant - this.mAfwerkingDikte;
                }
            }

            if (this.mRegel != null)
            {
                this.mRegelDikte = this.mRegel.Breedte;
            }

            // windveer
            if(this.mWindveer != null && this.mWindveer.OpbouwInstantie.BronVerwijzing != OD.OnderdeelObjectGeen)
            {
                this.mWindveerDikte = this.mWindveer.Dikte;

                // The correction is the smaller of overhang and windveer thickness, e.g. overhang
                // 15 and thickness 22 give 15.
                if (this.OverstekMaat <= this.mWindveerDikte)
                {
                    this.mWindveerCorrectie = this.OverstekMaat;
                }
                else
                {
                    this.mWindveerCorrectie = this.mWindveerDikte;
                }

                // The height starts at two batten thicknesses for a thick plate with klos, or
                // plate plus battens otherwise. It then adds half the klos height for a visible
                // klos, or klos height, regel, finish and margin otherwise, and finally the roof
                // finish unless the tile is a gevelpan. For a hidden klos: 44 + 70 + 38 + 18 + 5 +
                // 60 = 235.
                if(this.mDakplaatDikte > this.mDakplaatDikteMinimaal && this.mKlos != null && this.mKlos.OpbouwInstantie.BronVerwijzing != OD.OnderdeelObjectGeen)
                {
                    this.mWindveerHoogte = this.TengelDikte * 2;
                }
                else
                {
                    this.mWindveerHoogte = this.mDakplaatDikte + this.TengelDikte;
                }

                if(this.mKlos != null && this.mKlosInZicht)
                {
                    this.mWindveerHoogte = this.mWindveerHoogte + this.mKlosHoogte / 2;
                }
                else
                {
                    this.mWindveerHoogte = this.mWindveerHoogte + this.mKlosHoogte + this.mRegelDikte + this.mAfwerkingDikte + this.mMarge;
                }

                if (this.mPanOpbouwNaam == null || this.mPanOpbouwNaam.Contains("gevelpan") == false)
                {
                    this.mWindveerHoogte = this.mWindveerHoogte + this.DakAfwerkingDikte;
                }

                // The horizontal shift of the boeiboord is the tangent of the Z angle of the
                // segment direction times the height of the finish underside.
                var overstek = Math.Tan(this.SegmentRichting.HoekZ()) * OnderkantDakAfwerking.z;
                mBoeiPgoon = BepaalBoeiboordPolygoon(this.BovenkantDakPakket.Lengte(), this.mWindveerHoogte, overstek);
                this.mBoeiPgoon.Sluit();
            }
        }
        #endregion

        #region opbouw update

        protected override void VerwerkKnoopGeometrie(DhGeGeometrie doelGeometrie)
        {
            // Values are recomputed first, so placement uses the current roof dimensions and
            // parts.
            BerekenBenodigdeWaardes();

            //windveer
            if(this.mWindveer != null && this.mWindveer.OpbouwInstantie.BronVerwijzing != OD.OnderdeelObjectGeen)
            {
                var extrusieTransformatie = new DhGeTransformatie();

                // The windveer starts at the finish underside under a gevelpan and at the finish
                // top otherwise. It then moves out by the correction and down by its full height.
                if (this.mPanOpbouwNaam != null && this.mPanOpbouwNaam.Contains("gevelpan"))
                {
                    extrusieTransformatie.Verplaats(this.OnderkantDakAfwerking);
                }
                else
                {
                    extrusieTransformatie.Verplaats(this.BovenkantDakAfwerking);
                }

                extrusieTransformatie.Verplaats(new DhGePunt(0, this.mWindveerCorrectie, -this.mWindveerHoogte));
                this.mWindveer.GeefExtrusieMassiefElement(doelGeometrie, extrusieTransformatie);
            }

            // waterbord
            if (this.mWaterbord != null && (this.mPanOpbouwNaam == null || this.mPanOpbouwNaam.Contains("gevelpan") == false))
            {
                // The waterbord is turned a quarter turn about Y at the finish top. It is then
                // shifted by its width less the part of the windveer beyond the correction, and up
                // by its own thickness.
                var extrusieTransformatie = new DhGeTransformatie(this.BovenkantDakAfwerking);
                extrusieTransformatie.RoteerY(DhKnooplijn.HalfPI, this.BovenkantDakAfwerking);
                extrusieTransformatie.Verplaats(new DhGePunt(0,this.mWaterbord.Breedte-(this.mWindveerDikte-this.mWindveerCorrectie), this.mWaterbord.Dikte));
                this.mWaterbord.GeefExtrusieMassiefElement(doelGeometrie, extrusieTransformatie);
            }

            // extra laag
            if (this.mAfwerking != null)
            {
                // The layer is skipped when the overhang is below 50. Under a hidden klos it sits
                // below the regel and its own thickness; with a visible klos it sits at the top of
                // the klos.
                if (this.OverstekMaat >= this.mOverstekMinimaal)
                {
                    var extrusieTransformatie = new DhGeTransformatie(DhGeRichting.YAs(), DhGeRichting.ZAs(), DhGeRichting.XAs(), this.OnderkantDakvlak);
                    extrusieTransformatie.RoteerX(DhKnooplijn.HalfPI, this.OnderkantDakvlak);

                    if (this.mKlosInZicht == false)
                    {
                        extrusieTransformatie.Verplaats(new DhGePunt(0, 0, this.mKlosOffsetOnderKant - this.mRegelDikte - this.mAfwerking.Dikte));
                    }
                    else
                    {
                        extrusieTransformatie.Verplaats(new DhGePunt(0, 0, this.mKlosOffsetOnderKant + this.mKlosHoogte));
                    }
                    extrusieTransformatie.Verplaats(new DhGePunt(0, -(this.mAfstandTotBuitenWand - this.mWindveerDikte - this.mMarge), 0));
                    this.mAfwerking.GeefExtrusieMassiefElement(doelGeometrie, extrusieTransformatie);
                }
            }

            // eindpan
            if (this.mEindPan != null)
            {
                var extrusieTransformatie = new DhGeTransformatie(OnderkantDakAfwerking);

                // A set mEindpanPlaatsen places the tiles as a row of mPanAantal at mRepetitiePan.
                // Otherwise only a gevelpan yields a single extrusion.
                if (this.mEindpanPlaatsen == true)
                {
                    extrusieTransformatie.RoteerZ(DhGeRichting.GradNaarRad(this.mPanRotatie), OnderkantDakAfwerking);
                    extrusieTransformatie.Verplaats(new DhGePunt(0, -(this.mAfstandTotBuitenWand + this.mWindveerDikte - this.mWindveerCorrectie - this.mPanVerplaatsing), 0));

                    this.mEindPan.Plaats(doelGeometrie, extrusieTransformatie, this.mPanAantal, this.mRepetitiePan);
                } 
                else if(this.mPanOpbouwNaam.Contains("gevelpan"))
                {
                    // The layer stays null when the build-up of the roof parent is not a
                    // DhSchilPakketOpbouwDak, and is passed on null.
                    var dakAfwerkingOpbouw = DhKnooplijn.GeefSchilOpbouw(this.RoofParent) as DhSchilPakketOpbouwDak;
                    extrusieTransformatie.Verplaats(new DhGePunt(0.0, -(10 + this.mWindveerDikte - this.mWindveerCorrectie), 0.0));

                    // The closed profile is 15 wide and spans y from -25 to the finish thickness.
                    // It is extruded along the roof package length after a shift of 10 plus the
                    // part of the windveer outside the correction.
                    var punten = new DhGePunten
                    {
                        new DhGePunt(0.0, 0.0, 0.0),
                        new DhGePunt(0.0, this.DakAfwerkingDikte, 0.0),
                        new DhGePunt(15.0, this.DakAfwerkingDikte, 0.0),
                        new DhGePunt(15.0, -25.0, 0.0),
                        new DhGePunt(0.0, -25.0, 0.0)
                    };

                    // Create a DhGePolylijn from the DhGePunten
                    var dhGePolylijn = new DhGePolylijn(punten);
                    dhGePolylijn.Sluit();
                    DhSchilLaag dakAfworkingLaag = null;
                    if(dakAfwerkingOpbouw != null)
                    {
                        dakAfworkingLaag = dakAfwerkingOpbouw.DakAfwerking();
                    }

                  
                    this.mEindPan.PlaatsAlsExtrusie(doelGeometrie, extrusieTransformatie, dakAfworkingLaag, dhGePolylijn, this.BovenkantDakPakket.Lengte());
                }

            }

            // klos

            if (this.mKlos != null && this.mKlos.OpbouwInstantie.BronVerwijzing != OD.OnderdeelObjectGeen)
            {
                // The row starts at the start point of the line. A gootklos is lifted by its
                // height without rotation, and any other klos is turned -90 degrees about Z.
                DhGeTransformatie extrusieTransformatie = new DhGeTransformatie(this.StramienKnooplijn.BeginPunt);
                if (this.mKlos.OpbouwInstantie.Naam.Contains("gootklos"))
                {
                    // if gootklos plaatsen zonder rotatie
                    extrusieTransformatie.Verplaats(new DhGePunt(0, 0, this.mKlosHoogte));
                }
                else
                {
                    // else plaatsen met rotatie
                    extrusieTransformatie.RoteerZ(DhGeRichting.GradNaarRad(-90), this.StramienKnooplijn.BeginPunt);
                }

                // Along the line by minus half the Restmaat, sideways to the inside of the wall
                // less the inner leaf, and vertically by the underside offset; then mKlosAantal
                // copies are placed at mKlosHoh.
                extrusieTransformatie.Verplaats(new DhGePunt(-(this.mKlosRestmaat/2), this.GeefOffsetTotBinnenzijdeWand() - this.GeefDikteBinnenBlad(), this.mKlosOffsetOnderKant));
                this.mKlos.Plaats(doelGeometrie, extrusieTransformatie, this.mKlosAantal, this.mKlosHoh);
            }
            // Base geometry is added after the parts of this node.
            base.VerwerkKnoopGeometrie(doelGeometrie);
        }
        #endregion

        #region fields
        private double mAfstandTotBuitenWand;
        private double mDikteBuitenwand;
        private double mOverstekMinimaal;

        private double mDakplaatDikte;
        private double mDakplaatDikteMinimaal;

        private double mMarge;

        private double mWindveerDikte;
        private double mWindveerHoogte;
        private double mWindveerCorrectie;

        private double mAfwerkingDikte;

        private string mPanOpbouwNaam;
        private readonly bool mEindpanPlaatsen;
        private double mPanRotatie;
        private double mPanWerkendeBreedte;
        private double mPanVerplaatsing;
        private double mPanlatAfstand;
        /// <summary>
        /// Null when the tile gives no limit; the matching check in the spacing loop is then
        /// skipped.
        /// </summary>
        private double? mPanlatAfstandMin;
        private double? mPanlatAfstandMax;
        private double mPanverdelingLengte;
        private int mPanAantal;
        private double mRepetitiePan;

        /// <summary>
        /// Set for a gootklos. It changes the spacing, klos length, offsets, windveer height and
        /// the position of the extra layer.
        /// </summary>
        private bool mKlosInZicht;
        private double mKlosHoogte;
        private double mKlosHoh;
        private int mKlosAantal;
        private double mKlosRestmaat;
        private double mKlosOffsetOnderKant;

        private double mRegelDikte;

        private DhGePolygoon mBoeiPgoon;

        private DhKnoopLijnOnderdeelWindveer mWindveer;
        private DhKnoopLijnOnderdeelWaterbord mWaterbord;
        private DhKnoopLijnOnderdeelAfwerking mAfwerking;
        private DhKnoopLijnOnderdeelEindPan mEindPan;
        private DhKnoopLijnOnderdeelKlos mKlos;
        private DhKnoopLijnOnderdeelRegel mRegel;
        #endregion
    }
}
