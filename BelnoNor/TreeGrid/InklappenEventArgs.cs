/*
 * Event data carrying a single row id; unlike CelKlikEventArgs, Id stays publicly settable.
 */
namespace BelnoNor.TreeGrid
{
    using System;

    public class InklappenEventArgs : EventArgs
    {
        public InklappenEventArgs(string id)
            : base()
        {
            this.Id = id;
        }

        public string Id { get; set; }
    }
}
