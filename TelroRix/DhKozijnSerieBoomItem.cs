using System.Collections.Generic;
using System.Diagnostics;

namespace TelroRix
{
    /// <summary>
    /// Definiëert een item voor de boomstructuur.
    /// </summary>
    [DebuggerDisplay("{Key}")]
    public class DhKozijnSerieBoomItem
    {

        /// <summary>
        /// De key van tzboomstructuur-element.
        /// </summary>
        private string mKey = string.Empty;

        /// <summary>
        /// Referentie naar het onderliggende model object
        /// </summary>
        private DhKozijnSerie mTag;

        /// <summary>
        /// Vertakkingen van het element
        /// </summary>
        private List<DhKozijnSerieBoomItem> mKinderen = new List<DhKozijnSerieBoomItem>();

        /// <summary>
        /// Creëert een nieuw item voor een boomstructuur.
        /// </summary>
        /// <param name="key">De te tonen naam van het element</param>
        public DhKozijnSerieBoomItem(string key, DhKozijnSerie tag)
        {
            this.mKey = key;
            this.mTag = tag;
        }

        /// <summary>
        /// Haalt de key op van een structuur-element.
        /// </summary>
        public string Key
        {
            get { return mKey; }
        }

        /// <summary>
        /// Haalt het onderliggende object op
        /// </summary>
        public DhKozijnSerie Tag
        {
            get { return mTag; }
        }

        /// <summary>
        /// Haalt de kindknooppunten op in de structuur
        /// </summary>
        public List<DhKozijnSerieBoomItem> Kinderen
        {
            get { return mKinderen; }
        }

        #region Methodieken


        /// <summary>
        /// Geeft de boomstructuur terug.
        /// </summary>
        /// <returns>De gevulde boomstructuur.</returns>
        public static List<DhKozijnSerieBoomItem> MerkSerieBoom(){
            // Empty material and filter leave every session series in the tree, apart from the
            // session brand filter.
            return MerkSerieBoom("", "");
        }

        /// <summary>
        /// Geeft de boomstructuur terug.
        /// </summary>
        /// <returns>De gevulde boomstructuur.</returns>
        public static List<DhKozijnSerieBoomItem> MerkSerieBoom(string materiaal, string filter = ""){
            DhKozijnSessie sessie = DhKozijnSessieFactory.Huidig();
            //Maak parent structuur (merken)
            List<DhKozijnSerieBoomItem> merkStructuur = new List<DhKozijnSerieBoomItem>();
            //Indeces
            Dictionary<string, DhKozijnSerieBoomItem> rekenMerken = new Dictionary<string, DhKozijnSerieBoomItem>();

            //Pas filter toe
            List<DhKozijnSerie> gefilterdeSeries = sessie.KozijnSeries;
            if (!string.IsNullOrEmpty(materiaal)){
                // FindAll returns a new list, so the session's KozijnSeries list is not altered by
                // filtering.
                gefilterdeSeries = gefilterdeSeries.FindAll(c => {
                    return c.KenmerkendeGrondstof == materiaal;
                });
            }
            if (!string.IsNullOrEmpty(filter)){
                gefilterdeSeries = gefilterdeSeries.FindAll(c => {
                    // Both sides are lowered, so the name match ignores case; an empty filter
                    // skips this step.
                    return c.Naam.ToLower().Contains(filter.ToLower());
                });
            }
            // When the session has a FilterSerie, only series of that series' brand remain,
            // compared by AlgObjectId rather than by brand name.
            if (sessie.FilterSerie != null){
                gefilterdeSeries = gefilterdeSeries.FindAll(c => {
                    return c.InfoMerk.Record.AlgObjectId == sessie.FilterSerie.InfoMerk.Record.AlgObjectId;
                });
            }

            //Loop door alle gefilterde series
            foreach (DhKozijnSerie r in gefilterdeSeries){
                if (string.IsNullOrEmpty(materiaal) || r.KenmerkendeGrondstof == materiaal){
                    //Bepaal bijzonderheden
                    DhDbData.Info.DhDbInfoEigenschap merk = r.InfoMerk;
                    DhDbData.Info.DhDbInfoEigenschap serie = r.InfoSerie;

                    DhKozijnSerieBoomItem rekenmerk = null;
                    //Doorzoek indeces
                    if (rekenMerken.ContainsKey(merk.Record.Waarde)){
                        rekenmerk = rekenMerken[merk.Record.Waarde];
                    }
                    else{
                        // Inserting at the sorted position keeps the brand list ordered without a
                        // final sort.
                        int indexBijInserten = MerkSerieBoomGeefInsertIndex(merkStructuur, merk.Record.Waarde);
                        //Maak nieuwe merk aan
                        rekenmerk = new DhKozijnSerieBoomItem(merk.Record.Waarde, null);
                        merkStructuur.Insert(indexBijInserten, rekenmerk);
                        rekenMerken.Add(merk.Record.Waarde, rekenmerk);
                    }

                    // Series keys are looked up among the children of their own brand only, so a
                    // series Waarde already present under that brand is not added again and keeps
                    // only the first series' Tag.
                    DhKozijnSerieBoomItem rekenserie = null;
                    //Doorzoek indeces
                    if (rekenmerk.Kinderen.Exists(k => k.Key == serie.Record.Waarde)){
                        rekenserie = rekenmerk.Kinderen.Find(k => k.Key == serie.Record.Waarde);
                    }
                    else{
                        // Series are kept sorted within their brand in the same way.
                        int indexBijInserten = MerkSerieBoomGeefInsertIndex(rekenmerk.Kinderen, serie.Record.Waarde);
                        //Maak nieuwe serie aan
                        rekenserie = new DhKozijnSerieBoomItem(serie.Record.Waarde, r);
                        rekenmerk.Kinderen.Insert(indexBijInserten, rekenserie);
                    }
                }

            }

            return merkStructuur;
        }

        /// <summary>
        /// Bepaalt de juiste index voor het element om op te nemen in de broers.
        /// Bijvoorbeeld een lijst met (1, 3, 5) en resultaat 4 => resultaat index 2.
        /// </summary>
        /// <param name="broers">De broers van de terug te geven positie</param>
        /// <param name="key">De te tonen naam van het element</param>
        /// <returns>De standaard index</returns>
        private static int MerkSerieBoomGeefInsertIndex(List<DhKozijnSerieBoomItem> broers, string key){
            int ret = 0;
            // Defaulting to Count appends the item when no existing key sorts after it.
            ret = broers.Count;
            // The first existing key that sorts strictly after the new key gives the position;
            // equal keys are passed over, so a new item goes after its equals. With keys A, C, E
            // and new key D the result is 2; an empty list gives 0.
            for (int i = 0; i < broers.Count; i++){
                //Positief (agv strcmp)
                if (string.Compare(broers[i].Key, key) > 0){
                    ret = i;
                    //Klaar, break!
                    break;
                }
            }
            return ret;
        }
        #endregion
    }
}
