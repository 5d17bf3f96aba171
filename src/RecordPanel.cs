/*
 * Rebuilds the list of completed maps each time the panel is enabled. It uses the scene's template
 * item as the first entry and clones it under the same parent for each further entry.
 */
using System.Collections.Generic;
using UnityEngine;

public class RecordPanel : MonoBehaviour
{
    public GameObject item;
    public GameObject noText;
    List<GameObject> itemList;
    void OnEnable()
    {
        if (itemList == null)
        {
            itemList = new List<GameObject>();
            itemList.Add(item);
        }
        int index = 0;
        List<MapInfoVo> list = MapInfo.Instance.list;
        for (int i = 0; i < list.Count; i++)
        {
            if (MapInfo.Instance.GetIsComplete(list[i].Id))
            {
                // Clones stay in itemList, so later enables reuse them before creating more.
                if (index >= itemList.Count)
                {
                    GameObject newItem = GameObject.Instantiate<GameObject>(item);
                    newItem.SetActive(true);
                    newItem.transform.parent = item.transform.parent;
                    newItem.transform.localScale = Vector3.one;
                    newItem.transform.localPosition = Vector3.one;
                    itemList.Add(newItem);
                }
                itemList[index].GetComponent<RecordItem>().SetData(list[i].Id);
                index++;
            }
        }
        // With no completed maps, the empty message shows and the template is hidden.
        noText.SetActive(index == 0);
        item.SetActive(index > 0);
    }
}
