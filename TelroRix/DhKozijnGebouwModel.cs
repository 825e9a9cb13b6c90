using LorsaLin;
using DhGebouwModel;
using TorleVel;
using DhObject;
using System;
using System.Collections.Generic;
using System.IO;

namespace TelroRix
{
    public class DhKozijnGebouwmodel
    {
        /// <summary>
        /// Takes a snapshot of the controller's model, project path and background flag at
        /// construction; later changes on the controller are not reflected here.
        /// </summary>
        public DhKozijnGebouwmodel(CYMELIA.Gebouw.DhGebouwController controller)
        {
            GebouwModel = controller.GebouwModelInfo.GebouwModel;
            ProjectLokatie = controller.GebouwModelInfo.ProjectPad;
            IsAchtergrondModel = controller.IsAchtergrondProject;
        }

        public DhGebouwModel.DhGebouwModel GebouwModel { get; set; }
        public bool IsAchtergrondModel { get; set; }

        public string ProjectLokatie { get; set; }
    }

    /// <summary>
    /// Facade other programs use to open, create, save and close the building model and to tidy
    /// frame instances, all through one controller.
    /// </summary>
    public class DhKozijnGebouwmodelCommunicator
    {
        #region Feedback naar de Application.ctu

        /// <summary>
        /// Set only by ToonGebouwModel and never reset here, so once requested the model stays
        /// flagged for showing.
        /// </summary>
        private bool m_MoetTonen;

        public void ToonAlsActieveInstantie(DhInstantie instantie) { m_ToonInstantie = instantie; }

        public DhInstantie GeefActieveInstantie() { return m_ToonInstantie; }

        public void ToonGebouwModel() { m_MoetTonen = true; }

        public bool MoetGebouwModelTonen() { return m_MoetTonen; }

        #endregion Feedback naar de Application.ctu

        private CYMELIA.Gebouw.DhGebouwController m_Controller;

        private DhInstantie m_ToonInstantie;

        public static DhKozijnGebouwmodelCommunicator Maak(CYMELIA.Gebouw.DhGebouwController controller)
        {
            // Factory instead of a public constructor; the controller must be non-null because
            // every other member dereferences it without a check.
            return new DhKozijnGebouwmodelCommunicator { m_Controller = controller };
        }

        public bool IsErEenGebouwModelActief()
        {
            return m_Controller.HeeftModelGeopend;
        }

        /// <summary>
        /// Verwijder alle Opbouw Instanties uit een instantie
        /// </summary>
        /// <param name="instantieId"></param>
        public void VerwijderOpbouwInstantiesVanInstantie(Guid instantieId)
        {
            m_Controller.VerwijderAlleOpbouwInstantiesVanInstantie(instantieId, false);
        }

        /// <summary>
        /// Replaces every other instance whose mark equals the new instance's name with the new
        /// instance, then deletes the old one, so only one instance per mark remains.
        /// </summary>
        /// <summary>
        /// The frames in play: those of the active frame project, which takes precedence, or else the top
        /// instances of the opened project store. If neither is open the list is empty and the model null.
        /// </summary>
        internal static DhInstantiesModel GeefKozijnInstanties(out DhBasisGuidLijst instLijst)
        {
            instLijst = new DhBasisGuidLijst();
            if (DhKozijnSessieFactory.Huidig().Project.IsActief)
            {
                DhInstantiesModel model = DhKozijnSessieFactory.Huidig().Project.Model;
                instLijst = model.GeefAlleInstanties(DhKozijnConst.DeelobjectIdsKozijn);
                return model;
            }
            if (CYMELIA.DhProjectMagazijnManager.IsGeopend)
            {
                instLijst = CYMELIA.DhProjectMagazijnManager.GeefAlleTopInstanties();
                return CYMELIA.DhProjectMagazijnManager.ProjectMagazijn;
            }
            return null;
        }

        public void VerwijderKozijnMerkInstanties(DhInstantie toeTeVoegenInstantie)
        {
            string code = toeTeVoegenInstantie.Naam;

            DhInstantiesModel model = GeefKozijnInstanties(out DhBasisGuidLijst instLijst);

            // The new instance itself must be excluded, otherwise it would be replaced by itself
            // and deleted.
            if (instLijst.Contains(toeTeVoegenInstantie.ObjectId))
            {
                // dit is de instantie, die mag niet worden verwijderd.
                instLijst.Remove(toeTeVoegenInstantie.ObjectId);
            }

            // Voor de instanties in instLijst kijken we of het merk identiek is met het merk nieuwe instantie.
            DhBasisGuidLijst codeIdenticalList = new DhBasisGuidLijst();
            // Matches are collected first and changed afterwards so the instance list is not
            // altered while it is being read.
            for (int i = 0; i < instLijst.Count; i++)
            {
                DhItem item = model.GeefInstantieEigenschap(instLijst[i],
                                                            new Guid("aa3b65cb-7e62-4de4-bb33-6987b83a3faf"));

                // The comparison is ordinal and case-sensitive, so marks differing only in case
                // are kept.
                if (item != null && item.Waarde != null
                    && item.Waarde.ToString() == code)
                {
                    codeIdenticalList.Add(instLijst[i]);
                }
            }

            foreach (Guid gid in codeIdenticalList)
            {
                // References are redirected before deletion so nothing points to the removed
                // instance.
                model.VervangInstantie(gid, toeTeVoegenInstantie.ObjectId);
                model.VerwijderInstantie(gid);
            }
        }

        /// <summary>
        /// Het model mag wel/niet worden gewijzigd
        /// </summary>
        public bool WijzigStatus
        {
            get => m_Controller.WijzigStatus;
            set => m_Controller.WijzigStatus = value;
        }

        /// <summary>
        /// Returns the model info only when info, model and the open state all exist; any missing
        /// link gives null, which callers treat as "no model open".
        /// </summary>
        private DhGebouwModelInfo GeefGebouwModelInfoAlsGeopend()
        {
            if (m_Controller.GebouwModelInfo == null)
            {
                return null;
            }

            if (m_Controller.GebouwModelInfo.GebouwModel == null)
            {
                return null;
            }

            if (m_Controller.GebouwModelInfo.GebouwModel.HeeftModelGeopend == false)
            {
                return null;
            }

            return m_Controller.GebouwModelInfo;
        }

        /// <summary>
        /// Haal het gebouwModel voor DhKozijn goed op.
        /// </summary>
        /// <returns></returns>
        public DhKozijnGebouwmodel Geef()
        {
            // Returns null when no model is open, so callers must check the result.
            return GeefGebouwModelInfoAlsGeopend() != null ? new DhKozijnGebouwmodel(m_Controller) : null;
        }

        public bool Bestaat(string lokatie)
        {
            return File.Exists(lokatie);
        }

        public DhKozijnGebouwmodel Maak(bool isAchtergrond)
        {
            return Maak(string.Empty, isAchtergrond);
        }

        /// <summary>
        /// An empty path creates a model without a location; a different model already open is
        /// saved and closed first.
        /// </summary>
        public DhKozijnGebouwmodel Maak(string lokatie, bool isAchtergrond)
        {
            SluitIndienGeopend(lokatie);
            // Updates are suspended during creation and the previous value is restored afterwards
            // rather than forced to false, so an outer suspension stays in effect.
            bool oldValue = CYMELIA.Gebouw.DhGebouwController.SuspendUpdate;
            CYMELIA.Gebouw.DhGebouwController.SuspendUpdate = true;
            m_Controller.ProjectModelNieuw(false, true, lokatie, isAchtergrond);
            CYMELIA.Gebouw.DhGebouwController.SuspendUpdate = oldValue;
            return Geef();
        }

        /// <summary>
        /// Saves and closes the open model only when its path differs from the requested one,
        /// compared case-insensitively; the same path leaves it open untouched.
        /// </summary>
        private void SluitIndienGeopend(string lokatie)
        {
            DhGebouwModelInfo geopendGebouwModelInfo = GeefGebouwModelInfoAlsGeopend();
            if (geopendGebouwModelInfo != null)
            {
                // Als het geopend project hetzelfde is dan hoeft er niets te gebeuren.
                if (geopendGebouwModelInfo.ProjectPad.Equals(lokatie, StringComparison.InvariantCultureIgnoreCase))
                {
                    return;
                }

                Opslaan();
                Sluit();
            }
        }

        public DhKozijnGebouwmodel Open(bool isAchtergrond)
        {
            return Open(string.Empty, isAchtergrond);
        }

        public DhKozijnGebouwmodel Open(string lokatie, bool isAchtergrond)
        {
            // If the requested path is already open, that model is returned without reopening.
            if (GeefGebouwModelInfoAlsGeopend()?.ProjectPad.Equals(lokatie, StringComparison.InvariantCultureIgnoreCase) ?? false)
            {
                return Geef();
            }

            SluitIndienGeopend(lokatie);

            bool oldValue = CYMELIA.Gebouw.DhGebouwController.SuspendUpdate;
            CYMELIA.Gebouw.DhGebouwController.SuspendUpdate = true;
            // When opening fails, the suspension is still restored and Geef returns whatever is
            // open, possibly null.
            if (m_Controller.ProjectModelOpenen(lokatie, isAchtergrond))
            {
                // In DhKozijnSessieFactory probeer je GebouwModel te krijgen, deze wordt aangemaakt op moment dat je hem
                // ophaalt vandaar dat we ervoor zorgen dat hij wordt opgehaald.
                var model = m_Controller.GebouwModel;
            }

            CYMELIA.Gebouw.DhGebouwController.SuspendUpdate = oldValue;
            return Geef();
        }

        public void Opslaan()
        {
            // Both save and close do nothing when no model is open.
            GeefGebouwModelInfoAlsGeopend()?.ModelOpslaan();
        }

        public void Sluit()
        {
            GeefGebouwModelInfoAlsGeopend()?.Sluiten();
        }

        public List<string> GeefCADProjecten()
        {
            return DhBerichtenService.DhBericht.GeefRegistrantProjecten();
        }

        public string GeefActiefCADProject()
        {
            return DhBerichtenService.DhBericht.GeefActiefCADProject();
        }
    }
}
