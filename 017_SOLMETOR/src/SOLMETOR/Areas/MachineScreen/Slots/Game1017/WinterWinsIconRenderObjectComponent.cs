/*
 * Both render components build their icon scene objects with an IconComparer that holds one
 * priority group, icons 0 and 7, so those icons sort apart from the rest. The comparer ranks an
 * icon by the first group that contains it. Higher-ranked icons sort after lower-ranked ones, and
 * ties are broken by vertical position.
 */
using SOLMETOR.Areas.Machine.Components;
using SOLMETOR.Infra;
using Evtero;
using ReelsEngine.ReelsSceneObjects;
using System.Collections.Generic;
using System.Linq;

namespace SOLMETOR.Areas.MachineScreen.Slots.Game1017
{
    class WinterWinsIconRenderObjectComponent : ClassicIconRenderObjectComponent
    {
        public WinterWinsIconRenderObjectComponent(Game game) : base(game)
        {
        }

        protected override IconsSceneObject CreateIconsSceneObject(Game game)
        {
            return new ProspectIconsSceneObject(game) { IconDrawOrderComparer = new IconComparer(new int[]{0,7})};
        }
    }

    class WinterWinsAnimIconRenderObjectComponent : ClassicAnimIconRenderObjectComponent
    {
        public WinterWinsAnimIconRenderObjectComponent(Game game) : base(game)
        {
        }

        protected override IconsSceneObject CreateIconSceneObject()
        {
            return new ProspectAnimIconsSceneObject(_game) { IconDrawOrderComparer = new IconComparer(new int[] { 0, 7}) };
        }
    }

    class IconComparer : IComparer<IconsInfo>
    {
        /// <summary>
        /// Groups are kept in rank order, so group 0 outranks group 1. Icons in no group rank
        /// lowest.
        /// </summary>
        private IEnumerable<IEnumerable<int>> _iconsPriorities;

        /// <summary>
        /// Leaves the groups null, so every icon ranks equally and only Y decides the order.
        /// </summary>
        public IconComparer()
        {
        }

        /// <summary>
        /// Called here with a single int[] {0,7}, which becomes one group.
        /// </summary>
        public IconComparer(params IEnumerable<int>[] iconsPriorities)
        {
            _iconsPriorities = iconsPriorities.ToArray();
        }

        public IconComparer(IEnumerable<IEnumerable<int>> iconsPriorities)
        {
            _iconsPriorities = iconsPriorities.ToArray();
        }

        /// <summary>
        /// Returns the index of the first group that contains the icon, or int.MaxValue when no
        /// group does or there are no groups. Example with {0,7}: icon 7 gives 0 and icon 3 gives
        /// int.MaxValue.
        /// </summary>
        private int GetPriority(int iconIndex)
        {
            int priority = int.MaxValue;

            if (_iconsPriorities == null)
            {
                return priority;
            }

            for (int i = 0; i < _iconsPriorities.Count(); i++)
            {
                if (_iconsPriorities.ElementAt(i).Contains(iconIndex))
                {
                    priority = i;
                    break;
                }
            }
            return priority;
        }

        /// <summary>
        /// A smaller priority number returns 1. So icon 0 (priority 0) compares greater than icon 3
        /// (int.MaxValue) and sorts after it.
        /// </summary>
        private int CompareIndex(int firstIndex, int secondIndex)
        {
            int cmpResult = 0;

            if (GetPriority(firstIndex) < GetPriority(secondIndex))
            {
                cmpResult = 1;
            }
            else if (GetPriority(firstIndex) > GetPriority(secondIndex))
            {
                cmpResult = -1;
            }
            return cmpResult;
        }

        public int Compare(IconsInfo x, IconsInfo y)
        {
            int result = CompareIndex(x.Id, y.Id);

            // Equal priority falls back to Y: the larger Y compares greater, and equal Y returns
            // 0.
            if (result == 0)
            {
                if (x.Position.Y > y.Position.Y)
                    result = 1;
                else if (x.Position.Y < y.Position.Y)
                    result = -1;
            }

            return result;
        }
    }

}
