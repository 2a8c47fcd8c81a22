/*
 * Lets Unity save a Dictionary by copying its pairs into two parallel serialized lists before
 * saving and rebuilding it from them after loading.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class SerializableDictionary<TKey, TValue> : Dictionary<TKey, TValue>, ISerializationCallbackReceiver
{
    [SerializeField]
    List<TKey> _keys;

    [SerializeField]
    List<TValue> _values;

    public void OnBeforeSerialize()
    {
        _keys = new List<TKey>(Count);
        _values = new List<TValue>(Count);

        foreach (var pair in this)
        {
            _keys.Add(pair.Key);
            _values.Add(pair.Value);
        }
    }

    public void OnAfterDeserialize()
    {
        Clear();

        // Pairs stop at the shorter list; a repeated key makes Add throw.
        for (int i = 0; i != Mathf.Min(_keys.Count, _values.Count); ++i)
            Add(_keys[i], _values[i]);
    }
}
