/*
 * Builds and maintains the view model for one deel object row in a bouw object matrix, with one
 * item view model per item eigenschap. The static Maak factory repairs the deel object's value
 * statuses, gets a shadow instance from a temporary model, and creates the item view models in the
 * order of the given eigenschappen. It also adds each item's creation time to a static timing
 * table that all instances share. Once constructed, the instance handles EigenschapGewijzigdEvent
 * messages by updating its items and recomputing names, and VoerVulReceptUit applies "name=value"
 * pairs read from the shadow instance to matching items.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using DhGebouwModel;
using JalviRix.ObjectenLaag;

namespace JalviRix.ViewModel.Matrix
{
    public class BouwObjectKenmerkViewModel : VullenViewModelBase
    {
        public JalviRix.BouwModel.DeelObject DeelObject { get; private set; }

        /// <summary>
        /// Set once in Maak from BouwObjectDiensten.WordtUniekGebruikt for this deel object and the
        /// bouw object's type.
        /// </summary>
        public bool DeelObjectIsUniek { get; private set; }

        public BouwObjectMatrixViewModel BouwObjectMatrixViewModel { get; private set; }

        private JalviRix.BouwModel.BouwObject m_BouwObject;
        /// <summary>
        /// Shadow instance obtained in Maak from the temporary model; VoerVulReceptUit reads the
        /// fill recipe from its items.
        /// </summary>
        private JalviRix.BouwModel.BouwObjectInstantie m_BouwObjectSchaduwInstantie;
		/// <summary>
		/// Replaced by a fresh list in Maak and filled there in the order of the eigenschappen,
		/// which the indexer relies on.
		/// </summary>
		private List<BouwObjectKenmerkItemViewModel> m_waarden = new List<BouwObjectKenmerkItemViewModel>();

		/// <summary>
		/// Only reachable through Maak, so every instance is registered for property change
		/// messages before its fields are set.
		/// </summary>
		private BouwObjectKenmerkViewModel()
		{
            // vang alle events af die te maken hebben met het attributen panel
            Context.Messenger.Register<ViewModel.Events.EigenschapGewijzigdEvent>(this, GewijzigdeEigenschap);
		}

        public void GewijzigdeEigenschap(ViewModel.Events.EigenschapGewijzigdEvent msg)
        {
            Console.WriteLine("Received eigenschap gewijzigd " + msg.ItemEigenschap.Naam);
            // Messages about another bouw object are ignored; the check compares references.
            if (this.BouwObjectMatrixViewModel.BouwObject != msg.BouwObjectContext) return;
            foreach (var item in m_waarden)
            {
                // Only the item whose eigenschap is the message's eigenschap (by reference) gets
                // the new value; every other item receives ItemOngeldig.
                bool isKenmerk = item.WaardeProvider.GeefItemEigenschap() == msg.ItemEigenschap;
                JalviRix.BouwModel.Item.DeelWaarde deelWaarde = BouwModel.Item.DeelWaarde.ItemOngeldig;
                
                if (isKenmerk)
                {
                    deelWaarde = msg.DeelWaarde;
                }

                // When the message targets this deel object, every item is notified, including
                // non-matching ones with ItemOngeldig. For other deel objects, only the matching
                // item is notified, and only when Allemaal is set.
                if (msg.DeelObject == this.DeelObject) 
                {
                    item.EigenschapGewijzigd(deelWaarde, isKenmerk, false);
                }
                else if (isKenmerk && msg.Allemaal)
                {
                    Console.WriteLine("Received eigenschap gewijzigd -> viewmodel");
                    item.EigenschapGewijzigd(deelWaarde, isKenmerk, false);
                }
            }
            if (msg.DeelObject == this.DeelObject)
            {
                string oudenaam = this.DeelObject.Naam;
                this.DeelObject.HerberekenNaam();
                this.DeelObject.Naam = this.DeelObject.Naam;
                KenmerkNaamViewModel.UpdateUI();

                // The parent's name is recomputed and ObjectDefinitieGewijzigdEvent sent only when
                // the recomputed name differs from the old one.
                if (oudenaam != DeelObject.Naam)
                {
                    this.BouwObjectMatrixViewModel.BouwObject.HerberekenNaam();
                    Context.Messenger.Send<ViewModel.Events.ObjectDefinitieGewijzigdEvent>(new ViewModel.Events.ObjectDefinitieGewijzigdEvent { AlgemeenObject = this.BouwObjectMatrixViewModel.BouwObject });
                }
            }

            // Runs for every message about this bouw object, even when no item matched.
            this.BouwObjectMatrixViewModel.UpdateItemDetailSchermen();
        }

        public bool IsGroepsKenmerk
        {
            get
            {
                return this.DeelObject is JalviRix.BouwModel.GroepsKenmerk;
            }
        }


        public bool IsKenmerk
        {
            get
            {
                return this.DeelObject is JalviRix.BouwModel.Kenmerk;
            }
        }

        /// <summary>
        /// Linear search with case-sensitive string equality; returns the first match or null.
        /// </summary>
        public BouwObjectKenmerkItemViewModel GeefKenmerkItemViaNaam(string naam)
        {
            foreach(var waarde in m_waarden)
            {
                if (waarde.ItemEigenschap.Naam == naam)
                {
                    return waarde;
                }
            }
            return null;
        }

        /// <summary>
        /// Matches on reference identity of the eigenschap; null when none of the items uses it.
        /// </summary>
        public BouwObjectKenmerkItemViewModel GeefKenmerkItemViaEigenschap(JalviRix.BouwModel.ItemEigenschap eigenschap)
        {
            foreach (var waarde in m_waarden)
            {
                if (waarde.ItemEigenschap == eigenschap)
                {
                    return waarde;
                }
            }
            return null;
        }

        /// <summary>
        /// Prints accumulated milliseconds per eigenschap name, smallest total first.
        /// </summary>
        public void PrintTimings()
        {
            foreach (var key in from p in m_Timings.Keys orderby m_Timings[p] ascending select p)
            {
                Console.WriteLine(key + ": " + m_Timings[key]);
            }
        }

        public static BouwObjectKenmerkViewModel Maak(BouwObjectMatrixViewModel matrix,
            DhGebouwModel.DhInstantiesModel tijdelijkModel,
            JalviRix.BouwModel.BouwObject bouwobject,
            IList<JalviRix.BouwModel.ItemEigenschap> eigenschappen,
            JalviRix.BouwModel.DeelObject deelobject,
            List<JalviRix.BouwModel.ItemEigenschap> zichtbareEigenschappen)
        {
            DateTime tijd = DateTime.Now;
            // Value statuses are repaired before any item view model reads them.
            DeelObjectDiensten.RepareerWaardeStatussen(deelobject);
            BouwObjectKenmerkViewModel viewmodel = new BouwObjectKenmerkViewModel();
            viewmodel.m_BouwObjectSchaduwInstantie = BouwObjectDiensten.GeefBouwObjectMetKenmerk(tijdelijkModel, bouwobject, deelobject);
            viewmodel.DeelObject = deelobject;
            viewmodel.m_BouwObject = bouwobject;
            viewmodel.BouwObjectMatrixViewModel = matrix;
            viewmodel.DeelObjectIsUniek = BouwObjectDiensten.WordtUniekGebruikt(deelobject, bouwobject.BouwObjectType);
            viewmodel.m_waarden = new List<BouwObjectKenmerkItemViewModel>();
            // maak per eigenschap een itemeigenschapviewmodel om een deelobject
            foreach(var eigenschap in eigenschappen)
            {
                deelobject.GeefItem(eigenschap);
                tijd = DateTime.Now;
                // An item starts visible when its name is in the standard set or its eigenschap is
                // in zichtbareEigenschappen.
                BouwObjectKenmerkItemViewModel itemViewModel = BouwObjectKenmerkItemViewModel.MaakVoorGroepsOfKenmerk(viewmodel, viewmodel.m_BouwObjectSchaduwInstantie, eigenschap, bouwobject, deelobject, KanZichtbaarZijn(eigenschap) || zichtbareEigenschappen.Contains(eigenschap));
                double totaleTijd = 0;
                // TryGetValue leaves totaleTijd at 0 for a new name. For example, if "CUF" already
                // has 3 ms and this item takes 2 ms, the stored total becomes 5 ms.
                m_Timings.TryGetValue(eigenschap.Naam, out totaleTijd);
                totaleTijd += (DateTime.Now - tijd).TotalMilliseconds;
                m_Timings[eigenschap.Naam] = totaleTijd;
                viewmodel.m_waarden.Add(itemViewModel);
            }

            return viewmodel;
        }

        /// <summary>
        /// Standaard zichtbare eigenschappen. Anders gaat het veel te traag.
        /// </summary>
        private static string[] s_StandaardZichtbareEigenschappen = new string[] { "CUF", "brongeometrie fabrikant", "brongeometrie", "bestekpost fabrikant", "bestekpost", "product omschrijving", "afbeeldingen product" };
        /// <summary>
        /// Lookup copy of the array above; the default comparer makes membership an exact,
        /// case-sensitive name match.
        /// </summary>
        private static HashSet<string> s_StandaardZichtbareEigenschappenHashSet = new HashSet<string>(s_StandaardZichtbareEigenschappen);

        /// <summary>
        /// Static, so totals from every view model built by Maak add up under the eigenschap name.
        /// </summary>
        private static Dictionary<string, double> m_Timings = new Dictionary<string, double>();

        private static bool KanZichtbaarZijn(JalviRix.BouwModel.ItemEigenschap eigenschap)
        {
            if (s_StandaardZichtbareEigenschappenHashSet.Contains(eigenschap.Naam))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Sets visibility directly on each WaardeProvider, combining the given list with the
        /// standard set.
        /// </summary>
        private void ZetZichtbareEigenschappen(List<JalviRix.BouwModel.ItemEigenschap> zichtbareEigenschappen)
        {
            foreach (var item in m_waarden)
            {
                bool zichtbaar = zichtbareEigenschappen.Contains(item.ItemEigenschap) || KanZichtbaarZijn(item.ItemEigenschap);
                item.WaardeProvider.IsZichtbaar = zichtbaar;
            }
        }

        private BouwObjectKenmerkNaamViewModel _KenmerkNaamViewModel;

        /// <summary>
        /// Each sibling overwrites the rule in turn, so the last sibling's NaamTaalRegel wins. An
        /// empty collection leaves the current rule unchanged.
        /// </summary>
        public void LeenTaalRegelVanBroers(ObservableCollection<BouwObjectKenmerkViewModel> kenmerkBroertjes)
        {
            foreach (var K in kenmerkBroertjes)
            {
                this.DeelObject.DhDeelObject.NaamTaalRegel = K.DeelObject.DhDeelObject.NaamTaalRegel;
            }
        }

        /// <summary>
        /// Created on first access and kept for later calls; Cleanup only reaches it if it was
        /// created.
        /// </summary>
        public BouwObjectKenmerkNaamViewModel KenmerkNaamViewModel
        {
            get
            {
                if (_KenmerkNaamViewModel == null)
                {
                    _KenmerkNaamViewModel = BouwObjectKenmerkNaamViewModel.Maak(this);
                }
                return _KenmerkNaamViewModel;
            }
        }

        public string Naam { get { return this.DeelObject.Naam; } }

        /// <summary>
        /// Index follows the order of the eigenschappen passed to Maak; an out-of-range index
        /// throws from the list.
        /// </summary>
        public BouwObjectKenmerkItemViewModel this[int i]
        {
            get
            {
                return m_waarden[i];
            }
        }

        /// <summary>
        /// The name view model is cleaned up before the base cleanup, and the flag is set last.
        /// </summary>
        public override void Cleanup()
        {
            if (_KenmerkNaamViewModel != null)
            {
                _KenmerkNaamViewModel.Cleanup();
            }
            base.Cleanup();
            m_Cleanup = true;
        }

        /// <summary>
        /// Unlike ZetZichtbareEigenschappen, only the current column list decides here; the
        /// standard set is not consulted.
        /// </summary>
        internal void UpdateZichtbaar(List<JalviRix.BouwModel.ItemEigenschap> m_HuidigeKolommen)
        {
            foreach(var item in m_waarden)
            {
                bool zichtbaar = m_HuidigeKolommen.Contains(item.ItemEigenschap);
                item.ZetZichtbaar(zichtbaar);
            }
        }
        
        internal void VoerVulReceptUit()
        {
            // Takes the first item on the shadow instance whose name IsVulReceptEigenschap
            // accepts; without one, nothing happens.
            var vulReceptItemEigenschap = m_BouwObjectSchaduwInstantie.DhBouwObject.Items.OfType<DhObject.DhItemEigenschap>().Where(item => JalviRix.BouwModel.ItemEigenschap.IsVulReceptEigenschap(item.Naam)).FirstOrDefault();
            if (vulReceptItemEigenschap == null)
            {
                return;
            }

            // Works on a copy of the item list rather than the field itself.
            var kenmerkItemVieuwmodellen = new List<BouwObjectKenmerkItemViewModel>(m_waarden);
            var waarde = vulReceptItemEigenschap.Waarde;
            // Only string values are parsed. For example, "dikte=12;kleur=rood" yields the pairs
            // dikte/12 and kleur/rood.
            if (waarde is string)
            {
                foreach (var eigenschap in ((string)waarde).Split(';'))
                {
                    var split = eigenschap.Split('=');
                    // Entries without exactly one '=' are skipped, so "a=b=c" (three parts) or "a"
                    // changes nothing.
                    if (split.Count() == 2)
                    {
                        foreach (var item in kenmerkItemVieuwmodellen)
                        {
                            // Names compare case-insensitively in the current culture. The first
                            // matching item ends the search, whether or not a value gets set.
                            if (item.ItemEigenschap.Naam.Equals(split[0], StringComparison.CurrentCultureIgnoreCase))
                            {
                                string s = (string)split[1];
                                if (item.ItemEigenschap.GeefWaardeType() == LorsaLin.eItemWaardeType.DhDouble)
                                {
                                    double val;
                                    // Parsing uses the current culture. An unparsable value, for
                                    // example "abc", leaves the item unchanged and stops the
                                    // search for this pair.
                                    if (!double.TryParse(s, out val))
                                        break;
                                    VoerVulReceptUitZetWaarde(item, val);
                                    break;
                                }
                                else if (item.ItemEigenschap.GeefWaardeType() == LorsaLin.eItemWaardeType.DhInt)
                                {
                                    int val;
                                    if (!int.TryParse(s, out val))
                                        break;
                                    VoerVulReceptUitZetWaarde(item, val);
                                    break;
                                }
                                else if (item.ItemEigenschap.GeefWaardeType() == LorsaLin.eItemWaardeType.DhString)
                                {
                                    VoerVulReceptUitZetWaarde(item, s);
                                    break;
                                }
                                // Items with a value type other than double, int or string get no
                                // value.
                                break;
                            }
                        }
                    }
                }
            }
        }

        private static void VoerVulReceptUitZetWaarde(BouwObjectKenmerkItemViewModel item, object waarde)
        {
            // Only items whose provider is a BouwObjectKenmerkWaardeProvider receive the value;
            // the log line is sent just before it is set.
            var kenmerkItem = item.WaardeProvider as ViewModel.Items.WaardeProvider.BouwObjectKenmerkWaardeProvider;
            if (kenmerkItem != null)
            {
                ViewModel.Events.LogEvent.StuurEvent("VulRecept: " + item.DeelObject.Naam + "/" + item.ItemEigenschap.Naam + "=" + waarde.ToString());
                kenmerkItem.ZetWaarde(waarde);
            }
        }
    }
}
