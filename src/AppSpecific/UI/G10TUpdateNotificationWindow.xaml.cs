/*
 * Two-button dialog: each handler sets DialogResult, which closes the window and becomes
 * ShowDialog's return value, true for update now and false for not now; closing the window any
 * other way also gives false.
 */
using System.Windows;

namespace MainApplication.AppSpecific.UI
{
    /// <summary>
    /// Interaction logic for G10TUpdateNotificationWindow.xaml: DialogResult true means update now
    /// </summary>
    public partial class G10TUpdateNotificationWindow : Window
    {
        public G10TUpdateNotificationWindow()
        {
            InitializeComponent();
        }

        private void onUpdateNowButtonClick(object sender, RoutedEventArgs e)
        {
            DialogResult = true;
        }

        private void onNotNowButtonClick(object sender, RoutedEventArgs e)
        {
            DialogResult = false;
        }
    }
}
