/*
 * Stores solve times in groups, serialized as JSON under one PlayerPrefs key, and keeps rolling
 * mean-of-3, average-of-5 and average-of-12 results for the selected group. The three result lists
 * stay parallel to that group's entries: slot i holds the result of the window that ends at solve
 * i. These lists are built on load, extended on each add, and recomputed from the deleted slot
 * onward after a delete. Penalties and DNF are folded into each entry's time when the entry is
 * built, so averages and minimums can compare times directly.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public struct TimeRecordEntry
{
    public float time;
    public TimeRecordStatus status;

    public const string DNF_VALUE = "DNF";
    public const string PENALTY_SUFFIX = "+";
    public const float PENALTY_TIME = 2f;
    public const string NONE_VALUE = "-";

    public TimeRecordEntry(float t, TimeRecordStatus s)
    {
        // Traced: 12.3 with Penalty is stored as 14.3, and a DNF is stored as float.MaxValue so it
        // sorts after every real time.
        status = s;
        switch (s)
        {
            case TimeRecordStatus.Penalty:
                time = t + PENALTY_TIME;
                break;
            case TimeRecordStatus.DNF:
                time = float.MaxValue;
                break;
            default:
                time = t;
                break;
        }
    }

    /// <summary>
    /// None and DNF do not count as valid times.
    /// </summary>
    public bool IsValid()
    {
        return status == TimeRecordStatus.Normal || status == TimeRecordStatus.Penalty;
    }

    public override string ToString()
    {
        switch (status)
        {
            case TimeRecordStatus.Normal:
                return UITimeDisplay.GetRecordTimeText(time);
            case TimeRecordStatus.Penalty:
                return UITimeDisplay.GetRecordTimeText(time) + PENALTY_SUFFIX;
            case TimeRecordStatus.DNF:
                return DNF_VALUE;
            default:
                return NONE_VALUE;
        }
    }
}

[Serializable]
public class TimeRecordGroup
{
    public List<TimeRecordEntry> entries;
}

[Serializable]
public class TimeRecordWrapper
{
    public List<TimeRecordGroup> groups;
    public int selectedIndex;  // Current selected group

    /// <summary>
    /// Throws if selectedIndex is outside the range of groups.
    /// </summary>
    public TimeRecordGroup GetSelectedGroup() => groups[selectedIndex];
}

public class TimeRecordData
{
    /// <summary>
    /// Returned wherever no result exists yet, such as too few solves or an empty list.
    /// </summary>
    public static TimeRecordEntry NONE_RECORD = new TimeRecordEntry(0f, TimeRecordStatus.None);

    public static TimeRecordData Instance
    {
        get
        {
            // Deferred loading.
            if (s_instance == null)
            {
                s_instance = new TimeRecordData();
                s_instance.LoadData();
            }
            return s_instance;
        }
    }
    private static TimeRecordData s_instance;

    private TimeRecordWrapper _timeWrapper;
    private List<TimeRecordEntry> _mo3List = new List<TimeRecordEntry>();
    private List<TimeRecordEntry> _ao5List = new List<TimeRecordEntry>();
    private List<TimeRecordEntry> _ao12List = new List<TimeRecordEntry>();

    public const string PREFS_KEY = "TIME_GROUPS";

    // Record a new time.
    public void AddTimeRecord(float time, TimeRecordStatus status)
    {
        var newEntry = new TimeRecordEntry(time, status);

        var currentGroup = _timeWrapper.GetSelectedGroup();
        currentGroup.entries.Add(newEntry);
        // Each window ends at the new index and looks only backward, so earlier results stay
        // unchanged.
        int index = currentGroup.entries.Count - 1;

        var mo3 = CalcMo3AtIndex(index);
        _mo3List.Add(mo3);

        var ao5 = CalcAoCountAtIndex(index, 5);
        _ao5List.Add(ao5);

        var ao12 = CalcAoCountAtIndex(index, 12);
        _ao12List.Add(ao12);
    }

    // Delete an item at the specified index.
    public void DeleteTimeRecordAtIndex(int index)
    {
        _timeWrapper.GetSelectedGroup().entries.RemoveAt(index);

        // The result lists are now one longer than the entries; dropping their last slot restores
        // the match before the stale slots are recomputed.
        int lastIndex = _mo3List.Count - 1;
        _mo3List.RemoveAt(lastIndex);
        _ao5List.RemoveAt(lastIndex);
        _ao12List.RemoveAt(lastIndex);

        // Adjust all Ao5/Ao12 after the delete index
        int count = _mo3List.Count;
        // Windows that end before the deleted index never covered it. Traced: with ten solves,
        // deleting index 3 leaves nine, and slots 3 to 8 are recomputed.
        for (int i = index; i < count; ++i)
        {
            _mo3List[i] = CalcMo3AtIndex(i);
            _ao5List[i] = CalcAoCountAtIndex(i, 5);
            _ao12List[i] = CalcAoCountAtIndex(i, 12);
        }
    }

    public int GetTimeRecordCount()
    {
        return _timeWrapper.GetSelectedGroup().entries.Count;
    }

    public TimeRecordEntry GetTimeRecordAtIndex(int index)
    {
        return _timeWrapper.GetSelectedGroup().entries[index];
    }

    public TimeRecordEntry GetAo5AtIndex(int index)
    {
        return _ao5List[index];
    }

    public TimeRecordEntry GetAo12AtIndex(int index)
    {
        return _ao12List[index];
    }

    public TimeRecordEntry GetNewestTimeRecord()
    {
        return GetNewestValue(_timeWrapper.GetSelectedGroup().entries);
    }

    public TimeRecordEntry GetFastestTimeRecord()
    {
        return GetMinValue(_timeWrapper.GetSelectedGroup().entries);
    }

    public TimeRecordEntry GetNewestAo5()
    {
        return GetNewestValue(_ao5List);
    }

    public TimeRecordEntry GetFastestAo5()
    {
        return GetMinValue(_ao5List);
    }

    public TimeRecordEntry GetNewestMo3()
    {
        return GetNewestValue(_mo3List);
    }

    public TimeRecordEntry GetFastestMo3()
    {
        return GetMinValue(_mo3List);
    }

    // Get the newest element in the list.
    private TimeRecordEntry GetNewestValue(List<TimeRecordEntry> list)
    {
        int count = list.Count;
        // An empty list gives NONE_RECORD instead of throwing.
        if (count == 0)
        {
            return NONE_RECORD;
        }
        return list[count - 1];
    }

    // Find the min time from the list.
    private TimeRecordEntry GetMinValue(List<TimeRecordEntry> list)
    {
        int count = list.Count;
        if (count == 0)
        {
            return NONE_RECORD;
        }
        // Starts from the first item even if it is not valid. A valid item replaces an invalid
        // result, and if no item is valid the first item is returned.
        var result = list[0];
        for (int i = 1; i < count; ++i)
        {
            var value = list[i];
            if (value.IsValid())
            {
                if (!result.IsValid() || value.time < result.time)
                {
                    result = value;
                }
            }
        }
        return result;
    }

    // Calculate Mo3.
    private TimeRecordEntry CalcMo3AtIndex(int index)
    {
        // Fewer than three solves so far means there is no mean.
        if (index < 2)
        {
            return NONE_RECORD;
        }

        var entries = _timeWrapper.GetSelectedGroup().entries;
        float sum = 0f;
        for (int i = index - 2; i <= index; ++i)
        {
            // Return if one of the three solves is DNF. No below calculation is needed.
            if (entries[i].status == TimeRecordStatus.DNF)
            {
                // The DNF entry itself is returned, so the mean shows as DNF.
                return entries[i];
            }
            sum += entries[i].time;
        }
        // Traced: 10, 11 and 12 give 33 / 3 = 11.
        return new TimeRecordEntry(sum / 3f, TimeRecordStatus.Normal);
    }

    // Calculate Ao5/Ao12.
    private TimeRecordEntry CalcAoCountAtIndex(int index, int count)
    {
        // The window covers count solves ending at index; with fewer solves than that there is no
        // average.
        if (index < count - 1)
        {
            return NONE_RECORD;
        }

        var startIndex = index - count + 1;
        int minIndex = startIndex, maxIndex = startIndex;
        var entries = _timeWrapper.GetSelectedGroup().entries;
        for (int i = startIndex + 1; i <= index; ++i)
        {
            // Ties keep the earliest index for the min and the latest for the max, so two solves
            // are dropped even when all times are equal. A single DNF has float.MaxValue, so it is
            // dropped as the max; a second DNF makes the result DNF.
            if (entries[i].time < entries[minIndex].time)
            {
                minIndex = i;
            }
            if (entries[i].time >= entries[maxIndex].time)
            {
                maxIndex = i;
            }
        }
        // Every solve except the chosen min and max is summed, which leaves count - 2 solves.
        float sum = 0f;
        for (int i = startIndex; i <= index; ++i)
        {
            if (i != minIndex && i != maxIndex)
            {
                if (entries[i].status == TimeRecordStatus.DNF)
                {
                    // Return if one of the N(5/12) is DNF. No below calculation is needed.
                    return entries[i];
                }
                sum += entries[i].time;
            }
        }
        // Traced for Ao5: 10, 12, 11, DNF, 13 drops the 10 and the DNF, leaving (12 + 11 + 13) / 3
        // = 12.
        return new TimeRecordEntry(sum / (count - 2), TimeRecordStatus.Normal);
    }

    // Load data from player preference.
    public void LoadData()
    {
        // With saved data, the stored groups are read and a result slot is built for each solve of
        // the selected group.
        if (PlayerPrefs.HasKey(PREFS_KEY))
        {
            var jsonString = PlayerPrefs.GetString(PREFS_KEY, null);
            if (jsonString != null)
            {
                _timeWrapper = JsonUtility.FromJson<TimeRecordWrapper>(jsonString);
                int count = _timeWrapper.GetSelectedGroup().entries.Count;
                for (int i = 0; i < count; ++i)
                {
                    var mo3 = CalcMo3AtIndex(i);
                    _mo3List.Add(mo3);
                    var ao5 = CalcAoCountAtIndex(i, 5);
                    _ao5List.Add(ao5);
                    var ao12 = CalcAoCountAtIndex(i, 12);
                    _ao12List.Add(ao12);
                }
            }
        }
        else
        {
            // Without saved data, one empty group is created and selected so that later calls have
            // a list to use.
            _timeWrapper = new TimeRecordWrapper();
            _timeWrapper.groups = new List<TimeRecordGroup>();
            _timeWrapper.groups.Add(new TimeRecordGroup());
            _timeWrapper.selectedIndex = 0;
            _timeWrapper.GetSelectedGroup().entries = new List<TimeRecordEntry>();
        }
    }

    public void SaveData()
    {
        // Only the groups are stored; the result lists are rebuilt from them on load.
        var jsonString = JsonUtility.ToJson(_timeWrapper, false);
        PlayerPrefs.SetString(PREFS_KEY, jsonString);
        // PlayerPrefs.Save writes the change to disk right away instead of waiting for the
        // application to quit.
        PlayerPrefs.Save();
    }
}
