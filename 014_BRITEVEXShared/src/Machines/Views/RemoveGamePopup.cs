/*
 * Asks the player to confirm removing a game: the delete button resolves the popup with true, and
 * the close button is handed to the base popup. WithGame writes the game name into the title and
 * returns the popup for chaining.
 */
using System;
using SF.Common;
using SF.Common.UI;
using Evtero;
using Evtero.Scene.V2;
using Evtero.Scene.V2.Widgets;
using BRITEVEX.Shared.Common.Model;

namespace BRITEVEX.Shared.Machines.Views
{
  [SceneResource("Popups/sceneRemoveGamePopup@.object")]
  public class RemoveGamePopup : Popup<bool>
  {
    private MultilineTextRendererSceneObject _line1Txt;
    private global::Evtero.Scene.V2.Widgets.Button _closeBtn;
    private global::Evtero.Scene.V2.Widgets.Button _removeGameBtn;
    private MultilineTextRendererSceneObject _titleTxt;
    private TextRendererSceneObject _btnName;

    public RemoveGamePopup(SceneObject rootSceneObject, Evtero.Content.IHierarchicContentManager contentManager)
      : base(rootSceneObject, contentManager)
    {
      HandleCloseButton(_closeBtn);
      // The button label is set in code on the delete button's BtnName child.
      _btnName.Text = "DELETE GAME";
      _removeGameBtn.Clicked += () => DoClose(true);
    }

    public RemoveGamePopup WithGame(string gameName)
    {
      // Uppercased with the invariant culture after a line break; a null name gives just REMOVE
      // and a question mark, and "abc" gives ABC?.
      _titleTxt.Text = "REMOVE\r\n" + (gameName ?? string.Empty).ToUpperInvariant() + "?";

      return this;
    }

    protected override void InitializeComponents()
    {
      this._line1Txt = this._sceneObject.FindById<MultilineTextRendererSceneObject>("Line1Txt");
      this._closeBtn = this._sceneObject.FindById<global::Evtero.Scene.V2.Widgets.Button>("CloseBtn");
      this._removeGameBtn = this._sceneObject.FindById<global::Evtero.Scene.V2.Widgets.Button>("RemoveGameBtn");
      this._titleTxt = this._sceneObject.FindById<MultilineTextRendererSceneObject>("TitleTxt");
      this._btnName = this._removeGameBtn.FindById<TextRendererSceneObject>("BtnName");
      base.InitializeComponents();
    }
  }
}
