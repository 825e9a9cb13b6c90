/*
 * Implements named info types that recipe Geef info (read) and Zet info (write) operations use,
 * each class reading or writing one property of the value held in a recipe variable. Every class
 * passes its name and two flags to the DhReInfoType base: the third argument is true exactly for
 * the classes here that override VoerZetUit, and the second is true exactly for the bracketed
 * names Schaalset[] and Type[], whose bracket content is parsed out of InfoTypeString. VoerGeefUit
 * takes the object in InfoVar.Waarde, derives a value and hands it to
 * ResultaatVar.ControleerEnZetWaarde. VoerZetUit checks TeZettenWaarde and then writes it onto the
 * element object itself. Input errors come back as a DhResultaat with Resultaat false and a Dutch
 * Melding; success returns the freshly constructed DhResultaat unchanged, and GebruikteLijst is
 * read by none of these methods.
 */
using LorsaLin;
using DhDocument;
using DhGeometrie;
using DhGeometrieBewerkingen;
using TorleVel;
using DhObject;
using System;
using System.Drawing;

namespace FenteNia
{
    //--------------------------------------------------PlaatsPunt--------------------------------
    class DhReInfoTypePlaatsPunt : DhReInfoType
    {
        /// <summary>
        /// Registered under the name PlaatsPunt; only reading is implemented, so the base gets
        /// false as its third argument.
        /// </summary>
        public DhReInfoTypePlaatsPunt() : base("PlaatsPunt", false, false) { }

        /// <summary>
        /// Derives one reference point per element kind: the 0D element's point, the start of a 1D
        /// polyline, the start of the outer boundary of a 2D surface or of the first surface of a
        /// 3D body, the start of a dimension element, or the origin of a text element's base plane.
        /// An unhandled element kind throws instead of returning a failed result.
        /// </summary>
        override public DhResultaat VoerGeefUit(string InfoTypeString, DhReVariabele InfoVar, DhReVariabele ResultaatVar, DhReVariabelen AlleReceptVariabelen,
                                                DhAbsoluteReferentieLijst GebruikteLijst)
        {
            DhResultaat Rslt = new DhResultaat();
            object InfoObj = InfoVar.Waarde;
            // IsGeometrieWaarde alone does not decide success: a geometric value that is not a
            // DhGeElement still falls through to the else branch further down and gets the same
            // wrong-type message.
            if (!DhReVariabele.IsGeometrieWaarde(InfoObj))
            {
                Rslt.Resultaat = false;
                Rslt.Melding = InfoVar.Naam + " variabele van verkeerd type bij Geef info operatie";
                return Rslt;
            }

            DhGePunt ResultaatPlaatsPunt = null;
            if (InfoObj is DhGeElement)
            {
                if (InfoObj is DhGe0DElement)
                {
                    ResultaatPlaatsPunt = (InfoObj as DhGe0DElement).Punt;
                }
                else if (InfoObj is DhGe1DElement)
                {
                    // For a 1D element the polyline start point is used as it is, with no plane
                    // transformation, unlike the surface and body cases below.
                    ResultaatPlaatsPunt = (InfoObj as DhGe1DElement).Polylijn.GeefStartPunt();
                }
                else if (InfoObj is DhGe2DElement)
                {
                    DhGe2DElement Ge2D = InfoObj as DhGe2DElement;
                    // The code treats the boundary's start point as local to the surface's
                    // BasisVlak, which is why the next line converts it to global coordinates;
                    // without that step the result would be relative to the plane rather than to
                    // the drawing.
                    ResultaatPlaatsPunt = (Ge2D.Oppervlak.Buitenkant as DhGePolylijn).GeefStartPunt();
                    ResultaatPlaatsPunt = Ge2D.Oppervlak.BasisVlak.TransformeerNaarGlobaal(ResultaatPlaatsPunt);
                }
                else if (InfoObj is DhGe3DElement)
                {
                    DhGe3DElement Ge3D = InfoObj as DhGe3DElement;
                    // Only the first surface of the body's outer shell is consulted, with the same
                    // local-to-global conversion as the 2D case; the code relies on the shell
                    // having at least one surface at index 0.
                    ResultaatPlaatsPunt = (Ge3D.Buitenkant.Oppervlakken[0].Buitenkant as DhGePolylijn).GeefStartPunt();
                    ResultaatPlaatsPunt = Ge3D.Buitenkant.Oppervlakken[0].BasisVlak.TransformeerNaarGlobaal(ResultaatPlaatsPunt);
                }
                else if (InfoObj is DhGeMaatElement)
                {
                    ResultaatPlaatsPunt = (InfoObj as DhGeMaatElement).GeefStartPunt();
                }
                else if (InfoObj is DhGeTekstElement)
                {
                    // A text element has no start point of its own, so the origin of its base
                    // plane serves as its placement point.
                    ResultaatPlaatsPunt = (InfoObj as DhGeTekstElement).BasisVlak.Oorsprong;
                }
                else
                    throw new DhException("Geometrisch elementtype vergeten in DhReOperatieGeefInfo");
            }

            else
            {
                Rslt.Resultaat = false;
                Rslt.Melding = InfoVar.Naam + " variabele van verkeerd type bij Geef info operatie";
                return Rslt;
            }

            if (!ResultaatVar.ControleerEnZetWaarde(ResultaatPlaatsPunt))
            {
                Rslt.Resultaat = false;
                Rslt.Melding = "Variabele " + ResultaatVar.Naam + " krijgt een niet-compatibele waarde";
                return Rslt;
            }
            return Rslt;
        }
    }

    //--------------------------------------------------Red--------------------------------
    class DhReInfoTypeRed : DhReInfoType
    {
        /// <summary>
        /// Read-only info type for colour references; no VoerZetUit override, hence false as the
        /// third base argument.
        /// </summary>
        public DhReInfoTypeRed() : base("Red", false, false) { }

        /// <summary>
        /// Returns the red channel of a colour reference as an int in the range 0 to 255; for
        /// example a colour with R = 200 stores 200 in the result variable.
        /// </summary>
        override public DhResultaat VoerGeefUit(string InfoTypeString, DhReVariabele InfoVar, DhReVariabele ResultaatVar, DhReVariabelen AlleReceptVariabelen,
                                                DhAbsoluteReferentieLijst GebruikteLijst)
        {
            DhResultaat Rslt = new DhResultaat();

            DhKleurverwijzing Kleurverw = InfoVar.Waarde as DhKleurverwijzing;
            if (Kleurverw == null)
            {
                Rslt.Resultaat = false;
                Rslt.Melding = InfoVar.Naam + " variabele van verkeerd type bij Geef info operatie";
                return Rslt;
            }

            // An empty or disconnected reference has no colour to read, so it is rejected before
            // Kleur.RGBA.Value is reached.
            if (Kleurverw.IsEmptyOrDisconnected())
            {
                Rslt.Resultaat = false;
                Rslt.Melding = InfoVar.Naam + " heeft geen kleur bij Geef info operatie";
                return Rslt;
            }

            Color kl = Kleurverw.Kleur.RGBA.Value;
            // Color.R is a byte; it is widened to int here before being handed to the result
            // variable.
            int Value = kl.R;

            if (!ResultaatVar.ControleerEnZetWaarde(Value))
            {
                Rslt.Resultaat = false;
                Rslt.Melding = "Variabele " + ResultaatVar.Naam + " krijgt een niet-compatibele waarde";
                return Rslt;
            }
            return Rslt;
        }
    }

    //--------------------------------------------------Referentiehoogte--------------------------------
    class DhReInfoTypeReferentiehoogte : DhReInfoType
    {
        /// <summary>
        /// Supports both reading and writing, so the base receives true as its third argument.
        /// </summary>
        public DhReInfoTypeReferentiehoogte() : base("Referentiehoogte", false, true) { }

        /// <summary>
        /// The result is null when the element has no HoogteInfo and the stored reference height
        /// otherwise; whether null is acceptable is left to ControleerEnZetWaarde, and a refusal
        /// ends in the incompatible-value message.
        /// </summary>
        override public DhResultaat VoerGeefUit(string InfoTypeString, DhReVariabele InfoVar, DhReVariabele ResultaatVar, DhReVariabelen AlleReceptVariabelen,
                                                DhAbsoluteReferentieLijst GebruikteLijst)
        {
            DhResultaat Rslt = new DhResultaat();
            object InfoObj = InfoVar.Waarde;
            if (!(InfoObj is DhGeElement))
            {
                Rslt.Resultaat = false;
                Rslt.Melding = InfoVar.Naam + " variabele van verkeerd type bij Geef info operatie";
                return Rslt;
            }

            object ReferentieHoogte = null;

            DhGeElement Geel = InfoObj as DhGeElement;
            if (Geel.HoogteInfo != null)
            {
                ReferentieHoogte = Geel.HoogteInfo.ReferentieHoogte;  // == double
            }
            if (!ResultaatVar.ControleerEnZetWaarde(ReferentieHoogte))
            {
                Rslt.Resultaat = false;
                Rslt.Melding = "Variabele " + ResultaatVar.Naam + " krijgt een niet-compatibele waarde";
                return Rslt;
            }
            return Rslt;
        }

        /// <summary>
        /// Null removes the element's HoogteInfo entirely; any other value must convert to a double
        /// and becomes ReferentieHoogte, with a HoogteInfo created first when the element had none.
        /// Example: 2.5 on an element without HoogteInfo creates one and sets its reference height
        /// to 2.5.
        /// </summary>
        override public DhResultaat VoerZetUit(string InfoTypeString, DhReVariabele InfoVar, object TeZettenWaarde, DhReVariabelen AlleReceptVariabelen,
                                               DhAbsoluteReferentieLijst GebruikteLijst)
        {
            DhResultaat Rslt = new DhResultaat();

            object ResultaatObj = TeZettenWaarde;

            object InfoObj = InfoVar.Waarde;
            // Unlike VoerGeefUit, this first checks IsGeometrieWaarde and only later requires a
            // DhGeElement; both checks report the same wrong-type message.
            if (!DhReVariabele.IsGeometrieWaarde(InfoObj))
            {
                Rslt.Resultaat = false;
                Rslt.Melding = InfoVar.Naam + " variabele van verkeerd type bij Zet info operatie";
                return Rslt;
            }

            double Hoogte = 0;
            // The conversion happens before the element is touched, so a value that does not
            // convert leaves the element's height information unchanged.
            if (ResultaatObj != null)
            {
                bool WaardeOK;
                Hoogte = DhWaarde.ObjectToDouble(ResultaatObj, out WaardeOK);
                if (!WaardeOK)
                {
                    Rslt.Resultaat = false;
                    Rslt.Melding = "Waarde van verkeerd type bij Zet info operatie";
                    return Rslt;
                }
            }

            if (InfoObj is DhGeElement)
            {
                DhGeElement El = InfoObj as DhGeElement;
                if (ResultaatObj == null)
                {
                    // Clearing drops the whole HoogteInfo object, so anything else stored in it is
                    // removed together with the reference height.
                    El.HoogteInfo = null;
                }
                else
                {
                    if (El.HoogteInfo == null)
                    {
                        El.HoogteInfo = new DhGeometrie.DhGeHoogteInfo();
                    }
                    El.HoogteInfo.ReferentieHoogte = Hoogte;
                }
            }

            else
            {
                Rslt.Resultaat = false;
                Rslt.Melding = InfoVar.Naam + " variabele van verkeerd type bij Zet info operatie";
                return Rslt;
            }

            return Rslt;
        }
    }
    //--------------------------------------------------RepetitieVerplaatsing1--------------------------------
    class DhReInfoTypeRepetitieVerplaatsing1 : DhReInfoType
    {
        /// <summary>
        /// Read and write info type for the first repetition displacement of an element.
        /// </summary>
        public DhReInfoTypeRepetitieVerplaatsing1() : base("RepetitieVerplaatsing1", false, true) { }

        /// <summary>
        /// Returns Verplaatsing1 from the element's RepetitieInfo; when there is no RepetitieInfo a
        /// new default DhGePunt is returned instead of a failure, and reading never creates
        /// repetition info on the element.
        /// </summary>
        override public DhResultaat VoerGeefUit(string InfoTypeString, DhReVariabele InfoVar, DhReVariabele ResultaatVar, DhReVariabelen AlleReceptVariabelen,
                                                DhAbsoluteReferentieLijst GebruikteLijst)
        {
            DhResultaat Rslt = new DhResultaat();
            object InfoObj = InfoVar.Waarde;
            if (!DhReVariabele.IsGeometrieWaarde(InfoObj))
            {
                Rslt.Resultaat = false;
                Rslt.Melding = InfoVar.Naam + " variabele van verkeerd type bij Geef info operatie";
                return Rslt;
            }

            DhGePunt RepVerplaats = new DhGePunt();

            if (InfoObj is DhGeElement)
            {
                DhGeElement El = InfoObj as DhGeElement;
                if (El.RepetitieInfo != null)
                {
                    RepVerplaats = El.RepetitieInfo.Verplaatsing1;
                }
            }
            else
            {
                Rslt.Resultaat = false;
                Rslt.Melding = InfoVar.Naam + " variabele van verkeerd type bij Geef info operatie";
                return Rslt;
            }

            if (!ResultaatVar.ControleerEnZetWaarde(RepVerplaats))
            {
                Rslt.Resultaat = false;
                Rslt.Melding = "Variabele " + ResultaatVar.Naam + " krijgt een niet-compatibele waarde";
                return Rslt;
            }
            return Rslt;
        }

        /// <summary>
        /// A DhGePunt value is wrapped in a new DhGeRichting before it is stored; null removes the
        /// element's RepetitieInfo altogether, and any other type is rejected before the element is
        /// changed.
        /// </summary>
        override public DhResultaat VoerZetUit(string InfoTypeString, DhReVariabele InfoVar, object TeZettenWaarde, DhReVariabelen AlleReceptVariabelen,
                                               DhAbsoluteReferentieLijst GebruikteLijst)
        {
            DhResultaat Rslt = new DhResultaat();

            object ResultaatObj = TeZettenWaarde;

            object InfoObj = InfoVar.Waarde;
            if (!DhReVariabele.IsGeometrieWaarde(InfoObj))
            {
                Rslt.Resultaat = false;
                Rslt.Melding = InfoVar.Naam + " variabele van verkeerd type bij Zet info operatie";
                return Rslt;
            }

            DhGeRichting VerplaatsingRichting = null;
            if (ResultaatObj is DhGePunt)
            {
                VerplaatsingRichting = new DhGeRichting(ResultaatObj as DhGePunt);
            }
            else if(ResultaatObj != null)
            {
                Rslt = new DhResultaat();
                Rslt.Resultaat = false;
                Rslt.Melding = "Waarde van verkeerd type bij Zet info operatie";
                return Rslt;
            }

            if (InfoObj is DhGeElement)
            {
                DhGeElement El = InfoObj as DhGeElement;
                // The order of these steps matters: after null clears RepetitieInfo the null check
                // below skips the assignment, while a non-null direction first gets a
                // RepetitieInfo created so that the assignment has a target.
                if (VerplaatsingRichting == null)
                {
                    El.RepetitieInfo = null;
                }
                else if (El.RepetitieInfo == null)
                    El.RepetitieInfo = new DhGeRepetitieInfo();
                if(El.RepetitieInfo != null)
                    El.RepetitieInfo.Verplaatsing1 = VerplaatsingRichting;
            }

            else
            {
                Rslt.Resultaat = false;
                Rslt.Melding = InfoVar.Naam + " variabele van verkeerd type bij Zet info operatie";
                return Rslt;
            }

            return Rslt;
        }
    }

    //--------------------------------------------------RepetitieVerplaatsing2--------------------------------
    class DhReInfoTypeRepetitieVerplaatsing2 : DhReInfoType
    {
        /// <summary>
        /// Read and write info type for the second repetition displacement of an element.
        /// </summary>
        public DhReInfoTypeRepetitieVerplaatsing2() : base("RepetitieVerplaatsing2", false, true) { }

        /// <summary>
        /// Same lookup as RepetitieVerplaatsing1 but reading Verplaatsing2, again falling back to a
        /// default DhGePunt when the element has no RepetitieInfo.
        /// </summary>
        override public DhResultaat VoerGeefUit(string InfoTypeString, DhReVariabele InfoVar, DhReVariabele ResultaatVar, DhReVariabelen AlleReceptVariabelen,
                                                DhAbsoluteReferentieLijst GebruikteLijst)
        {
            DhResultaat Rslt = new DhResultaat();
            object InfoObj = InfoVar.Waarde;
            if (!DhReVariabele.IsGeometrieWaarde(InfoObj))
            {
                Rslt.Resultaat = false;
                Rslt.Melding = InfoVar.Naam + " variabele van verkeerd type bij Geef info operatie";
                return Rslt;
            }

            DhGePunt RepVerplaats = new DhGePunt();

            if (InfoObj is DhGeElement)
            {
                DhGeElement El = InfoObj as DhGeElement;
                if (El.RepetitieInfo != null)
                {
                    RepVerplaats = El.RepetitieInfo.Verplaatsing2;
                }
            }
            else
            {
                Rslt.Resultaat = false;
                Rslt.Melding = InfoVar.Naam + " variabele van verkeerd type bij Geef info operatie";
                return Rslt;
            }

            if (!ResultaatVar.ControleerEnZetWaarde(RepVerplaats))
            {
                Rslt.Resultaat = false;
                Rslt.Melding = "Variabele " + ResultaatVar.Naam + " krijgt een niet-compatibele waarde";
                return Rslt;
            }
            return Rslt;
        }

        /// <summary>
        /// A DhGePunt becomes a new DhGeRichting, null is let through as a null direction, and any
        /// other type is rejected before the element is touched.
        /// </summary>
        override public DhResultaat VoerZetUit(string InfoTypeString, DhReVariabele InfoVar, object TeZettenWaarde, DhReVariabelen AlleReceptVariabelen,
                                               DhAbsoluteReferentieLijst GebruikteLijst)
        {
            DhResultaat Rslt = new DhResultaat();

            object ResultaatObj = TeZettenWaarde;

            object InfoObj = InfoVar.Waarde;
            if (!DhReVariabele.IsGeometrieWaarde(InfoObj))
            {
                Rslt.Resultaat = false;
                Rslt.Melding = InfoVar.Naam + " variabele van verkeerd type bij Zet info operatie";
                return Rslt;
            }

            DhGeRichting VerplaatsingRichting = null;
            if (ResultaatObj is DhGePunt)
            {
                VerplaatsingRichting = new DhGeRichting(ResultaatObj as DhGePunt);
            }
            else if(ResultaatObj != null)
            {
                Rslt = new DhResultaat();
                Rslt.Resultaat = false;
                Rslt.Melding = "Waarde van verkeerd type bij Zet info operatie";
                return Rslt;
            }

            if (InfoObj is DhGeElement)
            {
                DhGeElement El = InfoObj as DhGeElement;
                // A RepetitieInfo is created whenever the element has none, also for a null value,
                // and the direction, possibly null, is then assigned to Verplaatsing2 while the
                // info object itself stays on the element.
                if (El.RepetitieInfo == null)
                    El.RepetitieInfo = new DhGeRepetitieInfo();
                El.RepetitieInfo.Verplaatsing2 = VerplaatsingRichting;
            }

            else
            {
                Rslt.Resultaat = false;
                Rslt.Melding = InfoVar.Naam + " variabele van verkeerd type bij Zet info operatie";
                return Rslt;
            }

            return Rslt;
        }
    }
    //--------------------------------------------------RepetitiePositieRelatief--------------------------------
    class DhReInfoTypeRepetitiePositieRelatief : DhReInfoType
    {
        /// <summary>
        /// Read and write info type for the PositieRelatief flag of an element's repetition info.
        /// </summary>
        public DhReInfoTypeRepetitiePositieRelatief() : base("RepetitiePositieRelatief", false, true) { }

        /// <summary>
        /// Returns the PositieRelatief value from the element's RepetitieInfo, or null when the
        /// element has none.
        /// </summary>
        override public DhResultaat VoerGeefUit(string InfoTypeString, DhReVariabele InfoVar, DhReVariabele ResultaatVar, DhReVariabelen AlleReceptVariabelen,
                                                DhAbsoluteReferentieLijst GebruikteLijst)
        {
            DhResultaat Rslt = new DhResultaat();
            object InfoObj = InfoVar.Waarde;
            if (!(InfoObj is DhGeElement))
            {
                Rslt.Resultaat = false;
                Rslt.Melding = InfoVar.Naam + " variabele van verkeerd type bij Geef info operatie";
                return Rslt;
            }

            object RepPositieRelatief = null;

            DhGeElement Geel = InfoObj as DhGeElement;
            if (Geel.RepetitieInfo != null)
            {
                RepPositieRelatief = Geel.RepetitieInfo.PositieRelatief;
            }
            if (!ResultaatVar.ControleerEnZetWaarde(RepPositieRelatief))
            {
                Rslt.Resultaat = false;
                Rslt.Melding = "Variabele " + ResultaatVar.Naam + " krijgt een niet-compatibele waarde";
                return Rslt;
            }
            return Rslt;
        }

        /// <summary>
        /// Only a bool or null is accepted. Null leaves the element untouched, so the initial true
        /// of RepetitiePositieRelatief is never stored by itself; it only matters as a placeholder
        /// until a bool replaces it.
        /// </summary>
        override public DhResultaat VoerZetUit(string InfoTypeString, DhReVariabele InfoVar, object TeZettenWaarde, DhReVariabelen AlleReceptVariabelen,
                                               DhAbsoluteReferentieLijst GebruikteLijst)
        {
            DhResultaat Rslt = new DhResultaat();

            object ResultaatObj = TeZettenWaarde;

            object InfoObj = InfoVar.Waarde;
            if (!DhReVariabele.IsGeometrieWaarde(InfoObj))
            {
                Rslt.Resultaat = false;
                Rslt.Melding = InfoVar.Naam + " variabele van verkeerd type bij Zet info operatie";
                return Rslt;
            }

            bool RepetitiePositieRelatief = true;
            if (ResultaatObj != null)
            {
                if (ResultaatObj is bool)
                {
                    RepetitiePositieRelatief = (bool) ResultaatObj;
                }
                else
                {
                    Rslt.Resultaat = false;
                    Rslt.Melding = "Waarde van verkeerd type bij Zet info operatie";
                    return Rslt;
                }
            }

            if (InfoObj is DhGeElement)
            {
                DhGeElement El = InfoObj as DhGeElement;
                // Repetition info is created only when there is an actual bool to store, so
                // setting null never adds a RepetitieInfo to an element.
                if (ResultaatObj != null)
                {
                    if (El.RepetitieInfo == null)
                    {
                        El.RepetitieInfo = new DhGeometrie.DhGeRepetitieInfo();
                    }
                    El.RepetitieInfo.PositieRelatief = RepetitiePositieRelatief;
                }
            }

            else
            {
                Rslt.Resultaat = false;
                Rslt.Melding = InfoVar.Naam + " variabele van verkeerd type bij Zet info operatie";
                return Rslt;
            }

            return Rslt;
        }
    }

    //--------------------------------------------------RepetitieCorrigerenTegenRand--------------------------------
    class DhReInfoTypeRepetitieCorrigerenTegenRand : DhReInfoType
    {
        /// <summary>
        /// Read and write info type for the CorrigerenTegenRand flag of an element's repetition
        /// info.
        /// </summary>
        public DhReInfoTypeRepetitieCorrigerenTegenRand() : base("RepetitieCorrigerenTegenRand", false, true) { }

        /// <summary>
        /// Returns CorrigerenTegenRand from the element's RepetitieInfo, or null when the element
        /// has no repetition info.
        /// </summary>
        override public DhResultaat VoerGeefUit(string InfoTypeString, DhReVariabele InfoVar, DhReVariabele ResultaatVar, DhReVariabelen AlleReceptVariabelen,
                                                DhAbsoluteReferentieLijst GebruikteLijst)
        {
            DhResultaat Rslt = new DhResultaat();
            object InfoObj = InfoVar.Waarde;
            if (!(InfoObj is DhGeElement))
            {
                Rslt.Resultaat = false;
                Rslt.Melding = InfoVar.Naam + " variabele van verkeerd type bij Geef info operatie";
                return Rslt;
            }

            object RepCorrigTegenRand = null;

            DhGeElement Geel = InfoObj as DhGeElement;
            if (Geel.RepetitieInfo != null)
            {
                RepCorrigTegenRand = Geel.RepetitieInfo.CorrigerenTegenRand;
            }
            if (!ResultaatVar.ControleerEnZetWaarde(RepCorrigTegenRand))
            {
                Rslt.Resultaat = false;
                Rslt.Melding = "Variabele " + ResultaatVar.Naam + " krijgt een niet-compatibele waarde";
                return Rslt;
            }
            return Rslt;
        }

        /// <summary>
        /// Same rules as the PositieRelatief setter: a bool is written, creating RepetitieInfo if
        /// needed; null changes nothing; any other type is rejected before the element is modified.
        /// </summary>
        override public DhResultaat VoerZetUit(string InfoTypeString, DhReVariabele InfoVar, object TeZettenWaarde, DhReVariabelen AlleReceptVariabelen,
                                               DhAbsoluteReferentieLijst GebruikteLijst)
        {
            DhResultaat Rslt = new DhResultaat();

            object ResultaatObj = TeZettenWaarde;

            object InfoObj = InfoVar.Waarde;
            if (!DhReVariabele.IsGeometrieWaarde(InfoObj))
            {
                Rslt.Resultaat = false;
                Rslt.Melding = InfoVar.Naam + " variabele van verkeerd type bij Zet info operatie";
                return Rslt;
            }

            bool RepetitieCorrigerenTegenRand = true;
            if (ResultaatObj != null)
            {
                if (ResultaatObj is bool)
                {
                    RepetitieCorrigerenTegenRand = (bool) ResultaatObj;
                }
                else
                {
                    Rslt.Resultaat = false;
                    Rslt.Melding = "Waarde van verkeerd type bij Zet info operatie";
                    return Rslt;
                }
            }

            if (InfoObj is DhGeElement)
            {
                DhGeElement El = InfoObj as DhGeElement;
                if (ResultaatObj != null)
                {
                    if (El.RepetitieInfo == null)
                    {
                        El.RepetitieInfo = new DhGeometrie.DhGeRepetitieInfo();
                    }
                    El.RepetitieInfo.CorrigerenTegenRand = RepetitieCorrigerenTegenRand;
                }

            }

            else
            {
                Rslt.Resultaat = false;
                Rslt.Melding = InfoVar.Naam + " variabele van verkeerd type bij Zet info operatie";
                return Rslt;
            }

            return Rslt;
        }
    }

    //--------------------------------------------------Schaalset[Index]--------------------------------
    class DhReInfoTypeSchaalset : DhReInfoType
    {
        /// <summary>
        /// Indexed info type written as Schaalset[expression]; it is the only class here that reads
        /// AlleReceptVariabelen, because the bracket content is evaluated as a recipe expression.
        /// </summary>
        public DhReInfoTypeSchaalset() : base("Schaalset[]", true, true) { }

        /// <summary>
        /// Reads one flag of the element's SchaalSet. The text between the brackets is evaluated
        /// against the recipe variables, converted to an int and used as a 1-based index; for
        /// example Schaalset[3] evaluates to 3 and returns SchaalSet[2].
        /// </summary>
        override public DhResultaat VoerGeefUit(string InfoTypeString, DhReVariabele InfoVar, DhReVariabele ResultaatVar, DhReVariabelen AlleReceptVariabelen,
                                                DhAbsoluteReferentieLijst GebruikteLijst)
        {
            DhResultaat Rslt = new DhResultaat();
            object InfoObj = InfoVar.Waarde;
            if (!(InfoObj is DhGeElement))
            {
                Rslt.Resultaat = false;
                Rslt.Melding = InfoVar.Naam + " variabele van verkeerd type bij Geef info operatie";
                return Rslt;
            }

            // The regex keeps only what lies between the leading Schaalset[ and the final ]; if
            // InfoTypeString lacks that shape, Replace returns it unchanged and the whole string
            // is handed to the evaluator.
            string SchaalSetIndex = System.Text.RegularExpressions.Regex.Replace(InfoTypeString, "^Schaalset\\[(?<index>.+)\\]$", "${index}");
            DhReEval Eval = new DhReEval();
            Eval.Expressie = SchaalSetIndex;
            Eval.Variabelen = AlleReceptVariabelen;
            if (!Eval.VoerUit())
            {
                // On an evaluation failure the evaluator's own DhResultaat is returned, with its
                // message prefixed so the user sees which operation had the bad index.
                Rslt = Eval.Resultaat;
                Rslt.Melding = "Illegale schaalindex bij Geef info operatie: " + Rslt.Melding;
                return Rslt;
            }
            bool Index_OK;
            int Index = DhWaarde.ObjectToInt(Eval.Uitkomst, out Index_OK);
            if (!Index_OK)
            {
                Rslt.Resultaat = false;
                Rslt.Melding = "Illegale schaalindex bij Geef info operatie: " + Rslt.Melding;
                return Rslt;
            }
            bool ResSchaal = false;

            DhGeElement El = InfoObj as DhGeElement;
            // Valid indices run from 1 to DhGeSchaalSet.MaxAantal inclusive; rejecting 0 and
            // negatives keeps Index - 1 below at zero or above.
            if (Index <= 0 || Index > DhGeSchaalSet.MaxAantal)
            {
                Rslt.Resultaat = false;
                Rslt.Melding = "Illegale schaalindex bij Geef info operatie: " + Index.ToString();
                return Rslt;
            }

            ResSchaal = El.SchaalSet[Index - 1];

            if (!ResultaatVar.ControleerEnZetWaarde(ResSchaal))
            {
                Rslt.Resultaat = false;
                Rslt.Melding = "Variabele " + ResultaatVar.Naam + " krijgt een niet-compatibele waarde";
                return Rslt;
            }
            return Rslt;
        }

        /// <summary>
        /// Writes one SchaalSet flag. The value must be a bool; null is rejected here, unlike the
        /// repetition flag setters, which treat null as no change.
        /// </summary>
        override public DhResultaat VoerZetUit(string InfoTypeString, DhReVariabele InfoVar, object TeZettenWaarde, DhReVariabelen AlleReceptVariabelen,
                                               DhAbsoluteReferentieLijst GebruikteLijst)
        {
            DhResultaat Rslt = new DhResultaat();

            object ResultaatObj = TeZettenWaarde;

            object InfoObj = InfoVar.Waarde;
            if (!DhReVariabele.IsGeometrieWaarde(InfoObj))
            {
                Rslt.Resultaat = false;
                Rslt.Melding = InfoVar.Naam + " variabele van verkeerd type bij Zet info operatie";
                return Rslt;
            }

            bool res = false;

            // The value type is checked before the index expression is evaluated, so a wrong value
            // type is reported even when the index is also invalid.
            if (ResultaatObj is bool)
            {
                res = (bool) ResultaatObj;
            }
            else
            {
                Rslt = new DhResultaat();
                Rslt.Resultaat = false;
                Rslt.Melding = "Waarde van verkeerd type bij Zet info operatie";
                return Rslt;
            }

            if (InfoObj is DhGeElement)
            {
                DhGeElement El = InfoObj as DhGeElement;

                // Index parsing, evaluation and the 1 to MaxAantal range check match VoerGeefUit;
                // only the wording of the messages differs.
                string SchaalSetIndex = System.Text.RegularExpressions.Regex.Replace(InfoTypeString, "^Schaalset\\[(?<index>.+)\\]$", "${index}");
                DhReEval Eval = new DhReEval();
                Eval.Expressie = SchaalSetIndex;
                Eval.Variabelen = AlleReceptVariabelen;
                if (!Eval.VoerUit())
                {
                    Rslt = Eval.Resultaat;
                    Rslt.Melding = "Illegale schaalindex bij Zet info operatie: " + Rslt.Melding;
                    return Rslt;
                }
                bool Index_OK;
                int Index = DhWaarde.ObjectToInt(Eval.Uitkomst, out Index_OK);
                if (!Index_OK)
                {
                    Rslt.Resultaat = false;
                    Rslt.Melding = "Illegale schaalindex bij Zet info operatie: " + Rslt.Melding;
                    return Rslt;
                }

                if (Index <= 0 || Index > DhGeSchaalSet.MaxAantal)
                {
                    Rslt.Resultaat = false;
                    Rslt.Melding = "Illegale schaalindex bij Zet info operatie: " + Index.ToString();
                    return Rslt;
                }

                El.SchaalSet[Index - 1] = res;
            }

            else
            {
                Rslt.Resultaat = false;
                Rslt.Melding = InfoVar.Naam + " variabele van verkeerd type bij Zet info operatie";
                return Rslt;
            }

            return Rslt;
        }
    }
    //--------------------------------------------------TekstHoogte--------------------------------
    class DhReInfoTypeTekstHoogte : DhReInfoType
    {
        /// <summary>
        /// Read and write info type for the text height of text and dimension elements.
        /// </summary>
        public DhReInfoTypeTekstHoogte() : base("TekstHoogte", false, true) { }

        /// <summary>
        /// Reads TekstStijl.HoogteInMm from a text or dimension element; any other DhGeElement
        /// yields 0 rather than an error.
        /// </summary>
        override public DhResultaat VoerGeefUit(string InfoTypeString, DhReVariabele InfoVar, DhReVariabele ResultaatVar, DhReVariabelen AlleReceptVariabelen,
                                                DhAbsoluteReferentieLijst GebruikteLijst)
        {
            DhResultaat Rslt = new DhResultaat();
            object InfoObj = InfoVar.Waarde;
            if (!(InfoObj is DhGeElement))
            {
                Rslt.Resultaat = false;
                Rslt.Melding = InfoVar.Naam + " variabele van verkeerd type bij Geef info operatie";
                return Rslt;
            }

            double TekstHoogte = 0;

            if (InfoObj is DhGeElement)
            {
                if (InfoObj is DhGeTekstElement)
                {
                    TekstHoogte = (InfoObj as DhGeTekstElement).TekstStijl.HoogteInMm;
                }
                else if (InfoObj is DhGeMaatElement)
                {
                    TekstHoogte = (InfoObj as DhGeMaatElement).TekstStijl.HoogteInMm;
                }
            }
            else
            {
                Rslt.Resultaat = false;
                Rslt.Melding = InfoVar.Naam + " variabele van verkeerd type bij Geef info operatie";
                return Rslt;
            }

            if (!ResultaatVar.ControleerEnZetWaarde(TekstHoogte))
            {
                Rslt.Resultaat = false;
                Rslt.Melding = "Variabele " + ResultaatVar.Naam + " krijgt een niet-compatibele waarde";
                return Rslt;
            }
            return Rslt;
        }

        /// <summary>
        /// The value must convert to a double, and only text and dimension elements accept it;
        /// other geometry gets the wrong-type message, but only after the conversion has already
        /// succeeded.
        /// </summary>
        override public DhResultaat VoerZetUit(string InfoTypeString, DhReVariabele InfoVar, object TeZettenWaarde, DhReVariabelen AlleReceptVariabelen,
                                               DhAbsoluteReferentieLijst GebruikteLijst)
        {
            DhResultaat Rslt = new DhResultaat();

            object ResultaatObj = TeZettenWaarde;

            object InfoObj = InfoVar.Waarde;
            if (!DhReVariabele.IsGeometrieWaarde(InfoObj))
            {
                Rslt.Resultaat = false;
                Rslt.Melding = InfoVar.Naam + " variabele van verkeerd type bij Zet info operatie";
                return Rslt;
            }

            bool ok;
            double TekstHoogte = DhWaarde.ObjectToDouble(ResultaatObj, out ok);
            if (!ok)
            {
                Rslt.Resultaat = false;
                Rslt.Melding = "Waarde van verkeerd type bij Zet info operatie";
                return Rslt;
            }

            if (InfoObj is DhGeTekstElement)
            {
                (InfoObj as DhGeTekstElement).TekstStijl.HoogteInMm = TekstHoogte;
            }
            else if (InfoObj is DhGeMaatElement)
            {
                (InfoObj as DhGeMaatElement).TekstStijl.HoogteInMm = TekstHoogte;
            }

            else
            {
                Rslt.Resultaat = false;
                Rslt.Melding = InfoVar.Naam + " variabele van verkeerd type bij Zet info operatie";
                return Rslt;
            }

            return Rslt;
        }
    }

    //--------------------------------------------------TekstInhoud--------------------------------
    class DhReInfoTypeTekstInhoud : DhReInfoType
    {
        /// <summary>
        /// Read and write info type for the text content of text elements.
        /// </summary>
        public DhReInfoTypeTekstInhoud() : base("TekstInhoud", false, true) { }

        /// <summary>
        /// Returns the Tekst of a text element; any other DhGeElement produces an empty string
        /// rather than a failure.
        /// </summary>
        override public DhResultaat VoerGeefUit(string InfoTypeString, DhReVariabele InfoVar, DhReVariabele ResultaatVar, DhReVariabelen AlleReceptVariabelen,
                                                DhAbsoluteReferentieLijst GebruikteLijst)
        {
            DhResultaat Rslt = new DhResultaat();
            object InfoObj = InfoVar.Waarde;
            if (!(InfoObj is DhGeElement))
            {
                Rslt.Resultaat = false;
                Rslt.Melding = InfoVar.Naam + " variabele van verkeerd type bij Geef info operatie";
                return Rslt;
            }

            string TekstInhoud = "";

            if (InfoObj is DhGeElement)
            {
                if (InfoObj is DhGeTekstElement)
                {
                    TekstInhoud = (InfoObj as DhGeTekstElement).Tekst;
                }
            }
            else
            {
                Rslt.Resultaat = false;
                Rslt.Melding = InfoVar.Naam + " variabele van verkeerd type bij Geef info operatie";
                return Rslt;
            }

            if (!ResultaatVar.ControleerEnZetWaarde(TekstInhoud))
            {
                Rslt.Resultaat = false;
                Rslt.Melding = "Variabele " + ResultaatVar.Naam + " krijgt een niet-compatibele waarde";
                return Rslt;
            }
            return Rslt;
        }

        /// <summary>
        /// The value must be a string (null fails the is-string test and is rejected), and only a
        /// DhGeTekstElement accepts it; other geometry gets the wrong-type message.
        /// </summary>
        override public DhResultaat VoerZetUit(string InfoTypeString, DhReVariabele InfoVar, object TeZettenWaarde, DhReVariabelen AlleReceptVariabelen,
                                               DhAbsoluteReferentieLijst GebruikteLijst)
        {
            DhResultaat Rslt = new DhResultaat();

            object ResultaatObj = TeZettenWaarde;

            object InfoObj = InfoVar.Waarde;
            if (!DhReVariabele.IsGeometrieWaarde(InfoObj))
            {
                Rslt.Resultaat = false;
                Rslt.Melding = InfoVar.Naam + " variabele van verkeerd type bij Zet info operatie";
                return Rslt;
            }

            string TekstInhoud = "";
            if (ResultaatObj is string)
            {
                TekstInhoud = (string) ResultaatObj;
            }
            else
            {
                Rslt.Resultaat = false;
                Rslt.Melding = "Waarde van verkeerd type bij Zet info operatie";
                return Rslt;
            }

            if (InfoObj is DhGeTekstElement)
            {
                (InfoObj as DhGeTekstElement).Tekst = TekstInhoud;
            }

            else
            {
                Rslt.Resultaat = false;
                Rslt.Melding = InfoVar.Naam + " variabele van verkeerd type bij Zet info operatie";
                return Rslt;
            }

            return Rslt;
        }
    }

    //--------------------------------------------------Type--------------------------------
    class DhReInfoTypeType : DhReInfoType
    {
        /// <summary>
        /// Read-only info type that names the kind of value a variable holds.
        /// </summary>
        public DhReInfoTypeType() : base("Type", false, false) { }

        /// <summary>
        /// Yields a type name: TypeNaam of a DhGeObject, checked first, then TypeNaam of a
        /// DhDbObject, and for anything else the DhWaarde name of the value's item type.
        /// </summary>
        override public DhResultaat VoerGeefUit(string InfoTypeString, DhReVariabele InfoVar, DhReVariabele ResultaatVar, DhReVariabelen AlleReceptVariabelen,
                                                DhAbsoluteReferentieLijst GebruikteLijst)
        {
            DhResultaat Rslt = new DhResultaat();

            string TypeString = "";

            object Waarde = InfoVar.Waarde;
            if (Waarde is DhGeObject)
            {
                TypeString = (Waarde as DhGeObject).TypeNaam;
            }
            else if (Waarde is DhDbObject)
            {
                TypeString = (Waarde as DhDbObject).TypeNaam;
            }
            else
            {
                eItemWaardeType T = DhWaarde.WaardeToType(Waarde);
                TypeString = DhWaarde.TypeToString(T);
                // When DhWaarde cannot classify the value but DhReVerzameling recognises it as a
                // collection, the name is replaced by Verzameling.
                if (T == eItemWaardeType.DhOnbepaald && DhReVerzameling.IsVerzameling(Waarde))
                {
                    TypeString = "Verzameling";
                }
            }

            if (!ResultaatVar.ControleerEnZetWaarde(TypeString))
            {
                Rslt.Resultaat = false;
                Rslt.Melding = "Variabele " + ResultaatVar.Naam + " krijgt een niet-compatibele waarde";
                return Rslt;
            }
            return Rslt;
        }
    }

    //--------------------------------------------------Type[Eigenschap]--------------------------------
    class DhReInfoTypeTypeExtra : DhReInfoType
    {
        /// <summary>
        /// Indexed read-only info type written as Type[Eigenschap], reporting the value type of one
        /// named item of an object.
        /// </summary>
        public DhReInfoTypeTypeExtra() : base("Type[]", true, false) { }

        override public DhResultaat VoerGeefUit(string InfoTypeString, DhReVariabele InfoVar, DhReVariabele ResultaatVar, DhReVariabelen AlleReceptVariabelen,
                                                DhAbsoluteReferentieLijst GebruikteLijst)
        {
            DhResultaat Rslt = new DhResultaat();

            // Only DhDbObject values are accepted, and the two-line message tells the user that a
            // Bouwkundig object is required.
            DhDbObject DhObject = InfoVar.Waarde as DhDbObject;
            if (DhObject == null)
            {
                Rslt.Resultaat = false;
                Rslt.Melding = InfoVar.Naam + " variabele van verkeerd type bij Geef info operatie.\r\n"
                             + InfoVar.Naam + " moet zijn van het type: Bouwkundig object.";
                return Rslt;
            }

            // We hebben een Type[Eigenschap] operatie
            string Eigenschap = System.Text.RegularExpressions.Regex.Replace(InfoTypeString, "^Type\\[(?<eigenschap>.+)\\]$", "${eigenschap}");

            // ResultaatType starts as DhOnbepaald, so when the item lookup yields null the result
            // is the text TypeToString gives for DhOnbepaald, not a failure.
            eItemWaardeType ResultaatType = eItemWaardeType.DhOnbepaald;

            DhItem Item = DhObject.Items[Eigenschap];
            if(Item != null)
                ResultaatType = Item.WaardeType;

            string ResultaatAlsTekst = DhWaarde.TypeToString(ResultaatType);

            if (!ResultaatVar.ControleerEnZetWaarde(ResultaatAlsTekst))
            {
                Rslt.Resultaat = false;
                Rslt.Melding = "Variabele " + ResultaatVar.Naam + " krijgt een niet-compatibele waarde";
                return Rslt;
            }
            return Rslt;
        }
    }

}
