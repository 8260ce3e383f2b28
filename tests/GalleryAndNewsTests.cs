using System;
using System.Linq;
using Xunit;
using static Tests.Phone;

namespace Tests
{
    public class GalleryAndNewsTests
    {
        /// <summary>
        /// Counts gallery tiles, meaning screen lines that end in a thumbnail image tag.
        /// </summary>
        static int Tiles(string screen)
        {
            return screen.Split('\n').Count(l => l.EndsWith("_thumb.jpg>"));
        }

        [Fact]
        public void GalleryShowsTilesLoadsMoreRefreshesAndOpensTheBigImage()
        {
            SignIn();
            Do("tap Spring Fling", "tap Image Gallery");
            // The first page shows 24 tiles. Load More raises the count to every image stored for
            // competition 1, and a later pull keeps that count.
            Assert.Equal(24, Tiles(Until(s => Tiles(s) == 24)));
            var all = Api.Images.Count(i => i.CompetitionID == 1);
            Do("tap Load More Images");
            Assert.Equal(all, Tiles(Until(s => Tiles(s) == all)));
            Do("pull");
            Assert.Equal(all, Tiles(Until(s => Tiles(s) == all)));

            // The newest image by post date is opened. Its big view must show the poster's name,
            // the full image and the caption.
            var newest = Api.Images.Where(i => i.CompetitionID == 1).OrderByDescending(i => i.DatePosted).First();
            Do("tap " + newest.ThumbnailPath);
            Assert.StartsWith("== \n<smLogo.png>\n*" + newest.UserName + "*", Last);
            Assert.Contains("<" + newest.ImagePath + ">\n" + newest.Caption, Last);

            Do("back", "network off");
            Assert.Contains("-- alert Whoops!", Do("tap Load More Images"));
            // A gallery first opened offline loads a page on the pull after the network is back.
            Do("answer OK", "back", "tap Spring Fling");
            // Reopening the event offline can raise more than one alert, and each is dismissed
            // before going on.
            while (Last.Contains("-- alert"))
                Do("answer OK");
            Do("network on", "tap Image Gallery", "pull");
            Assert.Equal(24, Tiles(Until(s => Tiles(s) == 24)));
        }

        [Fact]
        public void PhotoUploadedDuringTheEventShowsInTheGallery()
        {
            var user = SignIn();
            Do("tap Starlight Regional");
            Assert.StartsWith("== Starlight Regional  [Share]", Last);

            Do("back", "tap Spring Fling", "tap Upload Photo");
            Assert.StartsWith("== \n*" + user.UserName + "*\n*" + DateTime.Now.ToString("MM/dd/yy"), Last);
            Assert.Contains("<photo>", Last);
            Do("type Caption=Curtain call", "tap Submit");
            Assert.StartsWith("== Spring Fling", Last);
            Assert.Contains(Api.Images, i => i.Caption == "Curtain call" && i.MobileUserID == user.MobileUserID && i.Bytes.Length > 0);

            Do("tap Image Gallery", "pull");
            // After a pull, the new upload shows the uploader's name and "now" under its tile.
            Assert.Contains("_thumb.jpg>\n" + user.UserName + "\nnow", Until(s => s.Contains(user.UserName + "\nnow")));
        }

        [Fact]
        public void NewsListsLoadsMoreAndOpensALinkAfterConfirming()
        {
            SignIn();
            Do("menu", "tap News");
            // News loads eight rows first and ten after scrolling to the end.
            Assert.Equal(8, Rows(Until(s => Rows(s) == 8)));
            Do("end");
            Assert.Equal(10, Rows(Until(s => Rows(s) == 10)));

            Do("tap What happened in week 2.");
            Assert.DoesNotContain("-- alert", Last);
            Do("tap What happened in week 3.");
            // Week 3's link asks for confirmation first and opens only after Yes.
            Assert.Contains("-- alert External Navigation: Would you like to open https://news.example/3?", Last);
            Assert.Contains("-- opened https://news.example/3", Do("answer Yes"));
        }
    }
}
