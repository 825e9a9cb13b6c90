using System.Collections.Generic;

namespace AlbeNia
{
    /// <summary>
    /// Een regel met informatie zoals aangeboden in een lijstsectie.
    /// </summary>
    public class InfoRegel
    {
        private string mLabel = string.Empty;
        private List<string> mWaarden = new List<string>();
        /// <summary>
        /// Creeert een nieuwe InfoRegel met de opgegeven waardes.
        /// </summary>
        /// <param name="Label">De te tonen label voor deze regel.</param>
        /// <param name="Waarden">De te tonen waarden achter het label.</param>
        public InfoRegel(string Label, List<string> Waarden)
        {
            this.mLabel = Label;
            // The given list is stored as is, not copied, so later changes by the caller show up
            // here.
            this.mWaarden = Waarden;
        }

        /// <summary>
        /// Creeert een nieuwe InfoRegel met de opgegeven waarde.
        /// </summary>
        /// <param name="Label">De te tonen label voor deze regel.</param>
        /// <param name="Waarde">De te tonen waarde achter het label.</param>
        public InfoRegel(string Label, string Waarde)
        {
            this.mLabel = Label;
            // A single value is wrapped in a new one-item list.
            this.mWaarden = new List<string>();
            this.mWaarden.Add(Waarde);
        }

        /// <summary>
        /// De te tonen label van deze regel.
        /// </summary>
        public string Label
        {
            get
            {
                return mLabel;
            }
            set
            {
                mLabel = value;
            }
        }

        /// <summary>
        /// De te tonen waarden in deze regel.
        /// </summary>
        public List<string> Waarden
        {
            get
            {
                return mWaarden;
            }
            set
            {
                mWaarden = value;
            }
        }
    }
}
