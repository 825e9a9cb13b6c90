/*
 * Holds a dwelling definition together with its dwelling instance, so callers can pass both as one
 * value.
 */
using DhAppDhInfoLos;
using LorsaLin;
using DorviNo;
using DhGebouwModel;
using DhGeometrie;
using DhGeometrieBewerkingen;
using DhObject;
using CylaZo.Sessie;
using CylaZo.WoningInstantie;
using CYMELIA;

namespace CylaZo.BlokDefinitie
{
    public class GeupdateWoning
    {
        public Woning Definitie { get; set; }
        public WoningInstantie.WoningInstantie Instantie { get; set; }
    }
}
