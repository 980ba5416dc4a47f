/*
 * Holds what preloading hands to SlotController: start response, resources, environment, config,
 * identifiers, contest info task and loading time.
 */
namespace SOLMETOR.Controllers.Slot
{
    using System;
    using System.Threading.Tasks;
    using Areas.Machine.Components.Infra;
    using ReelsEngine.BaseGame.Config;
    using BRITEVEX.Machines.Networking.Model;
    using BRITEVEX.Machines.Resources;
    using BRITEVEX.Shared.API.Model.Contest;

    public class SlotPreloaderResult
    {
        public StartGameResponseEx Response;
        public IResourceManager ResourceProvider;
        /// <summary>
        /// SlotController fills this in further with its tickable object, sounds and root scenes.
        /// </summary>
        public GameEnvironment GameEnvironment;
        public IGameConfig GameConfig;
        public int GameId;
        public long ContestId;
        public Task<ContestInfoResponse> ContestInfoTask;
        public TimeSpan LoadingTime;
    }
}
