using LorsaLin;
using JalviRix.BouwModel;
using JalviRix.ViewModel.Events;
using DhObject;
using System.Collections.Generic;
using System.Windows;

namespace JalviRix.ObjectenLaag
{
    /// <summary>
    /// Container for all SyveNex data
    /// </summary>
    public class SyveNexObjectDocument
    {
        /// <summary>
        /// Stays null until MaakInstantie is called; the static Document and Model then throw.
        /// </summary>
        private static SyveNexObjectDocument m_Instantie;
 
        private DhObjectDocument m_Document;

        /// <summary>
        /// Replaces any earlier instance, dropping its document and type list.
        /// </summary>
        public static void MaakInstantie()
        {
            m_Instantie = new SyveNexObjectDocument();
        }

        /// <summary>
        /// The static instance of the black box
        /// </summary>
        public static SyveNexObjectDocument Instantie
        {
            get { return m_Instantie; }
        }

        // Het register met alle bouw object typen
        // Daarmee worden de BO's gemaakt
        public List<BouwObjectType> BouwObjectTypen { get; private set; }

        /// <summary>
        /// Clears document and types together so Model returns null and no stale types remain.
        /// </summary>
        public void ZetGeenDocument()
        {
            Context.Log("SyveNexObjectDocument::ZetGeenDocument: ");
            m_Document = null;
            BouwObjectTypen = null;
        }

        public void ZetDocument(DhObjectDocument document)
        {
            // Assumes the content is a DhModel; any other content type throws here.
            Context.Log("SyveNexObjectDocument::ZetDocument: " + document.BestandsNaam);
            (document.Inhoud as DhModel).Naam = "Magazijn " + document.BestandsNaam;
            this. m_Document = document;
            List<BouwObjectType> list = new List<BouwObjectType>();
            // The type list is rebuilt from the dictionary on every document change, one type per
            // returned id.
            List<int> lijstNaamID = DorviNo.AldeRenDictionary.GeefAlleBOTs();
            foreach (int structelvoorkomenID in lijstNaamID)
            {
                BouwObjectType bot = BouwObjectType.Maak(DorviNo.AldeRenDictionary.ObjectType(structelvoorkomenID));
                list.Add(bot);
            }
            // Assigned only after the full list is built, so readers never see a half-filled list.
            BouwObjectTypen = list;
        }

        //
        // The non instance properties are merely there to make the API shorter
        //
         
        /// <summary>
        /// The static 'content property' of the black box
        /// </summary>
        public static DhObjectDocument Document
        {
            get { return m_Instantie.m_Document; }
        }

        /// <summary>
        /// Returns null while no document is set, or when its content is not a DhModel.
        /// </summary>
        public static DhModel Model
        {
            get
            {
                DhModel model = null;
                if (m_Instantie.m_Document != null)
                {
                    model = m_Instantie.m_Document.Inhoud as DhModel;
                }
                return model;
            }
        }
    }

}
