/*
 * Turns server game descriptions into lobby icon models and lays them out in pages. The builder
 * reads the list of games that can be unlocked through social login from dynamic config once, when
 * it is constructed. BuildModel(dto) then creates a GameModel for each game. Build(list) keeps
 * only the available games in position order and pads the list with dummy icons up to a whole
 * number of pages. BuildModel(list, gamesPerPage) copies that padded list into a two-column grid.
 * GameIconViewModel only carries a game and some flags, and it raises click, long-tap and tooltip
 * events to whoever subscribed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DynamicConfig;
using BRITEVEX.Shared.API;
using BRITEVEX.Shared.API.Model.Lobby;
using BRITEVEX.Shared.Loyalty;

namespace BRITEVEX.Shared.Common.Model
{
    public class GameIconViewModel
    {
        /// <summary>
        /// Each event starts with an empty delegate, so it can be raised without a null check even
        /// when nothing has subscribed.
        /// </summary>
        public event Action<GameIconViewModel> Clicked = delegate { };
        public event Action<GameModel> LongTap = delegate { };
        public event Action<string> TooltipRequested = delegate { };

        /// <summary>
        /// Set on the padding icons that Build adds to fill the last page; those icons have no
        /// GameModel, so LongTap passes null for them and ToString falls back to the base text.
        /// </summary>
        public bool IsDummy;

        public bool IsClassicDummy;

        public bool IsFreeSpinsMode;

        public bool IgnoreProgress;

        public bool IsMainFeatured;

        public GameModel GameModel;

        public void Click()
        {
            Clicked(this);
        }

        public void DoLongTap()
        {
            LongTap(GameModel);
        }

        public void ShowTooltip(string text)
        {
            TooltipRequested(text);
        }

        public override string ToString()
        {
            return GameModel != null ? GameModel.ToString() : base.ToString();
        }
    }

    public class GameIconViewModelBuilder
    {
        private readonly GameSession _gameSession;
        private readonly LoyaltyService _loyaltyService;
        private readonly UriResolver _uriResolver;
        private readonly IDeviceInfo _deviceInfo;
        private readonly IMachineTable _machineTable;

        /// <summary>
        /// Maps a game id to its social-unlock description; it is filled once in the constructor
        /// and only read after that.
        /// </summary>
        private readonly Dictionary<int, string> _facebookUnlockGames;

        public GameIconViewModelBuilder(GameSession gameSession,
                                        LoyaltyService loyaltyService,
                                        UriResolver uriResolver,
                                        IDynamicConfig dynamicConfig,
                                        IDeviceInfo deviceInfo,
                                        IMachineTable machineTable)
        {
            _gameSession = gameSession;
            _loyaltyService = loyaltyService;
            _uriResolver = uriResolver;
            _deviceInfo = deviceInfo;
            _machineTable = machineTable;

            _facebookUnlockGames = new Dictionary<int, string>();
            List<object> igm;
            if (dynamicConfig.TryGet("unlock_by_fb:games", out igm))
            {
                // Only the int entries of the configured list are used and any other entries are
                // skipped; a duplicate id would make Dictionary.Add throw.
                foreach (int gameId in igm.OfType<int>())
                {
                    string description;
                    dynamicConfig.TryGet(string.Format("unlock_by_fb:{0}", gameId), out description);
                    _facebookUnlockGames.Add(gameId, description);
                }
            }
        }

        public GameModel BuildModel(GameInfoDto dto)
        {
            string fbUnlockDesc;
            _facebookUnlockGames.TryGetValue(dto.generic_game_type_id, out fbUnlockDesc);
            
            // The social-unlock flag is true only when the game is in the configured list and the
            // session logged in through social login; the description is passed either way and is
            // null for games that are not listed.
            return GameModel.Create(dto, _deviceInfo.ApplicationVersion, _machineTable.IsSupported(dto.generic_game_type_id), _gameSession, _loyaltyService.SocialStatus, _uriResolver, _facebookUnlockGames.ContainsKey(dto.generic_game_type_id) && _gameSession.LoginMode == Communicator.Core.LoginMode.LoginMode_FB, fbUnlockDesc);
        }


        public GameIconViewModel Build(GameModel gameModel)
        {
            return new GameIconViewModel
            {
                GameModel = gameModel
            };
        }

        public List<GameIconViewModel> Build(IList<GameModel> games, int gamePerPage, bool isClassicRoom)
        {
            var icons = new List<GameIconViewModel>(games.Count); // allocate basic capacity, just for our default case.

            icons.AddRange(games.Where(g => g.IsAvailable)
                                .OrderBy(x => x.Position)
                                .Select(Build));

            // Rounds the count up to a multiple of gamePerPage: 7 icons at 4 per page gives
            // (7+3)/4*4 = 8, so one dummy is added; 8 icons stay at 8, and 0 icons add none. A
            // gamePerPage of 0 would divide by zero.
            int fullCount = (icons.Count + gamePerPage - 1) / gamePerPage * gamePerPage;
            for (int i = icons.Count; i < fullCount; i++)
                icons.Add(new GameIconViewModel { IsDummy = true, IsClassicDummy = isClassicRoom });

            return icons;
        }

        /// <summary>
        /// Expects the padded list from Build; whole pages come from integer division, so games
        /// past the last full page are not copied.
        /// </summary>
        public GameIconViewModel[,] BuildModel(List<GameIconViewModel> games, int gamesPerPage)
        {
            int perPage = gamesPerPage / 2;
            int pagesCount = games.Count / gamesPerPage;
            // The grid has one row per half-page entry plus one empty row before each page and one
            // extra row at the end, with two columns for the two halves of a page.
            var gamesArray = new GameIconViewModel[perPage * pagesCount + pagesCount + 1, 2];

            for (int page = 0; page < pagesCount; page++)
            {
                int pageIndexes = page * gamesPerPage;
                // Worked example with gamesPerPage 4 and 8 games: perPage is 2 and pagesCount is
                // 2, giving 7 rows. Page 0 fills rows 1-2, with games 0,1 in column 0 and games
                // 2,3 in column 1. Page 1 starts at row 4 and fills rows 4-5 with games 4,5 and
                // 6,7. Rows 0, 3 and 6 stay null. With an odd gamesPerPage the last game of each
                // page is not placed.
                int pageRange = page * perPage + page + 1;
                for (int partIdx = 0; partIdx < 2; partIdx++)
                    for (int x = 0; x < perPage; x++)
                        gamesArray[pageRange + x, partIdx] = games[pageIndexes + x + perPage * partIdx];
            }

            return gamesArray;
        }
    }
}
