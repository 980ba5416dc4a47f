/*
 * Scroll list item that hosts a game icon. The constructor wraps a view from the UI factory in a
 * GameIconSceneObject and places it under the "PlaceItem" slot. SetData forwards each model to
 * that inner icon. The item reports a fixed size, taken from its scene object when it is built.
 */
namespace BRITEVEX.Machines.Tournamania.View
{
  #region Using Directives

  using Evtero;
  using Evtero.Content;
  using Evtero.Ext;
  using Evtero.MVC;
  using Evtero.Scene.V2;

  using SF.Common;
  using SF.Common.UI;
  using SF.Common.UI.ModelView;

  using BRITEVEX.Shared;
  using BRITEVEX.Shared.Common.Model;
  using BRITEVEX.Shared.Machines.Views.GameIcon;

  #endregion

  [SceneResource("IngameTournamania/sceneGameItem@.object")]
  public class SwitchGameIcon : ScrollSceneItem, IDataView<GameIconViewModel>
  {
    #region Fields

    private readonly Size _itemSize;
    private GameIconSceneObject _innerGameIcon;
    private SceneObject _iconContainer;
    private SceneObject _placeItem;

    #endregion

    #region Constructor, Destructor

    public SwitchGameIcon(SceneObject sceneObject, UIFactory uiFactory, GameIconProvider gameIconProvider, IHierarchicContentManager contentManager)
      : base(sceneObject, contentManager)
    {
      // Captured once, so ItemSize does not follow later changes to the scene object's size.
      _itemSize = sceneObject.Size;
      _innerGameIcon = new GameIconSceneObject(uiFactory.CreateAndInitialize<GameIconView>(), gameIconProvider);
      // _placeItem is assigned in InitializeComponents and must be set before this line runs.
      _placeItem.AddChild(_innerGameIcon);
    }

    #endregion

    #region Public Properties

    /// <summary>
    /// Gets  the ItemSize
    /// </summary>
    public override Size ItemSize
    {
      get
      {
        return _itemSize;
      }
    }

    #endregion

    #region Public Methods and Operators

    /// <summary>
    /// Applies the model.
    /// </summary>
    /// <param name="model">
    /// The game icon model.
    /// </param>
    public void SetData(GameIconViewModel model, int tag)
    {
      _innerGameIcon.SetData(model);
    }

    protected override void InitializeComponents()
    {
        _iconContainer = _sceneObject.FindById<SceneObject>("IconContainer");
        // PlaceItem is searched inside IconContainer, so the container lookup has to come first.
        _placeItem = _iconContainer.FindById<SceneObject>("PlaceItem");
        
        base.InitializeComponents();
    }

    #endregion
  }
}
