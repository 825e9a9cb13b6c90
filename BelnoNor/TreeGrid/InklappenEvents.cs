/*
 * Three EventArgs types, each carrying an Id string as a public field; CelKlikEventArgs adds an
 * int VeldIndex. Each constructor copies its arguments straight into the fields.
 */
using System;

namespace BelnoNor.TreeGrid
{
    public class InklappenEventArgs : EventArgs
    {
        public string Id;

        public InklappenEventArgs(string id)
        {
            this.Id = id;
        }
    }

    public class UitklappenEventArgs : EventArgs
    {
        public string Id;

        public UitklappenEventArgs(string id)
        {
            this.Id = id;
        }
    }

    public class CelKlikEventArgs : EventArgs
    {
        public string Id;
        public int VeldIndex;

        public CelKlikEventArgs(string id, int veldIndex)
        {
            this.Id = id;
            this.VeldIndex = veldIndex;
        }
    }
}
