/*
 * Defines the records a games table hands to its views: one subtype per icon state, each keeping
 * its view model, with the loaded state also holding the icon sprite sheet, plus an empty page
 * space marker and page separator data.
 */
using Evtero.Graphics;
using BRITEVEX.Shared.Common.Model;

namespace BRITEVEX.Shared.Machines.Views.GameIcon
{
  public abstract class GameIconModel
  {
    public GameIconViewModel GameIconViewModel { get; private set; }

    protected GameIconModel(GameIconViewModel gameIconViewModel)
    {
      GameIconViewModel = gameIconViewModel;
    }
  }

  public class GameIconDataLoading : GameIconModel
  {
    public GameIconDataLoading(GameIconViewModel gameIconViewModel)
      : base(gameIconViewModel)
    {
    }
  }

  public class GameIconDataComingSoon : GameIconModel
  {
    public GameIconDataComingSoon(GameIconViewModel gameIconViewModel)
      : base(gameIconViewModel)
    {
    }
  }

  public class GameIconDataComingSoonWithoutLabel : GameIconModel
  {
    public GameIconDataComingSoonWithoutLabel(GameIconViewModel gameIconViewModel)
      : base(gameIconViewModel)
    {
    }
  }


  public class GameIconDataLoaded : GameIconModel
  {
    public SpriteFrameSheet SpriteFrameSheet { get; private set; }

    public GameIconDataLoaded(GameIconViewModel gameIconViewModel, SpriteFrameSheet spriteFrameSheet)
     : base(gameIconViewModel)
    {
      this.SpriteFrameSheet = spriteFrameSheet;
    }
  }

  /// <summary>
  /// Holds nothing; its type alone marks a blank cell.
  /// </summary>
  public class PageSpaceData
  {
  }

  public class PageSeparatorData
  {
    public int SeparatorWidth { get; set; }
    /// <summary>
    /// GamesModel sets this when a non-dummy new game lies in a column to the right of the
    /// separator's column.
    /// </summary>
    public bool IsNewGameIndicator { get; set; }

    public PageSeparatorData(int separatorWidth, bool newGameIndicator)
    {
      IsNewGameIndicator = newGameIndicator;
      SeparatorWidth = separatorWidth;
    }
  }
}
