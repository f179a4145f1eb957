// Stand-in for UnityScript's runtime library (not the real one): the dynamic Array.
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityScript.Lang
{
    /// <summary>
    /// A growable list of untyped objects that can be counted, read by index, enumerated, and
    /// copied from a start index onward into a new instance; elements are added or removed one at a
    /// time.
    /// </summary>
    public class Array : IEnumerable
    {
        readonly List<object> items;
        public Array() { items = new List<object>(); }
        Array(IEnumerable<object> items) { this.items = items.ToList(); }
        public int length => items.Count;
        public object this[int index] => items[index];
        public void Add(object item) => items.Add(item);
        public void Remove(object item) => items.Remove(item);
        public Array slice(int start) => new Array(items.Skip(start));
        public IEnumerator GetEnumerator() => items.GetEnumerator();
    }
}
