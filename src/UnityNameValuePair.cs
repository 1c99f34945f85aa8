/*
 * String-keyed pair that keeps its key in the public name field, because the base constructor's
 * Key assignment calls this override.
 */
using UnityEngine;

namespace UnityEngine
{
    public class UnityNameValuePair<V> : UnityKeyValuePair<string, V>
    {

        public UnityNameValuePair()
        {
        }

        public UnityNameValuePair(string key, V value)
            : base(key, value)
        {
        }

        public string name; public override string Key
        {
            get { return name; }
            set
            {
                name = value;

            }
        }
    }

}
