/*
 * Stores string-keyed Unity objects as a list of ObjectKvp entries whose public fields Unity can
 * serialize. It also converts that list to and from the generic pair list its base class uses.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public sealed class ObjectKvp : UnityNameValuePair<Object>
{
    public ObjectKvp (string key, Object value) : base(key, value) {}

    public Object value;

    /// <summary>
    /// The base constructor's Value assignment runs this override, so the object passed to the
    /// constructor ends up in the public field.
    /// </summary>
    public override Object Value
    {
        get { return value; }
        set { this.value = value; }
    }
}

[System.Serializable]
public class ObjectDictionary : UnityDictionary<Object>
{
    public List<ObjectKvp> values;

    protected override List<UnityKeyValuePair<string, Object>> KeyValuePairs
    {
        get { return values.ConvertAll(x => (UnityKeyValuePair<string, Object>)x); }
        set
        {
            // A null list becomes an empty one, so later lookups always have a list to search.
            if (value == null)
                values = new List<ObjectKvp>();
            else
                values = value.ConvertAll(x => new ObjectKvp(x.Key, x.Value));
        }
    }

    protected override void SetKeyValuePair(string k, Object v)
    {
        // Only the first entry with a matching key is changed: a null v removes it, and any other
        // v replaces it.
        int i = values.FindIndex(x => x.Key == k);

        if (i != -1)
        {
            if (v == null)
                values.RemoveAt(i);
            else
                values[i] = new ObjectKvp(k, v);
        }
        else
            values.Add(new ObjectKvp(k, v));
    }
}
