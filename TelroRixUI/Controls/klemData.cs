/*
 * Plain data holder grouping a DhGebouwModel, a DhInstantie and a Locatie string.
 */
namespace TelroRixUI.Controls
{
    internal class klemData
    {
        public DhGebouwModel.DhGebouwModel Model;
        public DhObject.DhInstantie Instantie;
        /// <summary>
        /// Starts empty rather than null.
        /// </summary>
        public string Locatie = "";
    }
}
