/*
 * Turns specific Revit family instances into export data, picking each out by its exact instance
 * name: a parameter carrier, a rekpunt and a marking point. VerwerkSpecialeElementen walks the
 * elements and hands each match to its converter. Parameters and model definitions go into the
 * shared Geom, and rekpunt specs and marker placements go into DhElementen. Each converter catches
 * its own exceptions and returns false, which ends the walk. VoegParametersToe builds parameters
 * from name=value lines in the same way as the ParamData parser.
 */
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Autodesk.Revit.DB;
using LorsaLin;
using DhGeometrie;
using ZenneZo;
using SolbeDex;

namespace DhExportNaarDhg
{
    public static class DhWCSpeciaalElementNaarDhg
    {
        public static bool VerwerkSpecialeElementen( Document doc , DhGeGeometrie Geom, ICollection<Element> Elements , DhGeElementen DhElementen)
        {
            // Elements for which DhWCMaatDrager.IsWCMaatDrager returns true are dropped before the
            // loop, and ToList takes a snapshot of the rest.
            foreach (var element in Elements.Where(e => !DhWCMaatDrager.IsWCMaatDrager( e )).ToList())
            {
                try
                {
                    // The three name checks compare against different literals, so at most one
                    // converter runs for any element.
                    if (IsSpeciaalWCElement( element ))
                    {
                        if (IsBCBSParams( element ))
                        {
                            // The first converter that fails stops the whole run. Elements handled
                            // earlier stay in Geom and DhElementen, and later elements are never
                            // visited.
                            if (!BCBSParamsNaarDhg( doc, Geom, element as FamilyInstance )) return false;
                        }
                        if (IsBCBRekpunt( element ))
                        {
                            if (!BCBRekpuntNaarDhg( doc, Geom, element as FamilyInstance, DhElementen )) return false;
                        }
                        if(IsBCBMarkeringsPunt(element))
                        {
                            if (!BCBSmarkPuntNaarDhg( doc, Geom, element as FamilyInstance, DhElementen )) return false;
                        }
                    }
                }
                catch
                {

                    // Any exception, including one from a type check, turns into a false result
                    // and ends the run.
                    return false;
                }
            }
            return true;
        }
        /// <summary>
        /// Converteren van de de ParamData in Geom
        /// </summary>
        private static bool BCBSParamsNaarDhg(Document doc , DhGeGeometrie Geom, FamilyInstance FamInst)
        {
            if (FamInst != null)
            {
                try
                {
                    // ParamData holds entries separated by ';', each written as name or
                    // name=value. For example, "breedte=1,5;kleur=rood;vlag" gives breedte as the
                    // double 1.5, kleur as the string "rood", and vlag with no value set.
                    var ParamData = FamInst.GetStringParameterNoCase("ParamData");
                    // A trailing ';' leaves an empty token, whose empty first part is passed on as
                    // the parameter name.
                    string[] Tokens = ParamData.Split(';');
                    foreach (string token in Tokens)
                    {
                        string[] SubTokens = token.Split('=');
                        int size = SubTokens.Length;
                        var parameter = new DhGeParameter(SubTokens[0]);
                        if (size > 1)
                        {
                            var tw = SubTokens[1];
                            // A decimal comma is turned into a dot before parsing, so "1,5" and
                            // "1.5" both parse as 1.5.
                            tw = tw.Replace( ',', '.' );
                            NumberFormatInfo nfi = new NumberFormatInfo() { CurrencyDecimalSeparator = "." };
                            double uu = 0.0;
                            // A value that parses is stored as a double. Anything else is kept as
                            // a string with the comma already replaced, so "a,b" is stored as
                            // "a.b".
                            if (double.TryParse(tw, NumberStyles.Any, nfi, out uu))
                            {
                                parameter.WaardeType = eItemWaardeType.DhDouble;
                                parameter.Waarde = uu;
                            }
                            else
                            {
                                parameter.WaardeType = eItemWaardeType.DhString;
                                parameter.Waarde = tw;
                            }
                        }
                        // The parameter is added only when Controleer returns false for its name,
                        // so a name is added once even if ParamData repeats it.
                        if (!Geom.Parameters.Controleer(parameter.Naam))
                        {
                            Geom.Parameters.Add(parameter);
                        }
                    }
                }
                catch
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Converteren Revit FamilieInstance BCB-Rekpunt naar DhGe Rekpunt
        /// </summary>
        private static bool BCBRekpuntNaarDhg(Document doc , DhGeGeometrie Geom, FamilyInstance FamInst, DhGeElementen DhElementen)
        {
            if (FamInst != null)
            {
                try
                {

                    var eXstring = FamInst.GetStringParameterNoCase("Rek_X");
                    var eYstring = FamInst.GetStringParameterNoCase("Rek_Y");
                    var eZstring = FamInst.GetStringParameterNoCase("Rek_Z");

                    // If the location is not a LocationPoint, the cast yields null, the
                    // dereference on the next point throws, and the method returns false.
                    var location = FamInst.Location as LocationPoint;
                    var xform = FamInst.GetTransform();

                    DhGeRichting HandOri = FamInst.HandOrientation.ToDhGeRichtingGeenGeoLenUnits();
                    DhGeRichting FaceOri = FamInst.FacingOrientation.ToDhGeRichtingGeenGeoLenUnits();
                    DhGeRichting XBasis = xform.BasisZ.ToDhGeRichtingGeenGeoLenUnits();

                    DhGePunt newLocation =location.Point.ToDhGePunt();

                    DhGeSchaalSet schaalSet = new DhGeSchaalSet(true);

                    var spec = new DhGeParameterRekPunt(newLocation, schaalSet);

                    // An axis parameter that holds just its own letter, in any case, means no
                    // formula and becomes "". Anything else is kept as the formula, so Rek_X "x"
                    // becomes "" and Rek_Y "Y*2" stays "Y*2". A null string throws here and makes
                    // the method return false.
                    spec.XFormule = eXstring.Equals("X", System.StringComparison.OrdinalIgnoreCase) ? "" : eXstring;
                    spec.YFormule = eYstring.Equals("Y", System.StringComparison.OrdinalIgnoreCase) ? "" : eYstring;
                    spec.ZFormule = eZstring.Equals("Z", System.StringComparison.OrdinalIgnoreCase) ? "" : eZstring;

                    DhElementen.Add(spec);
                }
                catch
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Converteren Revit FamilieInstance BCB-SmarkPnt naar DhGe DhGeSchimPnt
        /// </summary>
        private static bool BCBSmarkPuntNaarDhg(Document doc , DhGeGeometrie Geom, FamilyInstance FamInst, DhGeElementen DhElementen)
        {
            if (FamInst != null)
            {
                try
                {
                    var ParamLocation = FamInst.GetStringParameterNoCase("SmarkData");

                    var location = FamInst.Location;
                    var xform = FamInst.GetTransform();

                    DhGeRichting HandOri = FamInst.HandOrientation.ToDhGeRichtingGeenGeoLenUnits();
                    DhGeRichting FaceOri = FamInst.FacingOrientation.ToDhGeRichtingGeenGeoLenUnits();
                    DhGeRichting XBasis = xform.BasisZ.ToDhGeRichtingGeenGeoLenUnits();
                    DhGePunt Plaats = xform.Origin.ToDhGePunt();

                    // The transform is built from the hand and facing orientations, the
                    // transform's BasisZ and its origin, in that order.
                    DhGeTransformatie Transform = new DhGeTransformatie(HandOri, FaceOri, XBasis, Plaats);
                    Transform.Transformeer(Plaats);
                    DhGeSchaalSet SchaalSet = new DhGeSchaalSet(true);

                    // The SMARKPNT definition is only created when the lookup returns null, so
                    // once the lookup finds it, later marking points do not add it again.
                    if (Geom.ModelDefinities["SMARKPNT"] == null)
                    {
                        var TempModel = new DhGe2DVormvasteDefinitie();
                        // The text template has two slots, a mark name and a Z angle in degrees.
                        DhGeTekstElement te = new DhGeTekstElement( "{$1[Markeernaam]}{$2[Z - hoek in grd(+ = omhoog)]}" );
                        TempModel.Add( te );
                        Geom.ModelDefinities.Add( TempModel );
                    }
                    // The placement refers to the definition by the key "SMARKPNT" and carries the
                    // instance transform and a scale set.
                    DhGe2DVormvastePlaatsing TempModelDef = new DhGe2DVormvastePlaatsing("SMARKPNT", Transform, SchaalSet);
                    DhElementen.Add(TempModelDef);
                }
                catch
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Is de element een speciale BC WC element
        /// </summary>
        /// <param name="element">the element to chec for speciale WC Elementen</param>
        public static bool IsSpeciaalWCElement(Element element)
        {
            // This is the same test VerwerkSpecialeElementen uses before dispatching to the three
            // converters.
            return IsBCBRekpunt( element ) || IsBCBMarkeringsPunt( element ) || IsBCBSParams( element );
        }

        private static void VoegParametersToe(DhGeGeometrie Geo, List<string> Parameters, int AantalParameters)
        {
            // AantalParameters must not be larger than Parameters.Count, or indexing throws.
            // Entries past that count are ignored.
            for (int i = 0; i < AantalParameters; i++)
            {
                string ParamLine = Parameters[i];
                if (ParamLine != string.Empty)
                {
                    DhGeParameter Parameter = new DhGeParameter();
                    string[] str = ParamLine.Split('=');
                    string ParamNaam;
                    double ParamDouble = 0.0;
                    // A line without '=' becomes a name-only parameter. Values are parsed exactly
                    // as written, without the comma-to-dot step used for ParamData.
                    if (str.Length > 1)
                    {
                        ParamNaam = str[0];
                        var th  =  str[1] ;
                        NumberFormatInfo nfi = new NumberFormatInfo() { CurrencyDecimalSeparator = "." };
                        if (double.TryParse(th, NumberStyles.Any, nfi, out ParamDouble))
                        {
                            Parameter.WaardeType = eItemWaardeType.DhDouble;
                            Parameter.Waarde = ParamDouble;
                        }
                        else
                        {
                            Parameter.WaardeType = eItemWaardeType.DhString;
                            Parameter.Waarde = th;
                        }
                    }
                    else
                    {
                        ParamNaam = str[0];
                    }

                    Parameter.Naam = ParamNaam;

                    bool ParamAanwezig = false;
                    // The scan compares names case-sensitively, so if a name is repeated, the
                    // first one already in Geo.Parameters wins.
                    for (int j = 0; j < Geo.Parameters.Count; j++)
                    {
                        if (Geo.Parameters[j].Naam == ParamNaam)
                        {
                            ParamAanwezig = true;
                        }
                    }
                    if (ParamAanwezig == false)
                    {
                        Geo.Parameters.Add(Parameter);
                    }
                }
            }
        }

        private static bool IsBCBSParams(Element element)
        {
            FamilyInstance FamInst = element as FamilyInstance;
            if( FamInst  != null )
            {
                // FamilyInstance.Name is compared exactly and case-sensitively. Any element that
                // is not a FamilyInstance returns false.
                if(FamInst.Name == "BCB-Params" )
                {
                    return true;
                }
            }
            return false;
        }

        private static bool IsBCBRekpunt(Element element)
        {
            FamilyInstance FamInst = element as FamilyInstance;
            if (FamInst != null)
            {
                if (FamInst.Name == "BCB-Rekpunt")
                {
                    return true;
                }
            }
            return false;
        }

        private static bool IsBCBMarkeringsPunt(Element  element)
        {
            FamilyInstance FamInst = element as FamilyInstance;
            if (FamInst != null)
            {
                if (FamInst.Name == "BCB-SmarkPunt")
                {
                    return true;
                }
            }
            return false;
        }
    }
}
