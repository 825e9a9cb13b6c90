/*
 * Holds shared static state for the XMLv41 partial class: six lookup tables from Guid to uint, one
 * per kind of system, and five uint base values spaced ten apart.
 */
using System;
using System.Collections.Generic;
using System.Xml.Schema;
using DH.Helpers;
using NTA8800=Regelgeving.NTA8800Data;
using DH.Generates;
using DH.Catalogs;
using DH.Catalogs.CodeLists;
using DH.Main;
using DH.Shared;
using DH.DataTypes;
using H = DH.DataTypes;
namespace Regelgeving.Export.GeneriekeXML41 {
internal static partial class XMLv41 {
    /// <summary>
    /// These tables are static, so their entries persist across calls for the life of the process
    /// unless other code clears them.
    /// </summary>
    private static Dictionary<Guid, uint> mZoneHeatingSystem = new Dictionary<Guid, uint>();
    private static Dictionary<Guid, uint> mZoneCoolingSystem = new Dictionary<Guid, uint>();
    private static Dictionary<Guid, uint> mZoneHotWaterSystem = new Dictionary<Guid, uint>();
    private static Dictionary<Guid, uint> mZoneVentilationSystem = new Dictionary<Guid, uint>();
    private static Dictionary<Guid, uint> mSolarHeatingSystem = new Dictionary<Guid, uint>();
    private static Dictionary<Guid, uint> mSolarHotWaterSystem = new Dictionary<Guid, uint>();

    /// <summary>
    /// The bases step by ten, from 10 for heating to 50 for solar. They are static fields rather
    /// than const, so they can be reassigned at run time.
    /// </summary>
    private static uint cOffsetHeating = 10;
    private static uint cOffsetHotWater = 20;
    private static uint cOffsetCooling = 30;
    private static uint cOffsetVentilation = 40;
    private static uint cOffsetSolar = 50;

}
}
