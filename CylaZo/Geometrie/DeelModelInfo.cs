using DhGeometrie;
using System.Diagnostics;

namespace CylaZo.Geometrie
{
	/// <summary>
	/// Values are set only in the constructor, so one instance describes a single fixed sub model.
	/// </summary>
	[DebuggerDisplay("{Key}")]
	public class DeelModelInfo
	{
        /// <summary>
        /// Sleutel in JSON code gebruikt om deelmodel text te vinden
        /// </summary>
        public string Key { get; private set; }

        /// <summary>
        /// Optionele transformatie welke toegepast wordt op het deelmodel.
        /// </summary>
        public DhGeTransformatie Transformatie { get; private set; }

        /// <summary>
        /// Naam van gebouwdeel zodat het programaat dit kan gebruiken in de meta informatie van het pictogram.
        /// </summary>
        public string GebouwdeelNaam { get; private set; }

        /// <summary>
        /// Geeft aan dat er sprake is van een aanzicht
        /// </summary>
        public bool IsAanzicht { get; private set; }

        /// <summary>
        /// Slaat de geometrie sleutel, transformatie en gebouwdeelnaam op.
        /// </summary>
        public DeelModelInfo(string key, DhGeTransformatie transformatie, string gebouwdeelNaam, bool isAanzicht = false)
		{
			// The key names the JSON geometry of the part without its extension.
			Key = key;
            // The transformation is optional and may be null.
            Transformatie = transformatie;
            GebouwdeelNaam = gebouwdeelNaam;
            // Without an explicit value this stays false, so the info describes a normal part and
            // not a view.
            IsAanzicht = isAanzicht;
        }
	}
}
