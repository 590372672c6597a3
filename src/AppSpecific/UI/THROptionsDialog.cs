/*
 * Options window with two warning checkboxes kept in step with AppProperties by hand. Each click
 * handler stores its checkbox state in the matching property at once, with no confirm or cancel
 * step, and updateUIFromAppProperties reads both properties back into the checkboxes. Reset writes
 * the AppSpecificUtils defaults for three keys, including the offer-firmware-update key that has
 * no checkbox here, then refreshes the two checkboxes.
 */
using MainApplication.WindowsCommon.App;
using System;
using System.Windows;
using System.Windows.Controls;
using MainApplication.WindowsCommon.App.Interfaces;
using MainApplication.WindowsCommon.EngineInterface.DataModel.API_V3;
using MainApplication.WindowsCommon.GraphEditor.GraphSlot;
using MainApplication.WindowsCommon.GraphEditor.GraphSlot.AssetParamEditor;
using MainApplication.WindowsCommon.Utilities;
using System.Windows.Controls.Primitives;
using WindowsCommon.EngineInterface;

namespace MainApplication.AppSpecific.UI
{
    public partial class THROptionsDialog : Window
    {
        public THROptionsDialog()
        {
            InitializeComponent();
            // Loads the stored settings into the checkboxes before the window is shown.
            updateUIFromAppProperties();
        }

        void onWarnOfUnsavedChangesButtonClicked(object sender, RoutedEventArgs e)
        {
            // The new checked state is written as soon as the box is clicked.
            MainApplication.WindowsCommon.App.AppProperties.Instance.setAppProperty(MainApplication.WindowsCommon.App.AppProperties.appPropertyKeyWarnOfUnsavedChanges, warnOfUnsavedChangesButton.IsChecked.Value);
        }

        void onWarnOfOverwriteButtonClicked(object sender, RoutedEventArgs e)
        {
            MainApplication.WindowsCommon.App.AppProperties.Instance.setAppProperty(MainApplication.WindowsCommon.App.AppProperties.appPropertyKeyWarnOfDeviceResourceOverwrite, warnOfOverwriteButton.IsChecked.Value);
        }

        void onResetButtonClick(object sender, RoutedEventArgs e)
        {
            MainApplication.WindowsCommon.App.AppProperties.Instance.setAppProperty(MainApplication.WindowsCommon.App.AppProperties.appPropertyKeyWarnOfDeviceResourceOverwrite, AppSpecificUtils.defaultValueForAppPropertyKey(MainApplication.WindowsCommon.App.AppProperties.appPropertyKeyWarnOfDeviceResourceOverwrite));
            MainApplication.WindowsCommon.App.AppProperties.Instance.setAppProperty(MainApplication.WindowsCommon.App.AppProperties.appPropertyKeyWarnOfUnsavedChanges, AppSpecificUtils.defaultValueForAppPropertyKey(MainApplication.WindowsCommon.App.AppProperties.appPropertyKeyWarnOfUnsavedChanges));
            MainApplication.WindowsCommon.App.AppProperties.Instance.setAppProperty(MainApplication.WindowsCommon.App.AppProperties.appPropertyKeyOfferFirmwareUpdate, AppSpecificUtils.defaultValueForAppPropertyKey(MainApplication.WindowsCommon.App.AppProperties.appPropertyKeyOfferFirmwareUpdate));

            // Re-reads the properties so the checkboxes show the defaults that were just written.
            updateUIFromAppProperties();
        }

        void updateUIFromAppProperties()
        {
            // Convert.ToBoolean turns the stored object into a bool, and a null property reads as
            // false, so a missing setting shows as unchecked.
            warnOfUnsavedChangesButton.IsChecked = Convert.ToBoolean(MainApplication.WindowsCommon.App.AppProperties.Instance.getAppProperty(MainApplication.WindowsCommon.App.AppProperties.appPropertyKeyWarnOfUnsavedChanges));
            warnOfOverwriteButton.IsChecked = Convert.ToBoolean(MainApplication.WindowsCommon.App.AppProperties.Instance.getAppProperty(MainApplication.WindowsCommon.App.AppProperties.appPropertyKeyWarnOfDeviceResourceOverwrite));
        }
    }
}
