using System.Collections.Generic;

namespace UnityEngine
{
    // A serializable dictionary with string keys: a subclass keeps the pairs in a serialized list and sets a value by its key.
    public abstract class UnityDictionary<V>
    {
        protected abstract List<UnityKeyValuePair<string, V>> KeyValuePairs { get; set; }

        protected abstract void SetKeyValuePair(string k, V v);
    }
}
