/*
 * The same observable string list as ObservableStringList, but for player customizable items. Keys
 * are turned into item ids via PlayerCustomizableItemsHolder before being sent as one comma
 * separated value under the property name set by Initialize. Nothing is sent while the list is
 * empty, and Clear sends nothing. Add with the duplicate check also logs the property name and
 * value through DebugHelper.LogError for every new value.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using com.ixnenor.mazemilitia.analytics;
using torrelio.ui.mazemilitia;
using Ixnenor.MazeMilitia.Gameplaycode;

[Serializable]
public class ObservableStringListForPlayer
{
    /// <summary>
    /// This field is public. Initialize(list, name) replaces it only while it is still empty.
    /// </summary>
    public List<string> customList;
    public Action<string, object> listChangedReturnsCommaSeperated;
    public Action<string, List<string>> listChanged;
    private string propertyName;

    public ObservableStringListForPlayer()
    {
        customList = new List<string>();
    }


    public void OnListChangedReturnsCommaSeperated()
    {
        if (listChangedReturnsCommaSeperated != null)
        {
            // Filled with item ids, not weapon ids, despite the name. It is rebuilt from the whole
            // list on every change.
            List<byte> weaponIds = new List<byte>();
            for (int i = 0; i < customList.Count; i++)
            {
                weaponIds.Add(PlayerCustomizableItemsHolder.Instance.GetCustomizableItemDataOf(customList[i]).itemId);
            }

            // An empty list sends nothing, so removing the last item leaves listeners with the
            // previous value.
            if (weaponIds.Count > 0)
            {
                listChangedReturnsCommaSeperated.Invoke(propertyName, weaponIds.ToCommaSeparateList());
            }
        }
    }

    void OnListChanged()
    {
        if (listChanged != null)
        {
            listChanged.Invoke(propertyName, customList);
        }
    }

    /// <summary>
    /// Combines delegates, so adding the same handler twice makes it run twice.
    /// </summary>
    public void RegisterValueChangedListener(Action<string, object> listChangedEvent)
    {
        listChangedReturnsCommaSeperated += listChangedEvent;
    }

    public void RegisterValueChangedListener(Action<string, List<string>> listChangedEvent)
    {
        listChanged += listChangedEvent;
    }

    public void DeRegisterValueChangedListener(Action<string, object> listChangedEvent)
    {
        listChangedReturnsCommaSeperated = null;
        listChangedReturnsCommaSeperated += listChangedEvent;
    }

    public void DeRegisterValueChangedListener(Action<string, List<string>> listChangedEvent)
    {
        listChanged = null;
        listChanged += listChangedEvent;
    }

    public void Initialize(string pName)
    {
        propertyName = pName;
    }

    /// <summary>
    /// Adopts the given list by reference only when nothing has been added yet. Otherwise only the
    /// property name changes.
    /// </summary>
    public void Initialize(List<string> list, string pName)
    {
        if (customList.Count == 0)
        {
            customList = list;
        }
        propertyName = pName;
    }

    public int Count
    {
        get
        {
            return customList.Count;
        }
    }

    public void Clear()
    {
        customList.Clear();
    }

    /// <summary>
    /// An index of -1 reads as null and is skipped on write, but the write still notifies
    /// listeners. Other out-of-range indexes throw from List.
    /// </summary>
    public string this[int key]
    {
        get
        {
            string value = null;
            if (key != -1)
            {
                value = customList[key];
            }

            return value;
        }

        set
        {
            if (key != -1)
            {
                customList[key] = value;
            }
            OnListChangedReturnsCommaSeperated();
        }
    }

    public void AddOrUpdate(string value)
    {
        if (!Contains(value))
        {
            AddPrivate(value);
        }
        else
        {
            int resultingIndex = Index(value);
            if (resultingIndex != -1)
            {
                customList[resultingIndex] = value;
            }
        }
        OnListChangedReturnsCommaSeperated();
    }

    public void Add(string value, bool checkContains = true)
    {
        if (checkContains == true)
        {
            if (!Contains(value))
            {
                // Logged as an error for each new value that passes the duplicate check. The
                // unchecked branch below does not log.
                DebugHelper.LogError(propertyName + " : " + value);
                AddPrivate(value);
                OnListChangedReturnsCommaSeperated();
            }
        }
        else
        {
            // Appends even if the value is already present. Remove later deletes only the first
            // copy.
            AddPrivate(value);
            OnListChangedReturnsCommaSeperated();
        }
    }

    public void Remove(string key)
    {
        int index = Index(key);
        if (index != -1)
        {
            customList.RemoveAt(index);
            OnListChangedReturnsCommaSeperated();
        }
    }

    public bool Contains(string value)
    {
        return customList.Contains(value);
    }

    void AddPrivate(string value)
    {
        customList.Add(value);
    }


    int Index(string value)
    {
        return customList.IndexOf(value);
    }
}
