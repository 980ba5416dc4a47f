using System.Text.RegularExpressions;
using SF.Common.Resources;

namespace BRITEVEX.Shared.Common
{
    public interface IGameContentProvider
    {
        ResourceHierarchyHolder GameContentManagers(int gameId);
    }

    public static class GameContentProviderExtensions
    {
        /// <summary>
        /// The content of the game that T belongs to, by the GameNNNN part of T's namespace: a class
        /// in SOLMETOR.Slots.Game1002 gets game 1002's.
        /// </summary>
        public static ResourceHierarchyHolder GameContentManagers<T>(this IGameContentProvider provider)
        {
            return provider.GameContentManagers(int.Parse(Regex.Match(typeof(T).Namespace, @"(^|\.)Game(\d+)(\.|$)").Groups[2].Value));
        }
    }
}
