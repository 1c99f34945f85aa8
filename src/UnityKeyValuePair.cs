/*
 * Generic key-value pair whose virtual properties let subclasses redirect storage into fields of
 * their own.
 */
using UnityEngine;

namespace UnityEngine
{
    public class UnityKeyValuePair<K, V>
    {
        /// <summary>
        /// The parameterless constructor starts both parts at their type defaults, such as null for
        /// reference types.
        /// </summary>
        public UnityKeyValuePair()
        {
            Key = default(K);
            Value = default(V);
        }

        public UnityKeyValuePair(K key, V value)
        {
            Key = key;
            Value = value;
        }

        public virtual K Key
        {
            get;
            set;
        }

        public virtual V Value
        {
            get;
            set;
        }
    }
}
