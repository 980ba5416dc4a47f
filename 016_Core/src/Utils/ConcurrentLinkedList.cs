/*
 * Keeps an append-only singly linked list that threads add to without locks, by swapping the tail
 * pointer with interlocked calls, and that is read by walking from the head.
 */
using System.Collections;
using System.Collections.Generic;
using System.Threading;

namespace Core.Utils
{
    public class ConcurrentLinkedList<T> : IEnumerable<T>
    {
        private Node _head;
        private Node _tail;

        public void Add(T data)
        {
            var newNode = new Node(data);
            // Only the add that finds the tail null installs the first node and sets the head;
            // every later add goes through the exchange below.
            if (Interlocked.CompareExchange(ref _tail, newNode, null) == null)
            {
                _head = newNode;
                return;
            }

            // Swapping the tail first gives each adder its own previous node, which it then links
            // to its new node.
            Interlocked.Exchange(ref _tail, newNode).Next = newNode;
        }

        public void Clear()
        {
            while (_head != null || _tail != null)
            {
                Volatile.Write(ref _head, null);
                Volatile.Write(ref _tail, null);
            }
        }

        public IEnumerator<T> GetEnumerator()
        {
            Node current = _head;
            while (current != null)
            {
                yield return current.Value;
                current = current.Next;
            }
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return this.GetEnumerator();
        }

        public class Node
        {
            public Node Next;
            public T Value;

            public Node(T value)
            {
                Value = value;
            }
        }
    }
}
