using System.Threading;
using System.Threading.Tasks;
using SF.Common.UI;
using BRITEVEX.Shared;
using BRITEVEX.Shared.Common.Views;

namespace SOLMETOR.Areas.Generic
{
    public enum GenericPopupType
    {
        Ok
    }

    public class GenericPopupParams
    {
        public GenericPopupParams(string header, string text)
        {
            Header = header;
            Text = text;
        }

        public string Header { get; }

        public string Text { get; }
    }

    /// <summary>
    /// A view context's generic popups, shown one over the other until the controller stops.
    /// </summary>
    public class PopupStack
    {
        private readonly IViewContext _viewContext;
        private readonly ShowGenericPopupCommand<YesNoPopupResult> _showGenericPopupCommand;
        private readonly CancellationToken _stopToken;

        public PopupStack(IViewContext viewContext, ShowGenericPopupCommand<YesNoPopupResult> showGenericPopupCommand, CancellationToken stopToken)
        {
            _viewContext = viewContext;
            _showGenericPopupCommand = showGenericPopupCommand;
            _stopToken = stopToken;
        }

        public Task Show(string title, string text, string[] buttonCaptions)
        {
            return _showGenericPopupCommand.Execute(_viewContext, _stopToken, title, text, buttonCaptions);
        }
    }

    /// <summary>
    /// A generic popup with a header, a text and the buttons of its type; Do shows it on its stack
    /// and does not wait for it to close.
    /// </summary>
    public class GenericPopupWithCustomView
    {
        private readonly GenericPopupParams _parameters;
        private readonly PopupStack _stack;
        private readonly GenericPopupType _type;

        private GenericPopupWithCustomView(GenericPopupParams parameters, PopupStack stack, GenericPopupType type)
        {
            _parameters = parameters;
            _stack = stack;
            _type = type;
        }

        public static GenericPopupWithCustomView Open(GenericPopupParams parameters, PopupStack stack, GenericPopupType type)
        {
            return new GenericPopupWithCustomView(parameters, stack, type);
        }

        public async void Do()
        {
            await _stack.Show(_parameters.Header, _parameters.Text, _type == GenericPopupType.Ok ? new[] { "OK" } : new string[0]);
        }
    }

    /// <summary>
    /// The game's texts for messages that are picked by a server code.
    /// </summary>
    public class LocaProvider
    {
        public static readonly LocaProvider Instance = new LocaProvider();

        public LocalizationMessages LocalizationMessagesObj { get; } = new LocalizationMessages();
    }

    public class LocalizationMessages
    {
        public string GIFT_COLLECT_EXCEPTIONS_Header => "Sorry!";

        /// <summary>
        /// The message for a gift collect error code, in the words of the gift popups.
        /// </summary>
        public string GetLocaValueByID(long code)
        {
            if (ServerErrorRegistry.IsCouponExpired(code))
            {
                return "The gift already expired.";
            }
            if (ServerErrorRegistry.IsCouponAlreadyCollectedError(code))
            {
                return "The gift was already collected.";
            }
            if (ServerErrorRegistry.IsCouponCollectLimitExceeded(code))
            {
                return "You have collected all the Free Coin Gifts possible for one day!";
            }
            if (ServerErrorRegistry.IsCouponServerUnderMaintenance(code))
            {
                return "We're working on making the gift collection better for you.";
            }
            return ServerErrorRegistry.IsGiftCouldNotBeCollectedError(code) ? "The gift could not be collected." : "An error occurred.";
        }
    }
}
