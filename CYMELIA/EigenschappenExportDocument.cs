/*
 * Collects the property sets of several named items into one XML document that is built up across
 * calls and read out as UTF-8 bytes. The document and its OpbouwItems root are created by the
 * first voegSchilEigenschappenToe call that has a non-empty name and list. Each such call then
 * adds one OpbouwItem. resultaat serializes whatever has been collected, and maakLeeg drops the
 * document so the next accepted call starts a new one. Element and attribute names come from
 * EigenschappenExport.
 */
using System;
using System.Xml;
using System.Collections.Generic;
using LorsaLin;
using DhObject;

namespace CYMELIA
{
    public class EigenschappenExportDocument
    {
        /// <summary>
        /// Null until the first accepted call. mRootElement is set and reset together with it, and
        /// the append in voegSchilEigenschappenToe relies on that pairing.
        /// </summary>
        private XmlDocument mDocument;
        private XmlElement mRootElement;

        public EigenschappenExportDocument()
        {
            this.mDocument = null;
            this.mRootElement = null;
        }

        public void maakLeeg()
        {
            this.mDocument = null;
            this.mRootElement = null;
        }

        /// <summary>
        /// A null or empty schilNaam, or a null or empty map, changes nothing. volgNr and schilNaam
        /// are written unchecked as Volgnummer and Id, so a repeated name or number gives another
        /// OpbouwItem, added in call order.
        /// </summary>
        public void voegSchilEigenschappenToe(int volgNr, string schilNaam, List<DhObject.DhItemEigenschap> map)
        {
            if (schilNaam != null && schilNaam.Length > 0)
            {
                if (map != null && map.Count > 0)
                {
                    if (mDocument == null)
                    {
                        mDocument = new XmlDocument();
                        XmlDeclaration aXmlDeclaration = mDocument.CreateXmlDeclaration(EigenschappenExport.HuidigeVersie, null, null);
                        mDocument.AppendChild(aXmlDeclaration);
                        XmlComment aComment = mDocument.CreateComment(EigenschappenExport.Commentaar);
                        mDocument.AppendChild(aComment);
                        // Unlike the single export, the root here is OpbouwItems and carries the
                        // GeneriekeEigenschappen="BCB" attribute. The inner GeneriekeEigenschappen
                        // elements below get no attribute.
                        mRootElement = mDocument.CreateElement(EigenschappenExport.OpbouwItems);
                        mRootElement.SetAttribute(EigenschappenExport.Eigenschappen, EigenschappenExport.GeneriekeApplicatieNaam);
                        mDocument.AppendChild(mRootElement);
                    }

                    XmlElement oOpbouwItem = mDocument.CreateElement(EigenschappenExport.OpbouwItem);
                    oOpbouwItem.SetAttribute(EigenschappenExport.OpbouwItemID, schilNaam);
                    oOpbouwItem.SetAttribute(EigenschappenExport.OpbouwItemVolgNummer, volgNr.ToString());
                    mRootElement.AppendChild(oOpbouwItem);

                    XmlElement oEigenschappenNode = mDocument.CreateElement(EigenschappenExport.EigenschappenNode);
                    oOpbouwItem.AppendChild(oEigenschappenNode);

                    XmlElement oEigenschappenItm = mDocument.CreateElement(EigenschappenExport.Eigenschappen);
                    oEigenschappenNode.AppendChild(oEigenschappenItm);

                    List<string> LijstEigenschappen = new List<string>();

                    foreach (DhItemEigenschap oEigenschap in map)
                    {
                        if (oEigenschap != null)
                        {
                            // Only Waarde and DefaultWaarde count here. ForfaitaireWaarde is
                            // ignored, and doubles keep any comma because no conversion is made.
                            if (oEigenschap.Waarde != null || oEigenschap.DefaultWaarde != null)
                            {
                                XmlElement oEigenschapElement = mDocument.CreateElement(EigenschappenExport.Eigenschap);

                                oEigenschapElement.SetAttribute(EigenschappenExport.Naam, oEigenschap.Naam);
                                // The element is appended before its attributes are set.
                                // XmlNode.AppendChild first removes a node that is already in the
                                // tree, so the later AppendChild moves this same node to the end
                                // instead of adding a second copy.
                                oEigenschappenItm.AppendChild(oEigenschapElement);

                                // Uses the same "n" formatting as EigenschappenExport, so 1234
                                // gives "1,234.00" under en-US. Waarde is taken before
                                // DefaultWaarde.
                                if (oEigenschap.WaardeType == eItemWaardeType.DhInt)
                                {
                                    string sWaarde = "";
                                    if (oEigenschap.Waarde != null)
                                    {
                                        sWaarde = ((IFormattable)oEigenschap.Waarde).ToString("n", null);
                                    }
                                    else if (oEigenschap.DefaultWaarde != null)
                                    {
                                        sWaarde = ((IFormattable)oEigenschap.DefaultWaarde).ToString("n", null);
                                    }
                                    oEigenschapElement.SetAttribute(EigenschappenExport.Waarde, sWaarde);
                                }
                                else if (oEigenschap.Waarde != null)
                                {
                                    oEigenschapElement.SetAttribute(EigenschappenExport.Waarde, oEigenschap.Waarde.ToString());
                                }
                                else if (oEigenschap.DefaultWaarde != null)
                                {
                                    oEigenschapElement.SetAttribute(EigenschappenExport.Waarde, oEigenschap.DefaultWaarde.ToString());
                                }
                                else
                                {
                                    oEigenschapElement.SetAttribute(EigenschappenExport.Waarde, "");
                                }

                                oEigenschapElement.SetAttribute(EigenschappenExport.WaardeType, DhWaarde.TypeToString(oEigenschap.WaardeType));

                                // This writes the property's own AltijdTonen value, rather than
                                // deriving it from Classificatie as EigenschappenExport does.
                                oEigenschapElement.SetAttribute(EigenschappenExport.AltijdTonen, oEigenschap.AltijdTonen.ToString());

                                string sEenheid = oEigenschap.GeefInfo(EigenschappenExport.Eenheid);
                                oEigenschapElement.SetAttribute(EigenschappenExport.Eenheid, sEenheid);

                                if (!LijstEigenschappen.Contains(oEigenschap.Naam))
                                {
                                    oEigenschappenItm.AppendChild(oEigenschapElement);
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Returns null when no call has been accepted since construction or the last maakLeeg.
        /// Otherwise it returns the whole document so far without resetting it, so later calls keep
        /// extending the same document.
        /// </summary>
        public byte[] resultaat()
        {
            byte[] result = null;
            if (mDocument != null && mDocument.OuterXml != null)
            {
                result = new System.Text.UTF8Encoding().GetBytes(mDocument.OuterXml);
            }

            return result;
        }
    }
}
