/*
 * Hosts the asset catalog user control and hands its XAML-defined scrollView and contentCanvas to
 * a new AssetCatalogController, exposed as a public field.
 */
using System.Windows.Controls;

namespace MainApplication.WindowsCommon.GraphEditor.AssetCatalog
{
    /// <summary>
    /// Interaction logic for AssetCatalogView.xaml
    /// </summary>
    public partial class AssetCatalogView : UserControl
    {
        public AssetCatalogController assetCatalogController;

        public AssetCatalogView()
        {
            InitializeComponent();

            // must follow InitializeComponent, which creates both elements.
            assetCatalogController = new AssetCatalogController(scrollView, contentCanvas);
        }
    }
}
