/*
 * A set that remembers insertion order. A dictionary maps each item to its node in a linked list,
 * so lookups and removals use the dictionary's hashing, while enumeration and CopyTo walk the list
 * in the order items were first added. Both structures must change together: Add, Remove and Clear
 * each update both.
 */
using System.Collections;
using System.Collections.Generic;

namespace TorsaRex.Commons
{
    public class LinkedHashSet<T> : ICollection<T>
    {
        private readonly IDictionary<T, LinkedListNode<T>> m_Dictionary;
        private readonly LinkedList<T> m_LinkedList;

        /// <summary>
        /// A null comparer makes the dictionary fall back to the default equality for T.
        /// </summary>
        public LinkedHashSet(IEqualityComparer<T> comparer)
        {
            m_Dictionary = new Dictionary<T, LinkedListNode<T>>(comparer);
            m_LinkedList = new LinkedList<T>();
        }

        public int Count
        {
            get { return m_Dictionary.Count; }
        }

        /// <summary>
        /// The interface version drops the bool, so adding an item that is already present does
        /// nothing.
        /// </summary>
        void ICollection<T>.Add(T item)
        {
            Add(item);
        }

        public virtual bool IsReadOnly
        {
            get { return m_Dictionary.IsReadOnly; }
        }
        
        public void Clear()
        {
            m_LinkedList.Clear();
            m_Dictionary.Clear();
        }
        
        public bool Remove(T item)
        {
            LinkedListNode<T> node;
            bool foundIt = m_Dictionary.TryGetValue(item, out node);
            if (!foundIt) return false;
            // Because the stored node is unlinked directly, the list is never searched.
            m_Dictionary.Remove(item);
            m_LinkedList.Remove(node);
            return true;
        }
        
        public IEnumerator<T> GetEnumerator()
        {
            return m_LinkedList.GetEnumerator();
        }
        
        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
        
        public bool Contains(T item)
        {
            return m_Dictionary.ContainsKey(item);
        }

        public void CopyTo(T[] array, int arrayIndex)
        {
            m_LinkedList.CopyTo(array, arrayIndex);
        }
        
        /// <summary>
        /// A duplicate returns false and keeps its first position; adding A, B, then A again still
        /// enumerates A, B.
        /// </summary>
        public bool Add(T item)
        {
            if (m_Dictionary.ContainsKey(item)) 
                return false;
            LinkedListNode<T> node = m_LinkedList.AddLast(item);
            m_Dictionary.Add(item, node);
            return true;
        }
    }
}
