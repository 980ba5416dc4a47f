/*
 * One row of a prize table. SetData writes the shortened prize amount and a place label built from
 * the model's From and To fields, showing a single place or a range of places.
 */
namespace BRITEVEX.Machines.Tournamania.View
{
  #region Using Directives

  using Evtero;
  using Evtero.Content;
  using Evtero.Ext;
  using Evtero.Scene.V2;

  using SF.Common;
  using SF.Common.UI;
  using SF.Common.UI.ModelView;
  using SF.Common.Utils;

  using BRITEVEX.Shared.Tournamania.Model;

  #endregion

  /// <summary>
  /// Scroll item showing the prize for a place or a range of places.
  /// </summary>
  [SceneResource("IngameTournamania/scenePrizeItem@.object")]
  public class TournamaniaAllPrizeItem : ScrollSceneItem, IDataView<ContestDistributionModel>
  {
    #region Constructor, Destructor

    public TournamaniaAllPrizeItem(SceneObject rootSceneObject, IHierarchicContentManager contentManager)
      : base(rootSceneObject, contentManager)
    {
    }

    #endregion
    #region Public Methods and Operators

    public void SetData(ContestDistributionModel model, int role)
    {
      _prizeTxt.Text = model.Prize.ToShortenedString(4);
      // Equal bounds mean a single place: From = To = 3 gives "#3", while From 4 and To 10 give
      // "#4 to #10".
      if (model.From == model.To)
      {
        _placeTxt.Text = "#" + model.From;
      }
      else
      {
        _placeTxt.Text = $"#{model.From} to #{model.To}";
      }
    }
    protected override void InitializeComponents()
    {
        // These are searched directly under the root object, and the base initialization runs only
        // after all three are assigned.
        _placeTxt = _sceneObject.FindById<TextRendererSceneObject>("PlaceTxt");
        _prizeTxt = _sceneObject.FindById<TextRendererSceneObject>("PrizeTxt");
        _dollarIcon = _sceneObject.FindById<SceneObject>("DollarIcon");
        
        base.InitializeComponents();
    }

    #endregion
    private TextRendererSceneObject _placeTxt;
    private TextRendererSceneObject _prizeTxt;
    private SceneObject _dollarIcon;
  }
}
