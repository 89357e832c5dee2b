// A stand-in for the Windows Phone runtime: the phone, which opens MainPage and prints its buttons.
// A line that names a button taps it, any other is typed into the text box; end of input ends it.
using System;
using System.Linq;
using System.Threading;
using System.Windows.Controls;
using Microsoft.Phone.Controls;
using xkcdViewer;

namespace Microsoft.Phone.Shell
{
    public static class Phone
    {
        public static void Main()
        {
            StackPanel panel = (StackPanel)new MainPage().Content;
            Console.WriteLine(string.Join(" ", panel.Children.OfType<Button>().Select(button => button.Content)));
            string line;
            do
            {
                // Each tap is answered before the next line is read
                while (WebBrowser.Loading) Thread.Sleep(10);
                line = Console.ReadLine();
                Button tapped = panel.Children.OfType<Button>().FirstOrDefault(button => button.Content.Equals(line));
                if (tapped != null) tapped.Tap();
                else if (line != null) panel.Children.OfType<TextBox>().First().Text = line;
            } while (line != null);
        }
    }
}
