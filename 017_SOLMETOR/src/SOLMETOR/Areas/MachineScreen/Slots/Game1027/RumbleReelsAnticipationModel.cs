using System.Collections.Generic;
using SOLMETOR.Areas.Machine.Reels;
using SOLMETOR.Areas.MachineScreen.Config;
using SOLMETOR.Areas.MachineScreen.Reels;
using Evtero;
using Evtero.Actions;
using Evtero.Actions.Interval;
using Evtero.Scene.V2;
using ReelsEngine;
using ReelsEngine.BaseGame.Config;
using BRITEVEX.Machines;
using BRITEVEX.Machines.Networking.Providers;
using BRITEVEX.Machines.Slots.Components.Infra;

namespace SOLMETOR.Areas.MachineScreen.Slots.Game1027
{
    /// <summary>
    /// Класс за модел на анимиране 
    /// </summary>
    internal class RumbleReelsAnticipationModel : ClassicAnticipationModel
    {
        /// <summary>
        /// Индекс на Rumble иконата
        /// </summary>
        private static readonly int RUMBLE_ICON;

        /// <summary>
        /// Вкл./изкл. на приоритетното спиране на рийлсите с Rumble икона
        /// </summary>
        public bool PriorityEnable { get; set; }
        
        /// <summary>
        /// Списък с рийлсите за пре-анимиране 
        /// </summary>
        private List<int> _priorityReels;

        /// <summary>
        /// Конструктор
        /// </summary>
        public RumbleReelsAnticipationModel(ReelEngine engine, IReelStateProvider reelStateProvider, IClassicAnticipationConfig anticipationConfig, bool isGameWithGaps)
            : base(engine , reelStateProvider, anticipationConfig, isGameWithGaps)
        {
            // Priority stopping starts off; the action plan builder turns it on through
            // SetPriorityEnable.
            PriorityEnable = false;
            _priorityReels = new List<int>();
        }

        /// <summary>
        /// Метод за активиране на след-анимацията на символите
        /// </summary>
        public override AbstractIntervalAction BuildAnticipatedSpinStopPlan(List<List<int>> viewReels, ISpinConfig spinConfig, IReelSoundModel soundModel)
        {
            // The list is rebuilt on every call so reels from the previous spin do not carry over.
            _priorityReels.Clear();

            //Коригираните рийлси
            List<List<int>> correctReels = GetCorrectReels(viewReels);

            //Ред на спиране на рийлсите
            List<int> reelsOrder;

            //Помощна лист за да изградим анимацията там
            List<AbstractIntervalAction> seria;
            
            bool acceleration;

            //Ако приоритетното спиране е включено
            if (PriorityEnable)
            {
                //Създаваме си първо списък с рийлсите за пре-анимриране - (където има Rumble икона)
                for (int i = 0; i < correctReels.Count; i++)
                {
                    // A reel counts as a priority reel if the corrected view contains the Rumble
                    // icon anywhere on it.
                    if (correctReels[i].Contains(RUMBLE_ICON))
                    {
                        _priorityReels.Add(i);
                    }
                }
            }

            //Генерираме си списък от рийлсите - първо приоритетните, после останалите
            reelsOrder = new List<int>(_priorityReels);

            // Priority reels keep their left-to-right order and come first; the rest follow in
            // index order, e.g. Rumble on reels 1 and 3 of 5 gives 1, 3, 0, 2, 4.
            for (int reel = 0; reel < viewReels.Count; reel++)
            {
                if (!_priorityReels.Contains(reel))
                {
                    reelsOrder.Add(reel);
                }
            }

            //Нулиране на данните за аникмация
            foreach (ClassicAnticipationData data in _anticipationConfig)
            {
                // Anticipation conditions are reset so each spin evaluates them from scratch.
                data.Reset();
            }

            seria = new List<AbstractIntervalAction>();
            acceleration = false;

            //Този цикъл определя спирането на рийлсите
            for (int i = 0; i < reelsOrder.Count; i++)
            {
                int reelIndex = reelsOrder[i]; //Рийлс номер

                // Before the first non-priority reel, the plan waits until the last priority reel
                // has stopped.
                if (i > 0 && _priorityReels.Count > 0)
                {
                    if (_priorityReels.IndexOf(reelsOrder[i - 1]) == _priorityReels.Count - 1)
                    {
                        //Изчакване на спирането на последния приоритетен рийлс
                        seria.Add(ClassicAnticipationModel.WaitForReelStop(_engine, _priorityReels[i - 1]));
                    }
                }

                //Забавяне преди спирането на рийлса
                int delay = GetSpinDelay(reelIndex, acceleration, spinConfig);
                // The delay depends on whether the previous reel used acceleration.
                seria.Add(ClassicAnticipationModel.Delay(delay));

                bool started = false;

                acceleration = false;
                //За всеки анимиран елемент - работи с правото "anticipation" - на пре-анимация
                foreach (ClassicAnticipationData data in _anticipationConfig)
                {
                    // Each condition is checked against the reels as far as this reel in stopping
                    // order, so with priority stopping it sees reels out of index order.
                    data.CheckCondition(reelIndex, GetCorrectReels(viewReels));

                    if (data.IsAnticipation)
                    {
                        started = true;
                        // A copy of the data is passed so later CheckCondition calls in this loop
                        // do not change what this operation uses.
                        seria.Add(AnticipationOperation(reelIndex, GetCorrectReels(viewReels), CopyAnticipationData(data), spinConfig, soundModel));
                    }

                    //Тук евентуално ускоряване на анимацията
                    if (data.IsAcceleration)
                    {
                        acceleration = true;
                        seria.Add(AccelerationOperation(reelIndex, GetCorrectReels(viewReels), CopyAnticipationData(data), spinConfig, soundModel));
                    }
                }

                //Подразбиращи се анимации
                if (!started)
                {
                    // A reel that triggers no anticipation still gets the default operation so
                    // every reel is handled the same way.
                    seria.Add(DefaultAnticipateOperation(reelIndex, spinConfig, soundModel));
                }

                if (!acceleration)
                {
                    seria.Add(DefaultAccelerateOperation(reelIndex, spinConfig, soundModel));
                }

                // The stop uses the raw view column, not the corrected one used for the checks.
                seria.Add(ReelStopAction(reelIndex, viewReels[reelIndex]));
            }

            // The plan completes only after the whole slot reports stopped, not just the last reel
            // in the order.
            seria.Add(ClassicAnticipationModel.WaitForSlotStop(_engine));

            return new SequenceInterval(seria);
        }
    }
}
