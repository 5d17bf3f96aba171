/*
 * One entry in the records list that shows a map's texture and name; a click reopens that map in
 * solved record mode through MainUI.
 */
using UnityEngine;
using UnityEngine.UI;

public class RecordItem : MonoBehaviour
{
    public RawImage icon;
    public Text text;
    private int id;
    public void SetData(int id)
    {
        this.id = id;
        MapInfoVo map = MapInfo.Instance.GetMapInfoVo(id);
        icon.texture = Resources.Load<Texture>("Map/" + map.path);
        text.text = map.name;
    }
    public void clickFuncHandler()
    {
        MainUI.instance.StartGame(id, true);
    }
}
