/*
 * A user control whose closing notice is passed on to the main window's container, reached through
 * Application.Current.MainWindow, with both the window and the container cast to their concrete
 * types.
 */
using System.Windows;
using System.Windows.Controls;

namespace MainApplication.AppSpecific.UI
{
    /// <summary>
    /// Interaction logic for SystemView.xaml
    /// </summary>
    public partial class SystemView : UserControl, SystemViewInterface
    {
        public SystemView()
        {
            InitializeComponent();
        }

        public void systemViewIsClosing()
        {
            ((MainContainer)((MainWindow)Application.Current.MainWindow).getMainContainer()).systemViewIsClosing();
        }
    }
}
