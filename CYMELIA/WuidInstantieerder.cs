/*
 * Repairs an incomplete instance tree. It asks the search controller for a replacement for the
 * root and then, recursively, for every child reached through the build-up items' relations. It
 * rewires those relations to the repaired children and removes replaced instances from the project
 * model. Finally it restores properties from the WUID on the root only. HerstelIncompleteInstantie
 * is the entry point: it stores the project model, controller and WUID in fields that the private
 * methods read. The root call also records the search results that the three properties expose.
 */
using Common.Logging;

namespace CYMELIA
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using LorsaLin;
    using DhObject;
    using DhGebouwModel;
    using DhImport;

    public class WuidInstantieerder
    {

        private List<DhObject.DhInstantie> m_OpTeRuimenInstanties = new List<DhObject.DhInstantie>();
        private List<DOSel> m_DOSelecties = new List<DOSel>();

        #region Variabelen

        private ZoekController m_ZoekController;
        private DhInstantiesModel m_ProjectModel;
        private byte[] m_WUID;
        private List<EBOVerzInfo> m_DoelEBOs;
        /// <summary>
        /// Number of candidates the search controller reported for the root instance; 1 means an
        /// unambiguous replacement was found.
        /// </summary>
        private int m_AantalMogelijkheden;
        private static ILog m_Logger = LogManager.GetLogger<WuidInstantieerder>();

        #endregion Variabelen

        #region Properties

        public int AantalMogelijkheden
        {
            get { return m_AantalMogelijkheden; }
        }

        public List<EBOVerzInfo> DoelEBOs
        {
            get { return m_DoelEBOs; }
        }

        public List<DOSel> DOSelecties
        {
            get { return m_DOSelecties; }
        }

        #endregion Properties

        #region HerstelInstantieBoom

        public DhInstantie HerstelIncompleteInstantie(DhInstantie bronInstantie, string WUID, DhInstantiesModel project, ZoekController zoekController)
        {
            // Converts the textual WUID to its compact byte form and delegates to the byte-array
            // overload.
            return HerstelIncompleteInstantie(bronInstantie, DhWaarde.WuidStringNaarCompact(WUID), project, zoekController);
        }

        public DhInstantie HerstelIncompleteInstantie(DhObject.DhInstantie bronInstantie, Byte[] WUID, DhInstantiesModel project, ZoekController zoekController)
        {
            // These fields must be set before the recursion starts, because HerstelInstantieBoom,
            // HerstelEnkeleInstantie and the logging read them instead of taking parameters.
            m_ProjectModel = project;
            m_ZoekController = zoekController;
            m_WUID = WUID;

            DhInstantie bijgevuldeInstantie = HerstelInstantieBoom(bronInstantie);

            if (bijgevuldeInstantie != null)
            {
                // Properties are restored from the WUID only on the root, after the whole subtree
                // has been rebuilt; a null root result is returned unchanged.
                bijgevuldeInstantie.HerstelEigenschappenUitWuid(WUID);
            }

            return bijgevuldeInstantie;
        }

        private IEnumerable<DhInstantie> GeefItemOpbouw(DhItemOpbouw item)
        {
            // Lazily yields the model instance for each relation entry, so lookups happen only as
            // the caller enumerates.
            if (item == null || item.Relatie == null) yield break;

            for (int i = 0; i < item.Relatie.Count; i++)
            {
                yield return m_ProjectModel.GeefInstantie(item.Relatie[i]);
            }
        }

        /// <summary>
        /// Repairs this instance first, then its children; children are repaired with IsRoot false
        /// so only the root's search results end up in the public properties.
        /// </summary>
        private DhInstantie HerstelInstantieBoom(DhInstantie bronInstantie, bool IsRoot = true)
        {
            DhInstantie bijgevuldeInstantie = HerstelEnkeleInstantie(bronInstantie, IsRoot);

            if (bijgevuldeInstantie == null)
            {
                return null;
            }

            // als de bijgevulde instantie dezelfde is als de bron instantie dan is er niks hersteld
            // daarom kunnen we het volgende (dure) deel overslaan
            var bronItems = bronInstantie.GeefOpbouwItems().Cast<DhItemOpbouw>().ToList();
            var doelItems = bijgevuldeInstantie.GeefOpbouwItems().Cast<DhItemOpbouw>().ToList();

            // When no replacement happened, each child in the instance's own items is repaired and
            // the relation is rewritten with the survivors only. For example, three children where
            // the second finds no alternative leave a relation of two ObjectIds.
            if (bronInstantie == bijgevuldeInstantie)
            {
                // controleer of er geen lege instanties zijn teruggetreden

                foreach (DhItemOpbouw doelopbouwitem in doelItems)
                {
                    var bijgevuldeOpbouwInstantie = GeefItemOpbouw(doelopbouwitem)
                                                        .Select(opbouwInstantie => HerstelInstantieBoom(opbouwInstantie, false))
                                                        .Where(opbouwInstantie => opbouwInstantie != null)
                                                        .ToList();

                    // A relation is created only when there is at least one repaired child to
                    // store.
                    if (doelopbouwitem.Relatie == null && bijgevuldeOpbouwInstantie.Count() > 0)
                        doelopbouwitem.Relatie = new DhRelatie();
                    if (doelopbouwitem.Relatie != null)
                    {
                        doelopbouwitem.Relatie.Clear();
                        foreach (var instantie in bijgevuldeOpbouwInstantie)
                        {
                            doelopbouwitem.Relatie.Add(instantie.ObjectId);
                        }

                    }

                } 
            }
            else
            {


                // Replacement path: each item of the new instance is matched by ObjectId to an
                // item of the source. Its current children are deleted and replaced by repaired
                // copies of the source item's children. Unmatched items keep their relation.
                foreach (DhItemOpbouw doelopbouwitem in doelItems)
                {
                    // zoek het equivalente bronitem
                    var bronopbouwitem = bronItems.Where(itm => itm.ObjectId == doelopbouwitem.ObjectId).FirstOrDefault();

                    if (bronopbouwitem != null)
                    {
                        // Verwijder alle instantie-verwijzingen
                        VerwijderInstantiesVanOpbouwItem(doelopbouwitem);

                        // en creeer onderliggende instanties
                        foreach (DhInstantie itm in GeefItemOpbouw(bronopbouwitem))
                        {
                            var opbouwInstantie = HerstelInstantieBoom(itm, false);
                            // Relatie is non-null here because VerwijderInstantiesVanOpbouwItem
                            // creates an empty one when it was missing.
                            if (opbouwInstantie != null)
                                doelopbouwitem.Relatie.Add(opbouwInstantie.ObjectId);
                        }
                    }
                }
                // The source instance is deleted only after its children have been carried over to
                // the replacement.
                InstantieManager.WisInstantie(bronInstantie.ObjectId, m_ProjectModel);
            }

            return bijgevuldeInstantie;
        }

        /// <summary>
        /// Deze functie bepaalt of het nodig is om instantien bij te vullen en delegeert dit werk naar een next level.
        /// </summary>
        /// <param name="bronInstantie"></param>
        /// <param name="IsRoot"></param>
        /// <returns></returns>
        private DhInstantie HerstelEnkeleInstantie(DhInstantie bronInstantie, bool IsRoot)
        {
            DhInstantie vervangendeInstantie;
            var doelEbos = new List<EBOVerzInfo>();
            // The controller returns the candidate count and, through out parameters, the
            // replacement, the target EBOs and the DO selections.
            int numNumberOfChanges = m_ZoekController.HerstelIncompleteInstantie(bronInstantie, m_ProjectModel, out vervangendeInstantie, out doelEbos, out List<DOSel> geselecteerdeDOs);
            if (IsRoot)
            {
                m_AantalMogelijkheden = numNumberOfChanges;
                m_DoelEBOs = doelEbos;
                m_DOSelecties = geselecteerdeDOs;
            }

            // With 0 or several candidates, the target EBO with the smallest AfstandTotBron is
            // used, and a new instance is built from its first EBO. For example, distances 3, 1
            // and 2 select the one with 1. An empty list gives null. A null list falls through and
            // returns whatever the controller set.
            if (numNumberOfChanges != 1)
            {
                if (doelEbos != null)
                {
                    EBOVerzInfo eoNietNull = doelEbos.Cast<EBOVerzInfo>().OrderBy(info => info.AfstandTotBron).FirstOrDefault();
                    if (eoNietNull == null)
                    {
                        // The logged WUID is always the root's, even when a sub-instance is being
                        // repaired.
                        m_Logger.WarnFormat("Geen alternatief kunnen vinden voor (sub)instantie WUID {0}", DhWaarde.WuidCompactNaarString(m_WUID));
                        return null;
                    }

                    m_Logger.WarnFormat("Geen eenduidig alternatief kunnen vinden voor (sub)instantie WUID {0}", DhWaarde.WuidCompactNaarString(m_WUID));
                    vervangendeInstantie = InstantieManager.MaakInstantie(Zoektocht.Model, eoNietNull.EBOs[0], m_ProjectModel);
                    return vervangendeInstantie;
                }
            }
            return vervangendeInstantie;
        }

        /// <summary>
        /// Afterwards Relatie is never null and is empty: a missing relation is created, otherwise
        /// every referenced instance is first deleted from the model and then the references are
        /// removed.
        /// </summary>
        private void VerwijderInstantiesVanOpbouwItem(DhItemOpbouw opbouwitem)
        {
            if (opbouwitem == null)
            {
                return;
            }

            if (opbouwitem.Relatie == null)
            {
                opbouwitem.Relatie = new DhRelatie();
                return;
            }

            for(int i = 0; i < opbouwitem.Relatie.Count; i++)
            {
                // Verwijder de instanties uit het model
                InstantieManager.WisInstantie(opbouwitem.Relatie[i], m_ProjectModel);
            }

            // Leeg de relatie
            opbouwitem.Relatie.RemoveRange(0, opbouwitem.Relatie.Count);
        }
        #endregion HerstelInstantieBoom
    }

}
