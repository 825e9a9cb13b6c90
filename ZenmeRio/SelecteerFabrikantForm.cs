/*
 * Dialog for choosing one company name from a list of BedrInfo entries, with autocomplete on the
 * combo box. OK stays disabled until a selection change, and Fabrikant holds the chosen name, or
 * an empty string after load or Cancel.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using CYMELIA;

namespace ZenmeRio
  {
  public partial class SelecteerFabrikantForm : Form
    {
    public SelecteerFabrikantForm(List<BedrInfo> lijst)
      {
      InitializeComponent();
      // OK is enabled only by the combo's SelectedIndexChanged handler.
      buttonOk.Enabled = false;
      comboBoxFabrikantLijst.AutoCompleteMode = AutoCompleteMode.SuggestAppend;
      comboBoxFabrikantLijst.AutoCompleteSource = AutoCompleteSource.ListItems;
      foreach (BedrInfo bedrinfo in lijst)
        {
        comboBoxFabrikantLijst.Items.Add(bedrinfo.Naam);
        }
      }

    public string Fabrikant { get; set; }

    void buttonOk_Click(object sender, EventArgs e)
      {
      // Typed text that matches no list item leaves SelectedItem null, so OK then does nothing and
      // the dialog stays open.
      if (comboBoxFabrikantLijst.SelectedItem != null)
        {
        Fabrikant = (comboBoxFabrikantLijst.SelectedItem.ToString());
        DialogResult = DialogResult.OK;
        Close();
        }
      }

    void buttonCancel_Click(object sender, EventArgs e)
      {
      Fabrikant = string.Empty;
      DialogResult = DialogResult.Cancel;
      Close();
      }

    void SelecteerFabrikantForm_Load(object sender, EventArgs e)
      {
      // Fabrikant is reset on each load so a reused form does not return an earlier choice.
      Fabrikant = string.Empty;
      }

    void comboBoxFabrikantLijst_SelectedIndexChanged(object sender, EventArgs e)
      {
      buttonOk.Enabled = true;
      }
    }
  }
