using System;
using System.Reactive.Subjects;
using Evtero;

namespace SF.Common
{
    /// <summary>
    /// App-wide UI events: sounds to play, lobby volume, panel visibility and which popup family is
    /// on screen.
    /// </summary>
    public class AppEventAggregator
    {
        public readonly ISubject<string> UISound = new Subject<string>();
        public readonly ISubject<float> SetLobbySoundVolume = new Subject<float>();
        public readonly ISubject<Tuple<bool, bool>> EnableRightSidePanel = new Subject<Tuple<bool, bool>>();
        public readonly ISubject<Unit> DisableRightSidePanel = new Subject<Unit>();
        public readonly ISubject<bool> RoomPanelShow = new Subject<bool>();
        public readonly ISubject<Unit> RoomPanelHide = new Subject<Unit>();
        public readonly ISubject<bool> RoomPanelSetVisibilityState = new Subject<bool>();
        public readonly ISubject<Unit> UpdateGiftsInfo = new Subject<Unit>();
        public readonly BehaviorSubject<bool> ShowingPO = new BehaviorSubject<bool>(false);
        public readonly BehaviorSubject<bool> ShowingPP = new BehaviorSubject<bool>(false);
        public readonly BehaviorSubject<bool> ShowingTRS = new BehaviorSubject<bool>(false);
        public readonly BehaviorSubject<bool> ShowingPB = new BehaviorSubject<bool>(false);
        public readonly BehaviorSubject<bool> ShowingPopups = new BehaviorSubject<bool>(false);
    }

    /// <summary>
    /// Registered beside the aggregator for code that takes the factory.
    /// </summary>
    public class AppEventAggregatorFactory
    {
    }
}
