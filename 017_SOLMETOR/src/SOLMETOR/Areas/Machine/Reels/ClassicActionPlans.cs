/*
 * Builds small timeline actions for the classic reel machine. Lines switches win lines on or off
 * by posting named events to a scene object's state machine. InfoPanel shows or hides text through
 * the event aggregator's ShowInfoPanel and HideInfoPanel streams. Every factory returns a
 * FuncIntervalAction that wraps a closure, so nothing is posted or shown when the method is
 * called; the effect happens only when the returned action runs, using the arguments captured at
 * creation. Text is formatted when the action is built, so the message cannot change afterwards.
 */
#region Using Directives

using BRITEVEX.Shared.InfoPanel;
using Evtero;
using Evtero.Actions;
using Evtero.Actions.Interval;
using Evtero.Ext;
using SF.Common.Utils;
using BRITEVEX.Machines;
using AbstractIntervalAction = Evtero.Actions.Interval.AbstractIntervalAction;
using EmptyIntervalAction = Evtero.Actions.Interval.EmptyIntervalAction;
using SceneObject = Evtero.Scene.V2.SceneObject;

#endregion

namespace SOLMETOR.Areas.Machine.Reels
{
    public static class ClassicActionPlans
    {
        public static class Lines
        {
            private const string ShowLineFormat = "show_line_{0}";
            private const string HideLineFormat = "hide_line_{0}";
            private const string HideAllState = "hide_all";

            public static AbstractIntervalAction HideAll(SceneObject lineSceneObject)
            {
                // Posts one "hide_all" event instead of a hide event for each line.
                return new FuncIntervalAction(() => lineSceneObject.PostStateMachineEvent(HideAllState));
            }

            public static AbstractIntervalAction Show(SceneObject linesSceneObject, int line)
            {
                return new FuncIntervalAction(
                    () => linesSceneObject.PostStateMachineEvent(string.Format(ShowLineFormat, line)));
            }

            public static AbstractIntervalAction Hide(SceneObject linesSceneObject, int line)
            {
                return new FuncIntervalAction(
                    () => linesSceneObject.PostStateMachineEvent(string.Format(HideLineFormat, line)));
            }
        }

        public static class InfoPanel
        {
            public const string WinText = "WIN!";
            public const string BonusText = "BONUS!";
            public const string BonusWinText = "BONUS PAYS {0}";
            public const string WinLineTextFormat = "LINE {0} PAYS {1}";
            /// <summary>
            /// The placeholders are swapped relative to WinLineTextFormat because WildLine passes
            /// the amount first and the line second.
            /// </summary>
            public const string WildLineTextFormat = "LINE {1} PAYS {0}";
            public const string FreeSpinsTextFromat = "FREE GAMES: {0}";
            public const string FreeSpinsTextFromatExtended = "FREE GAMES: {0}/{1}";
            public const string SpinWinTextFormat = "WIN: {0}";
		    
		    public const string FreeGamesRetriggeredText = "FREE GAMES RETRIGGERED!";
            public const string MoreFreeGamesTextFormat = "{0} MORE FREE GAMES AWARDED";
            public const string FreeSpinsAwardedText = "FREE SPINS AWARDED!";

		    /// <summary>
		    /// {0} is the number of lines played, {1} the amount per line and {2} the plural suffix
		    /// that NoWin fills in.
		    /// </summary>
		    public const string NoWinFormat = "PLAYING {0} LINE{2} AT {1} PER LINE. GAME OVER!";

            public static AbstractIntervalAction Win(MachinesEventAggregator eventAggregator)
            {
                return SetText(eventAggregator, WinText);
            }

		    public static AbstractIntervalAction NoWin(MachinesEventAggregator eventAggregator, int line, double amount)
		    {
		        // line is the number of lines played, and only a count above one adds "S". A count
		        // of 1 gives "PLAYING 1 LINE AT ...", 5 gives "PLAYING 5 LINES AT ...", and zero
		        // or a negative count also gets no suffix.
		        string ss = line > 1 ? "S" : "";
                return SetText(eventAggregator, string.Format(NoWinFormat, line, amount.ToShortenedString(), ss));
		    }


            public static AbstractIntervalAction Bonus(MachinesEventAggregator eventAggregator)
            {
                return SetText(eventAggregator, BonusText);
            }

            public static AbstractIntervalAction BonusWin(MachinesEventAggregator eventAggregator, double amount)
            {
                return SetText(eventAggregator, string.Format(BonusWinText, amount.ToShortenedString()));
            }

            public static AbstractIntervalAction WinLine(MachinesEventAggregator eventAggregator, int line, double amount)
            {
                return SetText(eventAggregator, string.Format(WinLineTextFormat, line, amount.ToShortenedString()));
            }

            public static AbstractIntervalAction WildLine(MachinesEventAggregator eventAggregator, double amount, string text = null, int line = 0)
            {
                // A null text falls back to WildLineTextFormat. Any replacement format sees the
                // shortened amount as {0} and the line as {1}, and line defaults to 0.
                var format = text??WildLineTextFormat;
                return SetText(eventAggregator, string.Format(format, amount.ToShortenedString(), line));
            }

            public static AbstractIntervalAction SpinWin(MachinesEventAggregator eventAggregator, double amount)
            {
                return SetText(eventAggregator, string.Format(SpinWinTextFormat, amount.ToShortenedString()));
            }

            public static AbstractIntervalAction FreeGamesRetriggered(MachinesEventAggregator eventAggregator)
            {
                return SetText(eventAggregator, FreeGamesRetriggeredText);
            }

            public static AbstractIntervalAction MoreFreeGames(MachinesEventAggregator eventAggregator, int amount)
            {
                return SetText(eventAggregator, string.Format(MoreFreeGamesTextFormat, amount));
            }

            /// <summary>
            ///     Скрывает информационную панель 
            /// </summary>
            public static AbstractIntervalAction Hide(MachinesEventAggregator eventAggregator)
            {
                // Pushes Unit.Nothing as a bare signal; the panel gets no message content on hide.
                return new FuncIntervalAction(() => eventAggregator.HideInfoPanel.OnNext(Unit.Nothing));
            }

            public static AbstractIntervalAction FreeSpinsAwarded(MachinesEventAggregator eventAggregator)
            {
                return SetText(eventAggregator, FreeSpinsAwardedText);
            }

            public static AbstractIntervalAction SetText(MachinesEventAggregator eventAggregator, string text)
            {
                // Builds a new InfoPanelMessage each time the action runs. The overload below
                // pushes the caller's message instance as is on every run.
                return new FuncIntervalAction(() => eventAggregator.ShowInfoPanel.OnNext(new InfoPanelMessage(text)));
            }

            public static AbstractIntervalAction SetText(MachinesEventAggregator eventAggregator, InfoPanelMessage message)
            {
                return new FuncIntervalAction(() => eventAggregator.ShowInfoPanel.OnNext(message));
            }
        }
    }
}
