/*
 * A small control whose up and down buttons re-raise their clicks as its own events with itself as
 * sender. The parent enables each button separately and calls ZetSelectie to show the selected
 * row's category and material in two labels.
 */
using System.Windows;
using System.Windows.Controls;
using LantaLio;

namespace DalleNex
{
    /// <summary>
    /// Interaction logic for Toevoegen_Omhoog_Omlaag.xaml
    /// </summary>
    public partial class Toevoegen_Omhoog_Omlaag : UserControl
    {

        public Toevoegen_Omhoog_Omlaag()
        {
             InitializeComponent();
        }

       public event RoutedEventHandler OnBtnUpEvent;
       public event RoutedEventHandler OnBtnDownEvent;

        public void BtnUp_Click(object sender, RoutedEventArgs e)
        {
            OnBtnUpEvent?.Invoke(this,e);
         }

        public void BtnDown_Click(object sender, RoutedEventArgs e)
        {
            OnBtnDownEvent?.Invoke(this, e);
        }

        public void BtnDownEnable(bool Enable)
        {
            BtnDown.IsEnabled = Enable;
        }

        public void BtnUpEnable(bool Enable)
        {
            BtnUp.IsEnabled = Enable;
        }

        /// <summary>
        /// A null row clears both labels instead of leaving the previous selection shown.
        /// </summary>
        public void ZetSelectie(Opbouw_ListViewData DataRec)
        {
            if (DataRec == null)
            {
                labelCat.Content = "";
                labelMat.Content = "";
                return;
            }

            labelCat.Content = DataRec.Categorie;
            labelMat.Content = DataRec.Materiaal;
        }

    }
}
