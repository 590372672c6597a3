/*
 * A clickable title with an optional indicator image, laid out in a three-column grid by the
 * constructor. Owners set index, childID and indexInterface and restyle the button through
 * setActiveState; a mouse release reports the button's index and childID to that interface.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using MainApplication.WindowsCommon.App.Interfaces;

namespace MainApplication.AppSpecific.UI
{
    /// <summary>
    /// Interaction logic for PositionIndicatorButton.xaml
    /// </summary>
    public partial class PositionIndicatorButton : UserControl
    {
        public enum PositionIndicatorLayoutType
        {
            leftText,
            rightText,
            noImage
        }

        public int index;
        public string childID = "";
        public IndexInterface indexInterface;

        // MARK: Construction

        // width, height and margin size the indicator image; noImage leaves only the title, filling the button
        public PositionIndicatorButton(double width, double height, int margin, PositionIndicatorLayoutType layoutType)
        {
            InitializeComponent();

            if (layoutType == PositionIndicatorLayoutType.noImage)
            {
                indicatorImage.Visibility = Visibility.Collapsed;
                // The title spans all three grid columns and is centred; the early return skips
                // the image sizing below.
                Grid.SetColumnSpan(titleLabel, 3);
                titleLabel.HorizontalAlignment = HorizontalAlignment.Center;
                return;
            }

            indicatorImage.Width = width;
            indicatorImage.Height = height;
            indicatorImage.Margin = new Thickness(margin);

            if (layoutType == PositionIndicatorLayoutType.leftText)
            {
                // leftText keeps the title's column as set in the markup and right-aligns it;
                // rightText moves it to column 2 and left-aligns it.
                titleLabel.HorizontalAlignment = HorizontalAlignment.Right;
            }
            else
            {
                Grid.SetColumn(titleLabel, 2);
                titleLabel.HorizontalAlignment = HorizontalAlignment.Left;
            }
        }

        public void setTitle(string title, double fontSize)
        {
            titleLabel.Text = title;
            titleLabel.FontSize = fontSize;
        }

        public void setActiveState(bool isActive, ImageSource indicatorImageSource, Brush titleBrush)
        {
            indicatorImage.Source = indicatorImageSource;
            titleLabel.Foreground = titleBrush;
            // Only the weight depends on isActive; the image and brush are whatever the caller
            // passes, so the caller chooses the active and inactive looks.
            titleLabel.FontWeight = isActive ? FontWeights.Bold : FontWeights.Normal;
        }

        // MARK: Mouse Event Handling

        private void onMouseUp(object sender, MouseButtonEventArgs e)
        {
            // With no interface set, a click does nothing.
            if (indexInterface != null)
            {
                indexInterface.indexChanged(index, childID);
            }
        }
    }
}
