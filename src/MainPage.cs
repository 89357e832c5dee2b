using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Imaging;
using Microsoft.Phone.Controls;

namespace xkcdViewer
{
    /// <summary>
    /// The page that shows one strip at a time, with buttons to move through the strips.
    /// </summary>
    public class MainPage : PhoneApplicationPage
    {
        private Scraper _scraper = new Scraper();
        private StackPanel _panel = new StackPanel();
        private TextBlock _title = new TextBlock();
        private Image _image = new Image();
        private TextBlock _imageText = new TextBlock();
        private TextBox _imageNumber = new TextBox();
        private xkcdApplicationState _savedState;

        public MainPage()
        {
            // The strip, a box for a strip number and the buttons
            _panel.Children.Add(_title);
            _panel.Children.Add(_image);
            _panel.Children.Add(_imageText);
            _panel.Children.Add(_imageNumber);
            _AddButton("first", ImageType.FirstImage);
            _AddButton("previous", ImageType.PreviousImage);
            _AddButton("random", ImageType.RandomImage);
            _AddButton("next", ImageType.NextImage);
            _AddButton("last", ImageType.LastImage);
            _AddButton("go", ImageType.NumberImage);
            Content = _panel;

            // Opens on the latest strip, which gives the scraper the highest number, then on the
            // position saved by the last run
            _savedState = App.xkcdAppState;
            _scraper.ImageDataFound += _scraper_ImageDataFound;
            _scraper.GetXkcdImage(ImageType.None, null);
        }

        private void _AddButton(string name, ImageType imageType)
        {
            Button button = new Button();
            button.Content = name;
            button.Click += (sender, e) => _Button_Click(imageType);
            _panel.Children.Add(button);
        }

        // Asks for the strip a button names; go asks for the number in the box
        private void _Button_Click(ImageType imageType)
        {
            int imageIndex;
            if (!int.TryParse(_imageNumber.Text, out imageIndex) && imageType == ImageType.NumberImage)
            {
                MessageBox.Show("Type a strip number first.");
                return;
            }
            _scraper.GetXkcdImage(imageType, imageIndex);
        }

        // Shows the strip found, or says why there is none
        private void _scraper_ImageDataFound(ScrappingStatus navigationStatus, xkcdImage xkcdImage)
        {
            switch (navigationStatus)
            {
                case ScrappingStatus.Completed:
                    _title.Text = xkcdImage.ImageIndex + ": " + xkcdImage.Title;
                    _image.Source = new BitmapImage { UriSource = new Uri(xkcdImage.ImageUrl) };
                    _imageText.Text = xkcdImage.ImageText;
                    if (_savedState != null)
                    {
                        int lastViewImage = _savedState.LastViewImage;
                        _savedState = null;
                        _scraper.GetXkcdImage(ImageType.NumberImage, lastViewImage);
                    }
                    break;
                case ScrappingStatus.LowerLimitFailed:
                    MessageBox.Show("This is the first strip.");
                    break;
                case ScrappingStatus.UpperLimitFailed:
                    MessageBox.Show("There is no strip after the latest.");
                    break;
                case ScrappingStatus.NoNetWork:
                    MessageBox.Show("There is no network.");
                    break;
                case ScrappingStatus.ParseFailed:
                    MessageBox.Show("This strip could not be read.");
                    break;
            }
        }
    }
}
