/*
 * Tests Scraper directly, without a page. xUnit builds a new instance for each test, so each test
 * has its own Scraper and handler. The handler stores the status and strip it receives and signals
 * an AutoResetEvent. _Get sends a request and blocks on that event, so each call returns the
 * answer to its own request.
 */
using System.Threading;
using Xunit;

namespace xkcdViewer.Tests
{
    [Collection("site")]
    public class ScraperTests
    {
        private readonly Scraper _scraper = new Scraper();
        private readonly AutoResetEvent _found = new AutoResetEvent(false);
        private ScrappingStatus _status;
        private xkcdImage _image;

        public ScraperTests()
        {
            // The handler runs on whatever thread raises the event, and _found.Set is what wakes
            // the waiting test thread.
            _scraper.ImageDataFound += (status, image) => { _status = status; _image = image; _found.Set(); };
        }

        // Asks for a strip and waits for what the scraper reports
        private ScrappingStatus _Get(ImageType imageType, int? imageIndex = null)
        {
            _scraper.GetXkcdImage(imageType, imageIndex);
            // The event resets after one wait succeeds, so a later _Get cannot pass on an earlier
            // answer; ten seconds without one fails the test.
            Assert.True(_found.WaitOne(10000), "no answer from the scraper");
            return _status;
        }

        private int _Index(ImageType imageType, int? imageIndex = null)
        {
            Assert.Equal(ScrappingStatus.Completed, _Get(imageType, imageIndex));
            return _image.ImageIndex;
        }

        [Fact]
        public void LatestStripIsCutFromItsPageAndRemembered()
        {
            // ImageType.None asks for the latest strip, which the test expects to be 5.
            Assert.Equal(5, _Index(ImageType.None));
            Assert.Equal("Unit Circle", _image.Title);
            Assert.Equal("Going round in circles is progress in radians.", _image.ImageText);
            Assert.Equal("http://imgs.xkcd.com/comics/unit_circle.png", _image.ImageUrl);
            // Fetching the latest strip saves it as both the last viewed strip and the highest
            // number.
            Assert.Equal(5, App.xkcdAppState.LastViewImage);
            Assert.Equal(5, App.xkcdAppState.MaxImageId);
        }

        [Fact]
        public void RandomIsAStripOfTheSite()
        {
            // The test expects random to give 1 before None has been asked for, and a number from
            // 1 to 5 after.
            Assert.Equal(1, _Index(ImageType.RandomImage));
            _Index(ImageType.None);
            Assert.InRange(_Index(ImageType.RandomImage), 1, 5);
        }

        [Fact]
        public void LimitsAreReported()
        {
            _Index(ImageType.FirstImage);
            Assert.Equal(ScrappingStatus.LowerLimitFailed, _Get(ImageType.PreviousImage));
            // Strip 6 lies past the latest (5), and strip 0 lies before the first, so each reports
            // its limit instead of a strip.
            Assert.Equal(ScrappingStatus.UpperLimitFailed, _Get(ImageType.NumberImage, 6));
            _Index(ImageType.NextImage);
            Assert.Equal(ScrappingStatus.LowerLimitFailed, _Get(ImageType.NumberImage, 0));
        }
    }
}
