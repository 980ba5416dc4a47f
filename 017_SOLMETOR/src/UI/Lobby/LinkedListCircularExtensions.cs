/*
 * Gives circular navigation over a linked list of PosterModel items. Stepping forward or back
 * wraps around at the ends, and a non-negative forceIndex sends the step to the node whose Index
 * matches, or to the plain neighbour when no node matches.
 */
using System;
using System.Collections.Generic;
using static UI.Lobby.Banner;

namespace UI.Lobby
{
    public static class LinkedListCircularExtensions
    {
        public static LinkedListNode<T> NextOrFirst<T>(this LinkedListNode<T> current, int forceIndex)
            where T : PosterModel
        {
            // With Index values 0, 1, 2 and current at 2: a forceIndex of -1 gives node 0, 1 gives
            // node 1, and 7 gives node 0 because no node matches.
            var node = current.Next ?? current.List.First;
            LinkedListNode<T> forceNode = null;
            if ( forceIndex >= 0 && node.Value.Index != forceIndex )
            {
                forceNode = FindByIndex(node.List, forceIndex);
            }

            return forceNode ?? node;
        }

        public static LinkedListNode<T> PreviousOrLast<T>(this LinkedListNode<T> current, int forceIndex)
            where T : PosterModel
        {
            var node = current.Previous ?? current.List.Last;
            LinkedListNode<T> forceNode = null;
            if ( forceIndex >= 0 && node.Value.Index != forceIndex )
            {
                forceNode = FindByIndex(node.List, forceIndex);
            }

            return forceNode ?? node;
        }

        public static LinkedListNode<T> FindByIndex<T>(this LinkedList<T> list, int index)
            where T : PosterModel
        {
            // Scans the list in order and returns the first node that matches, or null for an
            // empty list or no match.
            foreach ( var item in list )
            {
                if ( item.Index == index )
                {
                    return list.Find(item);
                }
            }
            return null;
        }
    }
}
