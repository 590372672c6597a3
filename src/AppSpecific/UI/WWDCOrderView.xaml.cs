/*
 * A user control whose code-behind only loads its XAML layout, adding no members for
 * WWDCOrderViewInterface here.
 */
using System.Windows;
using System.Windows.Controls;

namespace MainApplication.AppSpecific.UI
{
    /// <summary>
    /// Interaction logic for WWDCOrderView.xaml
    /// </summary>
    public partial class WWDCOrderView : UserControl, WWDCOrderViewInterface
    {
        public WWDCOrderView()
        {
            InitializeComponent();
        }
    }
}
