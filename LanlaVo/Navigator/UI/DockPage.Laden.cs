using System;
using System.Windows;

namespace LanlaVo.Navigator.UI
{
    public partial class DockPage
    {
        /// <summary>
        /// Laadt de opmaak (NavigatorDockPage.xaml) in deze pagina en verbindt de elementen met hun velden en handlers.
        /// </summary>
        private void InitializeComponent()
        {
            Application.LoadComponent(this, new Uri("/LanlaVo;component/src/navigator/ui/navigatordockpage.xaml", UriKind.Relative));
            ConnectLayout();
        }
    }
}
