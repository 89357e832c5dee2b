using System;
using System.Threading.Tasks;
using Xunit;

namespace xkcdViewer.Tests
{
    [Collection("site")]
    public class ScraperTests
    {
        private readonly Scraper _scraper = new Scraper();

        // Asks for a strip and waits for what the scraper reports
        private Tuple<ScrappingStatus, xkcdImage> _Get(ImageType imageType, int? imageIndex = null)
        {
            TaskCompletionSource<Tuple<ScrappingStatus, xkcdImage>> found = new TaskCompletionSource<Tuple<ScrappingStatus, xkcdImage>>();
            Scraper.ImageDownloaded handler = (status, image) => found.TrySetResult(Tuple.Create(status, image));
            _scraper.ImageDataFound += handler;
            _scraper.GetXkcdImage(imageType, imageIndex);
            Assert.True(found.Task.Wait(10000), "no answer from the scraper");
            _scraper.ImageDataFound -= handler;
            return found.Task.Result;
        }

        private int _Index(ImageType imageType, int? imageIndex = null)
        {
            Tuple<ScrappingStatus, xkcdImage> found = _Get(imageType, imageIndex);
            Assert.Equal(ScrappingStatus.Completed, found.Item1);
            return found.Item2.ImageIndex;
        }

        [Fact]
        public void LatestStripIsCutFromItsPageAndRemembered()
        {
            xkcdImage image = _Get(ImageType.None).Item2;
            Assert.Equal(5, image.ImageIndex);
            Assert.Equal("Unit Circle", image.Title);
            Assert.Equal("Going round in circles is progress in radians.", image.ImageText);
            Assert.Equal("http://imgs.xkcd.com/comics/unit_circle.png", image.ImageUrl);
            Assert.Equal(5, App.xkcdAppState.LastViewImage);
            Assert.Equal(5, App.xkcdAppState.MaxImageId);
        }

        [Fact]
        public void FirstNextPrevious()
        {
            Assert.Equal(1, _Index(ImageType.FirstImage));
            Assert.Equal(2, _Index(ImageType.NextImage));
            Assert.Equal(1, _Index(ImageType.PreviousImage));
        }

        [Fact]
        public void LastAndByNumber()
        {
            _Index(ImageType.None);
            Assert.Equal(3, _Index(ImageType.NumberImage, 3));
            Assert.Equal(5, _Index(ImageType.LastImage));
        }

        [Fact]
        public void RandomIsAStripOfTheSite()
        {
            Assert.Equal(1, _Index(ImageType.RandomImage));
            _Index(ImageType.None);
            Assert.InRange(_Index(ImageType.RandomImage), 1, 5);
        }

        [Fact]
        public void LimitsAreReported()
        {
            _Index(ImageType.FirstImage);
            Assert.Equal(ScrappingStatus.LowerLimitFailed, _Get(ImageType.PreviousImage).Item1);
            Assert.Equal(ScrappingStatus.UpperLimitFailed, _Get(ImageType.NumberImage, 6).Item1);
            _Index(ImageType.NextImage);
            Assert.Equal(ScrappingStatus.LowerLimitFailed, _Get(ImageType.NumberImage, 0).Item1);
        }
    }
}
