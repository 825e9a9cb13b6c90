/*
 * View model for the shell wizard that wraps a SchillenData built for the chosen shell kind and
 * passes its lookups through. Each lookup method fills a dictionary supplied by the caller and
 * returns true whatever the data layer does. The shell kind is also kept in a static field, so the
 * static GeefHelpNummer reflects the most recently constructed view model. None of the members
 * here call OnPropertyChanged.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using LantaLio;

namespace DalleNex
{
    public class SchillenViewModel : INotifyPropertyChanged
    {
        public SchillenData m_Data;
        public Dictionary<int, string> m_AlleToepassingen;
        private Dictionary<int, string> m_BKToepassing = new Dictionary<int, string>();
        /// <summary>
        /// Static, so every view model overwrites it and it is shared across windows.
        /// </summary>
        public static WatVoorSchillen WatVoorSchillen;

        public SchillenViewModel(WatVoorSchillen Wat)
        {
            m_Data = new SchillenData(Wat);

            WatVoorSchillen = Wat;
            m_AlleToepassingen = new Dictionary<int, string>();
            // The full list of applications is loaded once, at construction, into
            // m_AlleToepassingen.
            VulBKToepassingen();
        }

        private void VulBKToepassingen()
        {
            m_Data.GeefAlleToepassingen(m_AlleToepassingen);
        }

        /// <summary>
        /// Results go into the caller's dictionary; the true return carries no success information.
        /// </summary>
        public bool GeefBasisTypesBijToepasingenIndex(int Index, Dictionary<int, string> BasisTypes)
        {
            m_Data.GeefBasisTypesBijToepasingenIndex(Index, BasisTypes);
            return true;
        }

        public bool GeefCategorieenBijToepassingEnBasisType(int tpIndex, int btIndex, Dictionary<int, string> Catogerieen)
        {
            m_Data.GeefCategorieenBijToepassingEnBasisType(tpIndex, btIndex, Catogerieen);
            return true;
        }

        public bool GeefKenmerkenBijToepassingBasisTypeEnCat(int tpIndex, int btIndex, int ctIndex, Dictionary<int, string> Kenmerken)
        {
            m_Data.GeefKenmerkenBijToepassingBasisTypeEnCat(tpIndex, btIndex, ctIndex, Kenmerken);
            return true;
        }

        public List<Opbouw_ListviewData> GeefOpbouwListViewData()
        {
            return m_Data.GeefOpbouwListViewData();
        }

        /// <summary>
        /// Fixed start indices regardless of the data: application 1, base type 1, category 0,
        /// feature 2.
        /// </summary>
        public void GeefInitieleListBoxSelecties(out int IndexToepassing, out int IndexBasistype, out int IndexCategorie, out int IndexKenmerk)
        {
            IndexToepassing = 1;
            IndexBasistype = 1;
            IndexCategorie = 0;
            IndexKenmerk = 2;
        }

        /// <summary>
        /// Plafonds maps to 28, Vloeren to 27, and Wanden or any other kind to 26.
        /// </summary>
        public static int GeefHelpNummer(int blzNr)
        {
            int HlpNummer = 26;
            switch (WatVoorSchillen)
            {
                case WatVoorSchillen.Plafonds:
                    HlpNummer = 28;
                    break;
                case WatVoorSchillen.Vloeren:
                    HlpNummer = 27;
                    break;
                case WatVoorSchillen.Wanden:
                    HlpNummer = 26;
                    break;
                default:
                    HlpNummer = 26;
                    break;
            }

            return HlpNummer;
        }

        public event PropertyChangedEventHandler PropertyChanged;

        protected virtual void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
