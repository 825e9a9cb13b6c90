/*
 * Stores a nullable date as attributes on an element: a flag named after the key plus Aanwezig
 * and, when a date is set, separate year, month and day numbers. The time of day is dropped, so a
 * date that is read back comes out at midnight.
 */
using System;
using LorsaLin;
using System.Xml;

namespace DhProductPagina
{
    class DhPPXmlDatum
    {
        internal static void XmlWriteDatum(XmlElement XElem, string sleutel, DateTime? datum)
        {
            DhXml.XmlWriteAttribute(XElem, sleutel + "Aanwezig", datum.HasValue);
            if (datum.HasValue)
            {
                DhXml.XmlWriteAttribute(XElem, sleutel + "Jaar", datum.Value.Year);
                DhXml.XmlWriteAttribute(XElem, sleutel + "Maand", datum.Value.Month);
                DhXml.XmlWriteAttribute(XElem, sleutel + "Dag", datum.Value.Day);
            }
        }
        internal static DateTime? XmlReadDatum(XmlElement XElem, string sleutel, string klassenaam)
        {

            if (DhXml.XmlReadBool(XElem, sleutel + "Aanwezig", klassenaam))
            {
                var jaar = DhXml.XmlReadInt(XElem, sleutel + "Jaar", klassenaam);
                var maand = DhXml.XmlReadInt(XElem, sleutel + "Maand", klassenaam);
                var dag = DhXml.XmlReadInt(XElem, sleutel + "Dag", klassenaam);
                // Throws ArgumentOutOfRangeException when the stored numbers form no valid date,
                // such as month 13.
                return new DateTime(jaar, maand, dag);
            }
            return null;
        }

    }
}
