/*
 * Drives a narrowing search through five list boxes that share one LantaLioZoeken object. Picking
 * a Soort, Opbouw or Merk stores the choice, clears the choices that follow it, runs Zoek, and
 * refills only the lists further along that chain. Choosing a Kenmerk, or refilling the Kenmerk
 * list, updates the label with the name of the schil that GeefSchil returns. Patroon is only
 * stored and is used the next time Zoek runs.
 */
using System;
using System.Linq;
using System.Windows.Forms;

namespace LantaLio
{
    public partial class Form1 : Form
    {
        /// <summary>
        /// Holds the current search choices and results, and is the only source from which the
        /// lists are filled.
        /// </summary>
        LantaLioZoeken schillen = new LantaLioZoeken();

        public Form1()
        {
            InitializeComponent();
        }

        private void Form1_Load(object sender, EventArgs eArg)
        {
            // Each list is filled and then given its first item in chain order. Setting
            // SelectedItem raises SelectedIndexChanged, which runs Zoek for that choice before the
            // next list is filled. Items[0] throws if a list came back empty.
            verversSoorten();
            listBoxSoort.SelectedItem = listBoxSoort.Items[0];
            VerversPatronen();
            listBoxPatroon.SelectedItem = listBoxPatroon.Items[0];
            VerversOpbouw();
            listBoxOpbouw.SelectedItem = listBoxOpbouw.Items[0];
            VerversMerken();
            listBoxMerk.SelectedItem = listBoxMerk.Items[0];
            VerversKenmerken();
            listBoxKenmerken.SelectedItem = listBoxKenmerken.Items[0];
        }
        
        private void verversSoorten()
        {
            VerversLijstVoor(ref listBoxSoort, DorviNo.DhDbKlasseEnum.Handel);
        }

        private void VerversPatronen()
        {
            VerversLijstVoor(ref listBoxPatroon, DorviNo.DhDbKlasseEnum.Tekstpatroon);
        }

        private void VerversOpbouw()
        {
            VerversLijstVoor(ref listBoxOpbouw, DorviNo.DhDbKlasseEnum.SchillenOpbouw);
        }

        private void VerversMerken()
        {
            VerversLijstVoor(ref listBoxMerk, DorviNo.DhDbKlasseEnum.Merk);
        }

        private void VerversKenmerken()
        {
            // The Kenmerk list is last in the chain, so every refresh of it also updates the
            // label.
            VerversLijstVoor(ref listBoxKenmerken, DorviNo.DhDbKlasseEnum.Tekeningsoort);
            UpdateInstantie();
        }

        private void VerversLijstVoor(ref ListBox lb, DorviNo.DhDbKlasseEnum welkDotType)
        {
            // Clearing the list drops its selection, which is why each handler returns early when
            // SelectedIndex is -1.
            lb.Items.Clear();

            // Walks each collection, then each EBO in it, then each DO, and keeps the SysNaam of
            // DOs whose class matches. The Contains check stops duplicates.
            foreach (CYMELIA.EBOVerzInfo EBOVerz in schillen.EBOs)
            {
                foreach (CYMELIA.EBOVerzInfo.EBOInfo EBOInfo in EBOVerz.EBOs)
                {
                    foreach (CYMELIA.DOInfo DO in EBOInfo.GeefDOs())
                    {
                        if ((DO.DOT.KlasseEnum == welkDotType) && (!lb.Items.Contains(DO.SysNaam))) { lb.Items.Add(DO.SysNaam); }
                    }
                }
            }
        }

        private void listBoxSoort_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (listBoxSoort.SelectedIndex == -1) { return; }            

            Cursor = System.Windows.Forms.Cursors.WaitCursor;

            schillen.Soort = listBoxSoort.Items[listBoxSoort.SelectedIndex] as string;            
            // Lower choices are reset before Zoek so the new search does not use values from the
            // previous Soort.
            schillen.Opbouw = null;
            schillen.MerkSerie = null;
            schillen.Kenmerk = null;

            schillen.Zoek();
                        
            VerversOpbouw();
            VerversMerken();
            VerversKenmerken();

            Cursor = System.Windows.Forms.Cursors.Default;
        }

        private void listBoxPatroon_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (listBoxPatroon.SelectedIndex == -1) { return; }
            // Only stores the pattern; no search or list refresh happens here.
            schillen.Patroon = listBoxPatroon.Items[listBoxPatroon.SelectedIndex] as string;
        }

        private void listBoxOpbouw_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (listBoxOpbouw.SelectedIndex == -1) { return; }

            Cursor = System.Windows.Forms.Cursors.WaitCursor;

            schillen.Opbouw = listBoxOpbouw.Items[listBoxOpbouw.SelectedIndex] as string;
            schillen.MerkSerie = null;
            schillen.Kenmerk = null;

            schillen.Zoek();
            VerversMerken();
            VerversKenmerken();

            Cursor = System.Windows.Forms.Cursors.Default;
        }

        private void listBoxMerk_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (listBoxMerk.SelectedIndex == -1) { return; }

            Cursor = System.Windows.Forms.Cursors.WaitCursor;

            schillen.MerkSerie = listBoxMerk.Items[listBoxMerk.SelectedIndex] as string;
            schillen.Kenmerk = null;

            schillen.Zoek();
            VerversKenmerken();

            Cursor = System.Windows.Forms.Cursors.Default;
        }

        private void listBoxKenmerken_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (listBoxKenmerken.SelectedIndex == -1) { return; }

            Cursor = System.Windows.Forms.Cursors.WaitCursor;

            schillen.Kenmerk = listBoxKenmerken.Items[listBoxKenmerken.SelectedIndex] as string;
            UpdateInstantie();

            Cursor = System.Windows.Forms.Cursors.Default;
        }

        private void UpdateInstantie()
        {
            // Sets "-" first, so the previous name does not stay on screen if GeefSchil throws.
            instantieNaam.Text = "-";
            DhSchil schil = schillen.GeefSchil();
            instantieNaam.Text = schil.Naam;
        }
    }
}
