/*
 * An IList<T> that passes every call to an inner List<T>, which SwapList can replace, so anyone
 * holding this object sees the new contents without needing a new reference.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace EldaTro.Shared {
    public class SwappableList<T> : IList<T> {
        private List<T> _List = new System.Collections.Generic.List<T>();

        /// <summary>
        /// Keeps the given list itself, so later changes made through either reference show in
        /// both. A null list makes every later call throw.
        /// </summary>
        public void SwapList(List<T> list) {
            _List = list;
        }

        public void Insert(int index, T item) {
            _List.Insert(index, item);
        }

        public void RemoveAt(int index) {
            _List.RemoveAt(index);
        }

        public T this[int index] { get { return _List[index]; } set { _List[index] = value; } }

        public int IndexOf(T item) { return _List.IndexOf(item); }

        public bool Contains(T item) { return _List.Contains(item); }

        public bool Remove(T item) { return _List.Remove(item); }

        public IEnumerator<T> GetEnumerator() { return _List.GetEnumerator(); }

        IEnumerator IEnumerable.GetEnumerator() { return _List.GetEnumerator(); }

        public void Add(T item) {
            _List.Add(item);
        }

        public void Clear() {
            _List.Clear();
        }

        public void CopyTo(T[] array, int arrayIndex) {
            _List.CopyTo(array, arrayIndex);
        }

        public int Count { get { return _List.Count; } }
        public bool IsReadOnly { get { return false; } }
    }
}
