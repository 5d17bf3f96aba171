/*
 * Runs a timed tile-swap picture puzzle. StartGame loads a map's image and slices it across the
 * gridList tiles, three per row, through each tile's uvRect. It then either shuffles the tiles and
 * starts the clock, or in record mode shows the solved picture with the clock stopped. posList
 * holds the slot positions and sitList maps each slot to the tile in it, so the board is solved
 * when every slot holds its own tile. Update times the round and turns a press and release on
 * adjacent slots into a MoveGrid swap. When the board is solved, it saves completion and best time
 * through MapInfo.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class Game : MonoBehaviour
{
    public Text nameTxt;
    public Text descTxt;
    public RawImage icon;
    public RawImage[] gridList;
    public GameObject[] selectIcon;

    /// <summary>
    /// Slot centres in the grid parent's local space, read from the scene layout on the first
    /// StartGame and reused afterwards as the fixed target positions.
    /// </summary>
    private Vector3[] posList;
    /// <summary>
    /// sitList[slot] is the gridList index of the tile now in that slot; the board is solved when
    /// sitList[i] == i for every i.
    /// </summary>
    private int[] sitList;
    /// <summary>
    /// Slot where the current press started, or -1 when the press missed every slot.
    /// </summary>
    private int moveStartIndex = -1;
    private bool isStart;
    /// <summary>
    /// True while a swap tween runs; Update ignores input until the first tween's completion
    /// callback clears it.
    /// </summary>
    private bool isTween;
    private float time;
    private int id;
    public GameObject restartBtn;
    public Text currTimeTxt;
    public Text minTimeTxt;

    public GameObject result;
    public Text resultTxt;
    public void StartGame(int id,bool isRecord)
    {
        this.id = id;
        isStart = false;
        selectIcon[0].SetActive(false);
        selectIcon[1].SetActive(false);
        result.SetActive(false);
        // Stops any running swap tween so it cannot move a tile after the positions below are
        // reset.
        LeanTween.cancelAll();
        MapInfoVo map = MapInfo.Instance.GetMapInfoVo(id);
        icon.texture = Resources.Load<Texture>("Map/" + map.path);
        nameTxt.text = map.name;
        descTxt.text = map.desc;

        foreach (RawImage item in gridList)
        {
            item.texture = icon.texture;
        }
        // Captured once, before any shuffle, so the positions read are the unshuffled layout.
        if (posList == null)
        {
            posList = new Vector3[gridList.Length];
            sitList = new int[gridList.Length];
            for (int i = 0; i < gridList.Length; i++)
            {
                posList[i] = gridList[i].transform.localPosition;
            }
        }
        for (int i = 0; i < gridList.Length; i++)
        {
            sitList[i] = i;
            gridList[i].transform.localPosition = posList[i];
            var sizeX = 1 / 3f;
            // Each tile shows one third of the texture on each axis, offset by its column and row.
            // For i = 5, dataX = 2/3 and dataY = (5 / 3) / 3 = 1/3, since 5 / 3 is integer
            // division.
            var dataX = i % 3 / 3f;
            var dataY = i / 3 / 3f;
            gridList[i].uvRect = new Rect(dataX, dataY, sizeX, sizeX);
        }
        // Record mode offers a restart button and hides the running timer.
        restartBtn.SetActive(isRecord);
        currTimeTxt.gameObject.SetActive(!isRecord);
        currTimeTxt.text = "";
        int tempTime = MapInfo.Instance.GetTime(id);
        // A stored time of 0 means there is no best time yet, so a hint is shown instead of a
        // record.
        if (tempTime == 0)
        {
            minTimeTxt.text = "拖动图片改变位置完成拼图";
        }
        else
        {
            minTimeTxt.text = "最佳记录：" +GetTimeStr(tempTime);
        }
        // Draws each slot's tile from a pool of unused tile indices without replacement, so each
        // tile lands in exactly one slot, and moves that tile to the slot's position.
        if (!isRecord)
        {
            List<int> tempList = new List<int>();
            for (int i = 0; i < sitList.Length; i++)
            {
                tempList.Add(i);
            }
            for (int i = 0; i < sitList.Length; i++)
            {
                int index = Random.Range(0, tempList.Count);
                sitList[i] = tempList[index];
                gridList[tempList[index]].transform.localPosition = posList[i];
                tempList.RemoveAt(index);
            }
            time = 0;
            isTween = false;
            isStart = true;
        }
    }
    void Update()
    {
        if (!isStart)
        {
            return;
        }
        // The clock keeps running during swap tweens, because this comes before the isTween check.
        time += Time.deltaTime;
        int seconds = (int)time;
        currTimeTxt.text = "当前用时：" + GetTimeStr(seconds);
        if (isTween)
        {
            return;
        }
        if (Input.GetMouseButtonDown(0))
        {
            moveStartIndex = GetGridIndexOnMouse();
        }
        else if (Input.GetMouseButtonUp(0))
        {
            int endIndex = GetGridIndexOnMouse();
            if (moveStartIndex != -1 && endIndex != -1)
            {
                // A swap needs orthogonal neighbours: same row with columns one apart, or same
                // column with rows one apart. Slots 4 and 5 swap, but slots 2 and 3 share neither
                // row nor column and are ignored, so a drag never wraps across a row end.
                if (Mathf.FloorToInt(moveStartIndex / 3f) == Mathf.FloorToInt(endIndex / 3f))
                {
                    if (Mathf.Abs(moveStartIndex % 3 - endIndex % 3) == 1)
                    {
                        MoveGrid(moveStartIndex, endIndex);
                    }
                }
                else
                {
                    if (moveStartIndex % 3 - endIndex % 3 == 0)
                    {
                        if (Mathf.Abs(Mathf.FloorToInt(moveStartIndex / 3f) - Mathf.FloorToInt(endIndex / 3f)) == 1)
                        {
                            MoveGrid(moveStartIndex, endIndex);
                        }
                    }
                }
            }
            moveStartIndex = -1;
        }
        else
        {
            // Only checked in frames with no press or release event.
            bool isOver = true;
            for (int i = 0; i < sitList.Length; i++)
            {
                if (i != sitList[i])
                {
                    isOver = false;
                    break;
                }
            }
            if (isOver)
            {
                isStart = false;
                // SetTime keeps whichever is faster, this time or the stored one.
                MapInfo.Instance.SetComplete(id);
                MapInfo.Instance.SetTime(id, seconds);
                // Reloads the board as a solved record with the timer stopped. The result text is
                // set after this because StartGame hides the result panel.
                StartGame(id, true);
                resultTxt.text = "时间：" + GetTimeStr(seconds);
                result.SetActive(true);
            }
        }
    }

    private void MoveGrid(int startIndex, int endIndex)
    {
        // sitList is swapped first, so gridList[sitList[startIndex]] below is the tile that was in
        // endIndex and now tweens to the start slot, and the reverse for the other tile.
        int temp = sitList[startIndex];
        sitList[startIndex] = sitList[endIndex];
        sitList[endIndex] = temp;

        selectIcon[0].SetActive(true);
        selectIcon[1].SetActive(true);
        // The two markers are parented to the moving tiles so they travel with them during the
        // tween.
        selectIcon[0].transform.parent = gridList[sitList[startIndex]].transform;
        selectIcon[1].transform.parent = gridList[sitList[endIndex]].transform;
        selectIcon[0].transform.localPosition = Vector3.zero;
        selectIcon[1].transform.localPosition = Vector3.zero;
        // Only this tween clears isTween; the other tween has the same 0.2 second duration.
        LeanTween.moveLocal(gridList[sitList[startIndex]].gameObject, posList[startIndex], 0.2f).setOnComplete(() =>
        {
            isTween = false; selectIcon[0].SetActive(false);
            selectIcon[1].SetActive(false);
        });
        LeanTween.moveLocal(gridList[sitList[endIndex]].gameObject, posList[endIndex], 0.2f);
        isTween = true;
    }

    private int GetGridIndexOnMouse()
    {
        Vector2 localMousePosition;
        // Converts the mouse into the grid parent's local space, the same space as posList. It
        // then hit-tests each slot as a rectangle the size of gridList[1] centred on that slot's
        // position, returning the first hit, or -1.
        if (RectTransformUtility.ScreenPointToLocalPointInRectangle(gridList[1].transform.parent.GetComponent<RectTransform>(), Input.mousePosition, Camera.main, out localMousePosition))
        {
            var width = gridList[1].rectTransform.sizeDelta.x / 2;
            var height = gridList[1].rectTransform.sizeDelta.y / 2;
            for (int i = 0; i < posList.Length; i++)
            {
                var temp = posList[i];
                if (Mathf.Abs(localMousePosition.x - temp.x) <= width && Mathf.Abs(localMousePosition.y - temp.y) <= height)
                {
                    return i;
                }
            }
        }
        return -1;
    }
    public void CloseResult()
    {
        result.SetActive(false);
        // After the result is closed, play returns to the random map picker.
        MainUI.instance.randomHandler();
    }
    public void ResetStartGame()
    {
        StartGame(id, false);
    }
    private string GetTimeStr(int time)
    {
        // Splits seconds into two-digit minutes and seconds; 125 becomes 02 and 05.
        int fen = time / 60;
        int miao = time % 60;
        return string.Format("{0}：{1}", fen.ToString("D2"), miao.ToString("D2"));
    }
}
