/*
 * On-screen text input: Show takes a receiving listener and initial data, Hide closes it, SetText
 * replaces the text, and Showing and Hiding are events.
 */
using System;
using Evtero.Events;

namespace Evtero.Input
{
    public interface ISoftInput
    {
        event Action Showing;
        event Action Hiding;

        void Show(IEventListener receiver, SoftInputData initialData);
        void Hide();

        void SetText(string text);
    }
}
