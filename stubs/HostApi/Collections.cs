// Stand-in of the host CAD system's API: plain collections on the framework's own.
using System;
using System.Collections.Generic;

namespace SpaceClaim.Collections
{
    public class Pair<TFirst, TSecond> : Tuple<TFirst, TSecond>
    {
        public Pair(TFirst first, TSecond second) : base(first, second)
        {
        }
    }

    /// <summary>
    /// A dictionary that keeps every value added under a key, in order.
    /// </summary>
    public class MultiValueDictionary<TKey, TValue> : Dictionary<TKey, List<TValue>>
    {
        public void Add(TKey key, TValue value)
        {
            List<TValue> values;
            if (!TryGetValue(key, out values))
            {
                values = new List<TValue>();
                Add(key, values);
            }
            values.Add(value);
        }
    }
}
