using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Linq;
using System.Text.RegularExpressions;
using DhGeometrie;
using LorsaLin;
using CylaZo.BlokDefinitie;

namespace CylaZo.Sessie
{
    /// <summary>
    /// Puts the materials that the materialisation rules choose onto a part's geometry. A
    /// geometry names its materials as material parameters ("description (material id)"); a
    /// rule covers the parts it lists, holds when its expression does, and gives the elements of
    /// the material whose parameter carries its MateriaalCode the display style of its own
    /// Afbeeldstijl, else of the active material of its material piece (or its fixed material):
    /// that material's display style, else a solid style in its colour.
    /// </summary>
    public class Materialisatie
    {
        private static readonly Regex mMateriaalId = new Regex(@"\(([0-9a-fA-F\-]{36})\)\s*$");

        private readonly SessieManager mSessieManager;
        private readonly string mCacheDirectory;
        private readonly ConcurrentDictionary<string, List<string>> mVariabelen = new ConcurrentDictionary<string, List<string>>();
        private readonly ConcurrentDictionary<string, string> mSleutels = new ConcurrentDictionary<string, string>();

        public Materialisatie(SessieManager sessieManager, string cacheDirectoryVoorMaterialisatieSleutels)
        {
            mSessieManager = sessieManager;
            mCacheDirectory = cacheDirectoryVoorMaterialisatieSleutels;
        }

        /// <summary>
        /// The material parameter names of the geometry under the key; the geometry is fetched
        /// only the first time.
        /// </summary>
        public List<string> GeefMaterialisatieVariabelen(string key, Func<DhGeGeometrie> geefGeometrie)
        {
            return mVariabelen.GetOrAdd(key, _ =>
            {
                var geometrie = geefGeometrie();
                return geometrie == null ? new List<string>() : MateriaalParameters(geometrie).Select(parameter => parameter.Naam).ToList();
            });
        }

        /// <summary>
        /// What the applicable rules make of the materials of the geometry under the key, as
        /// "code=material" pairs; it tells geometries apart in the caches. Empty when no rule
        /// applies.
        /// </summary>
        public string GeefMaterialisatieCodes(string key, Gebouwdeel gebouwdeel, WoningInstantie.WoningInstantie woningInstantie, IEnumerable<Gebouwdeel> gebouwdelenInScope)
        {
            List<string> variabelen;
            if (!mVariabelen.TryGetValue(key, out variabelen))
                return "";
            var scope = new HashSet<Gebouwdeel>(gebouwdelenInScope.Concat(new[] { gebouwdeel }));
            var codes = string.Join(";", GeefRegels(woningInstantie, regel => regel.Gebouwdelen.Any(scope.Contains), gebouwdeel)
                .Where(regel => variabelen.Any(variabele => variabele.Contains(regel.MateriaalCode)))
                .Select(regel => regel.MateriaalCode + "=" + (regel.Afbeeldstijl ?? GeefMateriaal(regel, woningInstantie)?.Naam ?? ""))
                .OrderBy(code => code, StringComparer.Ordinal));
            mSleutels[key + "|" + codes] = codes;
            return codes;
        }

        /// <summary>
        /// Gives the elements of the model and of the model definitions the styles of the rules
        /// that hold for the part; styles made for a material join the display definitions.
        /// </summary>
        public void MaterialiseerGeometrie(WoningInstantie.WoningInstantie woningInstantie, DhGe3DModel model, DhGeGeometrie geometrie, int gebouwdeelId,
            DhGeDefinities afbeeldDefinities, DhGeModelDefinities modelDefinities)
        {
            var parameters = MateriaalParameters(geometrie).ToList();
            foreach (var regel in GeefRegels(woningInstantie, regel => regel.Gebouwdelen.Any(deel => deel.Id == gebouwdeelId), null))
            {
                var stijl = GeefStijl(regel, woningInstantie, afbeeldDefinities);
                if (stijl == null)
                    continue;
                foreach (var parameter in parameters.Where(parameter => parameter.Naam.Contains(regel.MateriaalCode)))
                {
                    var match = mMateriaalId.Match(parameter.Naam);
                    if (!match.Success)
                        continue;
                    var materiaalId = new Guid(match.Groups[1].Value);
                    var elementen = new List<DhGeElement>();
                    var oudeStijlen = new DhBasisGuidLijst();
                    model.GeefElementenEnStijlDefsVanMateriaal(materiaalId, elementen, oudeStijlen);
                    foreach (IDhGeModelDefinitie definitie in modelDefinities)
                        definitie.Elementen.GeefElementenEnStijlDefsVanMateriaal(materiaalId, elementen, oudeStijlen);
                    foreach (var element in elementen)
                        element.StijlDefObjectId = stijl.ObjectId;
                }
            }
        }

        /// <summary>
        /// A display style that draws faces solid in the given colour, with thin black lines.
        /// </summary>
        public static DhGeAfbeeldstijlDefinitie MaakMassieveAfbeeldstijl(Color kleur, string naam)
        {
            var afbeeldstijl = new DhGeAfbeeldstijlDefinitie { BestandsNaam = naam };
            var tekenStijl = new DhGeTekenStijlDefinitie();
            tekenStijl.TekenStijl.Naam = naam;
            tekenStijl.TekenStijl.LijnStijl.Add(new DhGeSchaalLijnStijl { SchaalSet = new DhGeSchaalSet(true), Kleur = Color.Black, LijnType = DashStyle.Solid, AfstandAbsoluut = false, Dikte = 0.1 });
            tekenStijl.TekenStijl.VlakStijl.Add(new DhGeVlakMassief { SchaalSet = new DhGeSchaalSet(true), Kleur = kleur });
            afbeeldstijl.VoegTekenStijlDefToe(tekenStijl);
            return afbeeldstijl;
        }

        public void EmptyCache()
        {
            mVariabelen.Clear();
        }

        public void ClearMaterialisatieSleutels()
        {
            mSleutels.Clear();
        }

        private static IEnumerable<DhGeParameter> MateriaalParameters(DhGeGeometrie geometrie)
        {
            return geometrie.Parameters.Cast<DhGeParameter>().Where(parameter => parameter.WaardeType == eItemWaardeType.DhAfbeeldStijl);
        }

        private static IEnumerable<MaterialisatieRegel> GeefRegels(WoningInstantie.WoningInstantie woningInstantie, Func<MaterialisatieRegel, bool> geldtVoor, Gebouwdeel gebouwdeel)
        {
            return woningInstantie.Definitie.MaterialisatieRegels
                .Where(regel => !string.IsNullOrEmpty(regel.MateriaalCode) && !regel.KozijnDelen.Any() && geldtVoor(regel))
                .Where(regel => woningInstantie.EvalVereist(regel.Expressie, gebouwdeel, null));
        }

        private static Materiaal GeefMateriaal(MaterialisatieRegel regel, WoningInstantie.WoningInstantie woningInstantie)
        {
            return regel.Materiaalbrok != null ? woningInstantie.GeefActiefMateriaal(regel.Materiaalbrok) : regel.Materiaal;
        }

        private static DhGeAfbeeldstijlDefinitie GeefStijl(MaterialisatieRegel regel, WoningInstantie.WoningInstantie woningInstantie, DhGeDefinities afbeeldDefinities)
        {
            var materiaal = GeefMateriaal(regel, woningInstantie);
            var naam = !string.IsNullOrEmpty(regel.Afbeeldstijl) ? regel.Afbeeldstijl : materiaal != null && materiaal.HeeftAfbeeldstijl ? materiaal.Afbeeldstijl : null;
            if (naam != null)
                return afbeeldDefinities.OfType<DhGeAfbeeldstijlDefinitie>().FirstOrDefault(definitie => string.Equals(definitie.BestandsNaam, naam, StringComparison.OrdinalIgnoreCase));
            if (materiaal == null)
                return null;
            var stijl = MaakMassieveAfbeeldstijl(materiaal.Kleur, materiaal.Naam);
            afbeeldDefinities.Add(stijl);
            return stijl;
        }
    }
}
