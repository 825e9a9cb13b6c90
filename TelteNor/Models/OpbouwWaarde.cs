/*
 * Holds one editable build-up value and the candidate instances that can replace it. Initaliseer
 * creates an instance for each EBO to get its name, sorts the names and publishes them in
 * BereikWaardenLijst. GeefBewerkbareOpbouwWaarde creates the search and result controllers for a
 * branch and returns the active EBO sets, sorted. ZetInstantie needs those controllers and the
 * branch stored by Initaliseer: it builds the selected instance, clears defaults, assigns the
 * instance to the branch and closes the session. So each ZetInstantie call must come after a fresh
 * GeefBewerkbareOpbouwWaarde call.
 */
namespace TelteNor.Models
{
    using TelteNor.Helpers;
    using CYMELIA;
    using DhGebouwModel;
    using DhObject;
    using System;
    using System.Collections.Generic;

    public class OpbouwWaarde
    {
        /// <summary>
        /// Created by GeefBewerkbareOpbouwWaarde and set back to null by ZetInstantie.
        /// </summary>
        private ZoekController mOpbouwkeuzeZkCntrllr;
        private ResultaatController OpbouwkeuzeRsCntrllr;

        public OpbouwWaarde()
        {
        }

        public void Initaliseer(List<EBOVerzInfo> ebos, OpbouwboomController.OpbouwTak OpbouwWaarde)
        {
            this.Naam = OpbouwWaarde.OpbouwItm.Naam;
            this.EditWaarde = OpbouwWaarde.ItemwaardeToString;
            this.EBOS = ebos;
            this.EBONaamLijst = new List<EBONaam>();
            this.BereikWaardenLijst = new List<string>();
            foreach (EBOVerzInfo info in this.EBOS)
            {
                // Sets whose maximum or minimum popularity equals 0x5a add no names to the lists.
                if ((info.MaxPopulariteit != 0x5a) && (info.MinPopulariteit != 0x5a))
                {
                    foreach (EBOVerzInfo.EBOInfo info2 in info.EBOs)
                    {
                        DhInstantie instantie = InstantieManager.MaakInstantie(Zoektocht.Model, info2);
                        this.EBONaamLijst.Add(new EBONaam(instantie.Naam, info2.ToString()));
                    }
                }
            }
            // BereikWaardenLijst is filled after the sort, so index i in it matches
            // EBONaamLijst[i], which EBOstring relies on.
            this.EBONaamLijst.Sort(new SorteerEBonamen());
            foreach (EBONaam name in this.EBONaamLijst)
            {
                this.BereikWaardenLijst.Add(name.InstantieNaam);
            }
            this.Opbouw = OpbouwWaarde;
        }

        /// <summary>
        /// Maps a position in BereikWaardenLijst back to its EBO string, or returns an empty string
        /// when i is at or past the end.
        /// </summary>
        public string EBOstring(int i)
        {
            return (!(i >= this.EBONaamLijst.Count) ? this.EBONaamLijst[i].EboNaam : "");
        }

        public List<EBOVerzInfo> GeefBewerkbareOpbouwWaarde(OpbouwboomController.OpbouwTak Opbouw)
        {
            _ = SessieHelper.ZoekSessie.ResultController;
            List<DOSel> dOSels = new List<DOSel>();
            this.Opbouwinstantie = Opbouw.Instantie;
            this.OpbouwkeuzeRsCntrllr = new ResultaatController();
            this.OpbouwkeuzeRsCntrllr.WisOudeProjectInstanties = true;
            // The controller starts with an empty DOSel list for the branch's DO and item object.
            this.mOpbouwkeuzeZkCntrllr = new ZoekController(Opbouw.OpbouwDO.ID, Opbouw.OpbouwItm.ObjectId, dOSels, true);
            List<Guid> bOTs = new List<Guid>();
            List<BOTInfo> source = new List<BOTInfo>();
            // A standard controller searches the whole BOT tree and a build-up controller only the
            // BOTs of its active EBOs. If it is neither, source stays empty and an empty BOT list
            // is passed on.
            if (this.mOpbouwkeuzeZkCntrllr.IsStandaardZoekController)
            {
                source = BOTInfo.BOTDOTDOBoom;
            }
            else if (this.mOpbouwkeuzeZkCntrllr.IsOpbouwZoekController)
            {
                source = this.mOpbouwkeuzeZkCntrllr.GeefBOTsVanActieveEBOs();
            }
            bOTs = source.ConvertAll<Guid>(ConvBOT => ConvBOT.ID);
            List<EBOVerzInfo> lijst = this.mOpbouwkeuzeZkCntrllr.GeefActieveEBOs(bOTs);
            this.mOpbouwkeuzeZkCntrllr.Sorteer(lijst);
            return lijst;
        }

        /// <summary>
        /// Depth-first search below tak. When the needle is found, defaults are removed on every
        /// branch from tak's child down to the matching branch, but not on tak itself. The search
        /// stops at the first match.
        /// </summary>
        private bool ResetDefaultInstantiesZoekInstantie(DhInstantie needle, OpbouwboomController.OpbouwTak tak)
        {
            foreach (OpbouwboomController.OpbouwTak tak2 in tak.InstantieOpbouwItms)
            {
                bool flag = tak2.Instantie == needle;
                if (!flag && this.ResetDefaultInstantiesZoekInstantie(needle, tak2))
                {
                    flag = true;
                }
                if (flag)
                {
                    tak2.OpbouwItm.VerwijderDefaults();
                    return true;
                }
            }
            return false;
        }

        private void ResetDefaultInstanties(DhItem EigItm)
        {
            // If the item's grandparent is not an instance, item is null and the search matches
            // branches whose Instance is null.
            DhInstantie item = EigItm.Ouder.Ouder as DhInstantie;
            if ((this.Opbouw != null) && (item != this.Opbouw.Instantie))
            {
                this.ResetDefaultInstantiesZoekInstantie(item, this.Opbouw);
            }
        }

        public DhInstantie ZetInstantie(string waarde)
        {
            DhInstantiesModel projectMagazijn = Zoektocht.ProjectMagazijn;
            Guid FiatteerderID = this.mOpbouwkeuzeZkCntrllr.GeefFiatteerderVanEbo(this.mOpbouwkeuzeZkCntrllr.EBOSelectie.EBOID);
            List<DOSel> dOSels = new List<DOSel>();
            // Only the DOSel entries in the undo list are passed on to instance creation.
            foreach (ISel sel in this.mOpbouwkeuzeZkCntrllr.UndoLijst)
            {
                if (sel is DOSel)
                {
                    dOSels.Add((DOSel)sel);
                }
            }
            DhInstantie instantie = InstantieManager.MaakInstantie(Zoektocht.Model, this.mOpbouwkeuzeZkCntrllr.EBOSelectie, projectMagazijn, FiatteerderID, dOSels, this.Opbouwinstantie, null, null);
            // The branch's current instance is removed first if it is a default instance, before
            // the new one replaces it.
            if ((this.Opbouw.Instantie != null) && InstantieManager.IsDefaultInstantie(this.Opbouw.OpbouwItm, this.Opbouw.Instantie))
            {
                InstantieManager.VerwijderDefaultInstantie(this.Opbouw.OpbouwItm, this.Opbouw.Instantie);
            }
            this.ResetDefaultInstanties(this.Opbouw.OpbouwItm);
            this.OpbouwkeuzeRsCntrllr.Set(instantie, (ZoekuitkomstInfo)null);
            // Returns the instance that the branch reports back, which need not be the one created
            // above.
            DhInstantie instantie2 = this.Opbouw.ZetInstantie(instantie, false, true);
            // After this, the controllers are null, so a second call fails until
            // GeefBewerkbareOpbouwWaarde runs again.
            this.mOpbouwkeuzeZkCntrllr.SluitSessie();
            this.mOpbouwkeuzeZkCntrllr = null;
            this.OpbouwkeuzeRsCntrllr = null;
            return instantie2;
        }

        /// <summary>
        /// Makes an instance for each EBO until one's name equals keuze, and returns null when none
        /// matches. Unlike Initaliseer, this scan does not skip the 0x5a sets.
        /// </summary>
        public DhInstantie Opbouwkeuze(string keuze)
        {
            DhInstantie instantie = null;
            foreach (EBOVerzInfo info in this.EBOS)
            {
                foreach (EBOVerzInfo.EBOInfo info2 in info.EBOs)
                {
                    DhInstantie instantie2 = InstantieManager.MaakInstantie(Zoektocht.Model, info2);
                    if (instantie2.Naam == keuze)
                    {
                        return instantie2;
                    }
                }
            }
            return instantie;
        }

        public string Naam { get; private set; }

        public string EditWaarde { get; private set; }

        public OpbouwboomController.OpbouwTak Opbouw { get; private set; }

        /// <summary>
        /// Null before GeefBewerkbareOpbouwWaarde and after ZetInstantie.
        /// </summary>
        public ZoekController OpbouwkeuzeZkCntrllr =>
            this.mOpbouwkeuzeZkCntrllr;

        public DhModel InstantieModel { get; set; }

        public DhInstantie Opbouwinstantie { get; set; }

        public bool btnOKEnabled { get; set; }

        public List<string> BereikWaardenLijst { get; private set; }

        public List<EBOVerzInfo> EBOS { get; private set; }

        public List<EBONaam> EBONaamLijst { get; private set; }
    }
}
