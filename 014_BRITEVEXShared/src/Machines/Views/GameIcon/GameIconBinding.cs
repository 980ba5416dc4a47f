/*
 * Maps each icon state record to GameIconView and separator data to RoomDivider, and registers
 * factories that build those views.
 */
using SF.Common.UI.ModelView;

namespace BRITEVEX.Shared.Machines.Views.GameIcon
{
  public class GameIconBinding : DataViewBindingEx
  {
    public GameIconBinding(UIFactory factory)
    {
      Bind<GameIconDataLoading, GameIconView>();
      Bind<GameIconDataLoaded, GameIconView>();
      Bind<GameIconDataComingSoon, GameIconView>();
      Bind<GameIconDataComingSoonWithoutLabel, GameIconView>();
      Bind<PageSeparatorData, RoomDivider>();

      RegisterViewFactory(factory.CreateAndInitialize<GameIconView>);
      RegisterViewFactory(() =>
      {
        var roomDivider = factory.CreateAndInitialize<RoomDivider>();
        // InClassicRoom is read each time a divider is built, so setting it later affects only
        // dividers created afterwards.
        if (InClassicRoom)
        {
          roomDivider.SeparatorTypes_ShowClassicRoomMode();
        }
        return roomDivider;
      });
    }

    public bool InClassicRoom;
  }
}
