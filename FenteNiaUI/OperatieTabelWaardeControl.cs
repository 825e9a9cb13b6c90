/*
 * Edits a table-lookup operation in a dialog. Toon copies the first element of the DhReOperaties
 * input into the controls, and VoerAktieUit copies the controls back when a DhAktieOpnemen action
 * arrives. The table file box holds a quoted expression, not a plain path. The column box is
 * refilled from the file's column headers when a file is chosen, when the operation is shown, and
 * when the separator box loses focus. The separator is converted between its stored and displayed
 * forms by DhReOperatie's helpers.
 */
using System;
using System.Windows.Forms;
using System.IO;

using EldaRio;
using FenteNia;
using DhDocument;


namespace FenteNiaUI
{
  public partial class OperatieTabelWaardeControl : DhWinControl
  {
    public override void Toon()
    {
      // ObjectIn is expected to be a DhReOperaties whose first element is a
      // DhReOperatieTabelWaarde.
      DhReOperaties onderdelen = (ObjectIn as DhReOperaties);
      DhReOperatieTabelWaarde OperatieTabelWaarde = onderdelen[0] as DhReOperatieTabelWaarde;

      OperatieNaarDialoog(OperatieTabelWaarde);
    }


    public override bool VoerAktieUit(DhAktieObject Aktie)
    {
      if (Aktie is DhAktieOpnemen)
      {
        // On recording, the operations come from the post-action context under the "DhReOperaties"
        // key, not from ObjectIn.
        DhReOperaties onderdelen = (Aktie.NaAktie as DhContext)["DhReOperaties"] as DhReOperaties;
        DhReOperatieTabelWaarde OperatieTabelWaarde = onderdelen[0] as DhReOperatieTabelWaarde;

        // A false result from validation is passed on to the caller.
        return DialoogNaarOperatie(OperatieTabelWaarde);
      }
      // Other action types need no copying and count as success.
      return true;
    }



    public override void VerwerkAktieVisueel(DhAktieObject Aktie)
    {
    }
    



    public OperatieTabelWaardeControl()
    {
      InitializeComponent();
      this.Load += new EventHandler(OperatieTabelWaardeControl_Load);
    }


    void OperatieTabelWaardeControl_Load(object sender, EventArgs e)
    {
      //Dit kan niet in InitializeComponent want daar staat nog geen taalkamer in
      this.comboBoxScheidingsteken.Items.Add("TAB");
      this.comboBoxScheidingsteken.Items.Add(";");
      this.comboBoxScheidingsteken.Items.Add(",");
      this.comboBoxScheidingsteken.Items.Add("SPATIE");
      this.comboBoxScheidingsteken.Items.Add("~");
      this.comboBoxScheidingsteken.Items.Add("|");
    }

    private void KiezenButton_Click(object sender, EventArgs e)
    {
      // If Dialoog.MaakOpname returns false, the file dialog is not opened at all.
      if (!Dialoog.MaakOpname())
        return;

      OpenFileDialog FileDlg = new OpenFileDialog();

      FileDlg.Filter = "Tabelbestand|*.txt";
      FileDlg.Title =  "Selecteer een tabelbestand";

      // One leading and one trailing quote are stripped, so "\"Data\\a.txt\"" becomes Data\a.txt,
      // which is resolved to a full path to seed the dialog's folder and name.
      string fileName = TabelBestandsnaamTextBox.Text;
      if (fileName.StartsWith("\""))
        fileName = fileName.Substring(1);
      if (fileName.EndsWith("\""))
        fileName = fileName.Substring(0, fileName.Length - 1);

      if (!String.IsNullOrEmpty(fileName))
      {
        fileName = DhBestandsSysteem.GeefVolledigPad(fileName);
        FileDlg.FileName = Path.GetFileName(fileName);
        FileDlg.InitialDirectory = Path.GetDirectoryName(fileName);
      }

      if (FileDlg.ShowDialog() == DialogResult.OK && !String.IsNullOrEmpty(FileDlg.FileName))
      {
        
        // The chosen file is stored as a relative path wrapped in quotes, the same string-literal
        // form that comboBoxKolomindex_Vul evaluates.
        TabelBestandsnaamTextBox.Text = "\"" + DhBestandsSysteem.GeefRelatiefPad(FileDlg.FileName) + "\"";
        comboBoxKolomindex_Vul(TabelBestandsnaamTextBox.Text, comboBoxScheidingsteken_Lees());
      }
    }
    

    bool DialoogNaarOperatie(DhReOperatieTabelWaarde OperatieTabelWaarde)
    {
      // An empty separator is rejected before any field is written, so the operation stays
      // unchanged.
      string scheidingsteken = this.comboBoxScheidingsteken_Lees();

      if (String.IsNullOrEmpty(scheidingsteken))
      {
        MessageBox.Show("Scheidingsteken moet minstens één karakter bevatten");
        return false;
      }

      OperatieTabelWaarde.ScheidingsTeken = scheidingsteken;
      OperatieTabelWaarde.TeLezen = TabelBestandsnaamTextBox.Text;
      OperatieTabelWaarde.KolomKop = comboBoxKolomindex.Text;
      OperatieTabelWaarde.TeZoeken = ZoekCodeTextBox.Text;
      OperatieTabelWaarde.TabelWaarde = ResultaatTextBox.Text;
      return true;
    }

    void OperatieNaarDialoog(DhReOperatieTabelWaarde OperatieTabelWaarde)
    {
      this.comboBoxScheidingsteken_Toon(OperatieTabelWaarde.ScheidingsTeken);

      string fileName = "";

      // The file is only evaluated when TeLezen is set; otherwise the file box is cleared to an
      // empty string.
      if (OperatieTabelWaarde.TeLezen != null && OperatieTabelWaarde.TeLezen != String.Empty)
      {
        fileName = OperatieTabelWaarde.TeLezen;
        comboBoxKolomindex_Vul(fileName, OperatieTabelWaarde.ScheidingsTeken);
      }

      TabelBestandsnaamTextBox.Text = fileName;
      // Tag keeps the raw TeLezen, null included, while Text gets an empty string in that case.
      TabelBestandsnaamTextBox.Tag = OperatieTabelWaarde.TeLezen;
      // Set after filling, so the stored header replaces any first-column default chosen while
      // filling.
      comboBoxKolomindex.Text = OperatieTabelWaarde.KolomKop;
      ZoekCodeTextBox.Text = OperatieTabelWaarde.TeZoeken;
      ResultaatTextBox.Text = OperatieTabelWaarde.TabelWaarde;
    }

    private void comboBoxScheidingsteken_Toon(string waarde)
    {
      comboBoxScheidingsteken.Text = DhReOperatie.ScheidingsTekenToString(waarde);
    }

    private string comboBoxScheidingsteken_Lees()
    {
      return DhReOperatie.StringToScheidingsTeken(comboBoxScheidingsteken.Text);
    }

    private void comboBoxKolomindex_Vul(string BestandsExpressie, string ScheidingsTeken)
    {
      // The file box text is evaluated as an expression with the current recipe's variables.
      // Without a recipe, on a failed evaluation, a non-string result or invalid path characters,
      // the column list is left as it was.
      DhReEval Eval = new DhReEval();
      Eval.Expressie = BestandsExpressie;

      DhReRecept recept = Dialoog.GeefHuidig("DhReRecept") as DhReRecept;
      if (recept != null)
      {
        Eval.Variabelen = recept.Variabelen;

        if (Eval.VoerUit() && Eval.Uitkomst is string)
        {
          string pathAchtigeString = (string)Eval.Uitkomst;
          if (pathAchtigeString.IndexOfAny(Path.GetInvalidPathChars()) < 0)
          {
            comboBoxKolomindex.Items.Clear();

            DhReTabelDocument TabelDoc = new DhReTabelDocument();
            TabelDoc.ScheidingsTeken = ScheidingsTeken;
            TabelDoc.BestandsNaam = pathAchtigeString;
            TabelDoc.VerversVoorScheidingsTeken();

            DhReTabel Tabel = TabelDoc.Inhoud as DhReTabel;

            if (Tabel != null)
            {
              // Column 0 is skipped. Headers are quoted so they read as string expressions. If the
              // box text is empty, the first listed header becomes the selection.
              for (int i = 1; i < Tabel.Kolommen.Count; i++)
              {
                string kolomnaam = "\"" + Tabel.Kolommen[i].KolomKop + "\"";
	              comboBoxKolomindex.Items.Add(kolomnaam);
                if (i == 1 && String.IsNullOrEmpty(comboBoxKolomindex.Text))
                  comboBoxKolomindex.Text = kolomnaam;
              }
            }
          }
        }
      }

    }

    private void comboBoxScheidingsteken_Leave(object sender, EventArgs e)
    {
      // A new separator splits the file differently, so the column headers are reloaded.
      comboBoxKolomindex_Vul(this.TabelBestandsnaamTextBox.Text, comboBoxScheidingsteken_Lees());
    }
  }
}
