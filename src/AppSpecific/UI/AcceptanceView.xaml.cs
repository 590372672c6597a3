/*
 * Shows an agreement's text with an optional link and optional extra text; the constructor fills
 * the named elements and collapses any that would be empty, and clicking the link opens its
 * address through the shell.
 */
using System.Diagnostics;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Navigation;

namespace MainApplication.AppSpecific.UI
{
    /// <summary>
    /// Interaction logic for AcceptanceView.xaml: an agreement to accept or decline; the callers hook acceptButton and declineButton
    /// </summary>
    public partial class AcceptanceView : UserControl
    {
        public AcceptanceView(string url, string text, string extra)
        {
            InitializeComponent();

            if (string.IsNullOrEmpty(url))
            {
                urlTextBlock.Visibility = Visibility.Collapsed;
            }
            else
            {
                // new Uri throws on a relative or malformed address, so a non-empty url must be
                // absolute.
                urlLink.NavigateUri = new System.Uri(url);
                urlText.Text = url;
            }

            agreementText.Text = text;

            extraText.Text = extra;
            if (string.IsNullOrEmpty(extra))
            {
                extraText.Visibility = Visibility.Collapsed;
            }
        }

        private void onUrlRequestNavigate(object sender, RequestNavigateEventArgs e)
        {
            // UseShellExecute hands the address to the system's default handler; marking the event
            // handled keeps other handlers from acting on it.
            Process.Start(new ProcessStartInfo(e.Uri.AbsoluteUri) { UseShellExecute = true });
            e.Handled = true;
        }
    }
}
