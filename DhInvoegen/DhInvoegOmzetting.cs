namespace DhInvoegen
{
    /// <summary> Omzetting naar/van .DH5 versie 5 </summary>
    public class DhInvoegOmzetting
    {
        #region Public

        /// <summary> constructor </summary>
        public DhInvoegOmzetting()
        {
        }

        #endregion
    } // class DhInvoegOmzetting
}// namespace DhInvoegen
