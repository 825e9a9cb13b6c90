/*
 * Builds calculation surfaces for a room. Each layout grid cell's corner locations are resolved on
 * the template grid, squared off into a floor rectangle, given the storey height and the room
 * name, and added to the target geometry.
 */
using System.Collections.Generic;
using DhGeometrie;
using DhGeometrieBewerkingen;
using DhStramien;
using LorsaLin;

namespace Stramien.Indeling
{
    public partial class DhIndelingDeelArchief
    {
        /// <summary>
        /// Een rekenvlak per stramiencel van de ruimte: de rechthoek van de cel op de vloer, met de verdiepingshoogte
        /// als hoogte en de naam van de ruimte erop.
        /// </summary>
        public DhResultaat MaakRuimteRekenVlakken(List<DhStramienCel> CellenRuimte, DhGeGeometrie RuimteGeo, string RuimteNaam, double Hoogte, ref DhGeGeometrie DoelGeo)
        {
            // The definition is created once before the loop, so every placement below can refer
            // to it by the code "rekenvlak".
            DhGeometrieBewerking.MaakBasisDefinitieVlakvormig("rekenvlak", DoelGeo);
            foreach (DhStramienCel Cel in CellenRuimte)
            {
                DhGePunt Van = new DhStramienLokatie(Cel.Van).BerekenLokatie(IndelingSjabloonStramien.Stramien, new DhStramienParameters());
                DhGePunt Tot = new DhStramienLokatie(Cel.Tot).BerekenLokatie(IndelingSjabloonStramien.Stramien, new DhStramienParameters());
                DhGePunten Punten = new DhGePunten();
                // Only x and y of the two corners are used, at z 0; Van (0,0) and Tot (3600,5400)
                // give (0,0), (3600,0), (3600,5400), (0,5400).
                Punten.Add(new DhGePunt(Van.x, Van.y, 0));
                Punten.Add(new DhGePunt(Tot.x, Van.y, 0));
                Punten.Add(new DhGePunt(Tot.x, Tot.y, 0));
                Punten.Add(new DhGePunt(Van.x, Tot.y, 0));
                DhGePolygoon Rand = new DhGePolygoon(Punten);
                Rand.Sluit();
                DhGe2DVlakvormigePlaatsing Vlak = new DhGe2DVlakvormigePlaatsing("rekenvlak", new DhGeOppervlak(Rand), new DhGeSchaalSet(true));
                Vlak.HoogteInfo = new DhGeHoogteInfo(0, Hoogte);
                Vlak.ZetTekstWaarde("naam", RuimteNaam);
                DoelGeo.Model3D.Add(Vlak);
            }
            // An empty cell list adds only the definition and still returns a new result.
            return new DhResultaat();
        }
    }
}
