/*
 * Builds and shows a generic popup with a title, colored text lines and captioned buttons, and
 * returns the chosen button's value as an OperationResult. The Execute overloads convert their
 * input step by step: a single string goes through Break, plain strings become green
 * ColoredStrings, and bare captions become buttons with default values. Each of them ends in the
 * ColoredString overload. That overload creates the Generic view, wraps it in a PopupContract,
 * gives the view its construction info, awaits viewContext.Show and then disposes the contract.
 * Lines and buttons are produced lazily, and each button closes the popup with its own value.
 */
namespace SOLMETOR.Areas.Generic
{
    using System.Linq;
    using System.Collections.Generic;
    using System.Threading.Tasks;
    using System.Threading;
    using SF.Common.Utils;
    using SF.Common;
    using SF.Common.UI;
    using global::Core;
    using Evtero.Scene.V2;
    using global::UI.Common;
    using BRITEVEX.Shared;
    using BRITEVEX.Shared.Login;
    using BRITEVEX.Shared.UI;

    /// <summary>
    /// Pairs a button caption with the value the button yields. The caption-only constructor leaves
    /// ResultAction at default(T). When T is System.Action, the value is itself the click handler,
    /// which is how GenerateButtons uses it.
    /// </summary>
    public class GenericButtonResult<T>
    {
        #region Memebers

        public readonly string Caption;

        public readonly T ResultAction;

        #endregion

        #region Constructors

        public GenericButtonResult(string caption, T resultAction)
            : this(caption)
        {
            ResultAction = resultAction;
        }

        public GenericButtonResult(string caption)
        {
            Caption = caption;
        }

        #endregion
    }

    /// <summary>
    /// TResult is the value a chosen button puts into the OperationResult. The command keeps only
    /// readonly dependencies and no per-popup state, so one instance can show any number of popups.
    /// </summary>
    public class ShowGenericPopupCommand<TResult> : CommandBase
    {
        #region Members

        /// <summary>
        /// Creates every view this class shows: the popup itself, each text line and each button.
        /// </summary>
        private readonly UIFactory _uiFactory;
        
        private readonly AppEventAggregator _appEventAggregator;

        #endregion

        #region Constructors

        public ShowGenericPopupCommand(UIFactory uiFactory, AppEventAggregator appEventAggregator)
        {
            _uiFactory = uiFactory;
            _appEventAggregator = appEventAggregator;
        }

        #endregion

        #region Members

        /// <summary>
        /// Splits the single text with Break and forwards it. isCloseButtonVisible and
        /// isDecoratorVisible become showCloseButton and showBg, and showingBehavior stays null.
        /// </summary>
        public async Task<OperationResult<TResult>> Execute(IViewContext viewContext,
            CancellationToken cancellationToken, string title, string text,
            IEnumerable<GenericButtonResult<TResult>> buttonInfos,
            bool isCloseButtonVisible = true, bool isDecoratorVisible = true)
        {
            OperationResult<TResult> result = await Execute(viewContext, cancellationToken, title,
                text.Break(), buttonInfos, isCloseButtonVisible, isDecoratorVisible);
            return result;
        }

        public async Task<OperationResult<TResult>> Execute(IViewContext viewContext, 
            CancellationToken cancellationToken, string title, IEnumerable<string> description, 
            IEnumerable<GenericButtonResult<TResult>> buttons,
            bool showCloseButton = true, bool showBg = true, IShowingBehavior showingBehavior = null)
        {
            OperationResult<TResult> result = await Execute(viewContext, cancellationToken, title,
                MakeColorText(description), buttons, showCloseButton, showBg, showingBehavior);
            return result;
        }

        /// <summary>
        /// Select is deferred, so each ColoredString is made only when the lines are enumerated.
        /// </summary>
        private IEnumerable<ColoredString> MakeColorText(IEnumerable<string> text)
        {
            return text.Select(line => new ColoredString(line, TextColor.Green));
        }

        public async Task<OperationResult<TResult>> Execute(IViewContext viewContext,
            CancellationToken cancellationToken, string title, IEnumerable<ColoredString> text, 
            IEnumerable<GenericButtonResult<TResult>> buttonInfos, 
            bool showCloseButton = true, bool showBg = true, IShowingBehavior showingBehavior = null)
        {
            // If the token is already cancelled, a new, empty OperationResult is returned and no
            // view is created.
            if (!cancellationToken.IsCancellationRequested)
            {
                var popupView = _uiFactory.CreateAndInitialize<Generic>();
                // The contract is passed on as the Popup<TResult> whose DoClose and Cancel the
                // buttons and the close command call.
                var popup = new PopupContract<TResult>(popupView);
                popupView.WithData(GenerateConstructionParemeterInfo(popup, title, text, 
                    buttonInfos, showCloseButton, showBg));
                // Show's result is returned as it is; the contract is disposed once Show's task
                // has completed.
                OperationResult<TResult> result = await viewContext.Show(popup, cancellationToken, showingBehavior);
                popup.Dispose();
                return result;
            }
            return new OperationResult<TResult>();
        }

        /// <summary>
        /// Caption-only buttons all return default(TResult), so callers can tell them apart only by
        /// order if at all.
        /// returnBack shows the close button, the way back without a choice.
        /// </summary>
        public async Task<OperationResult<TResult>> Execute(IViewContext viewContext,
            CancellationToken cancellationToken, string title, string text,
            IEnumerable<string> buttonCaptions, 
            bool returnBack = true, bool isDecoratorVisible = true)
        {
            // Captions become value-less buttons lazily and go through the single-string overload.
            OperationResult<TResult> result = await Execute(viewContext, cancellationToken, title,
                                                            text, buttonCaptions.Select(capt => new GenericButtonResult<TResult>(capt)), 
                                                            returnBack, isDecoratorVisible);
            return result;
        }

        /// <summary>
        /// Builds the info from one string and captions alone: the text goes through Break, and
        /// each caption becomes a button that returns default(TResult).
        /// </summary>
        public GenericPopupConstructionParemeterInfo GenerateConstructionParemeterInfo(Popup<TResult> popup, string title, string text,
            IEnumerable<string> buttonCaptions, 
            bool isCloseButtonVisible = true, bool isDecoratorVisible = true)
        {
            return GenerateConstructionParemeterInfo(popup, title, text.Break(), 
                buttonCaptions.Select(capt => new GenericButtonResult<TResult>(capt)), 
                isCloseButtonVisible, isDecoratorVisible);
        }

        /// <summary>
        /// Lines are colored green, each button closes the popup with its own value, and the close
        /// command is popup.Cancel.
        /// </summary>
        public GenericPopupConstructionParemeterInfo GenerateConstructionParemeterInfo(Popup<TResult> popup, 
            string title, IEnumerable<string> text,
            IEnumerable<GenericButtonResult<TResult>> buttonInfos, 
            bool isCloseButtonVisible = true, bool isDecoratorVisible = true)
        {
            var parInfo = new GenericPopupConstructionParemeterInfo(title, 
                                                          GenerateLines(text), 
                                                          GenerateButtons(GenerateButtonResults(popup, buttonInfos)), 
                                                          popup.Cancel,
                                                          isCloseButtonVisible,
                                                          isDecoratorVisible);
            return parInfo;
        }

        /// <summary>
        /// Keeps the caller's color for each line; otherwise it matches the plain-string overload
        /// above.
        /// </summary>
        public GenericPopupConstructionParemeterInfo GenerateConstructionParemeterInfo(Popup<TResult> popup,
           string title, IEnumerable<ColoredString> text,
           IEnumerable<GenericButtonResult<TResult>> buttonInfos,
           bool isCloseButtonVisible = true, bool isDecoratorVisible = true)
        {
            var parInfo = new GenericPopupConstructionParemeterInfo(title,
                                                          GenerateLines(text),
                                                          GenerateButtons(GenerateButtonResults(popup, buttonInfos)),
                                                          popup.Cancel,
                                                          isCloseButtonVisible,
                                                          isDecoratorVisible);
            return parInfo;
        }

        /// <summary>
        /// Uses the caller's defaultCloseBtnAction as the close command instead of popup.Cancel,
        /// and always makes the close button visible.
        /// </summary>
        public GenericPopupConstructionParemeterInfo GenerateConstructionParemeterInfo(Popup<TResult> popup, string title, IEnumerable<string> text,
            IEnumerable<GenericButtonResult<TResult>> buttonInfos, System.Action defaultCloseBtnAction,
            bool isDecoratorVisible = true)
        {
            var parInfo = new GenericPopupConstructionParemeterInfo(title,
                                                          GenerateLines(text),
                                                          GenerateButtons(GenerateButtonResults(popup, buttonInfos)),
                                                          defaultCloseBtnAction, 
                                                          true,
                                                          isDecoratorVisible);
            return parInfo;
        }

        /// <summary>
        /// Turns each value into a click handler. The foreach variable is fresh on each iteration,
        /// so each closure keeps its own info: with ("A", x) and ("B", y), clicking B calls
        /// popup.DoClose(y). Nothing runs until the buttons are enumerated.
        /// </summary>
        private IEnumerable<GenericButtonResult<System.Action>> GenerateButtonResults(Popup<TResult> popup, IEnumerable<GenericButtonResult<TResult>> buttonInfos)
        {
            foreach (var info in buttonInfos)
            {
                yield return new GenericButtonResult<System.Action>(info.Caption, () => popup.DoClose(info.ResultAction));
            }
        }

        /// <summary>
        /// Yields nothing for a null sequence. Buttons are counted from zero, and each odd position
        /// gets GenericBtn_Up2, so with three buttons only the second one changes. Each caption
        /// must be non-null because it is upper-cased.
        /// </summary>
        public IEnumerable<SceneObject> GenerateButtons(IEnumerable<GenericButtonResult<System.Action>> buttons)
        {
            if (buttons != null)
            {
                int ind = 0;
                foreach (var button in buttons)
                {
                    GenericBtn btnscene = _uiFactory.CreateAndInitialize<GenericBtn>();
                    btnscene.DataModel.NameBtn = button.Caption.ToUpper();
                    // Clicking the button runs the ResultAction built in GenerateButtonResults.
                    btnscene.GenericCommand += button.ResultAction;
                    if (ind % 2 == 1)
                    {
                        btnscene.GenericBtn_Up2();
                    }
                    ind++;
                    yield return btnscene;
                }
            }
        }

        public IEnumerable<SceneObject> GenerateLines(IEnumerable<string> lines)
        {
            return GenerateLines(MakeColorText(lines));
        }

        /// <summary>
        /// Yields nothing for null. Each line is upper-cased. Red and White select their own modes,
        /// and any other color, Green included, falls back to Mode_Green.
        /// </summary>
        public IEnumerable<SceneObject> GenerateLines(IEnumerable<ColoredString> lines)
        {
            if (lines != null)
            {
                foreach (var line in lines)
                {
                    string text = line.Text;
                    var newLine = _uiFactory.CreateAndInitialize<GenericLine>();
                    newLine.DataModel.Line = text.ToUpper();
                    switch (line.Color)
                    {
                        case TextColor.Red:
                            newLine.Mode_Red();
                            break;
                        case TextColor.White:
                            newLine.Mode_White();
                            break;
                        default:
                            newLine.Mode_Green();
                            break;
                    }
                    yield return newLine;
                }
            }
        }

        #endregion
    }

    /// <summary>
    /// Holds what the Generic view needs to build itself. Lines and Buttons are lazy iterator
    /// sequences: each enumeration creates new scene objects through the factory, so enumerating
    /// them twice produces a second set of views.
    /// </summary>
    public class GenericPopupConstructionParemeterInfo
    {
        #region Members

        public readonly string Title;

        public readonly IEnumerable<SceneObject> Lines;

        public readonly IEnumerable<SceneObject> Buttons;

        public readonly bool IsCloseButtonVisible;

        /// <summary>
        /// Run by the close button. It is popup.Cancel in most builders, or a caller-supplied
        /// action in the overload that takes defaultCloseBtnAction.
        /// </summary>
        public readonly System.Action DefaultResultCommand;

        public readonly bool IsDecoratorVisible;

        #endregion

        #region Constructors

        public GenericPopupConstructionParemeterInfo(string title, 
            IEnumerable<SceneObject> lines, 
            IEnumerable<SceneObject> buttons, 
            System.Action defaultResultCommand, 
            bool isCloseButtonVisible = true, 
            bool isDecoratorVisible = true)
        {
            Title = title;
            Lines = lines;
            Buttons = buttons;
            IsCloseButtonVisible = isCloseButtonVisible;
            DefaultResultCommand = defaultResultCommand;
            IsDecoratorVisible = isDecoratorVisible;
        }

        #endregion
    }
}
