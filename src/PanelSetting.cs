/*
 * Runs the settings panel with music and vibration toggles. Both are stored as 0 for on and 1 for
 * off, in UserDataMgr and in PlayerPrefs under "music" and "shock". OnEnable shows the matching
 * button of each pair, and the click handlers flip the value, swap the buttons and save it.
 * Confirm hides the panel and switches the PanelCoin colours back.
 */
using UnityEngine;
using UnityEngine.UI;

public class PanelSetting : MonoBehaviour
{
    public GameObject music_show;
    public GameObject music_hide;
    public GameObject shock_show;
    public GameObject shock_hide;
    public AudioListener audioListener;

    private void OnEnable()
    {
        PanelCoin.getInstance().refreshColorWhite();
        // A music value of 0 means on, so the "show" button is made active.
        if (UserDataMgr.getInstance().music == 0)
        {
            music_show.SetActive(true);
            music_hide.SetActive(false);

        }
        else
        {
            music_show.SetActive(false);
            music_hide.SetActive(true);
        }
        if (UserDataMgr.getInstance().shock == 0)
        {
            shock_show.SetActive(true);
            shock_hide.SetActive(false);
        }
        else
        {
            shock_show.SetActive(false);
            shock_hide.SetActive(true);
        }
    }
    /// <summary>
    /// 点击音效开关
    /// </summary>
    public void onMusicClick()
    {
        //按钮状态  开关
        if (UserDataMgr.getInstance().music == 1)
        {
            print("//开启音乐");
            // Turning music on re-enables the AudioListener, then plays the click sound. It starts
            // "bgm1" only if AudioIsTrue reports it is not already playing.
            audioListener.enabled = true;
            UserDataMgr.getInstance().music = 0;
            AudioSourceManager.getInstance().PlayAudio("click", 1, false);
            //停止音乐
            AudioSourceManager.getInstance().StopAudio(false);
            if (AudioSourceManager.getInstance().AudioIsTrue("bgm1") == false)
            {
                print("音未播放");
                AudioSourceManager.getInstance().PlayAudio("bgm1", 0, false);
            }
            else
            {
                print("音乐已有  但未播放");
            }
            //显示音效打开按钮
            music_show.SetActive(true);
            music_hide.SetActive(false);
            PlayerPrefs.SetInt("music", 0);

        }
        else
        {
            print("//关闭音乐");
            // A disabled AudioListener means nothing in the scene is heard until it is enabled
            // again.
            audioListener.enabled = false;
            UserDataMgr.getInstance().music = 1;
            AudioSourceManager.getInstance().StopAudio(true);
            music_show.SetActive(false);
            music_hide.SetActive(true);
            PlayerPrefs.SetInt("music", 1);
        }
    }
    void refreshMusicBtnShow()
    {

    }
    /// <summary>
    /// 点击震动开关
    /// </summary>
    public void onShockClick()
    {
        AudioSourceManager.getInstance().PlayAudio("click", 1, false);

        //按钮状态  开关
        if (UserDataMgr.getInstance().shock == 0)
        {
            shock_show.SetActive(false);
            shock_hide.SetActive(true);
            UserDataMgr.getInstance().shock = 1;
            PlayerPrefs.SetInt("shock", 1);
        }
        else
        {
            shock_show.SetActive(true);
            shock_hide.SetActive(false);
            UserDataMgr.getInstance().shock = 0;
            PlayerPrefs.SetInt("shock", 0);
        }
    }
    public void onConfirmClick()
    {
        AudioSourceManager.getInstance().PlayAudio("click", 1, false);
        this.gameObject.SetActive(false);
        // Reverses the refreshColorWhite call made in OnEnable.
        PanelCoin.getInstance().refreshColorBlack();
    }
}
