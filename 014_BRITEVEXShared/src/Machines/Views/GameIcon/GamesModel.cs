/*
 * Serves a grid of game view models, indexed [column, row], as a table model whose cells become
 * blank space, separators, coming-soon placeholders, loaded icons or loading placeholders. Icons
 * missing locally and from cache are fetched in the background; when one arrives the cell is
 * reported changed, so Data is asked again and finds it. Those change reports wait for
 * OnAddedToGameLoop and run on the game's context.
 */
using System;
using System.Threading.Tasks;
using Evtero;
using Evtero.MVC;
using Index = Evtero.MVC.Index;
using BRITEVEX.Shared.Common.Model;

namespace BRITEVEX.Shared.Machines.Views.GameIcon
{
  public class GamesModel : AbstractTableModel, IDisposable
  {
    private readonly Game _game;
    private readonly GameIconViewModel[,] _games;
    private readonly GameIconProvider _iconProvider;
    private int _separatorWidth;

    /// <summary>
    /// Completed only in OnAddedToGameLoop; a second call there would throw, since the source can
    /// complete once.
    /// </summary>
    private readonly TaskCompletionSource<Unit> _readyTask = new TaskCompletionSource<Unit>();

    public GamesModel(Game game, GameIconViewModel[,] games, GameIconProvider iconProvider)
    {
      _game = game;
      _games = games;
      _iconProvider = iconProvider;
    }

    public void UpdateSeparatorWidth(int width)
    {
      this._separatorWidth = width;
    }

    public void OnAddedToGameLoop()
    {
      Invalidate();

      _readyTask.SetResult(Unit.Nothing);
    }

    public override int ColumnsCount { get { return _games.GetLength(0); } }
    public override int RowsCount { get { return _games.GetLength(1); } }

    public void Dispose()
    {
    }

    private GameIconModel GetIconData(Index index)
    {
      var gameIconViewModel = GameForIndex(index);

      // The classic dummy check comes first, so a model with both flags gets no label.
      if (gameIconViewModel.IsClassicDummy)
      {
        return new GameIconDataComingSoonWithoutLabel(gameIconViewModel);
      }

      if (gameIconViewModel.IsDummy)
      {
        return new GameIconDataComingSoon(gameIconViewModel);
      }

      Evtero.Graphics.SpriteFrameSheet icon;

      if (_iconProvider.TryGetFromLocal(gameIconViewModel.GameModel, out icon, true) ||
       _iconProvider.TryGetFromCache(gameIconViewModel.GameModel, out icon))
      {
        return new GameIconDataLoaded(gameIconViewModel, icon);
      }

      // Not awaited: the cell shows loading now and is refreshed by the change event.
      this.LoadAsync(index);

      return new GameIconDataLoading(gameIconViewModel);
    }

    private async void LoadAsync(Index idx)
    {
      var game = GameForIndex(idx);
      var icon = await _iconProvider.Get(game.GameModel);
      // A null icon raises no change, leaving the cell in its loading state.
      if (icon != null)
      {
        await _readyTask.Task;

        await SwitchContext.To(_game);

        OnDataChanged(idx, idx);
      }
    }

    public override object Data(Index index)
    {
      if (GameForIndex(index) == null)
      {
        if (index.Row == 1 || index.Column == 0 || index.Column == (_games.GetLength(0) - 1))
        {
          return new PageSpaceData();
        }
        else
        {
          // Scans rows 0 and 1 of later columns; an empty cell at column 3 with a new game at
          // column 5 gets an indicator separator.
          for (var col = index.Column + 1; col < _games.GetLength(0); col++)
          {
            if ((_games[col, 0] != null && !_games[col, 0].IsDummy && _games[col, 0].GameModel.IsNew) ||
             (_games[col, 1] != null && !_games[col, 1].IsDummy && _games[col, 1].GameModel.IsNew))
            {
              return new PageSeparatorData(_separatorWidth, true);
            }
          }

          return new PageSeparatorData(_separatorWidth, false);
        }
      }

      return GetIconData(index);
    }

    public GameIconViewModel GameForIndex(Index index)
    {
      return _games[index.Column, index.Row];
    }
  }
}
