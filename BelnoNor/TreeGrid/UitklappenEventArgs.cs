/*
 * Event data carrying one row id, with a public setter like InklappenEventArgs.
 */
namespace BelnoNor.TreeGrid
{
    using System;

    public class UitklappenEventArgs : EventArgs
    {
        public UitklappenEventArgs(string id)
            : base()
        {
            this.Id = id;
        }

        public string Id { get; set; }
    }
}
