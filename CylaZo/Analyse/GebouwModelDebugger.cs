/*
 * Writes an HTML debug page for one building model. It finds the building instance, collects each
 * room that has a 3D location by walking room groups and their sub-groups, and groups those rooms
 * by the storey their lowest Z falls in. For each storey it emits an SVG floor plan, drawing the
 * room's three kinds of measured surfaces as coloured polygons, beside a table of the room's three
 * stored area values. All storeys share one bounding box, so the plans have the same origin and
 * scale. The lines are built as lazy string sequences and passed to HtmlExporter together with the
 * DebugStyles CSS rules.
 */
using Common.Logging;
using DhGebouwModel;
using DhGeometrie;
using DhObject;
using GalreLin;
using CylaZo.BlokDefinitie;
using CylaZo.WoningInstantie;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Regelgeving;

namespace CylaZo.Analyse
{
    public class GebouwModelDebugger
    {
        public static void DebugGebouwModel(DhInstantiesModel gebouwModel, string filePath, WoningInstantie.WoningInstantie woningInstantie)
        {
            // AnalyseCommon.GeefGebouwInstantie chooses from the instances of the deelobject ids
            // listed for "gebouw"; a null result means no building was found.
            var gebouw = AnalyseCommon.GeefGebouwInstantie(gebouwModel.GeefAlleInstanties(DhBouwbesluitGlobaal.GeefDeelObjectIds("gebouw")).Cast<Guid>().Select(gebouwModel.GeefInstantie));
            // Without a building only an info message is logged and no file is written, so an
            // existing file at filePath stays as it was.
            if (gebouw == null)
            {
                m_Logger.Info("Probleem bij snuffelen: geen woning gevonden");
                return;
            }

            // Distinct drops a room reached through more than one group, as DhInstantie equality
            // defines it. Ordering by name fixes the order of polygons and report sections within
            // each storey, because GroupBy keeps source order.
            var html = HtmlOutput(GeefRuimtesMetGeometrie(gebouw.ObjectId, gebouwModel).Distinct().OrderBy(ruimte => ruimte.Items["naam"]?.Waarde), gebouwModel, woningInstantie);
            // WriteAllText creates or overwrites the file at filePath.
            File.WriteAllText(filePath, html);
        }

        /// <summary>
        /// Lazy depth-first walk: rooms directly in the group come first, then the rooms of each
        /// sub-group in turn. Rooms whose location is not a DhGe3DElement are skipped, because
        /// HtmlOutput reads the bounding box of each room's location.
        /// </summary>
        private static IEnumerable<DhInstantie> GeefRuimtesMetGeometrie(Guid instantieId, DhInstantiesModel gebouwModel)
        {
            foreach (var ruimteId in gebouwModel.GeefRuimtegroepRuimtes(instantieId).Cast<Guid>())
                if (gebouwModel.GeefInstantieLokatie(ruimteId) is DhGe3DElement)
                    yield return gebouwModel.GeefInstantie(ruimteId);
            foreach (var subRuimteGroep in gebouwModel.GeefRuimtegroepSubRuimtegroepen(instantieId).Cast<Guid>())
                foreach (var subGeefRuimtesMetGeometrie in GeefRuimtesMetGeometrie(subRuimteGroep, gebouwModel))
                    yield return subGeefRuimtesMetGeometrie;
        }

        /// <summary>
        /// ruimtes is lazy, so the Aggregate and the GroupBy each run the walk and the sort again.
        /// </summary>
        private static string HtmlOutput(IEnumerable<DhInstantie> ruimtes, DhInstantiesModel gebouwModel, WoningInstantie.WoningInstantie woningInstantie)
        {
            // Unions every room's bounding box into one box, starting from an empty
            // DhGeBoundingBox; the same accumulator instance is changed and passed on.
            var modelBounds = ruimtes.Aggregate(new DhGeBoundingBox(), (acc, ruimte) =>
            {
                acc.Verenig(gebouwModel.GeefInstantieLokatie(ruimte.ObjectId).BoundingBox);
                return acc;
            });
            // The key is the storey that BepaalBouwlaag picks for the room's lowest Z, or for 0 if
            // there is no box. The key is later used as an index into Bouwlagen, and ordering by
            // it lists storeys in index order.
            var verdiepingen = ruimtes
                .GroupBy(ruimte => woningInstantie.Definitie.BouwlaagDefinities.BepaalBouwlaag((gebouwModel.GeefInstantieLokatie(ruimte.ObjectId) as DhGe3DElement)?.BoundingBox?.ZMin ?? 0, woningInstantie))
                .OrderBy(group => group.Key)
                .ToList();
            // Every storey gets the whole model's bounds rather than its own, so all plans line
            // up.
            return HtmlExporter.CreateHtmlDocument("Debugoutput gebouwmodel", DebugStyles, verdiepingen.SelectMany(group => Verdieping(0, woningInstantie.Definitie.BouwlaagDefinities.Bouwlagen[group.Key].Naam, modelBounds, group, gebouwModel)));
        }

        private static IEnumerable<string> Verdieping(int indent, string naam, DhGeBoundingBox modelBounds, IEnumerable<DhInstantie> ruimtes, DhInstantiesModel gebouwModel)
        {
            // Side of the square viewBox: the larger of the box's Lengte and Hoogte, rounded up;
            // e.g. 12.3 and 8.0 give 13.
            var size = (int)Math.Ceiling(Math.Max(modelBounds.Lengte, modelBounds.Hoogte));
            // The SVG comes before the report div inside the flex container div.verdieping, so the
            // plan sits left of the tables. ruimtes is enumerated once for each part.
            return new[]
            {
                Indent(indent, "<h1>" + naam + "</h1>"),
                Indent(indent, "<div class=\"verdieping\">"),
                Indent(indent + 1, $"<svg viewbox=\"0 0 {size} {size}\">")
            }.Concat(ruimtes.SelectMany(ruimte => GeefRuimteSvg(indent + 2, ruimte, modelBounds, gebouwModel))).Concat(new[]
            {
                Indent(indent + 1, "</svg>"),
                Indent(indent + 1, "<div class=\"rapport\">")
            }).Concat(ruimtes.SelectMany(ruimte => GeefRuimteInformatie(indent + 2, ruimte))).Concat(new[]
            {
                Indent(indent + 1, "</div>"),
                Indent(indent, "</div>")
            });
        }

        private static IEnumerable<string> GeefRuimteSvg(int indent, DhInstantie ruimte, DhGeBoundingBox modelBounds, DhInstantiesModel gebouwModel)
        {
            // Flooring XMin and ceiling YMax give a whole-number origin at the model's top-left,
            // and y is flipped because SVG y grows downwards. E.g. XMin 2.4 and YMax 9.2 give (2,
            // 10), and a point (5.7, 3.1) becomes 3,6 after the int casts truncate.
            var (offsetX, offsetY) = (Math.Floor(modelBounds.XMin), Math.Ceiling(modelBounds.YMax));
            // A missing item or a non-string value gives an empty name.
            var naam = (ruimte.Items["naam"]?.Waarde as string) ?? "";
            // Maps each label to the room's measured surfaces for one property, turned into global
            // coordinates. The labels also become CSS classes and are the item keys read in
            // GeefRuimteInformatie.
            var grondvlakken = new[]
            {
                Tuple.Create("vloeroppervlakte", Property.RoomFloorArea),
                Tuple.Create("huurpunten oppervlakte", Property.RoomRentalPointsArea),
                Tuple.Create("bouwbesluit oppervlakte", Property.RoomBuildingRegulationArea)
            }.ToDictionary(eigenschap => eigenschap.Item1, eigenschap =>
            {
                // The Select is lazy, so the surfaces are fetched each time a dictionary value is
                // enumerated; the bouwbesluit surfaces are enumerated twice.
                return AnalyseCommon.GeefMeetDataOppervlakken(gebouwModel, ruimte.ObjectId, eigenschap.Item2).Select(oppervlak => oppervlak.BasisVlak.TransformeerNaarGlobaal(oppervlak.Buitenkant));
            });
            // Each surface becomes a group whose class is the label with spaces turned into
            // hyphens, matching selectors in DebugStyles, and the title gives a hover tooltip. The
            // name texts follow all polygons, so they are painted on top.
            return grondvlakken.SelectMany(grondvlak => grondvlak.Value.SelectMany(vlak => new[]
            {
                Indent(indent, $"<g class=\"ruimte {grondvlak.Key.Replace(' ', '-')}\">"),
                Indent(indent + 1, $"<polygon points=\"{string.Join(" ", vlak.PolylijnPunten.Select(punt => $"{(int)(punt.x - offsetX)},{(int)(offsetY - punt.y)}"))}\">"),
                Indent(indent + 2, $"<title>{naam}</title>"),
                Indent(indent + 1, "</polygon>"),
                Indent(indent, "</g>")
            })).Concat(grondvlakken["bouwbesluit oppervlakte"].SelectMany(vlak => new[]
            {
                Indent(indent, $"<text x=\"{(int)(vlak.BoundingBox.Midden.x - offsetX)}\" y=\"{(int)(offsetY - vlak.BoundingBox.Midden.y)}\">{naam}</text>")
            }));
        }

        /// <summary>
        /// Report section for one room: a heading with its name, left empty if the value is not a
        /// string, and a row for each area label. Each row shows the item's value unboxed as
        /// double, or 0 when the value is null.
        /// </summary>
        private static IEnumerable<string> GeefRuimteInformatie(int indent, DhInstantie ruimte)
        {
            return new[]
                {
                    Indent(indent, "<h2>" + (ruimte.Items["naam"]?.Waarde as string) + "</h2>"),
                    Indent(indent, "<div class=\"rapporttabel\">"),
                    Indent(indent + 1, "<div class=\"rapportrij\">")
                }
                .Concat(new[] { "vloeroppervlakte", "huurpunten oppervlakte", "bouwbesluit oppervlakte" }.SelectMany(oppervlakte => new[]
                {
                    Indent(indent + 2, "<div class=\"rapportrij\">"),
                    Indent(indent + 3, "<div class=\"rapportveld naam\">" + oppervlakte + "</div>"),
                    Indent(indent + 3, $"<div class=\"rapportveld oppervlakte\">{(double)(ruimte.Items[oppervlakte]?.Waarde ?? 0.0d)} m²</div>"),
                    Indent(indent + 2, "</div>")
                }))
                .Concat(new[]
                {
                    Indent(indent + 1, "</div>"),
                    Indent(indent, "</div>")
                });
        }

        /// <summary>
        /// Four spaces per level; HtmlExporter indents every body line by two more levels.
        /// </summary>
        private static string Indent(int level, string text) => $"{new string(' ', 4 * level)}{text}";
        /// <summary>
        /// Used only to report a missing building.
        /// </summary>
        private static ILog m_Logger = LogManager.GetLogger<GebouwModelDebugger>();

        /// <summary>
        /// CSS rules as a selector with property/value pairs, written out in order by HtmlExporter.
        /// The svg element is fixed at 800px and the viewBox scales the plan into it. stroke-width
        /// 20 and the 160px text size are in viewBox units, so they scale with the model. The
        /// bouwbesluit class has no rule of its own and takes the base g.ruimte colours.
        /// </summary>
        private static readonly Tuple<string, Tuple<string, string>[]>[] DebugStyles = {
            Tuple.Create(
                "html, body, svg, p, h1, h2, h3",
                new[]
                {
                    Tuple.Create("margin", "0"),
                    Tuple.Create("padding", "0"),
                    Tuple.Create("font-family", "'Open Sans', sans-serif"),
                    Tuple.Create("font-size", "14px")
                }
            ),
            Tuple.Create(
                "body",
                new[]
                {
                    Tuple.Create("padding", "10px 20px")
                }
            ),
            Tuple.Create(
                "svg",
                new[]
                {
                    Tuple.Create("background-color", "#eeeeee"),
                    Tuple.Create("flex", "0 0 800px"),
                    Tuple.Create("height", "800px")
                }
            ),
            Tuple.Create(
                "svg g.ruimte",
                new[]
                {
                    Tuple.Create("fill", "#f5a877"),
                    Tuple.Create("stroke", "#e77f3d"),
                    Tuple.Create("stroke-width", "20"),
                    Tuple.Create("cursor", "pointer")
                }
            ),
            Tuple.Create(
                "svg g.ruimte:hover",
                new[]
                {
                    Tuple.Create("fill", "#f6c9ac")
                }
            ),
            Tuple.Create(
                "svg g.ruimte.huurpunten-oppervlakte",
                new[]
                {
                    Tuple.Create("fill", "#7bc074"),
                    Tuple.Create("stroke", "#56a34f")
                }
            ),
            Tuple.Create(
                "svg g.ruimte.huurpunten-oppervlakte:hover",
                new[]
                {
                    Tuple.Create("fill", "#b3e5ad")
                }
            ),
            Tuple.Create(
                "svg g.ruimte.vloeroppervlakte",
                new[]
                {
                    Tuple.Create("fill", "#7da2c9"),
                    Tuple.Create("stroke", "#5e81a4")
                }
            ),
            Tuple.Create(
                "svg g.ruimte.vloeroppervlakte:hover",
                new[]
                {
                    Tuple.Create("fill", "#a8c4e1")
                }
            ),
            Tuple.Create(
                "svg text",
                new[]
                {
                    Tuple.Create("font-family", "'Open Sans', sans-serif"),
                    Tuple.Create("font-size", "160px"),
                    Tuple.Create("text-anchor", "middle"),
                    Tuple.Create("pointer-events", "none")
                }
            ),
            Tuple.Create(
                "div.verdieping",
                new[]
                {
                    Tuple.Create("display", "flex"),
                    Tuple.Create("margin", "0 0 10px 0")
                }
            ),
            Tuple.Create(
                "div.rapport",
                new[]
                {
                    Tuple.Create("margin", "0 0 0 20px"),
                    Tuple.Create("white-space", "nowrap")
                }
            ),
            Tuple.Create(
                "h1",
                new[]
                {
                    Tuple.Create("font-size", "18px"),
                    Tuple.Create("margin", "0 0 10px 0")
                }
            ),
            Tuple.Create(
                "h2",
                new[]
                {
                    Tuple.Create("font-size", "16px")
                }
            ),
            Tuple.Create(
                "h3",
                new[]
                {
                    Tuple.Create("font-weight", "normal"),
                    Tuple.Create("font-style", "italic"),
                    Tuple.Create("margin-top", "5px")
                }
            ),
            Tuple.Create(
                ".rapporttabel",
                new[]
                {
                    Tuple.Create("display", "table"),
                    Tuple.Create("margin-bottom", "10px")
                }
            ),
            Tuple.Create(
                ".rapportrij",
                new[]
                {
                    Tuple.Create("display", "table-row")
                }
            ),
            Tuple.Create(
                ".rapportveld",
                new[]
                {
                    Tuple.Create("display", "table-cell")
                }
            ),
            Tuple.Create(
                ".rapportveld.naam",
                new[]
                {
                    Tuple.Create("padding-right", "10px")
                }
            ),
            Tuple.Create(
                ".rapportveld.oppervlakte",
                new[]
                {
                    Tuple.Create("text-align", "right")
                }
            )
        };
    }
}
