using System.Collections.Generic;
using Newtonsoft.Json;
using UnityEngine;

public class ConfigDataMgr
{
    private static ConfigDataMgr _instance;

    public TaskGroupData[] taskList;
    public WeaponData[] weaponDataList;
    public SigninReward[] signinRewardList;

    public static ConfigDataMgr getInstance()
    {
        if (_instance == null)
        {
            // Loads all three tables on first use; _instance is set only after they all load.
            ConfigDataMgr mgr = new ConfigDataMgr();

            TextAsset ta = Resources.Load("config/taskList", typeof(TextAsset)) as TextAsset;
            mgr.taskList = JsonConvert.DeserializeObject<TaskGroupData[]>(ta.text);

            ta = Resources.Load("config/weaponDataList", typeof(TextAsset)) as TextAsset;
            mgr.weaponDataList = JsonConvert.DeserializeObject<WeaponData[]>(ta.text);

            ta = Resources.Load("config/signinRewardList", typeof(TextAsset)) as TextAsset;
            mgr.signinRewardList = JsonConvert.DeserializeObject<SigninReward[]>(ta.text);

            _instance = mgr;
        }
        return _instance;
    }
}

/// <summary>
/// One task group; group holds its steps in claim order.
/// </summary>
public class TaskGroupData
{
    public int id;
    public string desc;
    public string needName;
    public int reward;
    public List<TaskBranchData> group;
}

public class TaskBranchData
{
    public int count;
    public string name;
}

/// <summary>
/// Index in the list is 16 * page + index of the weapon name; type 0 bobs, type 1 spins.
/// </summary>
public class WeaponData
{
    public int id;
    public string name;
    public int type;
}

/// <summary>
/// type1: 1 coins, 2 diamonds, 3 ten-try knife (count1 is the tier), 5 permanent knife.
/// </summary>
public class SigninReward
{
    public string day;
    public int count1;
    public int type1;
}
