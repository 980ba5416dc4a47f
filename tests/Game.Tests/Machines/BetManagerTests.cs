using System.Collections.Generic;
using BRITEVEX.Machines;
using BRITEVEX.Machines.Networking;
using BRITEVEX.Machines.Networking.Model;
using BRITEVEX.Shared.API.Model.Game;
using BRITEVEX.Shared.API.Model.Lobby;
using BRITEVEX.Shared.Common.Model;
using BRITEVEX.Shared.Server.Model;
using Communicator.Core;
using SF.Common.Network;
using Xunit;

namespace Game.Tests.Machines
{
    public class BetManagerTests
    {
        [Fact]
        public void BetsStepAndWrapWithinThoseTheLevelUnlocks()
        {
            var start = (StartGameResponse)new JsonFormatter().Deserialize(typeof(StartGameResponse), (
                "{'lines_count':20,'reels_to_spin':[[1,2,3]],'bets_info':{'1':{'id':1,'level_id':1,'value':100},'2':{'id':2,'level_id':1,'value':500}," +
                "'3':{'id':3,'level_id':5,'value':1000},'4':{'id':4,'level_id':9,'value':5000}}," +
                "'user_bet':{'bet':{'id':4,'value':5000},'lines_count':10,'view_reels':{'0':[1,2,3]}}}").Replace('\'', '"'));
            var response = new MachinesProviderFactory().GetProvider<StartGameResponse, StartGameResponseEx>().ConvertObject(start);
            var session = new GameSession(ServerSession.CreateStandalone("7", "s1", ClientType.AndroidGoogleStandalone), LoginMode.Standalone, false);
            session.SetUser(new GetUserInfoResponse { level = 6 });
            var bets = new OreBetManager(session) { SupportedFeatures = Features.Lines | Features.Bet };
            var changes = new List<double>();
            bets.BetChanged += b => changes.Add(b.Value);

            bets.Initialize(response);
            Assert.Equal(1000, bets.CurrentBet.Value);
            Assert.Equal(10, bets.CurrentLines);

            bets.IncreaseBet();
            bets.DecreaseBet();
            bets.DecreaseBet();
            Assert.Equal(new[] { 100.0, 1000.0, 500.0 }, changes);
            Assert.Equal(20 * 1000, bets.MaxTotalBet);
            Assert.Equal(10 * 500, bets.TotalBet);
        }
    }
}
