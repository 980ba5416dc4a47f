/*
 * Immutable title, body and button caption, passed to the generic error popup factory as its text.
 */
namespace BRITEVEX.Shared.Common
{
    public class PopupTextDescriptor
    {
        public readonly string Title;
        public readonly string Body;
        public readonly string ButtonName;

        public PopupTextDescriptor(string title, string body, string buttonName)
        {
            Title = title;
            Body = body;
            ButtonName = buttonName;
        }
    }
}
