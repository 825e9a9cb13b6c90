/*
 * Reads a block definition back from an XML file, expecting a BlokDefinitie element that holds
 * StramienId, DefinitieBestandsnaam and Stramien children. The stramien is rebuilt from the
 * Stramien element's first child and placed in a new magazijn, which is handed, together with the
 * id, file name and woning, to the BlokDefinitie constructor.
 */
namespace CylaZo.Serializatie
{
    using CylaZo.BlokDefinitie;

    using System;
    using System.Xml;

    using DhStramien;

    using Stramien = DhStramien.DhStramienObject;
    using System.IO;

    public class BlokDefinitieDeserializer
    {
        public static CylaZo.BlokDefinitie.BlokDefinitie DeserializeBlokDefinitie(string bestandsnaam, Woning woningDefinitie)
        {
            // A missing file gives null instead of an exception, so callers must check the result.
            if (!File.Exists(bestandsnaam))
                return null;

            var xmlDoc = new XmlDocument();
            // With no resolver, XmlDocument does not fetch external DTDs or entities referenced by
            // the file.
            xmlDoc.XmlResolver = null;
            xmlDoc.Load(bestandsnaam);
            XmlNode blokdefinitieNode = xmlDoc.SelectSingleNode("//BlokDefinitie");
            // A missing child element makes InnerText fail on null, and text that is not a GUID
            // makes the Guid constructor throw FormatException.
            Guid stramienId = new Guid(blokdefinitieNode.SelectSingleNode("StramienId").InnerText);
            string bestandnaam = blokdefinitieNode.SelectSingleNode("DefinitieBestandsnaam").InnerText;

            var stramien = new Stramien();
            // Only the first child of Stramien is read, because the stramien's own XML sits one
            // level below that element.
            stramien.XmlRead(blokdefinitieNode.SelectSingleNode("Stramien").FirstChild);
            var stramienMagazijn = new DhStramienMagazijn();
            // Each call builds a separate magazijn that holds just this one stramien.
            stramienMagazijn.VoegStramienToe(stramien);

            return new CylaZo.BlokDefinitie.BlokDefinitie(stramienMagazijn, stramienId, bestandnaam, woningDefinitie);
        }
    }
}
