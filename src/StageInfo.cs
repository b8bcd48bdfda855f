/*
 * Serializable records of stage progress: StageInfo holds one stage's name, clear state, clear
 * times and item counts, and StageInfoPackage groups a list of them with an update timestamp
 * string.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class StageInfo : IEquatable<StageInfo>
{
    private string stageName;
    private bool isCleared;
    private float clearTime;
    /// <summary>
    /// First-clear time and item count are kept apart from the latest ones; no setter copies or
    /// compares between them.
    /// </summary>
    private float firstClearTime;
    private int usedItemNum;
    private int totalItemNum;
    private int firstUsedItemNum;

    public StageInfo()
    {

    }

    public string GetStageName()
    {
        return stageName;
    }

    public bool GetIsCleared()
    {
        return isCleared;
    }

    public float GetClearTime()
    {
        return clearTime;
    }

    public float GetFirstClearTime()
    {
        return firstClearTime;
    }

    public int GetUsedItemNum()
    {
        return usedItemNum;
    }

    public int GetTotalItemNum()
    {
        return totalItemNum;
    }

    public int GetFirstUsedItemNum()
    {
        return firstUsedItemNum;
    }

    public void SetStageName(string stageName)
    {
        this.stageName = stageName;
    }

    public void SetIsCleared(bool isCleared)
    {
        this.isCleared = isCleared;
    }

    public void SetClearTime(float clearTime)
    {
        this.clearTime = clearTime;
    }

    public void SetFirstClearTime(float clearTime)
    {
        this.firstClearTime = clearTime;
    }

    public void SetUsedItemNum(int usedItemNum)
    {
        this.usedItemNum = usedItemNum;
    }

    public void SetTotalItemNum(int totalItemNum)
    {
        this.totalItemNum = totalItemNum;
    }

    public void SetFirstUsedItemNum(int usedItemNum)
    {
        this.firstUsedItemNum = usedItemNum;
    }

    /// <summary>
    /// Records are equal when stage names match, whatever their results;
    /// List&lt;StageInfo&gt;.Contains, IndexOf and Remove use this, so lookups go by name, and
    /// stageName must be set before comparing.
    /// </summary>
    public bool Equals(StageInfo other)
    {
        return stageName.Equals(other.stageName);
    }

}

[Serializable]
public class StageInfoPackage : IEquatable<StageInfoPackage>
{
    private List<StageInfo> stageInfoList;
    /// <summary>
    /// Stored as a string in whatever form the caller of SetLatestUpdateTime passes.
    /// </summary>
    private string latestUpdateTime;

    public StageInfoPackage()
    {

    }

    public List<StageInfo> GetStageInfoList()
    {
        return stageInfoList;
    }

    public string GetLatestUpdateTime()
    {
        return latestUpdateTime;
    }

    public void SetStageInfoList(List<StageInfo> stageInfoList)
    {
        this.stageInfoList = stageInfoList;
    }

    public void SetLatestUpdateTime(string latestUpdateTime)
    {
        this.latestUpdateTime = latestUpdateTime;
    }

    /// <summary>
    /// Packages compare by update timestamp alone, ignoring the stage list.
    /// </summary>
    public bool Equals(StageInfoPackage other)
    {
        return latestUpdateTime.Equals(other.latestUpdateTime);
    }
}
