using System.Linq;
using BRITEVEX.Machines.Networking;
using BRITEVEX.Machines.Networking.Model;
using BRITEVEX.Shared.API.Model.GameNRE;
using SF.Common.Network;
using Xunit;
using OreSpinResponse = BRITEVEX.Shared.API.Model.Game.SpinResponse;

namespace Game.Tests.Machines
{
    public class SpinProviderTests
    {
        private static T Read<T>(string json)
        {
            return (T)new JsonFormatter().Deserialize(typeof(T), json.Replace('\'', '"'));
        }

        [Fact]
        public void OreSpinAnswerBecomesColumnsLinesBetAndBalance()
        {
            var provider = new MachinesProviderFactory().GetProvider<OreSpinResponse, SpinResponseEx>();
            var answer = Read<OreSpinResponse>("{'app_msg':true,'user_bet':{'bet':{'id':2,'value':500},'lines_count':20," +
                "'view_reels':{'1':[4,5,6],'0':[1,2,3]},'win_lines':{'9':{'line_id':9,'icons':[2,2],'amount':50},'3':{'line_id':3,'amount':300}}," +
                "'win_amount':350,'winTypes':[101],'score_info':{'balance':9700,'experience':50}}}");

            var spin = provider.ConvertObject(answer);

            Assert.Equal(new[] { new[] { 1, 4 }, new[] { 2, 5 }, new[] { 3, 6 } }, spin.ViewReels.Select(c => c.ToArray()));
            Assert.Equal(new[] { 3, 9 }, spin.WinLines.Select(l => l.LineIndex));
            Assert.Empty(spin.WinLines[0].IconsIndexes);
            Assert.Equal(WinType.BigWin, spin.WinType);
            Assert.True(spin.IsForcedInApp);
            Assert.Equal(350, spin.WinAmount);
            Assert.Equal(20, spin.Bet.Lines);
            Assert.Equal(500, spin.Bet.BetValue);
            Assert.Equal(9700, spin.UserStatus.Balance);
            Assert.False(spin.FreeSpins.IsBegin);

            // A scatter that is no gift spin begins the free spins it gives.
            var scatter = provider.ConvertObject(Read<OreSpinResponse>("{'user_bet':{'bet':{'id':2,'value':500},'lines_count':20," +
                "'view_reels':{'0':[1,2,3]},'is_scatter':true,'current_free_spin':10,'score_info':{'balance':9700}}}"));
            Assert.True(scatter.FreeSpins.IsBegin);
            Assert.Equal(10, scatter.FreeSpins.Count);
        }

        [Fact]
        public void NreSpinAnswerMarksTheStartOfFreeSpinsOnAFreeSpinScatter()
        {
            var provider = new MachinesProviderFactory().GetProvider<NreSpinResponse, SpinResponseEx>();
            const string spin = "{'spinResult':{'viewReels':[[1,2],[3,4]],'bet':{'id':1,'value':100},'betMultiplier':{'id':2,'value':3},'linesCount':9," +
                "'winLines':[{'lineId':4,'icons':[1,1,1],'winAmount':75,'scatter':true}],'scatter':%S,'scatterType':'FREE_SPINS','freeSpins':%F}," +
                "'userStatus':{'balanceInCoins':5000},'userLevel':{'level':12},'winType':'MEGA_WIN'}";

            var begin = provider.ConvertObject(Read<NreSpinResponse>(spin.Replace("%S", "true").Replace("%F", "10")));
            var next = provider.ConvertObject(Read<NreSpinResponse>(spin.Replace("%S", "false").Replace("%F", "9")));

            Assert.True(begin.FreeSpins.IsBegin);
            Assert.Equal(10, begin.FreeSpins.Count);
            Assert.False(begin.IsScatter);
            Assert.Equal(new[] { new[] { 1, 3 }, new[] { 2, 4 } }, begin.ViewReels.Select(c => c.ToArray()));
            Assert.Equal(4, begin.WinLines.Single().LineIndex);
            Assert.Equal(3, begin.Bet.MultiplierValue);
            Assert.Equal(5000, begin.UserStatus.Balance);
            Assert.Equal(12, begin.UserStatus.Level);
            Assert.Equal(WinType.MegaWin, begin.WinType);
            Assert.False(next.FreeSpins.IsBegin);
        }
    }
}
