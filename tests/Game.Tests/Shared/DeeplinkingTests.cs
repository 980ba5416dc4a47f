using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using BRITEVEX.Shared;
using BRITEVEX.Shared.Common;
using BRITEVEX.Shared.Deeplinking;
using Xunit;

namespace Game.Tests.Shared
{
    public class DeeplinkingTests
    {
        [Fact]
        public async Task ALinksParametersAreRaisedAndItsDeeplinksQueuedInOrderWithTheRefusedOnesKept()
        {
            var root = new RootEventAggregator();
            var received = new List<Dictionary<string, string>>();
            root.DataReceived.Subscribe(received.Add);
            var deeplinks = new DeeplinkingService(root);
            var added = 0;
            deeplinks.DeeplinkAdded += () => added++;

            deeplinks.AppendLink("classicvegasslots://open?Coupon_Token=abc&fb_source=notification", LinkType.DeepLink);
            deeplinks.AppendLink("classicvegasslots://open", LinkType.DeepLink);

            var data = Assert.Single(received);
            Assert.Equal("abc", data["coupon_token"]);
            Assert.Equal("deepLink", data["linkType"]);
            Assert.Equal("classicvegasslots://open?Coupon_Token=abc&fb_source=notification", data["linkUrl"]);
            Assert.Equal(1, added);

            var seen = new List<DeeplinkBase>();
            await deeplinks.ProcessLinks(link =>
            {
                seen.Add(link);
                return Task.FromResult(false);
            });
            await deeplinks.ProcessLinks(link =>
            {
                seen.Add(link);
                return Task.FromResult(true);
            });

            Assert.Equal(3, seen.Count);
            Assert.Equal("abc", Assert.IsType<CouponDeeplink>(seen[0]).CouponToken);
            Assert.IsType<CouponDeeplink>(seen[1]);
            Assert.IsType<OpenGiftsDeeplink>(seen[2]);
        }
    }
}
