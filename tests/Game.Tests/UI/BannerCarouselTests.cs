using System.Collections.Generic;
using System.Linq;
using UI.Lobby;
using Xunit;

namespace Game.Tests.UI
{
    /// <summary>
    /// The lobby banner's poster ring: stepping wraps round, an indicator tap jumps to its poster.
    /// </summary>
    public class BannerCarouselTests
    {
        private static LinkedList<Banner.PosterModel> Posters(int count)
        {
            return new LinkedList<Banner.PosterModel>(Enumerable.Range(0, count)
                .Select(i => new Banner.PosterModel(null, null, PosterType.Poster, i)));
        }

        [Fact]
        public void StepsWrapRoundBothWays()
        {
            var posters = Posters(3);

            Assert.Equal(0, posters.Last.NextOrFirst(-1).Value.Index);
            Assert.Equal(2, posters.First.PreviousOrLast(-1).Value.Index);
            Assert.Equal(1, posters.First.NextOrFirst(-1).Value.Index);
        }

        [Fact]
        public void ForcedIndexJumpsOrFallsBackToNeighbour()
        {
            var posters = Posters(4);

            Assert.Equal(3, posters.First.NextOrFirst(3).Value.Index);
            Assert.Equal(1, posters.Last.PreviousOrLast(1).Value.Index);
            Assert.Equal(1, posters.First.NextOrFirst(7).Value.Index);
        }
    }
}
