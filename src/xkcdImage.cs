/*
 * One scraped comic, its number, title, hover text and image address, which Scraper fills from the
 * page HTML and passes through ImageDataFound.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;
using Microsoft.Phone.Controls;
using Microsoft.Phone.Shell;
using xkcdViewer;
using Microsoft.Phone.Net.NetworkInformation;
using System.IO.IsolatedStorage;


namespace xkcdViewer
{
    public class xkcdImage
    {
        public int ImageIndex { get; set; }
        public string Title { get; set; }
        public string ImageText { get; set; }
        public string ImageUrl { get; set; }
    }
}
