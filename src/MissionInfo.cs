/// <summary>
/// One entry of MissionManager.missionlist, set in the Inspector. missiontype follows the order of
/// GameManager.MissionType.
/// </summary>
[System.Serializable]
public class MissionInfo
{
    public int missiontype;
    public int noOfPickups;
    public int pathindex;
    public int circlecount;
}
