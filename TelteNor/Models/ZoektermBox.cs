/*
 * Keeps the candidate lists behind a search-term box in step with a ZoekController, and turns a
 * chosen term into a selection on that controller. Initaliseer must be called first: it stores the
 * controller and subscribes to its Update event and to the static classification-change event, and
 * both events rebuild the candidate buffers through Ververs. VulTermen asks the controller for
 * terms that match the typed input, using those buffers, and keeps the list. KiesTerm scans that
 * list, so VulTermen must run before KiesTerm. A separate list of earlier inputs mirrors the
 * controller's undo list, so the previous input can be restored when a step is undone.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace TelteNor.Models
{
    public class ZoekTermBox
    {
        #region properties

        /// <summary>
        /// Set by Initaliseer; every other method uses it without a null check.
        /// </summary>
        private CYMELIA.ZoekController mController;
        /// <summary>
        /// The last result of VulTermen. KiesTerm reads it and may shrink it to the chosen term.
        /// </summary>
        private List<CYMELIA.TermenTabel.TermenListItem> mTermenLijst;
        #endregion

        /// <summary>
        /// The input belonging to the current undo step. In this class it is set only from
        /// Controller_Update.
        /// </summary>
        private string VorigeInvoer {get;set;}

        /// <summary>
        /// Holds one earlier input per undo step and is kept at the same length as the controller's
        /// UndoLijst.
        /// </summary>
        private List<string> ZoektermUndoLijst = new List<string>();

        #region daadwerkelijke methods
        public void Initaliseer(CYMELIA.ZoekController Controller)
        {
            mController = Controller;
            // Handlers are added each time Initaliseer runs, and the static event keeps this
            // object referenced for as long as it stays subscribed.
            mController.Update += new CYMELIA.ZoekController.UpdateEventHandler(Controller_Update);
            CYMELIA.ResultaatController.ActieveClassificatieVeranderd += new EventHandler(ResultaatController_ActieveClassificatieVeranderd);
        }

        /// <summary>
        /// Haalt de zoekterm op en het herstelt deze als de status veranderd is.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="Level"></param>
        private void Controller_Update(object sender, int Level)
        {
            //indien er een status is toegevoegd (of gedeletet) dan zal dit betekent kunnen worde dat er ook een
            //nieuwe zoekterm moet worden opgehaald. Zo niet, dan wordt de oude zoekterm hersteld.
            if (mController.UndoLijst.Count > this.ZoektermUndoLijst.Count)
            {
                // When the controller's list has grown, one entry is pushed: the current previous
                // input, or the first undo entry's term when there is none yet.
                if (String.IsNullOrEmpty(this.VorigeInvoer))
                {
                    this.VorigeInvoer = mController.UndoLijst[0].Term;
                }

                this.ZoektermUndoLijst.Add(this.VorigeInvoer);
            }
            else if (mController.UndoLijst.Count < this.ZoektermUndoLijst.Count)
            {
                // When it has shrunk, the entry at the new controller count becomes the previous
                // input and is removed. For example, local length 3 and controller length 2 take
                // entry 2. If the list ends up empty, the previous input is cleared.
                this.VorigeInvoer = this.ZoektermUndoLijst[mController.UndoLijst.Count];
                this.ZoektermUndoLijst.RemoveAt(mController.UndoLijst.Count);

                if (this.ZoektermUndoLijst.Count == 0)
                {
                    this.VorigeInvoer = String.Empty;
                }
            }

            // The buffers are rebuilt after every update, whether the lengths changed or not.
            this.Ververs();
        }

        /// <summary>
        /// Vermits de ZoekBox afhankelijk is van dit control zal menu na het weizigen van de actieve
        /// classificatie(s) een herlaod hebben nodig.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void ResultaatController_ActieveClassificatieVeranderd(object sender, EventArgs e)
        {
            this.Ververs();
        }

        internal void Ververs()
        {
            // Works on a copy of the static tree list, drops the types with a negative order
            // index, and passes only the IDs of the rest to the controller.
            List<CYMELIA.BOTInfo> BOTDOT = new List<CYMELIA.BOTInfo>(CYMELIA.BOTInfo.BOTDOTDOBoom);
            BOTDOT.RemoveAll(delegate(CYMELIA.BOTInfo PredBOT) { return CYMELIA.ZoekController.NaarVolgordeIndex(PredBOT) < 0; });

            List<Guid> tmpIDs = BOTDOT.ConvertAll<Guid>(delegate(CYMELIA.BOTInfo ConvBOT) { return ConvBOT.ID; });
            int tmpCount = 0;
            List<CYMELIA.EBOVerzInfo> tmpEBOVerzs = null;
            // If fetching the active EBOs throws or returns null, the method stops and the buffers
            // keep their previous contents.
            try
            {
                tmpEBOVerzs = this.mController.GeefActieveEBOs(tmpIDs);
            }
            catch (Exception)
            {
                return;
            }
            if (tmpEBOVerzs == null)
                return;
            foreach (CYMELIA.EBOVerzInfo ei in tmpEBOVerzs)
            {
                tmpCount += ei.Count;
            }
            // DO buffer: the active DOs, plus DOs of active EBOs that are not yet in it (checked
            // with Contains), minus the DOs already selected.
            mDOBuffer = this.mController.GeefActieveDOs(tmpIDs);

            List<CYMELIA.DOInfo> tmpTotal = this.mController.GeefDOsActieveEBOs();
            if (tmpTotal.Count > 0)
                mDOBuffer.AddRange(tmpTotal.Where(d => !mDOBuffer.Contains(d)).ToList());

            List<CYMELIA.DOInfo> tmpDOs = this.mController.GeefGeselecteerdeDOs();
            foreach (CYMELIA.DOInfo d in tmpDOs)
            {
                mDOBuffer.Remove(d);
            }


            // Property buffer: the active properties minus the selected ones, so chosen properties
            // are not offered again.
            mEigBuffer = this.mController.GeefActieveEigs(tmpIDs);

            List<CYMELIA.EigInfo> tmpEigs = this.mController.GeefGeselecteerdeEigs();
            foreach (CYMELIA.EigInfo e in tmpEigs)
            {
                mEigBuffer.Remove(e);
            }

            // A new list receives the active companies, so later changes to the buffer do not
            // touch the collection the controller returned.
            mBedrBuffer = new List<CYMELIA.BedrInfo>();
            mBedrBuffer.AddRange(this.mController.GeefActieveBedrs());
        }

        public List<CYMELIA.TermenTabel.TermenListItem> VulTermen(String Invoer)
        {
            // The three buffers must already be filled by Ververs; before that they are empty
            // lists.
            mTermenLijst = mController.GeefTermen(Invoer, mDOBuffer, mEigBuffer, mBedrBuffer,false);
            return mTermenLijst;
        }

        public void KiesTerm(CYMELIA.TermenTabel.TermenListItem Geselecteerd)
        {
            #region aantonen onvolledige eigenschappen
            List<CYMELIA.EigInfo> tmpOnvolledigeEigenschappen = new List<CYMELIA.EigInfo>();
            foreach (CYMELIA.TermenTabel.TermenListItem vTT in mTermenLijst)
            {
                if (vTT is CYMELIA.TermenTabel.EigTermenListItem)
                {
                    foreach (CYMELIA.EigInfo ei in (vTT as CYMELIA.TermenTabel.EigTermenListItem).Eigs)
                    {
                        if (!ei.Geldig)
                            tmpOnvolledigeEigenschappen.Add(ei);
                    }
                }
            }
            #endregion aantonen onvolledige eigenschappen
            if (Geselecteerd is CYMELIA.TermenTabel.DOTermenListItem)
            {
                List<CYMELIA.DOSel> dosel = new List<CYMELIA.DOSel>();
                List<CYMELIA.DOInfo> tmpDOs = new List<CYMELIA.DOInfo>();

                // Only buffered DOs that are also listed on the term are taken, in buffer order.
                // Together they form one DOSel with the term text and the controller's negation
                // flag.
                List<CYMELIA.DOInfo> Onderliggende = (from x in mDOBuffer where (Geselecteerd as CYMELIA.TermenTabel.DOTermenListItem).DOs.Contains(x) select x).ToList();
                tmpDOs.AddRange(Onderliggende);

                CYMELIA.DOSel doselitem = new CYMELIA.DOSel(tmpDOs, Geselecteerd.Term, mController.IsSelectieNegatief);

                dosel.Add(doselitem); 
                foreach (CYMELIA.DOSel tmpdos in dosel)
                {
                    // If that selection contains production-company DOs, the company list is
                    // narrowed to the first active company linked to the first such DO. If no
                    // company matches, the list is left unchanged.
                    List<CYMELIA.DOInfo> tmpBedrijfsdos = (from DO in tmpdos.DOs where DO.DOT.KlasseEnum == DorviNo.DhDbKlasseEnum.BDO_PRODUCTIE_CODE select DO).ToList();
                    if (tmpBedrijfsdos.Count>0)
                    {
                        //er moet een bedrijf worden gekozen
                        List<CYMELIA.BedrInfo> tmpBedrijven = (from b in mController.GeefActieveBedrs() where (from d in b.DOIDs where d == tmpBedrijfsdos[0].ID select d).Count() > 0 select b).ToList();
                        if (tmpBedrijven.Count > 0)
                        {
                            List<CYMELIA.BedrInfo> tmpList2 = new List<CYMELIA.BedrInfo>();
                            tmpList2.Add(tmpBedrijven[0]);
                            mController.BedrLijst = new System.Collections.ObjectModel.ReadOnlyCollection<CYMELIA.BedrInfo>(tmpList2);
                        }
                        
                        //nu geselecteerde term leeghalen en nieuwe term maken
                        if (Geselecteerd is CYMELIA.TermenTabel.BedrijfsDOTermenListItem)
                        {
                            // A company-specific term replaces the whole term list, so only the
                            // term itself is left.
                            mTermenLijst.Clear();
                            mTermenLijst.Add(Geselecteerd);
                        }


                    }
                }

                // The selection is applied once, after the company list has been set.
                mController.SelecteerDOs(dosel);
            }
            else if (Geselecteerd is CYMELIA.TermenTabel.EigTermenListItem)
            {
                List<CYMELIA.EigInfo> tmpEigs = new List<CYMELIA.EigInfo>();
                // Only the term's valid properties are collected.
                foreach (CYMELIA.EigInfo ei in (Geselecteerd as CYMELIA.TermenTabel.EigTermenListItem).Eigs)
                {
                    if (ei.Geldig)
                        tmpEigs.Add(ei);
                }

                if (mController.IsStandaardZoekController)
                {
                    // For the standard controller, the collection is narrowed to properties whose
                    // type is at distance zero. If that leaves none, all valid properties are
                    // taken again.
                    tmpEigs.RemoveAll(delegate(CYMELIA.EigInfo PredEig) { return !mController.GeefBOTsMetAfstandZero().Contains(PredEig.DOT.BOT); });
                    if (tmpEigs.Count == 0)
                    {
                        foreach (CYMELIA.EigInfo ei in (Geselecteerd as CYMELIA.TermenTabel.EigTermenListItem).Eigs)
                        {
                            if (ei.Geldig)
                                tmpEigs.Add(ei);
                        }
                    }
                }
            }
            else if (Geselecteerd is CYMELIA.TermenTabel.LegacyWizardTermenListItem)
            {
            }
            else if (Geselecteerd is CYMELIA.TermenTabel.NLSfBCodeTermenListItem)
            {
                // An NLSfB term selects its code directly on the controller.
                String tmpNLSfBCode = (Geselecteerd as CYMELIA.TermenTabel.NLSfBCodeTermenListItem).NLSfBInfo.Code;
                mController.SelecteerNLSfBCode(tmpNLSfBCode);
            }
            else if (Geselecteerd is CYMELIA.TermenTabel.WzTermenListItem)
            {
            }
            else
            {
                // Any other term type throws, and so does a null term, because every is test fails
                // on null.
                throw new CYMELIA.CYMELIAException("Onbekend item type");
            }
        }


        
        
        #endregion

        /// <summary>
        /// Candidate buffers rebuilt by Ververs and passed to GeefTermen. KiesTerm picks its DOs
        /// from mDOBuffer.
        /// </summary>
        private List<CYMELIA.DOInfo> mDOBuffer = new List<CYMELIA.DOInfo>();
        private List<CYMELIA.EigInfo> mEigBuffer = new List<CYMELIA.EigInfo>();
        private List<CYMELIA.BedrInfo> mBedrBuffer = new List<CYMELIA.BedrInfo>();

        private List<ZoekResultaatItem> mZoekResultaaten = new List<ZoekResultaatItem>();


    }
}
