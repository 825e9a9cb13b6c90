using BelroRia;
using Microsoft.VisualStudio.TestTools.UnitTesting;
using TelteNor.Helpers;

namespace Dh.Tests.TelteNor002
{
    [TestClass]
    public class BestekRendererTests
    {
        /// <summary>A level 1 SP line after the last level 1 KT line leaves the last post to be closed after the loop.</summary>
        [TestMethod]
        public void Suf_LaatstePostNaSPRegelGesloten()
        {
            DhBestekRegels regels = new DhBestekRegels();
            regels.Add(new DhBestekRegel { Soort = "KT", Level = 1, Post = "211010" });
            regels.Add(new DhBestekRegel { Soort = "SP", Level = 1, Post = "211010" });
            StringAssert.Contains(BestekRenderer.RenderSuf(regels), "211010a.   -END");
        }
    }
}
