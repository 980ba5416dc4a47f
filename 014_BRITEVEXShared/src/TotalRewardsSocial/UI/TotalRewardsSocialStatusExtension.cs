/*
 * Converts a LoyaltyStatus tier into the strings the UI needs: a state machine event name, a
 * display name and a lowercase key. It also offers a helper that first sends a reset event to a
 * scene object's state machine and then a new event. The popups in this namespace post the ToState
 * result to badge elements and use ToStatusName for their text.
 */
using System;
using SF.Common.UI;
using BRITEVEX.Shared.Loyalty;
using Evtero;
using Evtero.Ext;
using Evtero.Scene.V2;
using Evtero.Content;
using Evtero.Events;

namespace BRITEVEX.Shared.TotalRewardsSocial.UI
{
    public static class TotalRewardsSocialStatusExtension
    {
        /// <summary>
        /// Returns "Show" followed by the tier name, so Gold gives ShowGold. Any unlisted value
        /// falls back to ShowDefault instead of throwing.
        /// </summary>
        public static string ToState(this LoyaltyStatus status)
        {
            switch (status)
            {
                case LoyaltyStatus.Bronze:
                    return "ShowBronze";
                case LoyaltyStatus.Silver:
                    return "ShowSilver";
                case LoyaltyStatus.Gold:
                    return "ShowGold";
                case LoyaltyStatus.Platinum:
                    return "ShowPlatinum";
                case LoyaltyStatus.Diamond:
                    return "ShowDiamond";
                case LoyaltyStatus.RoyalDiamond:
                    return "ShowRoyalDiamond";
                case LoyaltyStatus.BlackDiamond:
                    return "ShowBlackDiamond";
                default:
                    return "ShowDefault";
            }
        }

        /// <summary>
        /// Bronze through Diamond use the enum name as written, and the two-word tiers get a space.
        /// Unlike ToState, unlisted values throw ArgumentOutOfRangeException.
        /// </summary>
        public static string ToStatusName(this LoyaltyStatus status)
        {
            switch (status)
            {
                case LoyaltyStatus.Bronze:
                case LoyaltyStatus.Silver:
                case LoyaltyStatus.Gold:
                case LoyaltyStatus.Platinum:
                case LoyaltyStatus.Diamond:
                    return status.ToString();
                case LoyaltyStatus.RoyalDiamond:
                    return "Royal Diamond";
                case LoyaltyStatus.BlackDiamond:
                    return "Black Diamond";
                default:
                    throw new ArgumentOutOfRangeException(nameof(status));
            }
        }

        /// <summary>
        /// Produces lowercase keys with underscores, so RoyalDiamond gives royal_diamond. Unlisted
        /// values get an empty string rather than an exception.
        /// </summary>
        public static string ToSolmetorState(this LoyaltyStatus status)
        {
            switch (status)
            {
                case LoyaltyStatus.Bronze:
                    return "bronze";
                case LoyaltyStatus.Silver:
                    return "silver";
                case LoyaltyStatus.Gold:
                    return "gold";
                case LoyaltyStatus.Platinum:
                    return "platinum";
                case LoyaltyStatus.Diamond:
                    return "diamond";
                case LoyaltyStatus.RoyalDiamond:
                    return "royal_diamond";
                case LoyaltyStatus.BlackDiamond:
                    return "black_diamond";
                default:
                    return "";
            }
        }

        /// <summary>
        /// Sends two events in order, first a reset and then nextState. If the state machine is an
        /// ExclusiveState whose initial state has a non-blank Id, the reset event is that Id.
        /// Otherwise it is no_trs, which includes state machines that are not an ExclusiveState at
        /// all.
        /// </summary>
        public static void PostTrsEvent(this SceneObject sm, Event nextState)
        {
            if (sm.StateMachine is Evtero.Fsm.ExclusiveState exclusiveState && exclusiveState.InitialState != null && !string.IsNullOrWhiteSpace(exclusiveState.InitialState.Id))
                sm.StateMachine.SendEvent(new ParamEvent<string>(exclusiveState.InitialState.Id));
            else
                sm.StateMachine.SendEvent(new ParamEvent<string>("no_trs"));

            sm.StateMachine.SendEvent(nextState);
        }
    }
}
