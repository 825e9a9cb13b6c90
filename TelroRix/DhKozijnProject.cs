/*
 * Wraps a building-model communicator to report, open, create, save, close and switch CAD
 * projects. The communicator is kept in a static field, so all instances share the one given to
 * the most recently constructed instance. Whether a project is active is decided anew on each call
 * by asking the communicator for its current model object, and Pad, Model and IsSilent all derive
 * from that answer. Forceer and Wissel act through the session's current project
 * (DhKozijnSessieFactory.Huidig().Project), while SluitInactief works on this instance; each
 * combines Bestaat, Open, Nieuw, Opslaan and Sluit in a fixed order.
 */
using DhGebouwModel;
using TelroRix;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace TelroRix
{

    public class DhKozijnProject
    {
        /// <summary>
        /// Static, so constructing another instance replaces the communicator for all existing
        /// ones.
        /// </summary>
        private static DhKozijnGebouwmodelCommunicator mGebouwModelCommunicator;

        public DhKozijnProject(DhKozijnGebouwmodelCommunicator gebouwmodelCommunicator)
        {
            mGebouwModelCommunicator = gebouwmodelCommunicator;
        }

        public DhKozijnGebouwmodelCommunicator GebouwModelCommunicator
        {
            get { return mGebouwModelCommunicator; }
        }

        public bool IsActief
        {
            get
            {
                // Active means only that the communicator currently returns a model object;
                // nothing else about it is checked.
                var iOGebouw = mGebouwModelCommunicator.Geef();
                if (iOGebouw != null)
                {
                    var model = iOGebouw.GebouwModel;
                    return (true);
                }
                else
                    return false;
            }
        }

        public string GeefActiefProject
        {
            get
            {
                var iOGebouw = mGebouwModelCommunicator.Geef();
                if (iOGebouw != null)
                {
                    return iOGebouw.ProjectLokatie;
                }
                return null;
            }
        }

        public bool IsSilent
        {
            // IsActief is evaluated first, so the result of Geef() is only dereferenced when it
            // returned an object.
            get { return IsActief && GebouwModelCommunicator.Geef().IsAchtergrondModel; }
        }

        public DhGebouwModel.DhGebouwModel Model
        {
            get
            {
                if (IsActief)
                    return GebouwModelCommunicator.Geef().GebouwModel;
                else
                    return null;
            }
        }

        public string Naam
        {
            get
            {
                return GeefNaam(Pad);
            }
        }

        public string Pad
        {
            // Yields string.Empty when inactive, and Naam is then empty as well.
            get
            {
                if (IsActief)
                    //Kleine letters nodig voor selectie
                    return GebouwModelCommunicator.Geef().ProjectLokatie.ToLowerInvariant();
                else
                    return string.Empty;
            }
        }
      
       

        /// <summary>
        /// Performs the same steps as Forceer.
        /// </summary>
        private void ForceerProject()
        {
            var mgr = DhKozijnSessieFactory.Huidig().Project;

            //Geen project ingesteld
            var beschikbareProjecten = mgr.BeschikbareProjecten();
            if (beschikbareProjecten.Count > 0)
            {
                string doelProject = null;
                try
                {
                    doelProject = mgr.GeefActiefCADProject();
                    if (string.IsNullOrEmpty(doelProject))
                        doelProject = beschikbareProjecten[0].Pad;

                    DhGebouwModel.DhGebouwModel geb = null;
                    if (mgr.Model != null)
                        geb = mgr.Model;
                    else if (mgr.Bestaat(doelProject))
                        geb = mgr.Open(doelProject);

                    //Niet geopend, als hij wel bestaat dan openen
                    //Als hij niet bestaat dan aanmaken
                    if (geb == null && !string.IsNullOrEmpty(doelProject))
                        geb = mgr.Nieuw(doelProject);
                }
                catch (Exception ex)
                {
                    ex.ToString();
                }
            }
        }

        /// <summary>
        /// Ensures a model is loaded whenever the CAD side lists any projects. The target is the
        /// active CAD project, or else the first listed one. An already loaded model is kept and an
        /// existing file is opened; otherwise, or when opening returned null, a new model is
        /// created at that path. Exceptions are swallowed, so a failure leaves things as far as
        /// they got.
        /// </summary>
        public void Forceer()
        {
            var mgr = DhKozijnSessieFactory.Huidig().Project;

            //Geen project ingesteld
            var beschikbareProjecten = mgr.BeschikbareProjecten();
            if (beschikbareProjecten.Count > 0)
            {
                try
                {
                    string doelProject = mgr.GeefActiefCADProject();
                    if (string.IsNullOrEmpty(doelProject))
                        doelProject = beschikbareProjecten[0].Pad;

                    DhGebouwModel.DhGebouwModel geb = null;
                    if (mgr.Model != null)
                        geb = mgr.Model;
                    else if (mgr.Bestaat(doelProject))
                        geb = mgr.Open(doelProject);

                    //Niet geopend, als hij wel bestaat dan openen
                    //Als hij niet bestaat dan aanmaken
                    if (geb == null && !string.IsNullOrEmpty(doelProject))
                        geb = mgr.Nieuw(doelProject);
                }
                catch (Exception ex)
                {
                    ex.ToString();
                }
            }
        }

        public string GeefActiefCADProject()
        {
            return GebouwModelCommunicator.GeefActiefCADProject();
        }

        /// <summary>
        /// Builds the selection list. Exact duplicates from the CAD side are dropped
        /// case-sensitively, so 'A' and 'a' both stay. The current Pad goes first when no listed
        /// path matches it ignoring case, and empty paths are skipped. Example: the CAD list
        /// ['P1','P1',''] with Pad 'p2' gives ['p2','P1'].
        /// </summary>
        public List<DhKozijnProjectKeuze> BeschikbareProjecten()
        {
            var lijst = new List<DhKozijnProjectKeuze>();

            var projecten = GebouwModelCommunicator.GeefCADProjecten();
            var uniekProjecten = new List<String>();
            foreach (var pad in projecten)
            {
                if (!uniekProjecten.Contains(pad))
                {
                    uniekProjecten.Add(pad);
                }
            }

            if (!string.IsNullOrEmpty(Pad) && uniekProjecten.Find(c => c.ToLowerInvariant().Equals(Pad.ToLowerInvariant())) == null)
            {
                lijst.Add(new DhKozijnProjectKeuze(Pad));
            }

            foreach (var pad in uniekProjecten)
            {
                if (!string.IsNullOrEmpty(pad))
                {
                    lijst.Add(new DhKozijnProjectKeuze(pad));
                }
            }

            return lijst;
        }

        public bool Bestaat()
        {
            return Bestaat(Pad);
        }

        /// <summary>
        /// File.Exists returns false for null, empty or invalid paths instead of throwing.
        /// </summary>
        public bool Bestaat(string pad)
        {
            return File.Exists(pad);
        }

        public DhGebouwModel.DhGebouwModel Nieuw()
        {
            // Passes an empty path, leaving the location to the communicator.
            return Nieuw(string.Empty);
        }

        public DhGebouwModel.DhGebouwModel Nieuw(string pad)
        {
            var om = GebouwModelCommunicator.Maak(pad, true);
            if (om != null)
                return om.GebouwModel;
            else
                return null;
        }

        public DhGebouwModel.DhGebouwModel Open()
        {
            // Returns the Model property re-read after opening, not the object returned by the
            // communicator.
            var om = GebouwModelCommunicator.Open(true);
            if (om != null)
                return Model;
            else
                return null;
        }

        public DhGebouwModel.DhGebouwModel Open(string pad)
        {
            var om = GebouwModelCommunicator.Open(pad, true);
            if (om != null)
                return Model;
            else
                return null;
        }

        public void Opslaan()
        {
            GebouwModelCommunicator.Opslaan();
        }

        public void Sluit()
        {
            GebouwModelCommunicator.Sluit();
        }

        public void SluitInactief()
        {
            var projecten = BeschikbareProjecten();

            if (IsActief)     //Als er een intern model is
            {
                // A background model is closed once its path, compared ignoring case, is no longer
                // among the CAD projects; a foreground model is never closed here.
                if (IsSilent)
                {
                    if (!GebouwModelCommunicator.GeefCADProjecten().Any(p => string.Equals(p, Pad, StringComparison.InvariantCultureIgnoreCase)))
                    {
                        Sluit();
                    }
                }
            }
            else
            {
                if (!string.IsNullOrEmpty(Pad) && projecten.Count > 0)
                {
                    var doelProject = projecten.Find(c => c.Pad.Equals(Pad, StringComparison.InvariantCultureIgnoreCase));
                    Open(doelProject.Pad);
                }
            }
        }

        public void Toon()
        {
            GebouwModelCommunicator.ToonGebouwModel();
        }

        /// <summary>
        /// Switches the session's project to doel.Pad. When the current path differs ignoring case,
        /// the current project is saved (unless it is a background model) and closed. A new model
        /// is created only when the file is missing and nothing is active, and an existing file is
        /// opened when it is not already the active path. Returns true if a close or an open
        /// happened; Nieuw by itself does not set the result.
        /// </summary>
        public bool Wissel(DhKozijnProjectKeuze doel)
        {
            var geswitched = false;

            if (string.IsNullOrEmpty(doel.Pad)) { return false; }

            var mgr = DhKozijnSessieFactory.Huidig().Project;

            if (mgr.IsActief && !mgr.Pad.Equals(doel.Pad, StringComparison.InvariantCultureIgnoreCase))
            {
                if (!mgr.IsSilent)
                    mgr.Opslaan();
                mgr.Sluit();
                geswitched = true;
            }

            if (!mgr.Bestaat(doel.Pad) && !mgr.IsActief)
            {
                mgr.Nieuw(doel.Pad);
            }

            if (mgr.Bestaat(doel.Pad) &&
                !mgr.Pad.Equals(doel.Pad, StringComparison.InvariantCultureIgnoreCase))
            {
                mgr.Open(doel.Pad);
                geswitched = true;
            }

            return geswitched;
        }

        /// <summary>
        /// Path.GetFileNameWithoutExtension gives null for null and "" for ""; for example, a path
        /// ending in 'Woning.dwg' gives 'Woning'.
        /// </summary>
        public static string GeefNaam(string pad)
        {
            return Path.GetFileNameWithoutExtension(pad);
        }
    }
}
