/*
 * Switches between the main, random, record and game panels, and exposes itself through the static
 * instance that other panels call. It also gates play behind a user agreement panel whose
 * acceptance is stored in PlayerPrefs under userProPanel.
 */
using UnityEngine;

public class MainUI : MonoBehaviour
{
    public static MainUI instance;
    public GameObject userProPanel;
    public GameObject mainUI;
    public GameObject random;
    public GameObject record;
    public GameObject game;

    void Start()
    {
        instance = this;
        SetPanel(1);
        // Once the agreement has been accepted, later launches skip the panel and start the
        // HttpRequest coroutine directly.
        if (PlayerPrefs.GetInt("userProPanel", 0) == 1)
        {
            StartCoroutine(GameAdManager.Instance.HttpRequest());
        }
        userProPanel.SetActive(PlayerPrefs.GetInt("userProPanel", 0) != 1);
    }

    private void SetPanel(int index)
    {
        // Indices 1 to 4 select main, random, record and game; exactly one panel is active, and
        // any other index hides all four.
        mainUI.SetActive(index == 1);
        random.SetActive(index == 2);
        record.SetActive(index == 3);
        game.SetActive(index == 4);
    }
    public void backMainUIHandler()
    {
        SetPanel(1);
    }
    public void randomHandler()
    {
        SetPanel(2);
    }
    public void recordHandler()
    {
        SetPanel(3);
    }
    public void StartGame(int id, bool isRecord)
    {
        SetPanel(4);
        // The panel is activated before StartGame, so the Game component starts with its object
        // already active.
        game.GetComponent<Game>().StartGame(id, isRecord);
        GameAdManager.Instance.ShowExpressFullScreenVideoAd();
    }
    //用户协议确认
    public void ProtocolOK()
    {
        userProPanel.SetActive(false);
        // Saved at once so the panel stays hidden on the next launch.
        PlayerPrefs.SetInt("userProPanel", 1);
        PlayerPrefs.Save();
        StartCoroutine(GameAdManager.Instance.HttpRequest());
    }
    public void ProtocolNO()
    {
        userProPanel.transform.Find("tipsText").gameObject.SetActive(true);
        Application.Quit();
    }
    public void ProtocolLink1()
    {
        Application.OpenURL(GameAdManager.Instance.userUrl);
    }
    public void ProtocolLink2()
    {
        Application.OpenURL(GameAdManager.Instance.privacyUrl);
    }
}
