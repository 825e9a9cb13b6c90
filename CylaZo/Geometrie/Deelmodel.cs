using DhGeometrie;
using System.Diagnostics;

namespace CylaZo.Geometrie
{
	/// <summary>
	/// Klasse die een geometrie deel vertegenwoordigt die getoond kan worden via drie naast elkaar staande scenes of via een enkel aanzichtvieuw.
	/// Gebruik deze klasse om de geometrie te renderen in pictogrammen.
	/// </summary>
	[DebuggerDisplay("{Key}")]
	public abstract class Deelmodel
	{
        /// <summary>
        /// Sleutel in JSON code gebruikt om deelmodel text te vinden
        /// </summary>
        public string Key { get; set; }

        /// <summary>
        /// Bevat gebouwdeel id dat via meta informatie bij geen alert geadresseerd kan worden in panel welke HTML die het text weergeeft.
        /// </summary>
        public string GebouwdeelNaam { get; set; }

        /// <summary>
        /// Dhobject id van gebouwdeel. 
        /// </summary>
        public int GebouwdeelId { get; set; }

        /// <summary>
        /// Optionele transformatie welke toegepast wordt op het deelmodel.
        /// </summary>
        public DhGeTransformatie Transformatie { get; protected set; }

        /// <summary>
        /// Slaat de sleutel, het gebouwdeel en de transformatie van het deelmodel op.
        /// </summary>
        /// <param name="key">
        /// De naam van het JSON bestand waarin de geometrie voor dit model staat (zonder .JSON).
        /// </param>
        protected Deelmodel(string key, int gebouwdeelId, string gebouwdeelNaam, DhGeTransformatie transformatie)
		{
            // The key is the JSON file name without extension, used to find the geometry of this
            // part.
            Key = key;
			// Holds the object id of the building part, next to its name.
			GebouwdeelId = gebouwdeelId;
            GebouwdeelNaam = gebouwdeelNaam;
            // The transformation may be null; derived types can swap it later through the
            // protected setter.
            Transformatie = transformatie;
        }
	}
}
