/*
 * Loads xkcd comic pages in a WebBrowser control and scrapes each page's title, hover text, image
 * address and strip number out of the saved HTML. GetXkcdImage turns a navigation choice into a
 * strip number from _currentImageId and _maxImageId, and _DownloadXkcdImageData records it in
 * _requestedImageId before navigating. Results arrive asynchronously: LoadCompleted parses the
 * page, updates both ids, stores an xkcdApplicationState in App.xkcdAppState and raises
 * ImageDataFound, re-requesting the same number on parse errors before reporting ParseFailed.
 * NavigationFailed reports NoNetWork, LowerLimitFailed or UpperLimitFailed instead.
 */
using System;
using Microsoft.Phone.Controls;
using System.Windows.Navigation;
using System.Windows;
using Microsoft.Phone.Net.NetworkInformation;

namespace xkcdViewer
{
    /// <summary>
    /// Selects how GetXkcdImage picks the strip number; None loads the site's home page instead of
    /// a numbered one.
    /// </summary>
    public enum ImageType
    {
        None = 0,
        NextImage = 1,
        PreviousImage = 2,
        RandomImage = 3,
        FirstImage = 4,
        NumberImage = 5,
        LastImage = 6
    }

    /// <summary>
    /// Status passed to ImageDataFound; only Completed comes with an image, every other status
    /// passes null.
    /// </summary>
    public enum ScrappingStatus
    {
        Completed,
        LowerLimitFailed,
        UpperLimitFailed,
        ParseFailed,
        NoNetWork
    }

    public class Scraper
    {
        public event ImageDownloaded ImageDataFound;
        /// <summary>
        /// Highest strip number parsed so far, 0 until the first page succeeds; it bounds
        /// RandomImage and LastImage.
        /// </summary>
        private int _maxImageId = 0;
        /// <summary>
        /// Number of the last parsed strip, -1 until a page succeeds; NextImage and PreviousImage
        /// step from it.
        /// </summary>
        private int _currentImageId = -1;
        /// <summary>
        /// Null stands for the home page; kept so retries and the limit check in NavigationFailed
        /// use the same request.
        /// </summary>
        private int? _requestedImageId;
        /// <summary>
        /// Retries spent on the current request, reset by each GetXkcdImage call.
        /// </summary>
        private int _exceptionCount=0;
        private WebBrowser _webBrowser = new WebBrowser();
        
        /// <summary>
        /// Pages come back only through these two handlers, so they are wired once here for the
        /// life of the instance.
        /// </summary>
        public Scraper()
        {
            _webBrowser.NavigationFailed += _WebBrowserNavigationFailed;
            _webBrowser.LoadCompleted += _webBrowser_LoadCompleted;            
        }

        // Gets the xkcd mage data based on the type
        // and index
        public void GetXkcdImage(ImageType imageType, int? imageIndex)
        {
            // Resetting here gives every new request its own retry allowance.
            _exceptionCount = 0;
            switch (imageType)
            {
                case ImageType.None:
                    _DownloadXkcdImageData(null);
                    break;
                case ImageType.NextImage:
                    _DownloadXkcdImageData(_currentImageId + 1);
                    break;
                case ImageType.PreviousImage:
                    _DownloadXkcdImageData(_currentImageId - 1);
                    break;
                // Before any page has loaded _maxImageId is 0, so Next(1, 1) returns 1 and the
                // first strip is requested.
                case ImageType.RandomImage:
                    // Random.Next excludes its upper bound, hence the + 1 to include the latest strip.
                    _DownloadXkcdImageData(new Random().Next(1, _maxImageId + 1));
                    break;
                case ImageType.FirstImage:
                    _DownloadXkcdImageData(1);
                    break;
                case ImageType.NumberImage:
                    _DownloadXkcdImageData(imageIndex);
                    break;
                case ImageType.LastImage:
                    _DownloadXkcdImageData(_maxImageId);
                    break;
                default:
                    _DownloadXkcdImageData(null);
                    break;
            }
        }

        // This method will browse to the xkcd site; the page is
        // processed once it has loaded.
        private void _DownloadXkcdImageData(int? index)
        {
            string uri = string.Empty;
            _requestedImageId = index;
            if (index == null)
            {
                uri = "http://xkcd.com/";
            }
            else
            {
                uri = "http://xkcd.com/" + index.ToString();
            }
            // Navigate returns at once; the outcome is handled in LoadCompleted or
            // NavigationFailed.
            _webBrowser.Navigate(new Uri(uri));
        }

        // Screenscrappes the data once we reaech the xkcd.com
        void _webBrowser_LoadCompleted(object sender, NavigationEventArgs e)
        {             
            // An empty document skips parsing and raises no event.
            if (!string.IsNullOrEmpty(_webBrowser.SaveToString()))
            {
                try
                {
                    xkcdImage image = new xkcdImage();
                    string title = string.Empty;
                    string imageText = string.Empty;
                    string imageUrl = string.Empty;
                    string imageIndx = string.Empty;
                    string fullText = _webBrowser.SaveToString();
                    string titleHead = "<TITLE>xkcd: ";
                    string imageHead = "<IMG title=";
                    string imageOrginalUrl = "Image URL (for hotlinking/embedding): ";
                    string imagePermalink = "Permanent link to this comic: http://xkcd.com/";
                    // Each search runs in the text left after the previous marker, so the markers
                    // must appear in the order title, image, permalink, image address, and match
                    // exactly, including case.
                    var titleHeadIndex = fullText.IndexOf(titleHead) + titleHead.Length;
                    string remainingText = fullText.Substring(titleHeadIndex);
                    // Because remainingText starts where the title starts, its index of "<" is the
                    // title's length.
                    title = fullText.Substring(titleHeadIndex, remainingText.IndexOf("<"));
                    // This index is relative to remainingText, not fullText.
                    var imageHeadIndex = remainingText.IndexOf(imageHead) + imageHead.Length;
                    string remainingImageText = remainingText.Substring(imageHeadIndex);
                    // The hover text runs from just after "title=" up to " alt=", less the
                    // quotes around the attribute value.
                    imageText = remainingText.Substring(imageHeadIndex, remainingImageText.IndexOf(" alt=")).Trim('"');

                    var imagePermalinkIndex = remainingImageText.IndexOf(imagePermalink) + imagePermalink.Length;
                    string remainingPermalinkText = remainingImageText.Substring(imagePermalinkIndex);
                    // The minus one drops the character just before the "<"; for text "614/<br"
                    // the length is 4 - 1 = 3, giving "614".
                    imageIndx = remainingImageText.Substring(imagePermalinkIndex, remainingPermalinkText.IndexOf("<")-1);

                    var imageOrginalIndex = remainingPermalinkText.IndexOf(imageOrginalUrl) + imageOrginalUrl.Length;
                    string remainingUrlText = remainingPermalinkText.Substring(imageOrginalIndex);
                    imageUrl = remainingPermalinkText.Substring(imageOrginalIndex, remainingUrlText.IndexOf("<"));

                    image.Title = title;
                    image.ImageText = imageText;
                    image.ImageUrl = imageUrl;
                    // Convert.ToInt32 throws on non-numeric text, which sends the page to the
                    // retry path below.
                    image.ImageIndex = Convert.ToInt32(imageIndx);
                    // The maximum only ever grows, so revisiting an older strip keeps the highest
                    // number seen.
                    if (_maxImageId < image.ImageIndex)
                    {
                        _maxImageId = image.ImageIndex;
                    }
                    
                    _currentImageId = Convert.ToInt32(imageIndx);
                    // The application state is updated only when a listener is attached.
                    if (ImageDataFound != null)
                    {
                        // A fresh object replaces App.xkcdAppState each time, holding the viewed
                        // number and the current maximum.
                        xkcdApplicationState appState=new xkcdApplicationState();
                        appState.LastViewImage=image.ImageIndex;
                        appState.MaxImageId=_maxImageId;
                        App.xkcdAppState=appState;
                        ImageDataFound(ScrappingStatus.Completed, image);
                    }
                }
                catch (Exception)
                {
                    // Each request has at most three retries for the same strip; after them the
                    // failure is reported.
                    if (_exceptionCount < 3)
                    {
                        // Retrying with _requestedImageId means a home-page request retries the
                        // home page, not a numbered one.
                        _DownloadXkcdImageData(_requestedImageId);
                        _exceptionCount++;
                    }
                    else if (ImageDataFound != null)
                    {
                        // Reached on the fourth failure in a row for the same request.
                        ImageDataFound(ScrappingStatus.ParseFailed, null);
                    }
                }
            }
            _webBrowser.Navigated -= _WebUrlNavigated;
        }

        /// <summary>
        /// With no subscriber a failed navigation is ignored.
        /// </summary>
        void _WebBrowserNavigationFailed(object sender, NavigationFailedEventArgs e)
        {
            if (ImageDataFound != null)
            {
                // Checked first so an offline failure is not reported as a limit.
                if (Microsoft.Phone.Net.NetworkInformation.NetworkInterface.NetworkInterfaceType == NetworkInterfaceType.None)
                {
                    ImageDataFound(ScrappingStatus.NoNetWork, null);
                    return;
                }
                // A failure for a strip below 1 is reported as the lower limit. Every other
                // failure is treated as going past the upper limit.
                if (_requestedImageId < 1)
                {
                    ImageDataFound(ScrappingStatus.LowerLimitFailed, null);
                }
                else
                {
                    // Also reached for a home-page request, because comparing a null
                    // _requestedImageId with 1 yields false.
                    ImageDataFound(ScrappingStatus.UpperLimitFailed, null);
                }
            }
        }

        void _WebUrlNavigated(object sender, NavigationEventArgs e)
        {
        }

        /// <summary>
        /// The image argument is null unless the status is Completed.
        /// </summary>
        public delegate void ImageDownloaded(ScrappingStatus navigationStatus, xkcdImage xkcdImage);
    }
}
