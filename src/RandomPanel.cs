/*
 * Drives a spinning-arrow map picker. OnEnable labels the text slots from MapInfo.GetRandomList
 * and keeps the targetIndex it picks. StartGame checks and counts the daily play limit and sets
 * the target angle. Update then speeds up, cruises and slows the arrow until it reaches that
 * angle, and opens the chosen map through MainUI.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;


public class RandomPanel : MonoBehaviour
{
    public static RandomPanel instance;
    public GameObject removeAds;
    public RectTransform arrow;
    public Text[] text;
    public GameObject timesTips;
    public GameObject videoIcon;
    List<MapInfoVo> dataList;
    int targetIndex;
    bool isPlaying;
    private float speed;
    private float angles;
    private float targetAngles;
    private void Start()
    {
        instance = this;
    }
    void OnEnable()
    {
        arrow.localEulerAngles = new Vector3(0, 0, 0);
        isPlaying = false;
        timesTips.SetActive(false);
        // Needs at least text.Length maps, since each label reads dataList[i].
        dataList = MapInfo.Instance.GetRandomList(text.Length, out targetIndex);
        for (int i = 0; i < text.Length; i++)
        {
            text[i].text = dataList[i].name;
        }
        Update_removeAdsBtn();
    }
    void Update()
    {
        if (!isPlaying)
        {
            return;
        }
        // Speed rises by 200 degrees per second each second over the first 720 degrees and stays
        // constant until 720 degrees before the target. It then falls at the same rate.
        if (angles < 720f)
        {
            speed += 200 * Time.deltaTime;
        }
        else
        {
            if (angles > targetAngles - 720)
            {
                speed -= 200 * Time.deltaTime;
                if (speed < 50)
                {
                    // angles is still below targetAngles here, so the second term is negative and
                    // the final approach runs at 20 degrees per second.
                    speed = Mathf.Max(20, (angles - targetAngles) * 10);
                }
            }
        }
        angles += speed * Time.deltaTime;
        if (angles >= targetAngles)
        {
            angles = targetAngles;
            arrow.localEulerAngles = new Vector3(0, 0, -angles);
            isPlaying = false;
            MainUI.instance.StartGame(dataList[targetIndex].Id, false);
        }
        else
        {
            arrow.localEulerAngles = new Vector3(0, 0, -angles);
        }
    }

    public void StartGame()
    {
        if (isPlaying)
        {
            return;
        }
        if (MapInfo.Instance.IsUserTimesOver())
        {
            timesTips.SetActive(true);
            return;
        }
        MapInfo.Instance.AddUserTimes();
        speed = 0;
        angles = arrow.localEulerAngles.z;
        // Ten full turns plus 45 degrees per slot: targetIndex 2 gives 3690 degrees, which Update
        // applies as a negative z rotation.
        targetAngles = 360 * 10 + (targetIndex * 45);
        isPlaying = true;
        Debug.Log("targetIndex：" + targetIndex);
    }
    public void closeTimesTips()
    {
        timesTips.SetActive(false);
    }
    public void Update_removeAdsBtn()
    {
        if (GameAdManager.Instance.isShowRemoveAds & !GameAdManager.Instance.isRemoveAds)
        {
            removeAds.SetActive(true);
        }
        else
        {
            removeAds.SetActive(false);
        }
    }
    public void RemoveAds()
    {
        GameAdManager.Instance.ShowExpressRewardAd();
    }
}
