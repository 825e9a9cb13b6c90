namespace Regelgeving.NTA8800Data;

using System;
using System.Collections.Generic;

/// <summary>
/// The climate zone.
/// </summary>
public class ClimateZone
{
    /// <summary>
    /// Initializes a new instance of the <see cref="ClimateZone"/> class.
    /// </summary>
    public ClimateZone()
    {
        // Guid.Empty marks a zone that has no identifier assigned yet; callers must set a real id
        // before they rely on it to tell zones apart.
        this.ClimateZoneId = Guid.Empty;
        this.Description = string.Empty;
        // Every collection and input object is created here, so a new zone never exposes a null
        // list or null input block. Callers can add items or set fields straight away.
        this.CalculationZones = [];
        this.VentilationInput = new Ventilation();
        this.HeatingInput = new HeatingSystem();
        this.CoolingInput = new CoolingSystem();
        // Hot water input is a list, unlike the other inputs, because a zone can hold more than
        // one hot water system. The list starts empty, so zero systems is a valid state.
        this.HotWaterInput = [];
        this.HumidificationInput = new Humidification();
        this.ProductionInput = new Production();
        // The result objects also exist before any calculation runs. An empty result therefore
        // cannot be told apart from an uncalculated one by a null check.
        this.HotWater = new ResultsHotWater();
        // This results list starts empty and is separate from ProductionInput; it holds one entry
        // per energy-generating system once results are filled in.
        this.Production = [];
    }

    /// <summary>
    /// Gets or sets the climate zone id.
    /// </summary>
    public Guid ClimateZoneId { get; set; }

    /// <summary>
    /// Gets or sets the description.
    /// </summary>
    public string Description { get; set; }

    /// <summary>
    /// Gets or sets the usable floor area.
    /// </summary>
    public double A_g { get; set; }

    /// <summary>
    /// Gets or sets the number of floors.
    /// </summary>
    public int NumberOfFloors { get; set; }

    /// <summary>
    /// Gets or sets the number of dwellings/residential units.
    /// </summary>
    public int N_woon { get; set; }

    /// <summary>
    /// Gets or sets a value to indicate whether the climatezone is part of a residential building.
    /// </summary>
    /// <remarks> https://www.nen.nl/NEN-Shop/Producten?q=11.14 ("Alleen op verzoek in te zien") </remarks>
    public bool PartOfResidentialBuilding { get; set; }

    /// <summary>
    /// Gets or sets the collection of calculation zones.
    /// </summary>
    public List<CalculationZone> CalculationZones { get; set; }

    #region inputs

    /// <summary>
    /// Gets or sets the ventilation input data.
    /// </summary>
    public Ventilation VentilationInput { get; set; }

    /// <summary>
    /// Gets or sets the heating system input data.
    /// </summary>
    public HeatingSystem HeatingInput { get; set; }

    /// <summary>
    /// Gets or sets the cooling system input data.
    /// </summary>
    public CoolingSystem CoolingInput { get; set; }

    /// <summary>
    /// Gets or sets the hot water system input data.
    /// </summary>
    public List<HotWaterSystem> HotWaterInput { get; set; }

    /// <summary>
    /// Gets or sets the humidification input data.
    /// </summary>
    public Humidification HumidificationInput { get; set; }

    /// <summary>
    /// Gets or sets the production input data.
    /// </summary>
    public Production ProductionInput { get; set; }

    #endregion

    #region outputs

    /// <summary>
    /// Gets or sets the hot water energy requirements results.
    /// </summary>
    public ResultsHotWater HotWater { get; set; }

    /// <summary>
    /// Gets or sets the collection of energy results for energy generating systems.
    /// </summary>
    /// <remarks> https://www.nen.nl/NEN-Shop/Norm/NTA-88002012-ce-nl/Versiehistorie?id=975f3ccd-c1cc-44f3-af3d-14c5b201e6a7 </remarks>
    public List<ResultsProduction> Production { get; set; }

    #endregion
}
