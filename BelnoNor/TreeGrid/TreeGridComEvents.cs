namespace BelnoNor.TreeGrid
{
    using System;
    using System.Runtime.InteropServices;

    /// <summary>
    /// The page script reaches this object as window.external and reports folding and cell clicks
    /// through it; each call is raised as an event.
    /// </summary>
    [ComVisible(true)]
    public class TreeGridComEvents
    {
        public event EventHandler<InklappenEventArgs> Inklappen;

        public event EventHandler<UitklappenEventArgs> Uitklappen;

        public event EventHandler<CelKlikEventArgs> CelKlik;

        public void Ingeklapt(string id)
        {
            if (this.Inklappen != null)
            {
                this.Inklappen(this, new InklappenEventArgs(id));
            }
        }

        public void Uitgeklapt(string id)
        {
            if (this.Uitklappen != null)
            {
                this.Uitklappen(this, new UitklappenEventArgs(id));
            }
        }

        public void CelGeklikt(string id, int veldIndex)
        {
            if (this.CelKlik != null)
            {
                this.CelKlik(this, new CelKlikEventArgs(id, veldIndex));
            }
        }
    }
}
