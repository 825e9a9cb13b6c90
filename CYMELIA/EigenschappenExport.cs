/*
 * Builds an XML document that lists item properties under a fixed BCB structure and returns it
 * either as an XmlDocument or as UTF-8 bytes. The string constants fix every element and attribute
 * name. The public getters expose those names so that EigenschappenExportDocument writes the same
 * vocabulary. MaakEigenschappenXml only wraps MaakEigenschappenXmlbestand, which merges the tuple
 * properties into the plain list and writes one Eigenschap element for each property that carries
 * some value. No state is kept between calls.
 */
using System;
using System.Xml;
using System.Collections.Generic;
using LorsaLin;
using DhObject;
using DhGebouwModel;

namespace CYMELIA
{
    public static class EigenschappenExport
    {
        private const string cVerouderdeSignatuur = "Geschiedenis";
        private const string cSignatuur = "Zg@CYMELIA";
        private const string cHuidigeVersie = "1.0";
        private const string cCommentaar = "BCB XML bestand met BCB eigenschappen";
        private const string cEigenschappenNode = "Eigenschappen";
        private const string cApplicatieEigenschappen = "ApplicatieEigenschappen";
        private const string cGeneriekeApplicatieNaam = "BCB";
        private const string cEigenschappen = "GeneriekeEigenschappen";
        private const string cEigenschap = "Eigenschap";
        private const string cOpbouwItems = "OpbouwItems";
        private const string cOpbouwItem = "OpbouwItem";
        private const string cOpbouwItemID = "Id";
        private const string cOpbouwItemVolgNummer = "Volgnummer";
        private const string cNaam = "Naam";
        private const string cWaarde = "Waarde";
        private const string cWaardeType = "WaardeType";
        private const string cEenheid = "Eenheid";
        private const string cAltijdTonen = "AltijdTonen";

        /// <summary>
        /// These getters return the same constants used below, so renaming a constant changes the
        /// names in both this export and EigenschappenExportDocument.
        /// </summary>
        public static string HuidigeVersie { get { return cHuidigeVersie; } }

        public static string Commentaar { get { return cCommentaar; } }

        public static string EigenschappenNode { get { return cEigenschappenNode; } }

        public static string GeneriekeApplicatieNaam { get { return cGeneriekeApplicatieNaam; } }

        public static string Eigenschappen { get { return cEigenschappen; } }

        public static string Eigenschap { get { return cEigenschap; } }

        public static string OpbouwItems { get { return cOpbouwItems; } }

        public static string OpbouwItem { get { return cOpbouwItem; } }

        public static string OpbouwItemID { get { return cOpbouwItemID; } }

        public static string OpbouwItemVolgNummer { get { return cOpbouwItemVolgNummer; } }
        public static string Naam { get { return cNaam; } }

        public static string Waarde { get { return cWaarde; } }

        public static string WaardeType { get { return cWaardeType; } }

        public static string Eenheid { get { return cEenheid; } }

        public static string AltijdTonen { get { return cAltijdTonen; } }

        /// <summary>
        /// Serializes OuterXml with a UTF8Encoding, whose GetBytes writes no byte-order mark. The
        /// declaration has no encoding attribute, so readers fall back to the XML default of UTF-8.
        /// The result is null only when OuterXml is null.
        /// </summary>
        public static byte[] MaakEigenschappenXml(List<DhItemEigenschap> EigItms, List<Tuple<Guid, DhItemEigenschap>> MateriaalIdEigItems)
        {

            XmlDocument oDocument = MaakEigenschappenXmlbestand(EigItms, MateriaalIdEigItems);
            byte[] result = null;
            if (oDocument.OuterXml != null)
            {
                result = new System.Text.UTF8Encoding().GetBytes(oDocument.OuterXml);
            }

            return result;
        }

        /// <summary>
        /// The caller's EigItms list is changed in place: the Item2 of each tuple is added to it
        /// and the Guid is dropped. After the call EigItms holds both sets, and passing the same
        /// list again adds the tuple items once more. A null EigItms or null MateriaalIdEigItems
        /// raises a NullReferenceException.
        /// </summary>
        public static XmlDocument MaakEigenschappenXmlbestand(List<DhItemEigenschap> EigItms, List<Tuple<Guid, DhItemEigenschap>> MateriaalIdEigItems)
        {
            XmlDocument oDocument = new XmlDocument();


            // Version 1.0 with no encoding and no standalone attribute.
            XmlDeclaration aXmlDeclaration = oDocument.CreateXmlDeclaration(cHuidigeVersie, null, null);
            oDocument.AppendChild(aXmlDeclaration);

            XmlComment aComment = oDocument.CreateComment(cCommentaar);
            oDocument.AppendChild(aComment);

            // Eigenschappen is the root, and every property goes into its single
            // GeneriekeEigenschappen child, whose attribute of the same name is set to BCB.
            XmlElement oEigenschappenNode = oDocument.CreateElement(cEigenschappenNode);
            oDocument.AppendChild(oEigenschappenNode);

            List<string> LijstEigenschappen = new List<string>();

            XmlElement oEigenschappenItm = oDocument.CreateElement(cEigenschappen);
            oEigenschappenItm.SetAttribute(cEigenschappen, cGeneriekeApplicatieNaam);
            oEigenschappenNode.AppendChild(oEigenschappenItm);

            // Tuple items land after the existing EigItms entries, so they are written after them
            // in the output.
            for(int i = 0; i < MateriaalIdEigItems.Count; i++)
            {
                Tuple<Guid, DhItemEigenschap> oTup = MateriaalIdEigItems[i];

                EigItms.Add(oTup.Item2);
            }
            foreach (DhItemEigenschap oEigenschap in EigItms)
            {
                // A null entry yields no element, and so does an entry whose Waarde, DefaultWaarde
                // and ForfaitaireWaarde are all null.
                if (oEigenschap != null)
                {
                    if (oEigenschap.Waarde != null || oEigenschap.DefaultWaarde != null || oEigenschap.ForfaitaireWaarde != null)
                    {
                        XmlElement oEigenschapElement = oDocument.CreateElement(cEigenschap);
                        oEigenschapElement.SetAttribute(cNaam, oEigenschap.Naam);

                        // Integers use the "n" format with the current culture, since the provider
                        // is null, which adds group separators and the culture's decimal digits:
                        // 1234 becomes "1,234.00" under en-US. ForfaitaireWaarde is not consulted
                        // here, so an int property that has only that value gets an empty Waarde.
                        // The cast throws InvalidCastException if the value is not IFormattable.
                        if(oEigenschap.WaardeType == eItemWaardeType.DhInt)
                        {
                            string sWaarde = "";
                            if(oEigenschap.Waarde != null)
                            {
                                sWaarde = ((IFormattable)oEigenschap.Waarde).ToString("n", null);
                            }
                            else if(oEigenschap.DefaultWaarde != null)
                            {
                                sWaarde = ((IFormattable)oEigenschap.DefaultWaarde).ToString("n", null);
                            }
                            oEigenschapElement.SetAttribute(cWaarde, sWaarde);                            
                        }
                        else
                        {
                            // Other types take the ToString of the first non-null of Waarde,
                            // DefaultWaarde and ForfaitaireWaarde, in that order.
                            string sWaarde = "";

                            if (oEigenschap.Waarde != null)
                            {
                                sWaarde = oEigenschap.Waarde.ToString();
                            }
                            else if (oEigenschap.DefaultWaarde != null)
                            {
                                sWaarde = oEigenschap.DefaultWaarde.ToString();
                            }
                            else if (oEigenschap.ForfaitaireWaarde != null)
                            {
                                sWaarde = oEigenschap.ForfaitaireWaarde.ToString();
                            }
                            else
                            {                                
                                sWaarde = "";
                            }
                            // Als het een getal is, dan conversie van eventuele komma naar een punt. 
                            if (oEigenschap.WaardeType == LorsaLin.eItemWaardeType.DhDouble)
                            {
                                // Only commas are replaced, so "3,5" becomes "3.5"; no other type
                                // gets this conversion.
                                sWaarde = sWaarde.Replace(',', '.');
                            }
                            oEigenschapElement.SetAttribute(cWaarde, sWaarde);
                        }

                        
                        oEigenschapElement.SetAttribute(cWaardeType, DhWaarde.TypeToString(oEigenschap.WaardeType));

                        // In de eigenschappenxml mag run-time (!) 'dynamische informatie' als Altijdtonen meegegeven worden. 
                        // Hier is het 'statische' Altijd tonen niet relevant (zelfs lastig vanwege de null-waarde). 
                        bool bAltijdTonen = true;
                        // The result is true only when Classificatie exists and its
                        // DhFaseUitvoering flag is set; a null Classificatie gives false.
                        // bool.ToString writes "True" or "False".
                        if ((oEigenschap.Classificatie == null) || (!oEigenschap.Classificatie[eItemClassificatieType.DhFaseUitvoering]))
                        {
                            bAltijdTonen = false;
                        }
                        oEigenschapElement.SetAttribute(cAltijdTonen, bAltijdTonen.ToString()); 
                        // The unit is read through GeefInfo with the key "Eenheid", the same
                        // string that names the attribute.
                        string sEenheid = oEigenschap.GeefInfo(cEenheid);
                        oEigenschapElement.SetAttribute(cEenheid, sEenheid);


                        if (!LijstEigenschappen.Contains(oEigenschap.Naam))
                        {
                            oEigenschappenItm.AppendChild(oEigenschapElement);
                        }
                    }
                }
            }

            return oDocument;
        }
    }
}
