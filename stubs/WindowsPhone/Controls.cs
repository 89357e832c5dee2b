// A stand-in for the Windows Phone runtime: the page and the controls this program calls. The
// console is the phone's screen: what a control shows is printed when it is set.
using System;
using System.Collections.Generic;
using System.Windows.Media.Imaging;

namespace Microsoft.Phone.Controls
{
    public class PhoneApplicationPage
    {
        public object Content { get; set; }
    }
}

namespace System.Windows.Controls
{
    public class StackPanel
    {
        public List<object> Children { get; } = new List<object>();
    }

    public class TextBlock
    {
        private string _text;

        public string Text
        {
            get { return _text; }
            set { _text = value; Console.WriteLine(value); }
        }
    }

    public class TextBox
    {
        public string Text { get; set; }
    }

    public class Image
    {
        public BitmapImage Source { set { Console.WriteLine(value.UriSource); } }
    }

    public class Button
    {
        public object Content { get; set; }
        public event EventHandler Click;

        // A tap on the button
        public void Tap()
        {
            Click(this, EventArgs.Empty);
        }
    }
}

namespace System.Windows.Media.Imaging
{
    public class BitmapImage
    {
        public Uri UriSource { get; set; }
    }
}

namespace System.Windows
{
    public static class MessageBox
    {
        public static void Show(string messageBoxText)
        {
            Console.WriteLine(messageBoxText);
        }
    }
}
