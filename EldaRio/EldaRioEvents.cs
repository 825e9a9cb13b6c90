using LorsaLin;
using System;
using System.Diagnostics.CodeAnalysis;


namespace EldaRio
{
    /// <summary>
    /// Delegate voor de undo en redo aktie-event
    /// </summary>
    public delegate void UndoAktieDelegate(DhAktieObject Aktie);

    /// <summary>
    /// Delegate die tijdens tree-validatie wordt aangeroopen.
    ///</summary>
    public delegate void DoAktieDelegate(DhAktieObject Aktie);

    /// <summary>
    /// Delegate voor aktie afhandeling
    /// </summary>
    public delegate void AktieEventHandler(object sender, DhAktieEventArgs e);
}
