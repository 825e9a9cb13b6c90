using System;
using System.Collections.Generic;
using System.Text;
using LorsaLin;
using DhGeometrie;
using DhGeometrieBewerkingen;
using DhObject;
using CYMELIA;

namespace DhInvoegen
{
    /// <summary>
    /// Hulp klasse om een schil voor te bereiden op de invoegbewerkingen
    /// </summary>
    public class DhInvoegSchil
    {
        // De te gebruiken schil
        private DhInstantie mSchilInstantie;
        /// <summary>
        /// De instantie van de te gebruiken schil
        /// </summary>
        public DhInstantie Instantie
        {
            get
            {
                return mSchilInstantie;
            }
        }


        // De transformatie om model naar standaard model te brengen
        private DhGeTransformatie mInstantieNaarStandaard;
        /// <summary>
        /// De transformatie om model naar standaard model te brengen
        /// </summary>
        public DhGeTransformatie InstantieNaarStandaard
        {
            get
            {
                return mInstantieNaarStandaard;
            }
        }

        // De samengestelde schil
        private DhGeSamengesteldeSchil mSamengesteld;
        // De enkelvoudige schil
        private DhGeEnkelvoudigeSchil mEnkelvoudig;


        // Soort wand
        private SchilTypeEnum mSchilType;
        /// <summary>
        /// Soort wand
        /// </summary>
        public SchilTypeEnum SchilType
        {
            get
            {
                return mSchilType;
            }
        }

        /// <summary>
        /// Dikte van de schil
        /// </summary>
        public double Dikte
        {
            get
            {
                // A single-layer build-up takes priority. If neither form is set, as before
                // ZetSchil succeeds, the thickness is 0.
                if (mEnkelvoudig != null)
                {
                    return mEnkelvoudig.Dikte;
                }
                else
                {
                    if (mSamengesteld != null)
                    {
                        return mSamengesteld.DikteTotaal;
                    }
                    else
                    {
                        return 0;
                    }
                }
            }
        }


        /// <summary>
        /// Opbouw als "string": per schildeel de naam en de dikte.
        /// </summary>
        public string OpbouwString
        {
            get
            {
                StringBuilder aBuilder = new StringBuilder();
                if (mEnkelvoudig != null)
                {
                    // The material name comes from the model by GrondstofId. Each layer adds its
                    // name, a space and its thickness with three decimals, and layers are
                    // separated by one space.
                    DhDbObject aObject = mSchilInstantie.Model[mEnkelvoudig.GrondstofId];
                    aBuilder.Append(aObject.Naam);
                    aBuilder.Append(" ");
                    aBuilder.Append(DhWaarde.WaardeToString(eItemWaardeType.DhDouble, mEnkelvoudig.Dikte));
                }
                if (mSamengesteld != null)
                {
                    for (int index = 0; index < mSamengesteld.Schildelen.Count; index++)
                    {
                        if (index > 0)
                        {
                            aBuilder.Append(" ");
                        }
                        DhDbObject aObject = mSchilInstantie.Model[mSamengesteld.Schildelen[index].GrondstofId];
                        aBuilder.Append(aObject.Naam);
                        aBuilder.Append(" ");
                        aBuilder.Append(DhWaarde.WaardeToString(eItemWaardeType.DhDouble, mSamengesteld.Schildelen[index].Dikte));
                    }
                }
                return aBuilder.ToString();
            }
        }


        // Gemiddelde dik van een steen in het buitenblad
        private double mSteenMaat;
        /// <summary>
        /// Gemiddelde dik van een steen in het buitenblad
        /// </summary>
        public double SteenMaat
        {
            get
            {
                return mSteenMaat;
            }
            set
            {
                // While the value is marked fixed, assignments are ignored silently and no
                // exception is thrown.
                if (!mSteenMaatVast)
                {
                    mSteenMaat = value;
                }
            }
        }

        private bool mSteenMaatVast;
        /// <summary>
        /// Dik van steen in buitenblad mag je niet veranderen
        /// </summary>
        public bool SteenMaatVast
        {
            get
            {
                return mSteenMaatVast;
            }
        }


        // Gemiddelde dik van een steen in het binnenblad
        private double mSteenMaatBinnenblad;
        /// <summary>
        /// Gemiddelde dik van een steen in het binnenblad
        /// </summary>
        public double SteenMaatBinnenblad
        {
            get
            {
                return mSteenMaatBinnenblad;
            }
            set
            {
                // As with the outer leaf, an assignment is silently skipped while this value is
                // fixed.
                if (!mSteenMaatBinnenbladVast)
                {
                    mSteenMaatBinnenblad = value;
                }
            }
        }

        private bool mSteenMaatBinnenbladVast;
        /// <summary>
        /// Dik van steen in binnenblad mag je niet veranderen
        /// </summary>
        public bool SteenMaatBinnenbladVast
        {
            get
            {
                return mSteenMaatBinnenbladVast;
            }
        }

        // De relevante invoegpunten
        private DhInvoegPunten mInvoegPunten;
        /// <summary>
        /// De relevante invoegpunten
        /// </summary>
        public DhInvoegPunten InvoegPunten
        {
            get
            {
                return mInvoegPunten;
            }
        }



        // Indexen
        private int mBuitenbladIndex;
        private int mBinnenbladIndex;
        private int mIsolatieIndex;



        /// <summary>
        /// Default constructor
        /// </summary>
        public DhInvoegSchil() : base()
        {
            mSchilInstantie = null;
            mInstantieNaarStandaard = null;
            mSamengesteld = null;
            mEnkelvoudig = null;
            mSchilType = SchilTypeEnum.Overig;
            mInvoegPunten = new DhInvoegPunten();
            // An index of -1 means no leaf or insulation layer was found. BepaalInvoegPunten and
            // the thickness methods depend on this.
            mBuitenbladIndex = -1;
            mBinnenbladIndex = -1;
            mIsolatieIndex = -1;
            mSteenMaat = 0;
            mSteenMaatVast = false;
            mSteenMaatBinnenblad = 0;
            mSteenMaatBinnenbladVast = false;
        }


        /// <summary>
        /// Zet de schil om te gebruiken met deze invoeger
        /// </summary>
        /// <param name="Schil">
        /// De instantie van de te gebruiken schil
        /// </param>
        /// <returns>
        /// Geeft aan of de instantie een schil is met geometrie
        /// </returns>
        public DhResultaat ZetSchil(DhInstantie Schil)
        {
            // The order of these steps matters. IsSchil fills the layer objects and may already
            // set the type to VloerOfPlafondOfDak. BepaalType needs those objects and, through
            // IsSpouwMuur, sets the leaf and insulation indices. BepaalTransformatie calls
            // MaakSchil before BepaalInvoegPunten reads Dikte and the layer depths. If IsSchil
            // fails, none of these run and any earlier state stays as it was.
            DhResultaat aResultaat = IsSchil(Schil);
            if (aResultaat.Resultaat)
            {
                mSchilInstantie = Schil;
                BepaalType();
                BepaalSteenMaat();
                BepaalTransformatie();
                BepaalInvoegPunten();
            }
            return aResultaat;
        }


        /// <summary>
        /// Pak de geometrie-container van het schil
        /// </summary>
        /// <returns>
        /// De geometrie-container van de schil is gegeven dat je Schil gezet hebt.
        /// Anders krijg je gewoon een lege geometrie-container.
        /// </returns>
        public DhGeGeometrie GeefGeometrieContainer()
        {
            if (mEnkelvoudig != null)
            {
                return mEnkelvoudig.DhgUit;
            }
            else
            {
                if (mSamengesteld != null)
                {
                    return mSamengesteld.DhgUit;
                }
                else
                {
                    // A new empty container is returned, so callers never receive null from this
                    // method.
                    return new DhGeGeometrie();
                }
            }
        }


        /// <summary>
        /// Gemiddelde y-waarde van de schil in het standaard model
        /// </summary>
        public double GeefMidden()
        {
            // Without a shell the result is 0. Otherwise it is the y centre of the bounding box of
            // the displayed 3D model.
            if (mSchilInstantie == null)
            {
                return 0;
            }
            else
            {
                return (((DhGeElementen) GeefGeometrieContainer().Model3D).GeefAfbeeldModel() as DhGe3DModel).BoundingBox.Midden.y;
            }
        }


        /// <summary>
        /// Geef de dikten van de schildelen
        /// </summary>
        public List<double> GeefDiktes()
        {
            List<double> aList = new List<double>();
            // A composite build-up gives one thickness per layer in order. A single layer gives
            // one value, and an unset shell gives an empty list.
            if (mSamengesteld != null)
            {
                for (int index = 0; index < mSamengesteld.Schildelen.Count; index++)
                {
                    aList.Add(mSamengesteld.Schildelen[index].Dikte);
                }
            }
            else
            {
                if (mEnkelvoudig != null)
                {
                    aList.Add(mEnkelvoudig.Dikte);
                }
            }
            return aList;
        }


        /// <summary>
        /// Geef de dikte van het buitenblad
        /// </summary>
        public double GeefBuitenbladDikte()
        {
            // For these types the outer leaf runs from layer 0 up to and including
            // mBuitenbladIndex. For example, render 10 plus brick 100 gives 110. All other types
            // return the full thickness.
            if ((mSchilType == SchilTypeEnum.Spouw) ||
                (mSchilType == SchilTypeEnum.SpouwMetBuitenafwerking))
            {
                double aDikte = 0;
                for (int index = 0; index <= mBuitenbladIndex; index++)
                {
                    aDikte += mSamengesteld.Schildelen[index].Dikte;
                }
                return aDikte;
            }
            else
            {
                return Dikte;
            }
        }

        /// <summary>
        /// Geef de dikte van het binnenblad
        /// </summary>
        public double GeefBinnenbladDikte()
        {
            if ((mSchilType == SchilTypeEnum.Spouw) ||
                (mSchilType == SchilTypeEnum.SpouwMetBuitenafwerking))
            {
                double aDikte = 0;
                // The inner leaf runs from mBinnenbladIndex to the last layer, so it includes any
                // layers behind the inner leaf.
                for (int index = mBinnenbladIndex; index < mSamengesteld.Schildelen.Count; index++)
                {
                    aDikte += mSamengesteld.Schildelen[index].Dikte;
                }
                return aDikte;
            }
            else
            {
                return 0;
            }
        }

        /// <summary>
        /// Bepaal of er door de spouw een andere schil heen kan steken
        /// </summary>
        /// <param name="DikteVan">
        /// Onderkant van de andere schil als je deze schil als referentie neemt
        /// </param>
        /// <param name="DikteTot">
        /// Bovenkant van de andere schil als je deze schil als referentie neemt
        /// </param>
        /// <returns>
        /// Geeft aan of een schil (bijvoorbeeld een kozijn) door de spouw heen zou kunnen steken
        /// </returns>
        public bool HindertSpouw(double DikteVan, double DikteTot)
        {
            // Kijk of een niet-lucht schildeel tussen buiten- en binnenblad het bereik overlapt
            if ((mSchilType == SchilTypeEnum.Spouw) || (mSchilType == SchilTypeEnum.SpouwMetBuitenafwerking))
            {
                double aDikte = GeefBuitenbladDikte();
                // The scan starts with the layer right after the outer leaf. Its starting depth is
                // the outer-leaf thickness.
                for (int index = mBuitenbladIndex + 1; index < mBinnenbladIndex; index++)
                {
                    double aDikteRaam = mSamengesteld.Schildelen[index].Dikte;
                    // Air layers never hinder, but their thickness is still added so that the next
                    // layer's depth stays correct.
                    if (!(mSamengesteld.Schildelen[index].GrondstofId.Equals(DhGeNabewerking.LuchtMateriaal)))
                    {
                        // The overlap test uses inclusive bounds, so a range that only touches the
                        // edge of a layer counts as hindering. For example, with an outer leaf of
                        // 100 and then air 40 and insulation 80, the insulation spans 140 to 220.
                        // A range from 150 to 300 therefore hits it.
                        if ((aDikte <= DikteTot) && (aDikte + aDikteRaam >= DikteVan))
                        {
                            return true;
                        }
                    }
                    aDikte += aDikteRaam;
                }
            }
            return false;
        }



        /// <summary>
        /// Geef de minimale marge die bij het te maken gat hoort voor het schil.
        /// </summary>
        /// <param name="SchildeelIndex">
        /// Het te wijzigen schildeel
        /// </param>
        /// <param name="OplossingPunten">
        /// De positie van het te wijzigen schildeel relatief tot het gehele schil
        /// </param>
        public double GeefGatMarge(int SchildeelIndex, DhInvoegPunten OplossingPunten)
        {
            if ((mSchilType == SchilTypeEnum.Spouw) || (mSchilType == SchilTypeEnum.SpouwMetBuitenafwerking))
            {
                // Layers up to the outer leaf use the inner side of the outer leaf. Layers from
                // the inner leaf onward use the outer side of the inner leaf. Layers in between
                // use EindIsolatie.
                if (SchildeelIndex <= mBuitenbladIndex)
                {
                    DhGePunt aPunt = OplossingPunten.GeefPunt(InvoegPuntType.BinnenkantBuitenblad).Copy() as DhGePunt;
                    // Setting y to 0 on the copy means the distance measures only the x and z
                    // offset, not the depth through the layers. The copy leaves OplossingPunten
                    // unchanged.
                    aPunt.y = 0;
                    return aPunt.Afstand();
                }
                if (SchildeelIndex >= mBinnenbladIndex)
                {
                    DhGePunt aPunt = OplossingPunten.GeefPunt(InvoegPuntType.BuitenkantBinnenblad).Copy() as DhGePunt;
                    aPunt.y = 0;
                    return aPunt.Afstand();
                }
                // Schildeel voor het einde van de isolatie
                DhGePunt bPunt = OplossingPunten.GeefPunt(InvoegPuntType.EindIsolatie).Copy() as DhGePunt;
                bPunt.y = 0;
                return bPunt.Afstand();
            }
            else
            {
                DhGePunt aPunt = OplossingPunten.GeefPunt(InvoegPuntType.BinnenkantBuitenblad).Copy() as DhGePunt;
                aPunt.y = 0;
                return aPunt.Afstand();
            }
        }


        public static bool SchilTypeHeeftBinnenblad(SchilTypeEnum SchilType)
        {
            switch (SchilType)
            {
                // Only Overig and Spouw count as having an inner leaf. SpouwMetBuitenafwerking
                // does not, even though it has leaf indices.
                case SchilTypeEnum.Overig:
                case SchilTypeEnum.Spouw:
                    return true;
                case SchilTypeEnum.Mono:
                case SchilTypeEnum.SpouwMetBuitenafwerking:
                case SchilTypeEnum.VloerOfPlafondOfDak:
                case SchilTypeEnum.HoutenScheidingsWandjeInSpouwMuur:
                case SchilTypeEnum.GaatZonderSchilOpGrens:
                case SchilTypeEnum.KniestukOfKap:
                case SchilTypeEnum.Funderingsmuurtje:
                    return false;
                default:
                    // Every new SchilTypeEnum value must be added here. Otherwise DhInvoegStatus
                    // construction throws for that type.
                    throw new DhException("Ja hoor, weer een schiltype vergeten in SchilTypeHeeftBinnenblad");
            }
        }


        /// <summary>
        /// Hulpmethode voor ZetSchil
        /// </summary>
        private DhResultaat IsSchil(DhInstantie Schil)
        {
            DhGeGeometrie aGeo = DataExtractor.BepaalGeometrie(Schil);
            if (aGeo == null)
            {
                return new DhResultaat("Deze schil heeft geen geometrie en er kan dus niet op ingevoegd worden");
            }
            DhGeElementen aGeel = aGeo.Model3D;
            // If there is no 3D model, the 2.5D model is used for the presence check.
            if (aGeel.Count == 0)
            {
                aGeel = aGeo.Model2D5;
            }
            if (aGeel.Count == 0)
            {
                return new DhResultaat("Deze schil heeft geen 3D-informatie en er kan dus niet op ingevoegd worden");
            }
            // Verwijder alles wat geen DhGeModelPlaatsing is
            for (int i = aGeo.Model2D5.Count - 1; i > 0; i--)
            {
                if (!(aGeo.Model2D5[i] is DhGeModelPlaatsing))
                {
                    aGeo.Model2D5.RemoveAt(i);
                }
            }
            // Proberen als samengestelde schil te initialiseren
            DhGeSamengesteldeSchil aSamengesteld = new DhGeSamengesteldeSchil();
            // A composite layer build-up is tried first. A single layer is only tried when that
            // fails, and on success the other form is cleared so that at most one is set.
            DhResultaat aResultaat = aSamengesteld.ZetDhg(aGeo);
            if (aResultaat.Resultaat)
            {
                mSamengesteld = aSamengesteld;
                mEnkelvoudig = null;
                mSchilType = SchilTypeEnum.Overig;
                // A non-wall result fixes the type to VloerOfPlafondOfDak. BepaalType then returns
                // early and no cavity detection takes place.
                if (!mSamengesteld.IsWand)
                {
                    mSchilType = SchilTypeEnum.VloerOfPlafondOfDak;
                }
                return aResultaat;
            }
            // Proberen als enkelvoudige schil te initialiseren
            DhGeEnkelvoudigeSchil aEnkelvoudig = new DhGeEnkelvoudigeSchil();
            aResultaat = aEnkelvoudig.ZetDhg(aGeo);
            if (aResultaat.Resultaat)
            {
                mEnkelvoudig = aEnkelvoudig;
                mSamengesteld = null;
                mSchilType = SchilTypeEnum.Overig;
                if (!mEnkelvoudig.IsWand)
                {
                    mSchilType = SchilTypeEnum.VloerOfPlafondOfDak;
                }
                return aResultaat;
            }
            mSamengesteld = null;
            mEnkelvoudig = null;
            // Both forms are left null on failure. An empty DhResultaat is returned and ZetSchil
            // skips the other steps.
            return new DhResultaat();
        }



        /// <summary>
        /// De transformatie om het model tot een staandaard model te maken
        /// </summary>
        private void BepaalTransformatie()
        {
            if (mEnkelvoudig != null)
            {
                // muur of dak
                mEnkelvoudig.OffsetType = DhGeEnkelvoudigeSchil.OffsetTypeEnum.Halverwege;
                // Both forms are forced to wall mode before MaakSchil, including for floors and
                // roofs. The transformation itself is always a new default DhGeTransformatie.
                mEnkelvoudig.IsWand = true;
                mEnkelvoudig.MaakSchil();
            }
            else
            {
                if (mSamengesteld != null)
                {
                    // muur of dak
                    mSamengesteld.Lokatie = 0;
                    mSamengesteld.IsWand = true;
                    mSamengesteld.MaakSchil();
                }
            }
            mInstantieNaarStandaard = new DhGeTransformatie();
        }

        /// <summary>
        /// Bepaal wat voor soort schil dit is wel of niet op basis van het GrondstofId. Overneemt dat als het DhInvoegSchil een DhGeEnkelvoudigeSchil of DhGeSamengesteldeSchil bevat.
        /// </summary>
        private void BepaalType()
        {
            // A type set by IsSchil takes priority. Otherwise a fresh instance keeps Overig only
            // when nothing else matches.
            mBuitenbladIndex = -1;
            mBinnenbladIndex = -1;
            mIsolatieIndex = -1;
            if (mSchilType == SchilTypeEnum.VloerOfPlafondOfDak)
            {
                return;
            }
            if (mEnkelvoudig != null)
            {
                // Technisch moet het een muur zijn, want plafonds zijn types
                // die we helaas -WEER- missen.
                mSchilType = SchilTypeEnum.Mono;
                return;
            }
            if (mSamengesteld != null)
            {
                // A single layer can never be a cavity wall, because IsSpouwMuur needs at least
                // three layers.
                if (mSamengesteld.Schildelen.Count == 1)
                {
                    mSchilType = SchilTypeEnum.Mono;
                    return;
                }
                if (IsSpouwMuur())
                {
                    // The type is Spouw when the outer leaf is the first layer. Any layer in front
                    // of it makes it SpouwMetBuitenafwerking.
                    if (mBuitenbladIndex == 0)
                    {
                        mSchilType = SchilTypeEnum.Spouw;
                        return;
                    }
                    else
                    {
                        mSchilType = SchilTypeEnum.SpouwMetBuitenafwerking;
                        return;
                    }
                }
                mSchilType = SchilTypeEnum.Overig;
                return;
            }
        }

        /// <summary>
        /// Kijkt of deze wand mogelijk een spouwmuur is.
        /// </summary>
        private bool IsSpouwMuur()
        {
            if (mSamengesteld.Schildelen.Count < 3)
            {
                return false;
            }
            mBuitenbladIndex = -1;
            mBinnenbladIndex = -1;
            // The loop stops as soon as a second leaf is found. A stony layer of at least 50 thick
            // is a leaf: the first one becomes the outer leaf and the second the inner leaf. Any
            // stony layers after the inner leaf are never examined.
            for (int index = 0; index < mSamengesteld.Schildelen.Count && mBinnenbladIndex == -1; index++)
            {
                if (mSamengesteld.Schildelen[index].Dikte >= 50 && IsSteenachtig(mSamengesteld.Schildelen[index].GrondstofId))
                {
                    if (mBuitenbladIndex == -1)
                    {
                        mBuitenbladIndex = index;
                    }
                    else
                    {
                        mBinnenbladIndex = index;
                    }
                }
            }
            if (mBinnenbladIndex == -1)
            {
                return false;
            }
            bool isSpouw = false;
            // Only the layers strictly between the two leaves are checked. One air layer of at
            // least 20 thick is enough to make the wall a cavity wall. Every other layer between
            // the leaves overwrites mIsolatieIndex, so it ends up pointing at the last non-cavity
            // layer before the inner leaf. For example, with layers brick 100, air 40, insulation
            // 80 and brick 100, the outer leaf is 0, the inner leaf is 3 and the insulation is 2.
            for (int index = mBuitenbladIndex + 1; index < mBinnenbladIndex; index++)
            {
                if (mSamengesteld.Schildelen[index].GrondstofId.Equals(DhGeNabewerking.LuchtMateriaal) && mSamengesteld.Schildelen[index].Dikte >= 20)
                {
                    isSpouw = true;
                }
                else
                {
                    mIsolatieIndex = index;
                }
            }
            // If there is no qualifying air layer, all three indices go back to -1.
            // BepaalInvoegPunten then treats the wall as having no inner leaf.
            if (!isSpouw)
            {
                mBinnenbladIndex = -1;
                mBuitenbladIndex = -1;
                mIsolatieIndex = -1;
            }
            return isSpouw;
        }


        /// <summary>
        /// Kijkt of het DhDbObject steenachtig is
        /// </summary>
        private bool IsSteenachtig(Guid GrondstofId)
        {
            DhDbObject aObject = mSchilInstantie.Model[GrondstofId];
            if (aObject == null)
            {
                return false;
            }
            // A material only counts as stony when its "steenachtig" item holds the boolean true.
            // A missing object, a missing item, null or a non-boolean value all give false.
            DhItem aItem = aObject.Items["steenachtig"];
            if (aItem == null)
            {
                return false;
            }
            object aWaarde = aItem.Waarde;
            if (aWaarde == null)
            {
                return false;
            }
            return aWaarde is bool && (bool) aWaarde;
        }


        /// <summary>
        /// Hulpmethode voor ZetSchil.
        /// 
        /// Bepaalt de punten voor het schil.
        /// </summary>
        private void BepaalInvoegPunten()
        {
            // Without an inner leaf, only the outer-leaf points are set and the inner side of the
            // outer leaf lies at the full thickness. BuitenkantBinnenblad and EindIsolatie are
            // then left untouched in mInvoegPunten.
            if (mBinnenbladIndex < 0)
            {
                mInvoegPunten.ZetPunt(InvoegPuntType.BuitenkantBuitenblad, new DhGePunt(0, 0, 0));
                mInvoegPunten.ZetPunt(InvoegPuntType.BinnenkantBuitenblad, new DhGePunt(0, Dikte, 0));
            }
            else
            {
                mInvoegPunten.ZetPunt(InvoegPuntType.BuitenkantBuitenblad, new DhGePunt(0, 0, 0));
                // The inner side of the outer leaf is the depth up to the layer after the outer
                // leaf. The outer side of the inner leaf is the depth up to the inner leaf itself.
                // All points lie on the y axis, with y = 0 at the outer face.
                mInvoegPunten.ZetPunt(InvoegPuntType.BinnenkantBuitenblad, new DhGePunt(0, mSamengesteld.GeefDikteTot(mBuitenbladIndex + 1), 0));
                mInvoegPunten.ZetPunt(InvoegPuntType.BuitenkantBinnenblad, new DhGePunt(0, mSamengesteld.GeefDikteTot(mBinnenbladIndex), 0));
                mInvoegPunten.ZetPunt(InvoegPuntType.BinnenkantBinnenblad, new DhGePunt(0, Dikte, 0));
                double aBuitenZijde = 0;
                if (mIsolatieIndex > -1)
                {
                    // EindIsolatie lies halfway through the insulation layer: its start depth plus
                    // half its thickness. For example, if the layer starts at 140 and is 80 thick,
                    // the point is at 140 + 40 = 180. Without an insulation layer the point stays
                    // at 0.
                    aBuitenZijde = mSamengesteld.GeefDikteTot(mIsolatieIndex) + mSamengesteld.Schildelen[mIsolatieIndex].Dikte / 2;
                }
                mInvoegPunten.ZetPunt(InvoegPuntType.EindIsolatie, new DhGePunt(0, aBuitenZijde, 0));
            }
        }



        /// <summary>
        /// Hulpmethode voor ZetSchil.
        /// 
        /// Zet de dikte van de stenen in het buiten- en binnenblad.
        /// </summary>
        private void BepaalSteenMaat()
        {
            // The fixed flags are cleared first, so the setters can change the values again after
            // each ZetSchil. Both leaves start at 210.
            mSteenMaatVast = false;
            mSteenMaatBinnenbladVast = false;
            mSteenMaat = 210;
            mSteenMaatBinnenblad = 210;
        }
    }
}
