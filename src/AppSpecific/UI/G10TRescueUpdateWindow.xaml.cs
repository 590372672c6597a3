/*
 * Modal dialog that records which of three models the user picked: each button routes to one
 * helper that stores the choice and sets DialogResult, which closes the window. Callers read
 * userChoice after ShowDialog returns true.
 */
using System.Windows;

namespace MainApplication.AppSpecific.UI
{
    /// <summary>
    /// Interaction logic for G10TRescueUpdateWindow.xaml: asks which transmitter model to install the firmware for
    /// </summary>
    public partial class G10TRescueUpdateWindow : Window
    {
        public enum G10TChoice
        {
            /// <summary>
            /// Stays in userChoice if the window is closed without a button, in which case
            /// ShowDialog returns false.
            /// </summary>
            none,
            g10T,
            g10TII,
            yW10T
        }

        public G10TChoice userChoice = G10TChoice.none;

        public G10TRescueUpdateWindow()
        {
            InitializeComponent();
        }

        private void onG10TButtonClick(object sender, RoutedEventArgs e)
        {
            choose(G10TChoice.g10T);
        }

        private void onG10TIIButtonClick(object sender, RoutedEventArgs e)
        {
            choose(G10TChoice.g10TII);
        }

        private void onYW10TButtonClick(object sender, RoutedEventArgs e)
        {
            choose(G10TChoice.yW10T);
        }

        private void choose(G10TChoice choice)
        {
            userChoice = choice;
            DialogResult = true;
        }
    }
}
