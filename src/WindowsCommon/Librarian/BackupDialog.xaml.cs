/*
 * Collects a file name in a modal dialog. Typing sets whether OK is enabled, Return or OK passes
 * the text to an optional receiver and closes with DialogResult true, and Cancel closes with
 * false.
 */
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using MainApplication.WindowsCommon.App.Interfaces;

namespace MainApplication.WindowsCommon.Librarian
{
    /// <summary>
    /// Interaction logic for BackupDialog.xaml
    /// </summary>
    public partial class BackupDialog
    {
        /// <summary>
        /// Optional: when it is null, confirming still closes the dialog, but the name is passed
        /// nowhere.
        /// </summary>
        public DialogDataReceiverInterface dialogDataReceiverInterface;
        
        public BackupDialog( SolidColorBrush textColor )
        {
            InitializeComponent();
            // OK starts enabled even though the textbox starts empty; each key press then
            // re-evaluates it.
            setOKButtonEnabledState( true );
            NameLabel.Foreground = textColor;
        }

        private void onNameMouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            ( sender as System.Windows.Controls.TextBox ).SelectAll();
        }

        private void OnNameKeyDownHandler(object sender, KeyEventArgs e)
        {
            // Whitespace-only text counts as empty, so "   " disables OK.
            var dataFilled = !string.IsNullOrWhiteSpace( nameTextbox.Text );

            setOKButtonEnabledState( dataFilled );

            if ( e.Key == Key.Return )
            {
                // Return with an empty name does nothing and leaves the dialog open.
                if( dataFilled ) closeDialogWithSuccess();
            }
        }

        private void onOKButtonClick(object sender, RoutedEventArgs e)
        {
            // The text is not checked here; this relies on the button being disabled for empty
            // input.
            closeDialogWithSuccess();
        }

        private void closeDialogWithSuccess()
        {
            if( dialogDataReceiverInterface != null )
                dialogDataReceiverInterface.setFileName( nameTextbox.Text );

            DialogResult = true;
            Close();
        }

        private void onCancelButtonClick(object sender, RoutedEventArgs e)
        {
            DialogResult = false;
            Close();
        }

        private void setOKButtonEnabledState(bool enabled)
        {
            if (enabled)
            {
                oKButton.Opacity = 1.0;
                oKButton.IsEnabled = true;
            }
            else
            {
                // Dimming to 0.4 shows the disabled state alongside IsEnabled.
                oKButton.Opacity = 0.4;
                oKButton.IsEnabled = false;
            }
        }
    }
}
