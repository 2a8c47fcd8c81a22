/*
 * A list of CompletedMission entries used like a dictionary from int key to int value. It relies
 * on CompletedMission equality, which compares only the key. Lookups build a probe holding just
 * the key and scan linearly. Unknown keys read as 0, writes to unknown keys are dropped, and no
 * change notifications are sent.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace torrelio.ui.mazemilitia
{
    [Serializable]
    public class CompletedMissionsList
    {
        public List<CompletedMission> customList;

        public CompletedMissionsList()
        {
            customList = new List<CompletedMission>();
        }

        public int Count
        {
            get
            {
                return customList.Count;
            }
        }

        /// <summary>
        /// Reading returns 0 both for a missing key and for a stored 0. Writing changes only an
        /// existing entry.
        /// </summary>
        public int this[int key]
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
                }
            }
        }

        /// <summary>
        /// Appends a new key, or overwrites the value of the existing entry in place.
        /// </summary>
        public void AddOrUpdate(int keyValue, int passedValue)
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
        }

        /// <summary>
        /// Keeps the current value when the key already exists.
        /// </summary>
        public void Add(int keyValue, int passedValue)
        {
            if (!Contains(keyValue))
            {
                AddPrivate(keyValue, passedValue);
            }
        }

        public void Remove(int key)
        {
            int index = Index(key);
            if (index != -1)
            {
                customList.RemoveAt(index);
            }
        }

        public bool Contains(int keyValue)
        {
            return customList.Contains(new CompletedMission { key = keyValue });
        }

        void AddPrivate(int keyValue, int passedValue)
        {
            customList.Add(new CompletedMission { key = keyValue, value = passedValue });
        }

        /// <summary>
        /// Returns the key with the largest positive value, taking the first entry on ties. It
        /// returns -1 when the list is empty or no value is above 0. Example: {3:0, 7:4, 9:4} gives
        /// 7.
        /// </summary>
        public int FindKeyOfMaxValue()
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
                    return -1;
                }

                return customList[maxIndex].key;
            }
            else
            {
                return -1;
            }
        }


        /// <summary>
        /// Returns the position of the entry with this key, or -1 when the key is absent.
        /// </summary>
        int Index(int keyValue)
        {
            return customList.IndexOf(new CompletedMission { key = keyValue });
        }
    }
}
