using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Media;
using MainApplication.WindowsCommon.App;

namespace MainApplication.WindowsCommon.UI
{
    /// <summary>
    /// Interaction logic for DoNotShowAgainableMessageBox.xaml: a two-button message whose checkbox, when checked, sets
    /// the bool app property propertyKey to false; while that property is false the box is not offered again
    /// </summary>
    public partial class DoNotShowAgainableMessageBox : Window
    {
        /// <summary>
        /// An empty key means the box has no property. onLoaded also empties it, so a box skipped
        /// there writes nothing when it closes.
        /// </summary>
        private string propertyKey;

        // the first button closes with DialogResult true, the second with false
        public DoNotShowAgainableMessageBox(Brush textBrush, string caption, string text, string firstButtonText, string checkBoxText, string propertyKey,
                                            double width, double height, bool showSecondButton, string secondButtonText, bool secondButtonIsDefault)
        {
            InitializeComponent();

            this.propertyKey = propertyKey;

            Title = caption;
            // the height is the least one; the window grows to show the whole text
            Width = width;
            MinHeight = height;
            SizeToContent = SizeToContent.Height;

            messageText.Foreground = textBrush;
            messageText.Text = text;

            doNotShowAgainCheckBox.Foreground = textBrush;
            doNotShowAgainCheckBox.Content = checkBoxText;
            if (checkBoxText == "")
            {
                doNotShowAgainCheckBox.Visibility = Visibility.Collapsed;
            }

            firstButton.Content = firstButtonText;
            secondButton.Content = secondButtonText;
            if (!showSecondButton)
            {
                secondButton.Visibility = Visibility.Collapsed;
            }

            // Exactly one button is the default, the one Enter presses.
            firstButton.IsDefault = !secondButtonIsDefault;
            secondButton.IsDefault = secondButtonIsDefault;
        }

        /// <summary>
        /// Convert.ToBoolean(null) is false, so a key whose value is null also skips the box.
        /// </summary>
        private void onLoaded(object sender, RoutedEventArgs e)
        {
            // the user asked not to be offered this again
            if (propertyKey != "" && !Convert.ToBoolean(AppProperties.Instance.getAppProperty(propertyKey)))
            {
                // Setting DialogResult here closes the box at once. This only works for a box
                // opened with ShowDialog.
                propertyKey = "";
                // a box with one button answers with that button
                DialogResult = secondButton.Visibility == Visibility.Collapsed;
            }
        }

        private void onFirstButtonClick(object sender, RoutedEventArgs e)
        {
            DialogResult = true;
        }

        private void onSecondButtonClick(object sender, RoutedEventArgs e)
        {
            DialogResult = false;
        }

        private void onClosing(object sender, CancelEventArgs e)
        {
            // IsChecked is a bool?, so an indeterminate box does not count. This runs however the
            // box is closed, the title bar included, and it sets the property in memory only.
            if (propertyKey != "" && doNotShowAgainCheckBox.IsChecked == true)
            {
                AppProperties.Instance.setAppProperty(propertyKey, false);
            }
        }
    }
}
