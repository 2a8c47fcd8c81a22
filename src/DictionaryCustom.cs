/*
 * Keyed collections stored as serializable lists of key/value entries. Lookups depend on each
 * entry type's Equals comparing only the key: Contains and Index build a probe entry that holds
 * just the key, and List.Contains or List.IndexOf find the stored entry with the same key by a
 * linear scan. The int variant also reports writes to registered listeners. It turns the entry key
 * into a weapon id through WeaponUpgradeDataHolder and prefixes it with the name set by
 * Initialize. The string variant raises no notifications.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using com.ixnenor.mazemilitia.analytics;
using System.Linq;
using torrelio.ui.mazemilitia;

/// <summary>
/// One int-valued entry. Equality looks only at key, so two entries with the same key but different
/// values compare equal, which is what every lookup in CustomDictionaryInt relies on.
/// </summary>
[Serializable]
public class DictionaryAlternativeInt : IEquatable<DictionaryAlternativeInt>
{
    public string key;
    public int value;

    public bool Equals(DictionaryAlternativeInt other)
    {
        // Return true if the fields match:
        return other.key == key;
    }
}

/// <summary>
/// String-valued entry with the same key-only equality, used by the lookups in
/// CustomDictionaryString.
/// </summary>
[Serializable]
public class DictionaryAlternativeString : IEquatable<DictionaryAlternativeString>
{
    public string key;
    public string value;

    public bool Equals(DictionaryAlternativeString other)
    {
        // Return true if the fields match:
        return other.key == key;
    }
}

/// <summary>
/// Adds nothing beyond a parameterless constructor, which starts with an empty list.
/// </summary>
[Serializable]
public class IntValuedDictionary : CustomDictionaryInt
{
    public IntValuedDictionary() : base()
    { }
}

[Serializable]
public class StringValuedDictionary : CustomDictionaryString
{
    public StringValuedDictionary(List<DictionaryAlternativeString> list) : base(list) { }
    public StringValuedDictionary() : base() { }
}

[Serializable]
public class CustomDictionaryInt
{
    /// <summary>
    /// Backing store kept in insertion order. Keys stay unique only when entries go through Add or
    /// AddOrUpdate, because the list itself is public.
    /// </summary>
    public List<DictionaryAlternativeInt> customList;
    /// <summary>
    /// Listeners receive a property name built from the prefix and a weapon id, plus the entry's
    /// int value boxed as object.
    /// </summary>
    public Action<string, object> dictionaryValueChanged;
    public string propertyNamePrefix;
    public bool useFilterForListener;

    public CustomDictionaryInt()
    {
        customList = new List<DictionaryAlternativeInt>();
    }

    /// <summary>
    /// Uses the given list by reference, so changes made through this object show in the caller's
    /// list too.
    /// </summary>
    public CustomDictionaryInt(List<DictionaryAlternativeInt> list)
    {
        customList = list;
    }

    /// <summary>
    /// Sends one change notification per entry, in list order, so listeners get every stored value
    /// at once.
    /// </summary>
    public void MakeAllEntriesDirty()
    {
        for (int i = 0; i < customList.Count; i++)
        {
            OnDictionaryValueChanged(customList[i]);
        }
    }

    /// <summary>
    /// Does nothing when there are no listeners. With the filter on, only entries whose weapon id
    /// is 30 or 31 are reported. The key is looked up in WeaponUpgradeDataHolder on every call.
    /// Example: prefix "P_", weapon id 30 and value 2 produce the call ("P_30", 2).
    /// </summary>
    public void OnDictionaryValueChanged(DictionaryAlternativeInt weapon)
    {
        if (dictionaryValueChanged != null)
        {
            List<byte> listenedWeaponIds = new List<byte> { 30, 31 };
            if (useFilterForListener == true)
            {
                if (listenedWeaponIds.Contains(WeaponUpgradeDataHolder.Instance.GetWeaponUpgradeDataOf(weapon.key).weaponId) == false)
                    return; //if filter is true then apply check otherwise continue execution
            }

            dictionaryValueChanged.Invoke(propertyNamePrefix + WeaponUpgradeDataHolder.Instance.GetWeaponUpgradeDataOf(weapon.key).weaponId, weapon.value);
        }
    }

    public void Initialize(string propertyPrefix, bool useFilter)
    {
        propertyNamePrefix = propertyPrefix;
        useFilterForListener = useFilter;
    }

    /// <summary>
    /// Combines delegates, so registering the same handler twice makes it run twice per change.
    /// </summary>
    public void RegisterValueChangedListener(Action<string, object> dictionaryChangedEvent)
    {
        dictionaryValueChanged += dictionaryChangedEvent;
    }

    public void DeRegisterValueChangedListener(Action<string, object> dictionaryChangedEvent)
    {
        dictionaryValueChanged = null;
        dictionaryValueChanged += dictionaryChangedEvent;
    }

    public int Count
    {
        get
        {
            return customList.Count;
        }
    }

    /// <summary>
    /// Reading a missing key returns 0, the same as a stored 0. Writing a missing key is ignored
    /// and does not add it. Only an existing entry is changed, and only then is it reported.
    /// </summary>
    public int this[string key]
    {
        get
        {
            int value = 0;
            int listKeyIndex = Index(key);
            if (listKeyIndex != -1)
            {
                value = customList[listKeyIndex].value;
            }

            return value;
        }

        set
        {
            int listKeyIndex = Index(key);
            if (listKeyIndex != -1)
            {
                customList[listKeyIndex].value = value;
                OnDictionaryValueChanged(customList[listKeyIndex]);
            }
        }
    }

    /// <summary>
    /// Always ends with exactly one notification. After an append, the new entry is the last list
    /// item. Otherwise the existing entry is updated in place and reported.
    /// </summary>
    public void AddOrUpdate(string keyValue, int passedValue)
    {
        int resultingIndex;
        if (!Contains(keyValue))
        {
            AddPrivate(keyValue, passedValue);
            resultingIndex = customList.Count - 1;
        }
        else
        {
            resultingIndex = Index(keyValue);
            if (resultingIndex != -1)
            {
                customList[resultingIndex].value = passedValue;
            }
        }
        OnDictionaryValueChanged(customList[resultingIndex]);
    }

    /// <summary>
    /// Leaves an existing key untouched and silent. Only a new key is appended and reported.
    /// </summary>
    public void Add(string keyValue, int passedValue)
    {
        if (!Contains(keyValue))
        {
            AddPrivate(keyValue, passedValue);
            OnDictionaryValueChanged(customList[customList.Count - 1]);
        }
    }

    /// <summary>
    /// Removal sends no notification.
    /// </summary>
    public void Remove(string key)
    {
        int index = Index(key);
        if (index != -1)
        {
            customList.RemoveAt(index);
        }
    }

    /// <summary>
    /// The probe's value is ignored, because Equals compares keys only.
    /// </summary>
    public bool Contains(string keyValue)
    {
        return customList.Contains(new DictionaryAlternativeInt { key = keyValue });
    }

    void AddPrivate(string keyValue, int passedValue)
    {
        customList.Add(new DictionaryAlternativeInt { key = keyValue, value = passedValue });
    }

    /// <summary>
    /// Returns the key with the largest positive value. Ties go to the earliest entry because the
    /// comparison is strict. The running maximum starts at 0, so entries at 0 or below never win.
    /// Example: {a:0, b:-3} gives an empty string, and {a:2, b:5, c:5} gives "b".
    /// </summary>
    public string FindKeyOfMaxValue()
    {
        if (customList.Count > 0)
        {
            int maxIndex = -1;
            int maxValue = 0;
            for (int i = 0; i < customList.Count; i++)
            {
                if (customList[i].value > maxValue)
                {
                    maxValue = customList[i].value;
                    maxIndex = i;
                }
            }

            if (maxIndex == -1)
            {
                return string.Empty;
            }

            return customList[maxIndex].key;
        }
        else
        {
            return string.Empty;
        }
    }


    /// <summary>
    /// Returns the position of the entry with this key, or -1 when the key is absent.
    /// </summary>
    int Index(string keyValue)
    {
        return customList.IndexOf(new DictionaryAlternativeInt { key = keyValue });
    }
}

/// <summary>
/// String-valued counterpart of CustomDictionaryInt, with the same list-backed lookups but no
/// listeners. A missing key reads as null.
/// </summary>
[Serializable]
public class CustomDictionaryString
{
    public List<DictionaryAlternativeString> customList;

    public CustomDictionaryString()
    {
        customList = new List<DictionaryAlternativeString>();
    }

    public CustomDictionaryString(List<DictionaryAlternativeString> list)
    {
        customList = list;
    }

    /// <summary>
    /// Writing to a key that is not present is dropped rather than added.
    /// </summary>
    public string this[string key]
    {
        get
        {
            string value = null;
            int listKeyIndex = Index(key);
            if (listKeyIndex != -1)
            {
                value = customList[listKeyIndex].value;
            }

            return value;
        }

        set
        {
            int listKeyIndex = Index(key);
            if (listKeyIndex != -1)
            {
                customList[listKeyIndex].value = value;
            }
        }
    }

    public void AddOrUpdate(string keyValue, string passedValue)
    {
        if (!Contains(keyValue))
        {
            AddPrivate(keyValue, passedValue);
        }
        else
        {
            int resultingIndex = Index(keyValue);
            if (resultingIndex != -1)
            {
                customList[resultingIndex].value = passedValue;
            }
        }
    }

    public void Add(string keyValue, string passedValue)
    {
        if (!Contains(keyValue))
        {
            AddPrivate(keyValue, passedValue);
        }
    }

    public void Remove(string key)
    {
        int index = Index(key);
        if (index != -1)
        {
            customList.RemoveAt(index);
        }
    }

    public bool Contains(string keyValue)
    {
        return customList.Contains(new DictionaryAlternativeString { key = keyValue });
    }

    /// <summary>
    /// This method is public here, so callers can append without the duplicate-key check that Add
    /// performs.
    /// </summary>
    public void AddPrivate(string keyValue, string passedValue)
    {
        customList.Add(new DictionaryAlternativeString { key = keyValue, value = passedValue });
    }

    int Index(string keyValue)
    {
        return customList.IndexOf(new DictionaryAlternativeString { key = keyValue });
    }

}
