using System;

namespace TelroRixUI
{
    /// <summary>
    /// Merk en naam van het kozijn na een wijziging van de kozijn info.
    /// </summary>
    public class DhKozijnInfoGewijzigdEventArgs : EventArgs
    {
        public DhKozijnInfoGewijzigdEventArgs(string merk, string naam)
        {
            Merk = merk;
            Naam = naam;
        }

        public string Merk { get; private set; }
        public string Naam { get; private set; }
    }
}
