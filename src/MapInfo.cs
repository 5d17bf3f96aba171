/*
 * Lazily created singleton that holds the map list parsed from the Map/info text resource. It
 * keeps player progress in PlayerPrefs: a completion flag and best time in seconds for each map,
 * plus a play count for each calendar day. GetRandomList orders maps for the random picker.
 */
using System.Collections.Generic;
using UnityEngine;

public class MapInfo
{
    private static MapInfo _instance;
    public static MapInfo Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new MapInfo();
            }
            return _instance;
        }
    }
    public List<MapInfoVo> list = new List<MapInfoVo>();

    public MapInfo()
    {
        string[] infoList = Resources.Load<TextAsset>("Map/info").text.Split('◆');
        // Records are split on one separator character and fields on another. The segment before
        // the first record separator is skipped, so the second segment gets Id 0 and Id always
        // equals the list index.
        for (int i = 1; i < infoList.Length; i++)
        {
            var info = infoList[i].Split('●');
            MapInfoVo vo = new MapInfoVo();
            vo.Id = i - 1;
            vo.path = info[0].Trim();
            vo.name = info[1].Trim();
            vo.desc = info[2].Trim();
            list.Add(vo);
        }
    }
    public MapInfoVo GetMapInfoVo(int id)
    {
        // Indexed directly by id, so an id outside the list throws.
        return list[id];
    }
    //获取随机地图
    public List<MapInfoVo> GetRandomList(int allNum, out int targetIndex)
    {
        //未完成的地图
        List<MapInfoVo> unfinishedList = new List<MapInfoVo>();
        //完成的地图
        List<MapInfoVo> completeList = new List<MapInfoVo>();
        for (int i = 0; i < list.Count; i++)
        {
            if (!GetIsComplete(i))
            {
                unfinishedList.Add(list[i]);
            }
            else
            {
                completeList.Add(list[i]);
            }
        }
        // Unfinished maps come first in the returned list, so keeping targetIndex below the
        // unfinished count points the picker at one of them while any remain.
        if (completeList.Count < list.Count)
        {
            // The int Random.Range excludes its upper bound. With 8 slots and 3 unfinished maps,
            // targetIndex falls in 0..1.
            targetIndex = Random.Range(0, Mathf.Min(unfinishedList.Count - 1, allNum - 1));
        }
        else
        {
            targetIndex = Random.Range(0, allNum - 1);
        }
        for (int i = 0; i < completeList.Count; i++)
        {
            unfinishedList.Add(completeList[i]);
        }
        return unfinishedList;
    }
    public void SetComplete(int id)
    {
        PlayerPrefs.SetInt("complete" + id, 1);
        PlayerPrefs.Save();
    }
    public bool GetIsComplete(int id)
    {
        return PlayerPrefs.GetInt("complete" + id,0) == 1;
    }
    public void SetTime(int id,int time)
    {
        int last = PlayerPrefs.GetInt("time" + id, 0);
        // A stored 0 counts as no record. With 90 stored, 75 replaces it and 100 does not.
        if (last == 0 || time < last)
        {
            PlayerPrefs.SetInt("time" + id, time);
            PlayerPrefs.Save();
        }
    }
    public int GetTime(int id)
    {
        return PlayerPrefs.GetInt("time" + id, 0);
    }

    public bool IsUserTimesOver()
    {
        var keyName = string.Format("todayTimes-{0}-{1}-{2}", System.DateTime.Now.Year, System.DateTime.Now.Month, System.DateTime.Now.Day);
        int timesNum = PlayerPrefs.GetInt(keyName, 0);
        Debug.Log(keyName + " Get：" + timesNum);
        // The key holds the local date, so the count starts over each day. With AddUserTimes run
        // after each passing check, counts 0 through 20 pass, so 21 spins are allowed per day.
        return timesNum > 20;
    }
    public void AddUserTimes()
    {
        var keyName = string.Format("todayTimes-{0}-{1}-{2}", System.DateTime.Now.Year, System.DateTime.Now.Month, System.DateTime.Now.Day);
        int timesNum = PlayerPrefs.GetInt(keyName, 0);
        timesNum++;
        PlayerPrefs.SetInt(keyName, timesNum);
        PlayerPrefs.Save();
        Debug.Log(keyName + " Set：" + timesNum);
    }
}
