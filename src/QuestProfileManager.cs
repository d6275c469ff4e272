/*
 * Collects timing samples by name, adding up each name's total time and sample count. Init creates
 * the dictionary, so it must run before Add, Reset or Print. Print logs one line per name in
 * ascending order of total time and then clears all samples, so each print covers only the samples
 * added since the previous print or reset.
 */
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

public class QuestProfileManager : SingletonMonoBehaviour<QuestProfileManager>
{
    public class QuestProfile
    {
        public string name;
        public int count;
        public double totalTime;
    }

    Dictionary<string /* name */, QuestProfile /* profile */> profileDic;

    public override void Init()
    {
        profileDic = new Dictionary<string, QuestProfile>();

    }

    public void Reset()
    {
        profileDic.Clear();
    }

    public void Add(double time, string name)
    {
        // A repeated name adds its time to the existing entry and raises its count by one.
        if (profileDic.ContainsKey(name))
        {
            QuestProfile profile = profileDic[name];
            profile.totalTime += time;
            profile.count += 1;
        }
        else
        {
            QuestProfile newProfile = new QuestProfile();
            newProfile.name = name;
            newProfile.totalTime = time;
            newProfile.count = 1;
            profileDic.Add(name, newProfile);
        }
    }

    public void Print()
    {
        List<QuestProfile /* profile */> sortedList = new List<QuestProfile>(profileDic.Values);
        // Sorted ascending, so the name with the largest total time is logged last.
        sortedList.Sort((x, y) => x.totalTime.CompareTo(y.totalTime));

        StringBuilder strbld = new StringBuilder();

        strbld.AppendLine("========== QuestProfileResult ==========");
        strbld.AppendLine("name/count/totaltime");
        foreach (var iter in sortedList)
        {
            strbld.AppendLine(iter.name + "/"
                + iter.count + "/"
                + iter.totalTime);
        }
        strbld.AppendLine("========== QuestProfileResult ==========");

        
        Debug.Log(strbld.ToString());
        // Printing also empties the collection.
        profileDic.Clear();
    }
}
