using CylaZo.BlokDefinitie;

namespace CylaZo.Sessie
{
    using DhGeometrie;

    using System.Collections.Generic;
    using System.Linq;

    /// <summary>
    /// Holds the part configurations of one house.
    /// </summary>
    public class WoningConfiguratie
    {
        /// <summary>
        /// De woningdeelconfiguraties
        /// </summary>
        public List<WoningDeelConfiguratie> Delen = new List<WoningDeelConfiguratie>();
    }

    /// <summary>
    /// Stelt een gebouwdeel voor met informatie over de samengestelde geometrie van dat gebouwdeel.
    /// </summary>
    [System.Diagnostics.DebuggerDisplay("{GebouwdeelNaam}, {Relatie}, {Invalshoek}, {VervangingsSleutel}")]
    public class WoningDeelConfiguratie
    {
        /// <summary>
        /// Sleutels van de parametrisatiekeuzes die zijn gemaakt voor dit object, en gebruikt kunnen worden in de volgende lagen.
        /// </summary>
        public Dictionary<string, double> ParametrisatieKeuzes { get; set; }

        /// <summary>
        /// De parameters die van belang zijn in de Key()
        /// </summary>
        public List<System.Tuple<string, string>> RelevanteParameters { get; set; }

        /// <summary>
        /// Nabewerkingsrecepten en transformaties waarmee het object op
        /// het moment van aanmaken tijdens het ophalen van het definitiepad is bewerkt.
        /// </summary>
        public List<NabewerkingsRecept> NabewerkingsRecepten { get; set; }

        /// <summary>
        /// De naam van het gebouwdeel.
        /// </summary>
        public string GebouwdeelNaam { get; set; }

        /// <summary>
        /// Het gebouwdeel.
        /// </summary>
        public Gebouwdeel Gebouwdeel { get; set; }

        /// <summary>
        /// De doorsnijhoogte van de huidige doorsnede
        /// </summary>
        public double DoorsnijHoogte { get; set; }

        /// <summary>
        /// De doorsnijrichting van de huidige doorsnede
        /// </summary>
        public SnijRichting DoorsnijRichting { get; set; }

        /// <summary>
        /// De identificatie van het gebouwdeel.
        /// </summary>
        public int GebouwdeelId { get; set; }

        /// <summary>
        /// De relatie tussen het object en het opmeetmodel / de directory.
        /// </summary>
        public string Relatie { get; set; }

        /// <summary>
        /// De invalshoek in het pad van de geometrie bij het gebouwdeel.
        /// </summary>
        public string Invalshoek { get; set; }

        /// <summary>
        /// <c>true</c> als het gebouwdeel door een doorsnede gesnede mag worden.
        /// </summary>
        public bool KanDoorgesnedenWorden { get; set; }
        
        /// <summary>
        /// De transformatie op het gebouwdeel.
        /// </summary>
        public DhGeTransformatie GebouwdeelTransformatie { get; set; }

        /// <summary>
        /// De transformatie op de woning.
        /// </summary>
        public DhGeTransformatie WoningTransformatie { get; set; }

        /// <summary>
        /// De materialisatiesleutel die gebruikt wordt om het gebouwdeel pad te materialiseren.
        /// Bestaat uit relatie + invalshoek (bijv. "Dakkapel/Open/Met spouw/1");
        /// </summary>
        public string MaterialisatieSleutel { get; set; }

        /// <summary>
        /// De sleutel met alle nabewerkingen
        /// </summary>
        public string NabewerkingsSleutel { get; set; }

        /// <summary>
        /// De sleutel met alle vervangingen
        /// </summary>
        public string VervangingsSleutel { get; set; }

        /// <summary>
        /// De sleutel met aangegeven herkleuringen
        /// </summary>
        public string HerkleurdSleutel { get; set; }

        /// <summary>
        /// Geef aan of de geometrie gesplitst wordt
        /// </summary>
        public bool SplitsGeometrie { get; set; }

        /// <summary>
        /// De transformaties die standaard en/of per configuratie zijn toegepast op het deel.
        /// </summary>
        public List<DhGeTransformatie> Transformaties { get; set; } = new List<DhGeTransformatie>();

        /// <summary>
        /// Maakt de sleutel die de geometrie van elk gebouwdeelobject in de 
        /// configuratie uniek identificeert.
        /// </summary>
        public string MaakConfigKey()
        {
            string config_key;

            if (KanDoorgesnedenWorden)
            {
                string materialisatie_sleutel = "";

                // The cut suffix is added only for a positive height. For zero or below it stays
                // empty.
                if (DoorsnijHoogte > 0)
                {
                    // A missing transformation is replaced by a default DhGeTransformatie. The
                    // house transformation is multiplied by the part transformation in that order.
                    DhGeTransformatie transformatieSom = (this.WoningTransformatie ?? new DhGeTransformatie()) * (this.GebouwdeelTransformatie ?? new DhGeTransformatie());
                    // The height is made local by subtracting field (2,3) of the combined
                    // transformation. For example, a height of 3000 with a field of 500 gives
                    // 2500.
                    double lokaleD = DoorsnijHoogte - transformatieSom.GeefVeld(2, 3);
                    // This gives a suffix such as "_<axis>=2500". The double is formatted in the
                    // current culture, so decimal separators depend on it.
                    materialisatie_sleutel = "_" + DoorsnijRichting.SnijAs + "=" + lokaleD;
                }

                // RelevanteParameters must be non-null here. List order is kept, so the same
                // parameters in another order give a different key, e.g. "Breedte=900,
                // Hoogte=2100".
                var keuzesConfigKey = string.Join(", ", RelevanteParameters.Select(keuze => keuze.Item1 + "=" + keuze.Item2));

                // The post-process, replacement and parameter keys are joined without separators.
                // DoorsnijHoogte is also formatted in the current culture.
                config_key = string.Format("{0} {1} ({2} mm): {3}{4}{5}{6}_{7}", Invalshoek, GebouwdeelNaam, DoorsnijHoogte, Relatie, 
                                                                                 NabewerkingsSleutel, VervangingsSleutel,
                                                                                 keuzesConfigKey, materialisatie_sleutel);
            }
            else
            {
                // Height, relation and parameters are left out, so such parts get the same key at
                // every cut height.
                config_key = string.Format("{0} {1}: {2}", Invalshoek, GebouwdeelNaam, VervangingsSleutel);
            }

            var result    = "CONFIG " + config_key + "_" + MaterialisatieSleutel;
            
            return result;
        }
    }
}
