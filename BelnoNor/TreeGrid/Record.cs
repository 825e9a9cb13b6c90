namespace BelnoNor.TreeGrid
{
    using System.Collections.Generic;

    /// <summary>
    /// One row of the tree grid: its id, the id of its parent row (empty for a top row), its
    /// fields in column order and the symbols shown before it.
    /// </summary>
    public class Record
    {
        public Record()
        {
            this.OuderId = string.Empty;
            this.Velden = new List<Veld>();
        }

        public string Id { get; set; }

        public string OuderId { get; set; }

        public bool HeeftKinderen { get; set; }

        public string TakIngeklaptSymbool { get; set; }

        public string TakUitgeklaptSymbool { get; set; }

        public string BladSymbool { get; set; }

        public List<Veld> Velden { get; private set; }
    }

    /// <summary>
    /// The text of one cell, shown bold when Vet is set.
    /// </summary>
    public class Veld
    {
        public Veld(string tekst, bool vet)
        {
            this.Tekst = tekst;
            this.Vet = vet;
        }

        public string Tekst { get; set; }

        public bool Vet { get; set; }
    }
}
