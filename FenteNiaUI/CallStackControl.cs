/*
 * Shows a call stack in a grid and passes the user's chosen call on to the rest of the dialog.
 * Toon loads the grid from ObjectIn, and ForceerSelectie moves the grid's selection to a recipe
 * chosen elsewhere. When a single row is selected, NaSelectie emits up to three outputs in turn:
 * the document, the recipe, then the operation. Before each output it changes the shared
 * NaamObjectUit, and afterwards it resets it to "DhReRecept".
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using System.ComponentModel;

using LorsaLin;
using FenteNia;
using DhGrid;
using DhGeometrie;
using EldaRio;

namespace FenteNiaUI
{
  public class CallStackControl : DhWinControl
  {
    private Container components = null;
    private DhCallStackGrid CallStackGrid;

    public override void Toon()
    {
      // A null input empties the grid.
      if (ObjectIn == null)
      {
        StackNaarDialoog();
        return;
      }

      // An input of any other type leaves the grid as it was.
      if (ObjectIn is DhReCallStack)
      {
        DhReCallStack Value = ObjectIn as DhReCallStack;
        StackNaarDialoog(Value);
      }
    }

    public override void ForceerSelectie(string NaamObject)
    {
      if (NaamObject == "DhReRecept")
      {
        DhReRecept ObjectOut = ObjectUit as DhReRecept;
        // Deselect first so that a null or non-recipe ObjectUit leaves no row selected.
        CallStackGrid.Deselecteer(true);
        if (ObjectOut != null)
        {
          CallStackGrid.SelecteerRecept(ObjectOut);
        }
      }
    }

    public CallStackControl()
    {
      InitializeComponent();
      Titel = "Recept aanroepen";
      NaamObjectIn = "DhReCallStack";
      NaamObjectUit = "DhReRecept";
    }

    protected override void Dispose( bool disposing )
    {
      if( disposing )
      {
        if (components != null)
        {
          components.Dispose();
        }
      }
      base.Dispose( disposing );
    }

    private void InitializeComponent()
    {
      CallStackGrid = new DhCallStackGrid();
      this.SuspendLayout();
      //
      // CallStackGrid
      //
      this.CallStackGrid.Anchor = ((AnchorStyles.Top | AnchorStyles.Bottom) | AnchorStyles.Left) | AnchorStyles.Right;
      this.CallStackGrid.BorderStyle = BorderStyle.FixedSingle;
      this.CallStackGrid.Location = new Point(0, 0);
      this.CallStackGrid.MultiselectieToestaan = false;
      this.CallStackGrid.Name = "CallStackGrid";
      this.CallStackGrid.NullTekst = "<geen waarde>";
      this.CallStackGrid.SelectieModus = DhGrid.SelectieModi.Rij;
      this.CallStackGrid.SelectieToestaan = true;
      this.CallStackGrid.Size = new Size(341, 213);
      this.CallStackGrid.TabIndex = 0;
      this.CallStackGrid.TitelFixeren = true;
      this.CallStackGrid.SelectieVeranderd += new DhGrid.DhBasisGrid.SelectieVeranderdDelegate(NaSelectie);
      //
      // CallStackControl
      //
      this.Controls.Add(this.CallStackGrid);
      this.Name = "CallStackControl";
      this.Size = new Size(344, 216);
      this.ResumeLayout(false);
    }

    private void StackNaarDialoog()
    {
      CallStackGrid.CallStack = null;
      CallStackGrid.Toon();
    }

    private void StackNaarDialoog(DhReCallStack CallStack)
    {
      CallStackGrid.CallStack = CallStack;
      CallStackGrid.Toon();
      // Selects the last call in the stack; an empty stack leaves nothing selected.
      if ((CallStack != null) && (CallStack.Count > 0))
      {
        CallStackGrid.SelecteerLaatste();
      }
    }

    private void NaSelectie(object sender, GridSelectieArgs Args)
    {
      // Zero selected rows or several selected rows produce no output.
      if (Args.Indices.Count != 1)
      {
        return;
      }

      int RecordIndex = CallStackGrid.VanRijNaarRecordIndex(Args.Indices[0]);
      DhReCall Call = CallStackGrid.GeefCall(RecordIndex);

      if (Call != null)
      {
        EventArgs ev = new EventArgs();
        //
        // Eerst naar document
        //
        FenteNiaDocument Document = Call.Recept.Ouder as FenteNiaDocument;
        if (Document != null)
        {
          NaamObjectUit = "FenteNiaDocument";
          ObjectUit = Document;
          OnAfterSelection(ev);
        }

        // This is a reference comparison, so the recipe is emitted only when it differs from the
        // dialog's current one.
        if ((object)(Dialoog.GeefHuidig("DhReRecept") as DhReRecept) != (object)Call.Recept)
        {
          //
          // Dan naar recept
          //
          NaamObjectUit = "DhReRecept";
          ObjectUit = Call.Recept;
          OnAfterSelection(ev);
        }

        if (Call.Operatie != null)
        {
          //
          // Dan naar de operatie(s)
          //
          NaamObjectUit = "DhReOperaties";
          // The single operation is wrapped in a collection to match the "DhReOperaties" output
          // name.
          DhReOperaties Operaties = new DhReOperaties();
          Operaties.Add(Call.Operatie);
          ObjectUit = Operaties;
          OnAfterSelection(ev);
        }

        // Restores the output name set in the constructor.
        NaamObjectUit = "DhReRecept";
      }
    }
  }
}
