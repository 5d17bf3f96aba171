/// <summary>
/// One map from Map/info. Id is its position in the file, and path names its picture under Map/.
/// </summary>
public class MapInfoVo
{
    public int Id;
    public string path;
    public string name;
    public string desc;
}
