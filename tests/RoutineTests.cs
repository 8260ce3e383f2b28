/*
 * Checks routines, judges and the routine service for competition 1. The screen test covers
 * search, paging, favourites, votes and star ratings against the server store Api. The service
 * test calls RoutineService on a worker through Task.Run and blocks on Result, as a caller would.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Mobile.Services;
using Xunit;
using static Tests.Phone;

namespace Tests
{
    public class RoutineTests
    {
        [Fact]
        public void RoutinesListSearchLoadMoreExpandFavouriteVoteAndRate()
        {
            var user = SignIn();
            // A rating of 2 by user 1 on routine 111 is set under Api.Lock, so the average starts
            // at 2.0.
            lock (Api.Lock) Api.Ratings[Tuple.Create(1, 111)] = 2;
            Do("tap Spring Fling", "tap Routines");
            Assert.Equal(10, Rows(Until(s => Rows(s) == 10)));
            Do("end");
            // Ten routines show first, fourteen after scrolling to the end, and one once the
            // search is applied.
            Assert.Equal(14, Rows(Until(s => Rows(s) == 14)));
            Do("type Search Text=gravity");
            Assert.Equal(1, Rows(Until(s => Rows(s) == 1)));

            var row = Do("tap Gravity").Split('\n').Single(l => l.Contains("Gravity"));
            Assert.Contains("(My Vote ic_thumb_up_black_48dp.png)", row);
            Assert.Contains("Average: 2.0", row);

            Do("tap strBorder.png @ Gravity");
            Assert.Contains(Tuple.Create(user.MobileUserID, 111), Api.FavoriteRoutines);
            Assert.Contains("(My Vote ic_thumb_up_white_48dp.png)", Do("tap My Vote @ Gravity"));
            Assert.Contains(Tuple.Create(user.MobileUserID, 111), Api.Likes);

            // The fourth star rates 4, and with the stored 2 the average becomes (2 + 4) / 2 =
            // 3.0.
            Assert.Contains("Average: 3.0", Do("tap strBorder.png#4 @ Gravity"));
            Assert.Equal(4, Api.Ratings[Tuple.Create(user.MobileUserID, 111)]);
            // A second rating replaces the first.
            Assert.Contains("Average: 2.0", Do("tap strFilled.png#3 @ Gravity"));
            // Tapping My Vote again removes the like and turns the icon back to black.
            Assert.Contains("(My Vote ic_thumb_up_black_48dp.png)", Do("tap My Vote @ Gravity"));
            Assert.DoesNotContain(Tuple.Create(user.MobileUserID, 111), Api.Likes);
        }

        [Fact]
        public void JudgesListShowsTheEventsJudges()
        {
            SignIn();
            Do("tap Spring Fling", "tap Judges");
            Assert.Contains("- <grace.jpg> | *Grace Moreno* | Ballet and contemporary", Last);
            Assert.Equal(3, Rows(Last));
        }

        [Fact]
        public void RoutineServiceListsFavouritesAndReadsDetailsAsACallerWould()
        {
            var user = SignIn();
            // The full list holds all 14 routines, with Firebird first.
            var all = Task.Run(() => RoutineService.Instance.GetList(1)).Result;
            Assert.Equal(14, all.Count);
            Assert.Equal("Firebird", all[0].paidEntryForm.RoutineName);

            Assert.True(Task.Run(() => RoutineService.Instance.UpdateFavorite(1, 101, true)).Result);
            Assert.Contains(Tuple.Create(user.MobileUserID, 101), Api.FavoriteRoutines);
            // Favouriting routine 101 is written to the server and shows as IsFavorite on the next
            // list.
            Assert.True(Task.Run(() => RoutineService.Instance.GetList(1)).Result.Single(r => r.paidEntryForm.PaidFormID == 101).IsFavorite);

            Assert.NotNull(Task.Run(() => RoutineService.Instance.GetDetails(1)).Result);
        }
    }
}
