/*
 * Writes an HTML report of a house definition to Rapport.html in a chosen directory. For each
 * building part it writes a heading and preview images of the geometry sections, saved as
 * JPG-named files next to the report. Property bullets follow, then a heading and bullets for each
 * option. A bullet appears only when its value differs from its default. Call the constructor,
 * then MaakRapport, then Close or Dispose, so the writer is flushed.
 */
using CYMELIA;
using DhDocument;
using DhEval;
using DhGeometrie;
using DhGeometrieBewerkingen;
using TelroRix;
using DhObject;
using FenleRex;
using CylaZo.BlokDefinitie;
using CylaZo.Dependencies;
using CylaZo.Geometrie;
using CylaZo.Performance;
using CylaZo.Sessie;
using CylaZo.WoningInstantie;
using System;
using System.Drawing;
using System.IO;
using System.Linq;

namespace CylaZo.Performance
{
    public class WoningRapport : IDisposable
    {
        private TextWriter m_Html;
        private string m_Directory;

        /// <summary>
        /// The directory is created if needed, and File.CreateText replaces any existing
        /// Rapport.html.
        /// </summary>
        public WoningRapport(string rapportDirectory)
        {
            m_Directory = rapportDirectory;

            if (!Directory.Exists(rapportDirectory))
            {
                Directory.CreateDirectory(rapportDirectory);
            }

            m_Html = File.CreateText(Path.Combine(rapportDirectory, "Rapport.html"));
        }

        /// <summary>
        /// The pieces are written back to back, followed by a single line break.
        /// </summary>
        private void OutputHTML(params string[] s)
        {
            foreach (var a in s)
                m_Html.Write(a);

            m_Html.WriteLine();
        }

        private void OutputTag(string tag, string contents)
        {
            OutputHTML("<", tag, ">", contents, "</", tag, ">");
        }

        /// <summary>
        /// For example, ("img", "src", "Dak_0.jpg") writes &lt;img src="Dak_0.jpg" /&gt;.
        /// </summary>
        private void OutputTagAttribute(string tag, string attrName, string attrValue)
        {
            OutputHTML("<", tag, " " + attrName + "=\"" + attrValue + "\" />");
        }

        /// <summary>
        /// For example, (2, "Gebouwdeel Dak") writes &lt;h2&gt;Gebouwdeel Dak&lt;/h2&gt;.
        /// </summary>
        private void OutputHeader(int number, string text)
        {
            OutputTag("h" + number.ToString(), text);
        }

        public void MaakRapport(WoningInstantie.WoningInstantie woningInstantie)
        {
            DumpWoning(woningInstantie);
        }

        private void DumpWoning(WoningInstantie.WoningInstantie woningInstantie)
        {
            OutputHeader(1, "Woning rapport");
            foreach (var deel in woningInstantie.Definitie.AlleGebouwdelen)
                DumpGebouwdeel(woningInstantie, deel);
        }

        private void DumpGebouwdeel(WoningInstantie.WoningInstantie woningInstantie, Gebouwdeel gebouwdeel)
        {   
            OutputHeader(2, "Gebouwdeel " + gebouwdeel.Naam);

            DumpGebouwdeelVoorbeeldGeometrie(woningInstantie, gebouwdeel);

            // The image name is listed only when it differs from the part's own name, and the
            // relation only when it is non-empty.
            CondBulletDefDelta("Afbeeldnaam", gebouwdeel.GeefAfbeeldnaam(woningInstantie, true), gebouwdeel.Naam);
            CondBulletDefDelta("Relatie", gebouwdeel.Relatie, "");

            foreach (var optie in gebouwdeel.Opties)
                DumpOptie(woningInstantie, gebouwdeel, optie);
        }

        /// <summary>
        /// Tries the options in order until one has the Geometrie function and its DHG file loads
        /// as DhGeInhoud. It then writes one image per section and stops. An exception in any
        /// option is swallowed and the next option is tried. Parts without such an option get no
        /// images.
        /// </summary>
        private void DumpGebouwdeelVoorbeeldGeometrie(WoningInstantie.WoningInstantie woningInstantie, 
            Gebouwdeel gebouwdeel)
        {
            // Neem de eerste beste geometrie-beschrijving om een 2dmodel te draaien.
            bool somsBeschikbaar = false;

            foreach (var a in gebouwdeel.Opties)
            {
                if (somsBeschikbaar)
                    return;

                try
                {
                    // Check of de optie geometrie levert.
                    if (a.Functie.Naam == FunctieStatus.Geometrie)
                    {
                        // Stap 0: string van relatie A111 => G111
                        string dhgRelatie = woningInstantie.VulRelatieIn(a, gebouwdeel);
                        
                        // Stap 1: draien DHG
                        var dhg = new DhGeDocument();

                        // Probeer eerst het pad met de submap
                        if (File.Exists(DhBestandsSysteem.GeefVolledigPad(Path.Combine("Data\\CAD", woningInstantie.Definitie.SubMap, dhgRelatie + ".dhg"))))
                        {
                            // File.Exists checks the full path from DhBestandsSysteem, but
                            // BestandsNaam receives the relative path under Data\CAD.
                            dhg.BestandsNaam = Path.Combine("Data\\CAD", woningInstantie.Definitie.SubMap, dhgRelatie + ".dhg");
                        }
                        else
                        {
                            // Zo niet dan zonder de submap
                            dhg.BestandsNaam = Path.Combine("Data\\CAD", dhgRelatie + ".dhg");
                        }

                        // Stap 2: 2DModel pakken en exporteren.
                        if (dhg.Inhoud is DhGeInhoud)
                        {
                            var geometrie = (dhg.Inhoud as DhGeInhoud).Container;
                            // Each section i is rendered to its own bitmap; a container with no
                            // sections still ends the search through the break below.
                            for (int i = 0; i < geometrie.Snedes.Count(); i++)
                            {
                                var bitmap = DataExtractor.Bepaal2DModel(geometrie.Snedes[i], geometrie, null, 200, 200, 5, 
                                    GebruikerSmaakType.Technisch, Color.Black, ElementFilters.Alle, false, true, null);

                                // File names such as "Dak_0.jpg" are relative, so the img tags
                                // resolve next to Rapport.html.
                                string imageUrl = gebouwdeel.Naam + "_" + i.ToString() + ".jpg";
                                bitmap.Save(Path.Combine(m_Directory, imageUrl));
                                OutputTagAttribute("img", "src", imageUrl);

                                somsBeschikbaar = true;
                            }

                            // We kunnen stoppen met kijken naar geomtrie.
                            break;
                        }
                    }
                }
                catch (Exception)
                {
                }
            }
        }

        private void DumpOptie(WoningInstantie.WoningInstantie woningInstantie, 
            Gebouwdeel gebouwdeel, GebouwdeelOptie optie)
        {
            OutputHeader(3, "Optie " + optie.Naam);

            CondBulletDefDelta("Afbeeldnaam", optie.GeefAfbeeldNaam(woningInstantie, true), optie.Naam);
            CondBulletDefDelta("X", optie.OffsetX, "0");
            CondBulletDefDelta("Y", optie.OffsetY, "0");
            CondBulletDefDelta("Z", optie.OffsetZ, "0");
            // The flags are compared with false, so they are listed only when true.
            CondBulletDefDelta("Heeft Gebouwmodel", optie.Functie.Naam == FunctieStatus.Gebouwmodel, false);
            CondBulletDefDelta("Heeft Geometrie", optie.Functie.Naam == FunctieStatus.Geometrie, false);
            CondBulletDefDelta("Relatie", optie.RelatieOverride, "");
            CondBulletDefDelta("Vereist", optie.Vereist, "");
        }

        /// <summary>
        /// Writes a bullet only when the value is non-null and CompareTo reports a difference from
        /// the default. For example, OffsetX "0" is skipped, while "12" writes
        /// &lt;li&gt;&lt;b&gt;X&lt;/b&gt;: 12&lt;/li&gt;.
        /// </summary>
        private void CondBulletDefDelta<T>(string titel, T nieuweWaarde, T defaultWaarde) where T : IComparable
        {
            if (nieuweWaarde != null && nieuweWaarde.CompareTo(defaultWaarde) != 0)
            {
                BulletDef(titel, nieuweWaarde.ToString());
            }
        }

        private void BulletDef(string titel, string text)
        {
            OutputTag("li", AttributeBold(titel) + ": " + text);
        }

        private string AttributeBold(string def)
        {
            return "<b>" + def + "</b>";
        }

        /// <summary>
        /// Close keeps the field set; Dispose disposes the writer and nulls the field, so repeated
        /// Dispose calls do nothing.
        /// </summary>
        public void Close()
        {
            m_Html.Close();
        }

        #region IDisposable Members

        public void Dispose()
        {
            if (m_Html != null)
            {
                m_Html.Dispose();
                m_Html = null;
            }
        }

        #endregion
    }
}
