using System;
using System.Collections.Generic;
using LorsaLin;
using DhObject;
using DhGebouwModel;

namespace TelroRix
{
    /// <summary>
    /// Het kozijnmerk: vrij of in gebruik bij de kozijnen van het project (eigenschap KozijnMerk).
    /// </summary>
    public partial class DhKozijn
    {
        public bool HeeftKozijnmerk
        {
            get { return !string.IsNullOrEmpty(MerkCode); }
        }

        /// <summary>
        /// Het merk is gezet en geen ander kozijn van het project draagt het.
        /// </summary>
        public bool IsKozijnMerkGeldig
        {
            get { return HeeftKozijnmerk && !GeefMerken(Instantie?.ObjectId ?? Guid.Empty).Contains(KozijnMerk); }
        }

        public static bool BestaatKozijnMerk(string merk)
        {
            DhKozijn kozijn = DhKozijnSessieFactory.Huidig().Kozijn;
            return GeefMerken(kozijn?.Instantie?.ObjectId ?? Guid.Empty).Contains(merk);
        }

        /// <summary>
        /// Het eerste vrije volgnummer (1, 2, ...) als merkcode.
        /// </summary>
        public static string BepaalKozijnMerk()
        {
            DhKozijn kozijn = DhKozijnSessieFactory.Huidig().Kozijn;
            HashSet<string> merken = GeefMerken(kozijn?.Instantie?.ObjectId ?? Guid.Empty);
            string voorvoegsel = kozijn?.MerkVoorvoegsel ?? string.Empty;
            int nummer = 1;
            while (merken.Contains(voorvoegsel + nummer) || merken.Contains(nummer.ToString()))
                nummer++;
            return nummer.ToString();
        }

        /// <summary>
        /// De merken van de kozijnen in het actieve project, of anders in het geopende projectmagazijn; zonder die van eigen.
        /// </summary>
        private static HashSet<string> GeefMerken(Guid eigen)
        {
            HashSet<string> merken = new HashSet<string>();
            DhInstantiesModel model = DhKozijnGebouwmodelCommunicator.GeefKozijnInstanties(out DhBasisGuidLijst instLijst);
            if (model == null)
                return merken;
            Guid merkId = new Guid(DhKozijnConst.Bouwdeel.Eigenschap.KozijnMerk);
            for (int i = 0; i < instLijst.Count; i++)
            {
                if (instLijst[i] == eigen)
                    continue;
                DhItem item = model.GeefInstantieEigenschap(instLijst[i], merkId);
                if (item != null && item.Waarde != null)
                    merken.Add(item.Waarde.ToString());
            }
            return merken;
        }
    }
}
