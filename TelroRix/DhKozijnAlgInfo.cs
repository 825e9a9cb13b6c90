/*
 * Builds the default single- and double-glass filling elements on first access and caches them,
 * each from a glass instance made by DhKozijnInstantieManager.MaakInstantieGlas. The double-glass
 * getter also derives the instance's geometry and determines display definitions with one 3D
 * front-view angle. Any failure during creation is rethrown as a DhKozijnException that wraps the
 * original error. StandaardInbouwelement returns the double-glass element.
 */
using System;
using CYMELIA;
using DhGeometrie;
using DhOplosser;
using DhObject;

namespace TelroRix
{
    /// <summary>
    /// Provides the default glass filling elements for frames.
    /// </summary>
    public class DhKozijnAlgInfo
    {
        #region Fields

        /// <summary>
        /// Null until InbouwelementGlasEnkel is first read, and set only once the element has been
        /// built.
        /// </summary>
        private DhKozijnInbouwElementPlaat mInbouwelementGlasEnkel;
        private DhKozijnInbouwElementPlaat mInbouwelementGlasDubbel;

        #endregion

        #region Properties

        /// <summary>
        /// A first read here triggers the double-glass creation, so it can throw the same
        /// exception.
        /// </summary>
        public DhKozijnInbouwElementPlaat StandaardInbouwelement =>
            InbouwelementGlasDubbel;

        public DhKozijnInbouwElementPlaat InbouwelementGlasEnkel
        {
            get
            {
                // If creation throws, the field stays null and the next read tries again.
                if (this.mInbouwelementGlasEnkel == null)
                {
                    try
                    {
                        DhInstantie instantie = TelroRix.DhKozijnInstantieManager.MaakInstantieGlas(5d);
                        this.mInbouwelementGlasEnkel = new DhKozijnInbouwElementPlaat(instantie);
                    }
                    catch (Exception ex)
                    {
                        throw new DhKozijnException("Standaard vulling enkel glas is niet aanwezig in het magazijn!", ex);
                    }
                }
                return mInbouwelementGlasEnkel;
            }
        }

        public DhKozijnInbouwElementPlaat InbouwelementGlasDubbel
        {
            get
            {
                if (this.mInbouwelementGlasDubbel == null)
                {
                    try
                    {
                        DhInstantie instantie = DhKozijnInstantieManager.MaakInstantieGlas(21d);
                        this.mInbouwelementGlasDubbel = new DhKozijnInbouwElementPlaat(instantie);

                        // Geometry comes from the same instance the element wraps, and every call
                        // below reuses one invalshoek.
                        DhGeGeometrie geometrie = DataExtractor.BepaalGeometrie(instantie);
                        var invalshoek = new DhGeInvalshoek(DimensieType.Dimensie3D, KijkwijzeType.Aanzicht);
                        foreach (var modelDefinitie in geometrie.ModelDefinities)
                        {
                            DhAfbeeldDefinitieBeheerder.BepaalAfbeeldDefinities(modelDefinitie.Elementen, geometrie, invalshoek, instantie.Model);
                        }
                        // After the per-definition loop, the combined 3D model is handled with the
                        // same arguments.
                        DhAfbeeldDefinitieBeheerder.BepaalAfbeeldDefinities(geometrie.Model3D, geometrie, invalshoek, instantie.Model);
                    }
                    catch (Exception ex)
                    {
                        throw new DhKozijnException("Standaard vulling dubbel glas is niet aanwezig in het magazijn!", ex);
                    }

                }

                return mInbouwelementGlasDubbel;
            }
        }
        #endregion
    }
}
