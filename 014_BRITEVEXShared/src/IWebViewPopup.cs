/*
 * Web view popup: open a URL or close the popup, with events for closing and for page loads.
 */
using System;

namespace BRITEVEX.Shared
{
    public interface IWebViewPopup
    {
        void OpenUrl(string url);
        event Action Closed; 
        event Action<string> PageLoaded;
        void ClosePopup();
    }
}
