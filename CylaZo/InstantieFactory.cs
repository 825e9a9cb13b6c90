/*
 * Builds instances from WUID strings, loading them into a given instance model or, by default, the
 * project store of Zoektocht. The first use of that default store initializes ZoekController and
 * DataExtractor once, guarded by a static flag, and a static cache maps each WUID to the instance
 * created for it.
 */
using CYMELIA;
using DhObject;
using DhGebouwModel;
using System.Windows;
using System.Windows.Controls;
using System.Collections.Generic;

namespace CylaZo
{
    public class InstantieFactory
    {
        private static bool _isGeinitieerd;

        private static DhInstantiesModel GeefZoektochtProjectMagazijn()
        {
            if (!_isGeinitieerd)
            {
                ZoekController.Initieer(DBBCommonUI.Properties.Settings.Default.StartBOTs, null, null);
                DataExtractor.Initieer(Zoektocht.Model);
                _isGeinitieerd = true;
                return Zoektocht.ProjectMagazijn;
            }
            else
            {
                return Zoektocht.ProjectMagazijn;
            }
        }

        public static DhInstantie MaakInstantie(string wuid, DhInstantiesModel model = null)
        {
            // Without a model, the call triggers the one-time initialization before returning the
            // store.
            model = model ?? GeefZoektochtProjectMagazijn();
            DhInstantie instantie = null;
            var resultaten = (wuid == null) ? null : model.VoegWuidStringToe(wuid, out instantie);
            // The instance is returned only when VoegWuidStringToe returns an empty collection;
            // any entries in it, or a null WUID, give null.
            if (resultaten == null || resultaten.Count != 0) return null;

            return instantie;
        }

        private static Dictionary<string, DhInstantie> instantieCache = new Dictionary<string, DhInstantie>();
        public static DhInstantie MaakEnCacheInstantie(string wuid, DhInstantiesModel model = null)
        {
            if (wuid == null) return null;
            // The cache is keyed by WUID alone, so a hit returns the earlier result even if a
            // different model is passed now.
            if (instantieCache.ContainsKey(wuid))
            {
                return instantieCache[wuid];
            }

            var instantiee = MaakInstantie(wuid, model);
            // Null results are cached too, so a WUID that failed once keeps returning null without
            // a new attempt.
            instantieCache.Add(wuid, instantiee);
            return instantiee;
        }
    }
}
