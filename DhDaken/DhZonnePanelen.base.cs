/*
 * Holds the analysed state of a source instance for solar panels. The constructor stores the
 * instance, derives a north direction from the first room under its building object, takes the
 * panel and substructure from its structure items, and loads the area to fill, falling back to a
 * fixed rectangle. SchrijfPanelenLocatie stores an area as XML in the two properties that
 * LeesPanelenLocatie reads. SynchronizePanelAndSupportStructures uses the panel, the substructure,
 * the layout rotation and the north direction to write length, pitch and width onto a flat-roof
 * substructure through the building model.
 */
using System;
using System.Linq;
using System.Xml;
using LorsaLin;
using DorviNo;
using DhGebouwModel;
using DhGeometrie;
using DhObject;
using GalreLin;
namespace DhDaken
{
    public partial class DhZonnePanelen
    {
        #region Eigenschappen

        /// <summary>
        /// Id van classe Onderconstructie
        /// </summary>
        public static readonly Guid onderconstructieId = new Guid("633e4855-d366-41a3-96ad-c6902c6ca375");

        /// <summary>
        /// Id van classe MontageActiviteit
        /// </summary>
        public static readonly Guid activiteitId = new Guid("2fffb9cc-5d87-4484-a0b5-3bb817eb5556");

        /// <summary>
        /// Id van classe Paneel
        /// </summary>
        public static readonly Guid paneelId = new Guid("045a646c-aef2-42c7-8c74-62287d6e30f6");

        public int MaxPanelen;

        /// <summary>
        /// Het vlak waarop de zonnepanelen worden verdeeld.
        /// </summary>
        public DhGeOppervlak TeVerdelenVlak { get; private set; }

        /// <summary>
        /// De hoeveelheid geplaatste zonnepanelen
        /// </summary>
        public int AantalPanelen { get; private set; }

        /// <summary>
        /// Het geselecteerde paneel
        /// </summary>
        public DhInstantie Paneel { get; private set; }

        /// <summary>
        /// De onderconstructie horende bij het solar panel.
        /// </summary>
        public DhInstantie OnderConstructie { get; private set; }

        /// <summary>
        /// De bron instantie (MontageActiviteit)
        /// </summary>
        public DhInstantie Instantie { get; private set; }

        /// <summary>
        /// Noord richting
        /// </summary>
        public double Noord { get; private set; }

        #endregion Eigenschappen

        /// <summary>
        /// Maakt het zonnepanelen object aan en analyseert de opgegeven instantie.
        /// </summary>
        /// <param name="instantie">De bron instantie (MontageActiviteit)</param>
        public DhZonnePanelen(DhInstantie instantie)
        {
            // Every property is reset before Analyseer runs, so anything it does not find stays
            // null or zero.
            Paneel = null;
            OnderConstructie = null;
            TeVerdelenVlak = null;
            AantalPanelen = 0;
            Instantie = null;
            Noord = 0d;
            // Analyseer fills all analysed state; the Geometrie getter and
            // SynchronizePanelAndSupportStructures depend on it.
            Analyseer(instantie);
        }

        #region Functies

        /// <summary>
        /// Returns 0 when the model is not a DhInstantiesModel, when there is no BouwObject
        /// ancestor, or when no room resolves. Otherwise it reads only the first room under that
        /// ancestor that resolves to an instance.
        /// </summary>
        private double GeefNoordRichting()
        {
            double result = 0;

            DhInstantiesModel instModel = Instantie.Model.InstantiesModel as DhInstantiesModel;
            if (instModel != null)
            {
                // Climbs from the source instance to its nearest BouwObject ancestor and then
                // looks among that ancestor's Ruimte sub-instances.
                DhInstantie instInbouwIngang = instModel.GeefVoorouder(Instantie, DhDbKlasseEnum.BouwObject);
                if (instInbouwIngang != null)
                {
                    DhBasisGuidLijst lijstSubInstanties = instModel.GeefInstantieSubInstanties(instInbouwIngang.ObjectId, DhDbKlasseEnum.Ruimte);
                    for (int i = 0; i < lijstSubInstanties.Count; i++)
                    {
                        DhInstantie instRuimte = instModel.GeefInstantie(lijstSubInstanties[i]);
                        if (instRuimte != null)
                        {
                            // A room without the property gives 0. A negative value is raised once
                            // by 360, so -30 becomes 330.
                            result = instRuimte.GeefEigenschapWaarde(Property.RoomGroupNorthDirection, 0d);
                            if (result < 0)
                                result = result + 360;

                            // A value above 360 is lowered once by 360, so 370 becomes 10. In both
                            // branches the loop stops at this first resolved room.
                            if (result <= 360) // goede hoek gevonden
                                break;
                            else
                                result = result - 360;

                            break;
                        }
                    }
                }
            }

            return result;
        }

        private void Analyseer(DhInstantie inst)
        {
            // Must be set before GeefNoordRichting, which reads Instantie.Model.
            Instantie = inst;
            Noord = GeefNoordRichting();
            foreach (DhItemOpbouw item in inst.GeefOpbouwItems())
            {
                // Only the first related instance of each structure item is used. A later item
                // with the same ObjectId overwrites an earlier match.
                if (item.Relatie != null && item.Relatie.Count > 0)
                {
                    DhInstantie instPSSched = inst.Model[item.Relatie[0]] as DhInstantie;
                    if (instPSSched != null)
                    {
                        // The item's ObjectId is compared with the paneelId and onderconstructieId
                        // constants to decide which property receives the instance.
                        if (item.ObjectId == paneelId)
                            Paneel = instPSSched;
                        else if (item.ObjectId == onderconstructieId)
                            OnderConstructie = instPSSched;
                    }
                }
            }

            {
                LeesEigenschappen();
            } // Leesstatus eindigt

            // A closed rectangle 4000 wide and 6000 high from the origin, with the first point
            // repeated at the end. It is used only when LeesPanelenLocatie returns null.
            DhGePunten dhGePunten = new DhGePunten { new DhGePunt(0, 0, 0), new DhGePunt(4000, 0, 0), new DhGePunt(4000, 6000, 0), new DhGePunt(0, 6000, 0), new DhGePunt(0, 0, 0) };
            DhGePolygoon polygon = new DhGePolygoon(dhGePunten);
            var aangereikOppervlak = LeesPanelenLocatie(inst);
            if (aangereikOppervlak != null)
                TeVerdelenVlak = aangereikOppervlak;
            else
                TeVerdelenVlak = new DhGeOppervlak(new DhGePolygoon(polygon));
        }

        private void LeesEigenschappen()
        {
            DhInstantie inst = Instantie;
        } //LeesEigenschappen

        #endregion Functies

        #region Static Methods and properties
        /// <summary>
        /// Schrijft het te vullen vlak met de gaten in de eigenschap PanelLayoutG
        /// </summary>
        /// <param name="vlakMetGaten"></param>
        /// <param name="doelInstantie"></param>
        public static void SchrijfPanelenLocatie(DhGeOppervlak vlakMetGaten, DhInstantie doelInstantie)
        {
            // Elementen schrijven op PartGridLocation
            DhGePolygoon polygon = vlakMetGaten.Buitenkant;
            // The outline has already been read from vlakMetGaten, so that argument must not be
            // null even when doelInstantie is null.
            if (doelInstantie == null)
                return;

            // correctie voor de voorkomst dat elementen niet meer op de datastore staan
            XmlDocument doc = new XmlDocument();
            // This root element name matches the prefix that LeesPanelenLocatie checks before it
            // parses a value.
            XmlNode node = DhXml.XmlCreateElement(doc, "DhGeOppervlak");
            polygon.XmlWrite(node);
            // PartGridLocation receives only the outer boundary, without holes.
            doelInstantie.ZetEigenschap(Property.PartGridLocation, doc.InnerXml);

            // Elementen schrijven op PartPanelLayoutGridPolygon
            doc = new XmlDocument();
            node = DhXml.XmlCreateElement(doc, "DhGeOppervlak");
            vlakMetGaten.XmlWrite(node);
            // PartPanelLayoutGridPolygon receives the whole surface including its holes. On
            // reading, this value takes precedence over PartGridLocation.
            doelInstantie.ZetEigenschap(Property.PartPanelLayoutGridPolygon, doc.InnerXml);
        }
        #endregion

        #region Public Methods
        /// <summary>
        /// Nothing is written unless a panel and a substructure were found in Analyseer and the
        /// substructure has the PlatdakMontage part.
        /// </summary>
        public void SynchronizePanelAndSupportStructures(DhGebouwModel.DhInstantiesModel buildingModel)
        {
            // Als paneel niet gevonden is stop met synchroniseren
            if (Paneel == null)
                return;

            // als onderconstructie niet gevonden is stop met synchroniseren
            if (OnderConstructie == null)
                return;
            // als de onderconstructie niet voldoet aan ODPat Platdakmontage, weer stoppen
            if (!OnderConstructie.GeefDeelObjectIds().Contains(ODPAT.PlatdakMontage))
                return;

            // Alle noodzakelijke eigenschappen op de bron instantie moeten worden afgehouden
            // Bepaal de nieuwe grootte van de onderlaag.
            double hoek = Paneel.GeefEigenschapWaarde(Property.PartPitch, 0.0);
            // The pitch is in degrees, because it is converted with GradNaarRad below; missing
            // values read as 0.
            double lengteP = Paneel.GeefEigenschapWaarde(Property.PartLength, 0.0);
            double breedteP = Paneel.GeefEigenschapWaarde(Property.PartWidth, 0.0);

            var isRotated = false;
            // afhankelijk van het te verdelen vlak passen we de
            var verdelingOpDeLaag = new DhZonnepaneelVlakVerdeling
            {
                AfstandTotRand = 0,
                VerdelingHorizontaal = DhZonnepaneelVlakVerdeling.VerdelingHorizontaalStart.VanuitLinks,
                VerdelingVerticaal = DhZonnepaneelVlakVerdeling.VerdelingVerticaalStart.VanafOnder,
            };
            // Only the layout's PaneelRotatie is used here; any nonzero value counts as rotated.
            verdelingOpDeLaag.LeesEigenschappen(Instantie, OnderConstructie);
            if (verdelingOpDeLaag.PaneelRotatie != 0)
            {
                isRotated = true;
            }
            // we kijken al zuidwaards als standaard - de meeste gevallen is deze in het voordeel
            double noord = this.Noord;
            // Normalisation is a single step in each direction, so -30 becomes 330 and 370 becomes
            // 10.
            if (noord < 0)
                noord = noord + 360;
            if (noord > 360)
                noord = noord - 360;

            // The panel's length and width are swapped when north is below 45, from 135 up to 225,
            // or from 315 on, and the panel is not rotated. From 45 up to 135 and from 315 up to
            // 315's lower bound at 225, the swap happens only when it is rotated. Example: north
            // 0, not rotated, length 1700 and width 1000 give lengteP 1000 and breedteP 1700.
            if (noord < 45)
            {
                if (!isRotated)
                {
                    breedteP = Paneel.GeefEigenschapWaarde(Property.PartLength, 0.0);
                    lengteP = Paneel.GeefEigenschapWaarde(Property.PartWidth, 0.0);
                }
            }
            else if (noord < 135d)
            {
                if (isRotated)
                {
                    breedteP = Paneel.GeefEigenschapWaarde(Property.PartLength, 0.0);
                    lengteP = Paneel.GeefEigenschapWaarde(Property.PartWidth, 0.0);
                }
            }
            else if (noord < 225)
            {
                if (!isRotated)
                {
                    breedteP = Paneel.GeefEigenschapWaarde(Property.PartLength, 0.0);
                    lengteP = Paneel.GeefEigenschapWaarde(Property.PartWidth, 0.0);
                }
            }
            else if (noord < 315)
            {
                if (isRotated)
                {
                    breedteP = Paneel.GeefEigenschapWaarde(Property.PartLength, 0.0);
                    lengteP = Paneel.GeefEigenschapWaarde(Property.PartWidth, 0.0);
                }
            }
            else
            {
                if (!isRotated)
                {
                    breedteP = Paneel.GeefEigenschapWaarde(Property.PartLength, 0.0);
                    lengteP = Paneel.GeefEigenschapWaarde(Property.PartWidth, 0.0);
                }
            }

            // Horizontal projection of the tilted panel length. Pitch 20 and lengteP 1000 give
            // cos(20°) × 1000 ≈ 939.7.
            double lengte = Math.Cos(DhGeRichting.GradNaarRad(hoek)) * lengteP;

            // schrijf de eigenschappen naar de database
            var onderConstrLength = buildingModel.GeefInstantieEigenschapWaarde(OnderConstructie.ObjectId, Property.PartLength, 0.0);
            // Each property is written only when the stored value differs exactly. An unchanged
            // value causes no write.
            if (!onderConstrLength.Equals(lengte))
                buildingModel.WijzigInstantieEigenschapWaarde(OnderConstructie.ObjectId, Property.PartLength, lengte);
            var onderConstrPitch = buildingModel.GeefInstantieEigenschapWaarde(OnderConstructie.ObjectId, Property.PartPitch, 0.0);
            if (!onderConstrPitch.Equals(hoek))
                buildingModel.WijzigInstantieEigenschapWaarde(OnderConstructie.ObjectId, Property.PartPitch, hoek);
            var onderConstrWidth = buildingModel.GeefInstantieEigenschapWaarde(OnderConstructie.ObjectId, Property.PartWidth, 0.0);
            if (!onderConstrWidth.Equals(breedteP))
                buildingModel.WijzigInstantieEigenschapWaarde(OnderConstructie.ObjectId, Property.PartWidth, breedteP);
        }
        #endregion
    }
}
