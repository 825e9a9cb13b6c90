using System;
using System.Collections.Generic;
using DhGebouwModel;
using CYMELIA;
using Regelgeving.Rapportage;

namespace Regelgeving.EPA
{
    /// <summary>
    /// De klasse ModelOpbouw bevat de instanties van het rapport met alle
    /// relevante objecten en hun relevante eigenschappen voor het EPA.
    /// </summary>
    public class ModelOpbouw
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public ModelOpbouw()
        {
            // Without a model, Gebouwmodel is null. It must be assigned before IsBepalend or
            // GeefRelevanteEigenschappen is called, because both use it directly.
            Gebouwmodel = null;
        }

        /// <summary>
        /// Constructor
        /// </summary>
        public ModelOpbouw(DhGebouwModel.DhGebouwModel Model)
        {
            Gebouwmodel = Model;
        }

        /// <summary>
        /// Property die het gebouwmodel bevat.
        /// </summary>
        public DhGebouwModel.DhGebouwModel Gebouwmodel { get; set; }

        /// <summary>
        /// Bepaalt of het object relevant is voor het EPA.
        /// </summary>
        /// <param name="InstantieId">De instantie van het object waarvan wordt gekeken of het relevant is in EPA.</param>
        /// <returns>True als het object relevant is in rapport, false als het object niet relevant is in het EPA.</returns>
        public bool IsBepalend(Guid InstantieId)
        {
            // The dossier and unheated zones always count for the assessment, whatever properties
            // they have.
            if (Gebouwmodel.GeefInstantieType(InstantieId) ==  DorviNo.DhDbKlasseEnum.GbmDossier)
                return true;

            if (Gebouwmodel.GeefInstantieType(InstantieId) ==  DorviNo.DhDbKlasseEnum.GbmOnverwarmdeZone)
                return true;

            // These kind checks run before the property lookup, so spaces, constructions, zones
            // and the energy building count even when no property is listed for them.
            if (RegelgevingDataExtractor.IsGebruiksfunctie(Gebouwmodel, InstantieId) || GebouwModelDataExtractor.IsInstallatieRuimte(Gebouwmodel, InstantieId))
                return true;


            if (GebouwModelDataExtractor.IsInstallatieConstructie(Gebouwmodel, InstantieId) || RegelgevingDataExtractor.IsRekenconstructie(Gebouwmodel, InstantieId))
                return true;

            if (RegelgevingDataExtractor.IsRekenzone(Gebouwmodel, InstantieId) || GebouwModelDataExtractor.IsOnverwarmdeZone(Gebouwmodel, InstantieId))
                return true;

            if (RegelgevingDataExtractor.IsKlimatiseringszone(Gebouwmodel, InstantieId) || GebouwModelDataExtractor.IsEnergiegebouw(Gebouwmodel, InstantieId))
                return true;

            // As a last resort, any other object counts only if at least one assessment property
            // is defined for it.
            return (this.GeefRelevanteEigenschappen(InstantieId).Count > 0);
        }
        /// <summary>
        /// Geeft de relevante eigenschappen voor EPA van het object.
        /// </summary>
        /// <param name="InstantieId">De instantie van het object</param>
        /// <returns>Een lijst met relevante eigenschappen voor het EPA</returns>
        public List<String> GeefRelevanteEigenschappen(Guid InstantieId)
        {

            // The checks form one else-if chain, so an object gets at most one property. The first
            // matching kind wins: a calculation zone is checked before a calculation construction,
            // and both before walls, floors, roofs and frames. An object of none of these kinds
            // gets an empty list.
            List<String> eigenschappen = new List<string>();

            if (RegelgevingDataExtractor.IsRekenzone(Gebouwmodel, InstantieId))
                eigenschappen.Add("gebruiksoppervlakte");

            else if (RegelgevingDataExtractor.IsRekenconstructie(Gebouwmodel, InstantieId))
                eigenschappen.Add("oppervlakte");

            else if (RegelgevingDataExtractor.IsWand(Gebouwmodel, InstantieId) || RegelgevingDataExtractor.IsVloer(Gebouwmodel, InstantieId) || RegelgevingDataExtractor.IsDak(Gebouwmodel, InstantieId))
                eigenschappen.Add("Rc-waarde");

            else if (RegelgevingDataExtractor.IsKozijn(Gebouwmodel, InstantieId))
                eigenschappen.Add("U-waarde");

            // An empty list means the object has no relevant property. IsBepalend relies on this
            // for objects that match none of its kind checks.
            return eigenschappen;

        }
    }
}
