/*
 * Shows the About window and picks one of three artwork elements from the connected device's
 * model. When no device is connected, it uses the last connected model saved in app properties.
 * The model is read once in the constructor, so the artwork stays the same even if the device
 * changes while the dialog is open. The legal notices button opens a second dialog modally on top
 * of this one.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using MainApplication.WindowsCommon.App;
using MainApplication.WindowsCommon.Data;

namespace MainApplication.AppSpecific.UI
{
    /// <summary>
    /// Interaction logic for AboutDialog.xaml
    /// </summary>
    public partial class AboutDialog : Window
    {
        int connectedModel;
        bool isConnectedToTHRAcoustic;
        bool isConnectedToTHRTM;
        public AboutDialog()
        {
            // Must run first: artwork, artworkAcoustic, artworkTM and aboutContainer are created
            // from the XAML here and are null before this call.
            InitializeComponent();

            if (WindowsCommon.Utilities.EngineInterfaceUtils.isConnectedToDevice())
            {
                // Applies the same live-then-stored rule as
                // AppSpecificUtils.isConnectedToTHRAcoustic and isConnectedToTHRTM, but keeps its
                // own copy, so the two must be changed together.
                connectedModel = WindowsCommon.Utilities.EngineInterfaceUtils.getConnectedDeviceID();
                isConnectedToTHRAcoustic = ((int)Model.THRA == WindowsCommon.Utilities.EngineInterfaceUtils.getConnectedDeviceID());
                isConnectedToTHRTM = ((int)Model.THRTM == WindowsCommon.Utilities.EngineInterfaceUtils.getConnectedDeviceID());
            }
            else
            {
                connectedModel = Convert.ToInt32(AppProperties.Instance.getAppProperty(AppProperties.appPropertyKeyLastConnectedDeviceID));
                isConnectedToTHRAcoustic = ((int)Model.THRA == connectedModel);
                isConnectedToTHRTM = ((int)Model.THRTM == connectedModel);
            }

            // Exactly one artwork is made visible. Any model that is neither Acoustic nor TM gets
            // the default artwork. Hidden elements still keep their layout space.
            if (isConnectedToTHRAcoustic)
            {
                artwork.Visibility = Visibility.Hidden;
                artworkAcoustic.Visibility = Visibility.Visible;
                artworkTM.Visibility = Visibility.Hidden;
            }
            else if (isConnectedToTHRTM)
            {
                artwork.Visibility = Visibility.Hidden;
                artworkAcoustic.Visibility = Visibility.Hidden;
                artworkTM.Visibility = Visibility.Visible;

                var converter = new BrushConverter();
                // Only the TM branch changes the background; the other branches keep the value set
                // in XAML.
                aboutContainer.Background = (Brush)converter.ConvertFrom("#303030");
            }
            else
            {
                artwork.Visibility = Visibility.Visible;
                artworkAcoustic.Visibility = Visibility.Hidden;
                artworkTM.Visibility = Visibility.Hidden;
            }
        }

        private void onLegalNoticesClicked(object sender, RoutedEventArgs e)
        {
            LegalNoticesDialog legalDialog = new LegalNoticesDialog();

            // Setting Owner lets CenterOwner center the dialog on this window. ShowDialog then
            // blocks until the dialog closes.
            legalDialog.Owner = Window.GetWindow(this);
            legalDialog.WindowStartupLocation = WindowStartupLocation.CenterOwner;

            legalDialog.ShowDialog();
        }
    }
}
