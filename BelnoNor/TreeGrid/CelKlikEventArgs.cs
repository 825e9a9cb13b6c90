/*
 * Event data holding a row id and a field index, set once in the constructor and read-only
 * afterwards.
 */
namespace BelnoNor.TreeGrid
{
    using System;

    public class CelKlikEventArgs : EventArgs
    {
        public CelKlikEventArgs(string id, int veldIndex)
            : base()
        {
            this.Id = id;
            this.VeldIndex = veldIndex;
        }

        public string Id { get; private set; }

        public int VeldIndex { get; private set; }
    }
}
