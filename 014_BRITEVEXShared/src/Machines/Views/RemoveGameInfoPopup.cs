/*
 * Shows a three-page info popup whose current page is tracked in _page and driven by page buttons,
 * arrow buttons and swipes, all funnelling into PageButtonClicked. That method stores the page,
 * sends the Pages object the matching state event and enables or disables the arrows at the ends.
 * The Pages_, RightBtn_ and LeftBtn_ methods send state events directly without touching _page.
 */
using System.Collections.Generic;
using SF.Common.UI;
using Evtero;
using Evtero.Events;
using Evtero.Ext;
using Evtero.Input;
using Evtero.Scene.V2;
using Evtero.Scene.V2.Widgets;
using Event = Evtero.Events.Event;

namespace BRITEVEX.Shared.Machines.Views
{
  [SceneResource("Popups/sceneRemoveGameInfoPopup@.object")]
  public class RemoveGameInfoPopup : Popup<Unit>
  {
    /// <summary>
    /// State event names for the arrow buttons: enabled at inner pages, disabled at the ends.
    /// </summary>
    public static class BtnState
    {
      public static readonly string Enabled = "up";
      public static readonly string Disabled = "dis";
    }

    /// <summary>
    /// Keys 0 to 2 are the only valid pages; any other number passed to PageButtonClicked throws on
    /// lookup.
    /// </summary>
    private readonly Dictionary<int, string> _states = new Dictionary<int, string>
    {
      { 0, "ShowPage1" },
      { 1, "ShowPage2" },
      { 2, "ShowPage3" }
    };

    private int _page;
    private global::Evtero.Scene.V2.Widgets.Button _page3Btn;
    private global::Evtero.Scene.V2.Widgets.Button _page2Btn;
    private global::Evtero.Scene.V2.Widgets.Button _page1Btn;
    private global::Evtero.Scene.V2.Widgets.Button _closeBtn;
    private SceneObject _pages;
    private global::Evtero.Scene.V2.Widgets.Button _rightBtn;
    private global::Evtero.Scene.V2.Widgets.Button _leftBtn;
    private TextRendererSceneObject _line3NumTxt;
    private TextRendererSceneObject _line5Txt;
    private TextRendererSceneObject _line4Txt;
    private TextRendererSceneObject _line3STxt;
    private TextRendererSceneObject _line21Txt;
    private TextRendererSceneObject _line2STxt;
    private TextRendererSceneObject _line2Txt;
    private MultilineTextRendererSceneObject _line1Txt;
    private MultilineTextRendererSceneObject _titleTxt;
    private IReadOnlyCollection<MultilineTextRendererSceneObject> _pagesLine2NumTxt;
    private IReadOnlyCollection<MultilineTextRendererSceneObject> _pagesLine1NumTxt;
    private IReadOnlyCollection<MultilineTextRendererSceneObject> _pagesLine3Txt;

    public RemoveGameInfoPopup(SceneObject rootSceneObject,
      Evtero.Content.IHierarchicContentManager contentManager)
        : base(rootSceneObject, contentManager)
    {
      // The fields used here are set in InitializeComponents, which must have run during base
      // construction.
      HandleCloseButton(_closeBtn);

      _page1Btn.Clicked += () => PageButtonClicked(0);
      _page2Btn.Clicked += () => PageButtonClicked(1);
      _page3Btn.Clicked += () => PageButtonClicked(2);

      _leftBtn.Clicked += () =>
      {
        // The prefix decrement updates _page itself; from page 1 this gives 0, then
        // PageButtonClicked(0) shows page one and disables the left arrow. On page 0 it resends
        // page 0.
        var p = _page != 0 ? --_page : 0;
        PageButtonClicked(p);
      };

      _rightBtn.Clicked += () =>
      {
        // Same pattern forward: _page advances unless it is already 2.
        var p = _page != 2 ? ++_page : 2;
        PageButtonClicked(p);
      };

      // Made touchable so swipes over the pages reach OnPagesTouchEvent.
      _pages.IsTouchable = true;
      _pages.TouchEvent += OnPagesTouchEvent;

      // Shows the first page and sets both arrows' initial states.
      PageButtonClicked(0);
    }

    void OnPagesTouchEvent(SceneObject so, Evtero.Events.AbstractTouchEvent e)
    {
      // Non-swipe touches are ignored.
      var swipeEvent = e as SwipeEvent;
      if (swipeEvent != null)
      {
        var direction = swipeEvent.Direction;
        switch (direction)
        {
          // A left swipe moves forward like the right arrow, a right swipe moves back, both
          // stopping at pages 0 and 2.
          case SwipeDirection.Left:
            var p = _page != 2 ? ++_page : 2;
            PageButtonClicked(p);
            break;

          case SwipeDirection.Right:
            var pp = _page != 0 ? --_page : 0;
            PageButtonClicked(pp);
            break;
        }
      }
    }

    private void PageButtonClicked(int page)
    {
      // Set before the arrow states, which are computed from it.
      _page = page;
      _pages.PostStateMachineEvent(_states[page]);
      // Left is disabled only on page 0 and right only on page 2; page 1 enables both.
      _leftBtn.PostStateMachineEvent(_page != 0 ? BtnState.Enabled : BtnState.Disabled);
      _rightBtn.PostStateMachineEvent(_page != 2 ? BtnState.Enabled : BtnState.Disabled);
    }

    /// <summary>
    /// Sends the state event only; _page and the arrows stay as they were.
    /// </summary>
    public void Pages_ShowPage3()
    {
      _pages.StateMachine.SendEvent(new ParamEvent<string>("ShowPage3"));
    }

    public void Pages_ShowPage2()
    {
      _pages.StateMachine.SendEvent(new ParamEvent<string>("ShowPage2"));
    }

    public void Pages_ShowPage1()
    {
      _pages.StateMachine.SendEvent(new ParamEvent<string>("ShowPage1"));
    }

    public void RightBtn_Up()
    {
      _rightBtn.StateMachine.SendEvent(new ParamEvent<string>("up"));
    }

    public void RightBtn_Dis()
    {
      _rightBtn.StateMachine.SendEvent(new ParamEvent<string>("dis"));
    }

    public void LeftBtn_Up()
    {
      _leftBtn.StateMachine.SendEvent(new ParamEvent<string>("up"));
    }

    public void LeftBtn_Dis()
    {
      _leftBtn.StateMachine.SendEvent(new ParamEvent<string>("dis"));
    }

    /// <summary>
    /// Looks up the named children; text lines are searched under Pages, not the root.
    /// </summary>
    protected override void InitializeComponents()
    {
      this._page3Btn = this._sceneObject.FindById<global::Evtero.Scene.V2.Widgets.Button>("Page3Btn");
      this._page2Btn = this._sceneObject.FindById<global::Evtero.Scene.V2.Widgets.Button>("Page2Btn");
      this._page1Btn = this._sceneObject.FindById<global::Evtero.Scene.V2.Widgets.Button>("Page1Btn");
      this._closeBtn = this._sceneObject.FindById<global::Evtero.Scene.V2.Widgets.Button>("CloseBtn");
      this._pages = this._sceneObject.FindById<SceneObject>("Pages");
      this._rightBtn = this._sceneObject.FindById<global::Evtero.Scene.V2.Widgets.Button>("RightBtn");
      this._leftBtn = this._sceneObject.FindById<global::Evtero.Scene.V2.Widgets.Button>("LeftBtn");
      this._line3NumTxt = this._pages.FindById<TextRendererSceneObject>("Line3NumTxt");
      this._line5Txt = this._pages.FindById<TextRendererSceneObject>("Line5Txt");
      this._line4Txt = this._pages.FindById<TextRendererSceneObject>("Line4Txt");
      this._line3STxt = this._pages.FindById<TextRendererSceneObject>("Line3STxt");
      this._line21Txt = this._pages.FindById<TextRendererSceneObject>("Line21Txt");
      this._line2STxt = this._pages.FindById<TextRendererSceneObject>("Line2STxt");
      this._line2Txt = this._pages.FindById<TextRendererSceneObject>("Line2Txt");
      this._line1Txt = this._pages.FindById<MultilineTextRendererSceneObject>("Line1Txt");
      this._titleTxt = this._pages.FindById<MultilineTextRendererSceneObject>("TitleTxt");
      // FindAllById returns every child with the id, kept as read-only collections.
      this._pagesLine2NumTxt = this._pages.FindAllById<MultilineTextRendererSceneObject>("Line2NumTxt");
      this._pagesLine1NumTxt = this._pages.FindAllById<MultilineTextRendererSceneObject>("Line1NumTxt");
      this._pagesLine3Txt = this._pages.FindAllById<MultilineTextRendererSceneObject>("Line3Txt");
      base.InitializeComponents();
    }
  }
}
