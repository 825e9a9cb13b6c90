/*
 * Marks the elements of a geometry with the info values "KomIkUitWuid" or
 * "NegeerBijMaterialiseren", based on where each model definition is placed. LabelGeometrie builds
 * a map from definition code to a DefinitieInfo that holds the codes placing it and its status. It
 * then adds the 3D model as a user, propagates statuses until they settle, and finally writes
 * labels onto the solid elements and placements. Propagation must come after every usage set is
 * complete, "Model3D" entries included. NeemLabelsOver separately copies placement text values
 * onto solid elements of a displayed geometry.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Runtime.CompilerServices;
using LorsaLin;
using DhGeometrie;

namespace CylaZo.Geometrie
{
    public class GeometrieLabelaar
    {
        public static void LabelGeometrie(DhGeGeometrie geometrie)
        {
            if (null == geometrie)
            {
                return;
            }

            // Holds an entry for every definition and for every code placed inside a definition,
            // plus the "Model3D" entry.
            var definitieInfos = GeefDefinitieInfoLijst(geometrie);

            HouGebruiktePlaatsingenIn3DModelBij(geometrie, definitieInfos);

            PropageerAlleenInWuidStatus(definitieInfos);

            LabelModelDefinities(geometrie, definitieInfos);

            Label3DModel(geometrie, definitieInfos);
        }

        public static void NeemLabelsOver(DhGeGeometrie oorspronkelijkeGeometrie, DhGeGeometrie afbeeldGeometrie)
        {
            var module = afbeeldGeometrie.Model3D.OfType<DhGeMassiefElement>().Where(elem => null != elem.ModelPlaatsingStack).ToList();
            foreach (var een3demodule in module)
            {
                // Walks each element's placement stack from the outside in. For a stack [A, B],
                // placement A is looked up in the original 3D model, then B among the elements of
                // definition A. If a code is not found, the next code is looked up at the same
                // level.
                DhGeElementen definitie = oorspronkelijkeGeometrie.Model3D;
                foreach (var plaatsingsInfo in een3demodule.ModelPlaatsingStack)
                {
                    if (plaatsingsInfo.Code.IsWuid())
                    {
                        een3demodule.ZetInfo("KomIkUitWuid", "ja");
                    }

                    var plaatsing = definitie.OfType<DhGeModelPlaatsing>().FirstOrDefault(p => p.Code == plaatsingsInfo.Code);
                    if (null != plaatsing)
                    {
                        if (null != plaatsing.TekstWaardes)
                        {
                            foreach (DhStringMapping waarde in plaatsing.TekstWaardes.Cast<DhStringMapping>())
                            {
                                een3demodule.ZetInfo(waarde.Bron, waarde.Doel);
                            }
                        }

                        definitie = oorspronkelijkeGeometrie.ModelDefinities[plaatsingsInfo.Code] as DhGeElementen;
                    }
                }
            }
        }

        /// <summary>
        /// Repeats full passes until one pass changes nothing, restarting after each change. A
        /// status only moves from Normaal to either other status, or from AlleenInWuid to
        /// NegeerBijMaterialiseren, so the loop ends. The "Model3D" entry stays Normaal, so a
        /// definition that is also placed directly in the 3D model keeps a Normaal parent.
        /// </summary>
        private static void PropageerAlleenInWuidStatus(Dictionary<string, DefinitieInfo> definitieInfos)
        {
            bool klaar = false;
            while (!klaar)
            {
                klaar = true;
                foreach (var keyValue in definitieInfos)
                {
                    if (keyValue.Value.Status == DefinitieStatus.NegeerBijMaterialiseren)
                    {
                        continue;
                    }

                    if (keyValue.Key == "Model3D")
                    {
                        continue;
                    }

                    var parenten = keyValue.Value.WordtGebruiktIn.Select(code => definitieInfos[code]).ToList();

                    // All() is true on an empty set, so a definition that is used nowhere becomes
                    // NegeerBijMaterialiseren.
                    if (parenten.All(parent => parent.Status == DefinitieStatus.NegeerBijMaterialiseren))
                    {
                        keyValue.Value.Status = DefinitieStatus.NegeerBijMaterialiseren;
                        klaar = false;
                        break;
                    }

                    if (keyValue.Value.Status == DefinitieStatus.AlleenInWuid)
                    {
                        continue;
                    }

                    // Example: if A is placed only inside a definition that is AlleenInWuid, A
                    // becomes AlleenInWuid. If A is also placed in the 3D model, A stays Normaal.
                    if (parenten.All(parent => parent.Status == DefinitieStatus.AlleenInWuid))
                    {
                        keyValue.Value.Status = DefinitieStatus.AlleenInWuid;
                        klaar = false;
                        break;
                    }
                }
            }
        }

        private static void HouGebruiktePlaatsingenIn3DModelBij(DhGeGeometrie geometrie, Dictionary<string, DefinitieInfo> definitieInfos)
        {
            foreach (var element in geometrie.Model3D.OfType<DhGeModelPlaatsing>())
            {
                if (!definitieInfos.ContainsKey(element.Code))
                {
                    // The lookup also succeeds for codes that are only placed inside other
                    // definitions, since those get entries too.
                    throw new DhException($"Modeldefinitie {element.Code} niet gevonden");
                }

                definitieInfos[element.Code].WordtGebruiktIn.Add("Model3D");
            }
        }

        private static Dictionary<string, DefinitieInfo> GeefDefinitieInfoLijst(DhGeGeometrie geometrie)
        {
            var definitieInfos = new Dictionary<string, DefinitieInfo>
            {
                {"Model3D", new DefinitieInfo()}
            };

            foreach (var definitie in geometrie.ModelDefinities)
            {
                VoegDefinitieInfoToeIndienNodig(definitie, definitieInfos);
                BepaalWuidDefinities(definitie, definitieInfos);
                HouGebruiktePlaatsingsCodesBij(definitie, definitieInfos);
            }

            return definitieInfos;
        }

        private static void BepaalWuidDefinities(IDhGeModelDefinitie definitie, Dictionary<string, DefinitieInfo> definitieInfos)
        {
            // A code starting with ">" is treated the same as a definition for which
            // IsWuidDefinitie is true.
            if (definitie.IsWuidDefinitie() || IsErikKozijn(definitie.Code))
            {
                if (DefinitieStatus.Normaal == definitieInfos[definitie.Code].Status)
                {
                    definitieInfos[definitie.Code].Status = DefinitieStatus.AlleenInWuid;
                }
            }
        }

        private static void HouGebruiktePlaatsingsCodesBij(IDhGeModelDefinitie definitie, Dictionary<string, DefinitieInfo> definitieInfos)
        {
            foreach (var plaatsing in definitie.Elementen.OfType<DhGeModelPlaatsing>())
            {
                if (!definitieInfos.ContainsKey(plaatsing.Code))
                {
                    definitieInfos.Add(plaatsing.Code, new DefinitieInfo());
                }

                // Records the reverse relation, from the placed code to the definition that places
                // it, which the propagation reads as the parent list.
                definitieInfos[plaatsing.Code].WordtGebruiktIn.Add(definitie.Code);
            }
        }

        private static void VoegDefinitieInfoToeIndienNodig(IDhGeModelDefinitie definitie, Dictionary<string, DefinitieInfo> definitieInfos)
        {
            if (!definitieInfos.ContainsKey(definitie.Code))
            {
                definitieInfos.Add(definitie.Code, new DefinitieInfo());
            }
        }

        private static void LabelModelDefinities(DhGeGeometrie geometrie, Dictionary<string, DefinitieInfo> definitieInfos)
        {
            foreach (var definitie in geometrie.ModelDefinities)
            {
                LabelModelDefinitie(definitieInfos, definitie);
            }
        }

        private static void LabelModelDefinitie(Dictionary<string, DefinitieInfo> definitieInfos, IDhGeModelDefinitie modelDefinitie)
        {
            foreach (DhGeMassiefElement massiefElement in modelDefinitie.Elementen.OfType<DhGeMassiefElement>())
            {
                // Every solid element and placement inside a definition gets the status of the
                // definition that contains it, not of the definition it places.
                LabelMassiefElement(massiefElement, definitieInfos[modelDefinitie.Code].Status);
            }

            foreach (var plaatsing in modelDefinitie.Elementen.OfType<DhGeModelPlaatsing>())
            {
                LabelModelPlaatsing(plaatsing, definitieInfos[modelDefinitie.Code].Status);
            }
        }

        private static void Label3DModel(DhGeGeometrie geometrie, Dictionary<string, DefinitieInfo> definitieInfos)
        {
            foreach (var element in geometrie.Model3D.OfType<DhGeMassiefElement>())
            {
                // Solid elements that sit directly in the 3D model are always labelled
                // AlleenInWuid.
                LabelMassiefElement(element, DefinitieStatus.AlleenInWuid);
            }

            foreach (var plaatsing in geometrie.Model3D.OfType<DhGeModelPlaatsing>())
            {
                // Placements in the 3D model are only labelled when the placed definition ended as
                // AlleenInWuid; for Normaal or NegeerBijMaterialiseren they are left untouched.
                if (definitieInfos[plaatsing.Code].Status == DefinitieStatus.AlleenInWuid)
                {
                    LabelModelPlaatsing(plaatsing, DefinitieStatus.AlleenInWuid);
                }
            }
        }

        private static void LabelModelPlaatsing(DhGeModelPlaatsing plaatsing, DefinitieStatus status)
        {
            // The collection is created before any status check, so a Normaal placement still ends
            // up with an empty TekstWaardes. ZetPlaatsingWaarde needs this collection to be
            // non-null.
            if (null == plaatsing.TekstWaardes)
            {
                plaatsing.TekstWaardes = new DhStringMappings();
            }

            if (status == DefinitieStatus.AlleenInWuid)
            {
                ZetPlaatsingWaarde(plaatsing, "KomIkUitWuid", "ja");
            }
            else if (status == DefinitieStatus.NegeerBijMaterialiseren)
            {
                ZetPlaatsingWaarde(plaatsing, "NegeerBijMaterialiseren", "ja");
            }
        }

        private static void LabelMassiefElement(DhGeMassiefElement massief, DefinitieStatus status)
        {
            if (status == DefinitieStatus.AlleenInWuid)
            {
                massief.ZetInfo("KomIkUitWuid", "ja");
            }
            else if (status == DefinitieStatus.NegeerBijMaterialiseren)
            {
                massief.ZetInfo("NegeerBijMaterialiseren", "ja");
            }
        }
        
        private static void ZetPlaatsingWaarde(DhGeModelPlaatsing plaatsing, string naam, string waarde)
        {
            // A null indexer result is taken to mean the name is absent, so it is added; otherwise
            // the existing value is overwritten.
            if (plaatsing.TekstWaardes[naam] == null)
            {
                plaatsing.TekstWaardes.Add(naam, waarde);
            }
            else
            {
                plaatsing.TekstWaardes[naam] = waarde;
            }
        }

        private static bool IsErikKozijn(string cadCode)
        {
            return cadCode.StartsWith(">");
        }
    }

    /// <summary>
    /// Records, per definition code, the status it gets and the codes of the definitions (or
    /// "Model3D") that place it. A new entry starts as Normaal with no users.
    /// </summary>
    [DebuggerDisplay("{Status}, gebruikt in {WordtGebruiktIn.Count} definities")]
    class DefinitieInfo
    {
        public DefinitieInfo()
        {
            WordtGebruiktIn = new HashSet<string>();
            Status = DefinitieStatus.Normaal;
        }

        public HashSet<string> WordtGebruiktIn
        {
            get; set;

        }

        public DefinitieStatus Status
        {
            get; set;

        }
    }
}
