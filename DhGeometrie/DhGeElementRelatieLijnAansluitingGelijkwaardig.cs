/*
 * Detects two linear placements with the same code and equal height that meet end to end, and
 * bevels both at the joint. Detecteer checks the type, the code, the height info, definitions that
 * allow corner solutions or shortening, and which ends of the global polylines coincide. It stores
 * the outcome as mBegin1, mBegin2 and mNogEenKeer, and returns null when any test fails. Verwerk
 * then builds a bevel direction from the unit directions at the joined ends and adds a
 * LijnAfschuinen operation to each element, expressed in that element's local frame. It does the
 * same for the opposite ends when the lines meet at both.
 */
using LorsaLin;

namespace DhGeometrie
{
    /// <summary>
    /// Herkent en verwerkt de aansluiting van twee elementen waarvan gelijkwaardig
    /// moet worden aangesloten. Dat wil zeggen dat er een afschuining van 45 graden
    /// wordt bepaald.
    /// </summary>
    [System.Runtime.InteropServices.ComVisible(false)]
    public class DhGeElementRelatieLijnAansluitingGelijkwaardig : DhGeElementRelatie
    {
        /// <summary>
        /// Hulpvariabele
        /// </summary>
        private bool mBegin1;
        /// <summary>
        /// Hulpvariabele
        /// </summary>
        private bool mBegin2;
        /// <summary>
        /// Hulpvariabele
        /// </summary>
        private bool mNogEenKeer;

        /// <summary>
        /// Hulpconstructor
        /// </summary>
        public DhGeElementRelatieLijnAansluitingGelijkwaardig()
        {
            // The defaults mean both elements join at their start and at one point only; Detecteer
            // replaces them with the detected values.
            mBegin1 = true;
            mBegin2 = true;
            mNogEenKeer = false;
        }
        /// <summary>
        /// Hulpconstructor
        /// </summary>
        /// <param name="_Element1">Eerste element.</param>
        /// <param name="_Element2">Tweede element</param>
        public DhGeElementRelatieLijnAansluitingGelijkwaardig(
            DhGeElement _Element1,
            DhGeElement _Element2
        ) : base(_Element1, _Element2)
        {
            mBegin1 = true;
            mBegin2 = true;
            mNogEenKeer = false;
        }

        /// <summary>
        /// Detecteert de relatie tussen twee gegeven elementen aan de hand van het
        /// type van beide elementen.
        /// </summary>
        /// <param name="_Element1">Eerste element.</param>
        /// <param name="_Element2">Tweede element.</param>
        /// <param name="Container">Container object.</param>
        /// <returns>relatie instance of null wanneer er geen specifieke relatie gevonden is.</returns>
        public static DhGeElementRelatie Detecteer(
            DhGeElement _Element1,
            DhGeElement _Element2,
            DhGeGeometrie Container
        )
        {
            DhGe2DLijnvormigePlaatsing LV1 = null;
            DhGe2DLijnvormigePlaatsing LV2 = null;
            //
            if (_Element1 is DhGe2DLijnvormigePlaatsing)
            {
                LV1 = (_Element1 as DhGe2DLijnvormigePlaatsing);
            }
            else
            {
                return null;
            }
            if (_Element2 is DhGe2DLijnvormigePlaatsing)
            {
                LV2 = (_Element2 as DhGe2DLijnvormigePlaatsing);
            }
            else
            {
                return null;
            }
            //Checken of beide wanden hetzelfde zijn
            if (LV1.Code != LV2.Code)
            {
                return null;
            }
            //Checken of beide hoogtes equals zijn
            if (LV1.HoogteInfo == null || LV2.HoogteInfo == null)
            {
                return null;
            }
            DhResultaten GeometrieDhResultaten = new DhResultaten();
            // Only the boolean result is used here; the DhResultaten instance is not read
            // afterwards.
            if (!LV1.HoogteInfo.GeometrieEquals(LV2.HoogteInfo, GeometrieDhResultaten))
            {
                return null;
            }
            //Checken of het onderdeel geschikt is voor afschuinen
            DhGe2DLijnvormigeDefinitie LVD1 = (Container.ModelDefinities[LV1.Code] as DhGe2DLijnvormigeDefinitie);
            // Each definition is looked up in the container by the element's code. A definition
            // that allows neither corner solutions nor shortening rules the pair out.
            if (!LVD1.HeeftHoekoplossingen && !LVD1.Inkortbaar)
            {
                return null;
            }
            DhGe2DLijnvormigeDefinitie LVD2 = (Container.ModelDefinities[LV2.Code] as DhGe2DLijnvormigeDefinitie);
            if (!LVD2.HeeftHoekoplossingen && !LVD2.Inkortbaar)
            {
                return null;
            }
            //Check aansluiting
            DhGePolylijn Lijn1 = LV1.GlobalePolylijn;
            DhGePolylijn Lijn2 = LV2.GlobalePolylijn;
            DhGePunt Van11 = Lijn1.GeefStartPunt();
            DhGePunt Tot11 = Lijn1.GeefEindPunt();
            DhGePunt Van21 = Lijn2.GeefStartPunt();
            DhGePunt Tot21 = Lijn2.GeefEindPunt();
            // Begin1 and Begin2 record whether each polyline joins at its start. NogEenKeer is set
            // when a second shared end is found.
            bool Aangesloten = false;
            bool Begin1 = false;
            bool Begin2 = false;
            bool NogEenKeer = false;
            //Van-Van
            if (Van11.Equals(Van21))
            {
                // When both starts meet, both flags become true. If instead the first polyline's
                // start meets the second's end, only Begin1 is set.
                Aangesloten = true;
                Begin1 = true;
                Begin2 = true;
            }
            else if (Van11.Equals(Tot21))
            {
                Aangesloten = true;
                Begin1 = true;
            }
            //Tot-Van
            if (Tot11.Equals(Van21))
            {
                // A second shared end means the lines meet at both ends. Example: A→B and B→C
                // share only B, so Begin1 stays false and Begin2 becomes true; the first joins at
                // its end and the second at its start. For A→B and B→A the result is Begin1 true,
                // Begin2 false and NogEenKeer true.
                NogEenKeer = Aangesloten;
                Aangesloten = true;
                Begin2 = Begin2 || !NogEenKeer;
            }
            else if (Tot11.Equals(Tot21))
            {
                // When end meets end, both flags stay as they are, which is false when this is the
                // only joint.
                NogEenKeer = Aangesloten;
                Aangesloten = true;
            }
            if (!Aangesloten)
            {
                return null;
            }
            //
            return new DhGeElementRelatieLijnAansluitingGelijkwaardig(LV1, LV2)
            {
                mBegin1 = Begin1,
                mBegin2 = Begin2,
                mNogEenKeer = NogEenKeer
            };
        }
        /// <summary>
        /// Bepaalt de hoekaansluiting tussen twee Line2d elementen.
        /// </summary>
        /// <param name="Container">Container object.</param>
        public override void Verwerk(
            DhGeGeometrie Container
        )
        {
            //Haal de polygonen van de elementen op
            DhGePolylijn Lijn1 = ((Element1 as DhGe2DLijnvormigePlaatsing).GlobalePolylijn);
            DhGePolylijn Lijn2 = ((Element2 as DhGe2DLijnvormigePlaatsing).GlobalePolylijn);
            //
            DhGeRichting Van1, Van2, Tot1, Tot2;
            // For each line, Van is the direction at the joined end and Tot the direction at the
            // other end, chosen by the begin flags.
            if (mBegin1)
            {
                Van1 = Lijn1.GeefStartRichting();
                Tot1 = Lijn1.GeefEindRichting();
            }
            else
            {
                Van1 = Lijn1.GeefEindRichting();
                Tot1 = Lijn1.GeefStartRichting();
            }
            if (mBegin2)
            {
                Van2 = Lijn2.GeefStartRichting();
                Tot2 = Lijn2.GeefEindRichting();
            }
            else
            {
                Van2 = Lijn2.GeefEindRichting();
                Tot2 = Lijn2.GeefStartRichting();
            }
            // Normalising gives the two directions equal length, so their sum or difference
            // bisects the angle. For example, (1,0) and (0,1) give (1,1), a 45 degree bevel.
            Van1.Normaliseer();
            Van2.Normaliseer();
            Tot1.Normaliseer();
            Tot2.Normaliseer();
            //
            DhGeRichting AfschuinRichting;
            // When both lines join with the same kind of end the directions are added; otherwise
            // they are subtracted, which reverses one of them before bisecting.
            if (mBegin1 == mBegin2)
            {
                AfschuinRichting = (Van1 + Van2);
            }
            else
            {
                AfschuinRichting = (Van1 - Van2);
            }
            DhGeElementOperatieLijnAfschuinen Operatie1 = new DhGeElementOperatieLijnAfschuinen
            {
                SluitLijn = false,
                IsBegin = mBegin1
            };
            // Transformeer changes the direction in place, so the first operation gets a copy
            // while the second takes the original. Each is then moved into its own element's local
            // frame.
            Operatie1.AfschuinRichting = (AfschuinRichting.Copy() as DhGeRichting);
            (Element1 as DhGeModelPlaatsing).NaarLokaal.Transformeer(Operatie1.AfschuinRichting);
            Element1.VoegOperatieToe(Operatie1);
            //
            DhGeElementOperatieLijnAfschuinen Operatie2 = new DhGeElementOperatieLijnAfschuinen
            {
                SluitLijn = false,
                IsBegin = mBegin2
            };
            Operatie2.AfschuinRichting = AfschuinRichting;
            (Element2 as DhGeModelPlaatsing).NaarLokaal.Transformeer(Operatie2.AfschuinRichting);
            Element2.VoegOperatieToe(Operatie2);
            //
            if (mNogEenKeer)
            {
                // For lines that meet at both ends, the opposite ends are bevelled too, using the
                // Tot directions and with IsBegin inverted.
                if (mBegin1 == mBegin2)
                {
                    AfschuinRichting = (Tot1 + Tot2);
                }
                else
                {
                    AfschuinRichting = (Tot1 - Tot2);
                }
                Operatie1 = new DhGeElementOperatieLijnAfschuinen
                {
                    SluitLijn = false,
                    IsBegin = (!mBegin1)
                };
                Operatie1.AfschuinRichting = (AfschuinRichting.Copy() as DhGeRichting);
                (Element1 as DhGeModelPlaatsing).NaarLokaal.Transformeer(Operatie1.AfschuinRichting);
                Element1.VoegOperatieToe(Operatie1);
                //
                Operatie2 = new DhGeElementOperatieLijnAfschuinen
                {
                    SluitLijn = false,
                    IsBegin = (!mBegin2)
                };
                Operatie2.AfschuinRichting = AfschuinRichting;
                (Element2 as DhGeModelPlaatsing).NaarLokaal.Transformeer(Operatie2.AfschuinRichting);
                Element2.VoegOperatieToe(Operatie2);
            }
        }
    }
}
