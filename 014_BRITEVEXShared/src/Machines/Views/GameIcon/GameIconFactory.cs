/*
 * Builds game icon scene objects, each pairing a newly created icon view with the one shared icon
 * provider; the overload taking a view model fills the new object before returning it.
 */
using BRITEVEX.Shared.Common.Model;

namespace BRITEVEX.Shared.Machines.Views.GameIcon
{
  public class GameIconFactory
  {
    private readonly UIFactory _uiFactory;
    private readonly GameIconProvider _gameIconProvider;

    public GameIconFactory(UIFactory uiFactory,
      GameIconProvider gameIconProvider)
    {
      _uiFactory = uiFactory;
      _gameIconProvider = gameIconProvider;
    }

    public GameIconSceneObject CreateIcon()
    {
      return new GameIconSceneObject(_uiFactory.CreateAndInitialize<GameIconView>(), _gameIconProvider);
    }

    public GameIconSceneObject CreateIcon(GameIconViewModel iconView)
    {
      var iconSO = CreateIcon();
      iconSO.SetData(iconView);
      return iconSO;
    }
  }
}
