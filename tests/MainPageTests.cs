/*
 * Drives MainPage the way the phone stub does. Each test builds the page, waits while
 * WebBrowser.Loading is true, taps buttons, and reads back what was shown. The stub controls print
 * what they display to the console, so the tests capture that output. The "site" collection keeps
 * these tests from running alongside ScraperTests against the same stub site.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.IsolatedStorage;
using System.Linq;
using System.Threading;
using System.Windows.Controls;
using Microsoft.Phone.Controls;
using Xunit;

namespace xkcdViewer.Tests
{
    [Collection("site")]
    public class MainPageTests
    {
        // Opens the page as the phone does and reaches its controls through its Content
        private static List<object> _Open()
        {
            // Constructing the page starts the first request. The panel's children come in the
            // order MainPage adds them: 0 title, 1 image, 2 image text, 3 number box, then the
            // buttons.
            List<object> controls = ((StackPanel)new MainPage().Content).Children;
            // Opening can chain a second request, the saved position asked for after the latest
            // arrives, and this waits until both are done.
            _Settle();
            return controls;
        }

        private static void _Settle()
        {
            // Polls at most 500 times, 20 ms apart, which is about ten seconds.
            for (int i = 0; i < 500 && WebBrowser.Loading; i++) Thread.Sleep(20);
            Assert.False(WebBrowser.Loading, "the page is still loading");
        }

        // Taps a button and returns what the phone's screen shows for it
        private static string _Tap(List<object> controls, string name)
        {
            TextWriter console = Console.Out;
            // A tap prints the title line first, then the image URL and the strip text, so the
            // callers check the start of the output.
            StringWriter screen = new StringWriter();
            Console.SetOut(screen);
            controls.OfType<Button>().Single(button => button.Content.Equals(name)).Tap();
            _Settle();
            Console.SetOut(console);
            return screen.ToString();
        }

        [Fact]
        public void OpensOnTheLatestAndTheButtonsMoveThroughTheStrips()
        {
            // Removing the whole store leaves no saved position, so the page stays on the latest
            // strip after opening.
            using (IsolatedStorageFile store = IsolatedStorageFile.GetUserStoreForApplication()) store.Remove();
            List<object> controls = _Open();
            Assert.Equal("5: Unit Circle", ((TextBlock)controls[0]).Text);
            Assert.StartsWith("1: Tea Kettle\n", _Tap(controls, "first"));
            Assert.StartsWith("2: Loop Invariant\n", _Tap(controls, "next"));
            Assert.StartsWith("1: Tea Kettle\n", _Tap(controls, "previous"));
            Assert.StartsWith("5: Unit Circle\n", _Tap(controls, "last"));
            Assert.Matches("^[1-5]: ", _Tap(controls, "random"));
            ((TextBox)controls[3]).Text = "3";
            Assert.StartsWith("3: Backup Plan\n", _Tap(controls, "go"));
        }

        [Fact]
        public void GoWithAnEmptyBoxTheLimitsAndAnUnreadableStripShowTheirMessages()
        {
            List<object> controls = _Open();
            Assert.Equal("There is no strip after the latest.\n", _Tap(controls, "next"));
            _Tap(controls, "first");
            Assert.Equal("This is the first strip.\n", _Tap(controls, "previous"));
            // A new page's box holds no text, so TryParse fails and go shows the message without
            // calling the scraper.
            Assert.Equal("Type a strip number first.\n", _Tap(controls, "go"));
            ((TextBox)controls[3]).Text = "7";
            Assert.Equal("This strip could not be read.\n", _Tap(controls, "go"));
        }

        [Fact]
        public void OpensOnTheSavedPositionAfterTheLatest()
        {
            // Saved before opening, so the page first shows the latest strip, then its Completed
            // handler asks for strip 2.
            App.xkcdAppState = new xkcdApplicationState { LastViewImage = 2, MaxImageId = 5 };
            List<object> controls = _Open();
            Assert.Equal("2: Loop Invariant", ((TextBlock)controls[0]).Text);
            Assert.StartsWith("5: Unit Circle\n", _Tap(controls, "last"));
        }
    }
}
