/*
 * Last viewed and highest known strip numbers, set by Scraper into App.xkcdAppState.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;

namespace xkcdViewer
{
   public class xkcdApplicationState
    {
        public int LastViewImage { get; set; }
        public int MaxImageId { get; set; }
    }
}
