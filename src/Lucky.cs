/*
 * Runs a lucky-wheel panel: a spin picks a reward slot by weight and rotates the wheel to land on
 * it, while a ring of lights flashes and a pointer wobbles. The chosen slot is then handed to the
 * sibling reward panel. OnEnable picks a not-yet-owned weapon for the weapon slot. onStartClick
 * makes the first spin free and sends later ones through a rewarded ad, and adCallBack does the
 * actual spin. The running flag blocks a second spin until initWeapon clears it; claimIndex counts
 * spins and goes to the reward panel.
 */
using System.Collections;
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;

public class Lucky : MonoBehaviour
{
    public Transform wheel;
    public Image weapon;
    public Transform[] lightSpr;
    public Transform point;
    public Transform cell6;
    public Transform cell7;
    public int claimIndex = 1;
    /// <summary>
    /// Weights for slots 0 to 5 in order sum to 100, so slot 0 comes up 30% of the time and slot 5
    /// only 5%.
    /// </summary>
    private int[] weightList = { 30, 25, 20, 10, 10, 5 };

    private bool weaponAllOwned;
    private bool running;
    private int turnAngle;
    private string weaponName;
    private float time;
    private int lightIndex = -1;
    private int index;
    public Transform btn_start;
    public Transform btn_again;
    public Transform btn_skip;
    Tweener pointTweener;
    // Start is called before the first frame update
    void Start()
    {
        
        // Jitters the pointer to 35 degrees and back without end; it stays paused until a spin's
        // first light.
        pointTweener = point.DORotate(new Vector3(0, 0, 35), 0.02f).SetLoops(-1, LoopType.Yoyo);
        pointTweener.Pause();
    }

    private void OnEnable()
    {
        btn_skip.gameObject.SetActive(false);
        UserDataMgr.getInstance().saveelseJuiceData();
        initWeapon();//初始化免费武器
    }

    void openLight()
    {
        lightIndex++;
        lightSpr[lightIndex % 16].GetComponent<CanvasGroup>().DOFade(1,0.1f).SetLoops(2, LoopType.Yoyo);
        // Only a spin's first light (lightIndex 0) starts the pointer and rolls the spin time.
        if (lightIndex == 0)
        {
            pointTweener.Play();
            // The integer overload gives 36 to 48. This one value sets the wheel tween length
            // (time*0.1 s) in adCallBack, the number of lights, and when stopPoint fires, which is
            // 0.5 s before the wheel stops. With 40, the pointer stops at 3.5 s, the wheel takes 4
            // s, and the lights run to index 80.
            time = Random.Range(36, 49);
            Invoke("stopPoint", time * 0.1f - 0.5f);
        }
        // Re-invokes itself every 0.05 s, so about time*2 lights span roughly the wheel turn.
        // Resetting to -1 makes the next spin begin again at its first light.
        if (lightIndex < time*2)
        {
            Invoke("openLight",0.05f);
        }
        else
        {
            lightIndex = -1;
        }
    }
    /// <summary>
    /// 获取当前武器类型及数量
    /// </summary>
    public void initWeapon()
    {
        running = false;
        ArrayList keys = new ArrayList();
        int count = 0;
        //获取未拥有的武器
        for (int i = 0; i < 16; i++)
        {
            if (UserDataMgr.getInstance().ownedWeaponDic["weapon3_" + i] != 1)
            {
                keys.Add("weapon3_" + i);
                count++;
            }
        }
        if (count > 0)//判断是否全部拥有
        {
            int weaponIndex = Random.Range(0, count);
            weaponName = (string)keys[weaponIndex];
            //获得当前武器图片
            cell6.gameObject.SetActive(true);
            cell7.gameObject.SetActive(false);
            weapon.overrideSprite = Resources.Load("ui/weapon/" + weaponName, typeof(Sprite)) as Sprite;
            weapon.SetNativeSize();
            weapon.transform.localScale = new Vector3(0.3f, 0.3f, 0.3f);
        }
        else
        {
            cell7.gameObject.SetActive(true);
            cell6.gameObject.SetActive(false);
            weaponAllOwned = true;
        }
    }
    void stopPoint()
    {
        pointTweener.Pause();
        point.transform.localRotation = Quaternion.Euler(new Vector3(0, 0, 0));
    }
    public void onStartClick()
    {
        if(claimIndex == 1)
        {
            adCallBack();
            return;
        }
        if (!running)
        {
            if (SDK.IsReady_RewardedVideo("Lucky"))
            {
                UserDataMgr.getInstance().playRewardAD("Lucky");
            }
            else
            {
                PanelCoin.getInstance().showTip("暂无广告，请稍后再试！");
                adCallBack();
            }
        }
    }

    public void adCallBack()
    {
        btn_skip.gameObject.SetActive(false);
        if (!running)
        {
            AudioSourceManager.getInstance().PlayAudio("ev_wheel",1);
            // Must come before the tween below, because openLight's first call rolls the time that
            // sets the tween's duration.
            openLight();
            running = true;
            index = getRandomIndexbyWeight();
            turnAngle = getRandomAngleByIndex(index);
            wheel.DOLocalRotate(new Vector3(0, 0, turnAngle), time*0.1f).OnComplete(()=> {
                Invoke("showReward", 1);
            });
        }

    }




    void showReward()
    {
        gameObject.SetActive(false);
        transform.parent.Find("reward").gameObject.SetActive(true);
        btn_start.gameObject.SetActive(false);
        btn_again.gameObject.SetActive(true);

        LuckyReward rewardCom = transform.parent.Find("reward").GetComponent<LuckyReward>();
        switch (index)
        {
            case 0:
                rewardCom.init(claimIndex, 1, 100);
                break;
            case 1:
                rewardCom.init(claimIndex, 2, 20);
                break;
            case 2:
                rewardCom.init(claimIndex, 1, 200);
                break;
            case 3:
                rewardCom.init(claimIndex, 2, 50);
                break;
            case 4:
                rewardCom.init(claimIndex, 1, 500);
                break;
            case 5:
                if (weaponAllOwned)
                {
                    rewardCom.init(claimIndex, 2, 100);
                }
                else
                {
                    print("武器");
                    rewardCom.initWeapon(claimIndex,3,weaponName);
                }
                    
                break;
        }
        // After the first spin claimIndex is above 1, so onStartClick goes through the ad path
        // from then on.
        claimIndex++;
        wheel.rotation = Quaternion.Euler(new Vector3(0, 0, 0));
        
    }
    int getRandomIndexbyWeight()
    {
        int weightSum = 0;
        for (int i = 0; i < weightList.Length; i++)
        {
            weightSum += weightList[i];
        }
        // The integer overload yields 0 to 99. The cumulative bounds are 30, 55, 75, 85, 95 and
        // 100, so a roll of 60 passes 30 and 55 and stops at index 2.
        float random = Random.Range(0, weightSum);
        float now = 0;
        int rewardIndex = 0;
        for (int i = 0; i < weightList.Length; i++)
        {
            now += weightList[i];
            if (random < now)
                break;
            rewardIndex++;

        }
        return rewardIndex;
    }
    int getRandomAngleByIndex(int index)
    {
        // Aims within 25 degrees either side of -60*index; for index 2 this is -95 minus 0 to 50,
        // giving -95 to -145. Then 5 to 7 full turns are subtracted.
        int angle = 30 - index * 60 - 5 - Random.Range(0, 51);
        print(index + "/" + angle);
        angle -= 360 * Random.Range(5, 8);
        return angle;
    }


    /// <summary>
    /// 关闭界面替代方法加载下一关
    /// </summary>
    public void loadNext()
    {
        if (SDK.getInterAdState("inter_wheelSkip", UserDataMgr.getInstance().curLevel))
        {
            AudioSourceManager.getInstance().StopAudio(true);
            SDK.Show_InterVideo("inter_wheelSkip", UserDataMgr.getInstance().curLevel);
        }
        else
        {
            print("已免除插屏");
        }
        // Runs whether or not the interstitial was shown.
        loadNext1();
    }
    public void loadNext1()
    {
        // Puts the start button back for the next opening, then hides this panel and its parent
        // before restarting play.
        btn_start.gameObject.SetActive(true);
        btn_again.gameObject.SetActive(false);

        gameObject.SetActive(false);
        transform.parent.gameObject.SetActive(false);
        PanelCoin.getInstance().refreshColorBlack();
        LayerPlay.getInstance().RePlay();
    }
    public void showSkipWait()
    {

        showSkip();
    }
    void showSkip()
    {
        btn_skip.gameObject.SetActive(true);
    }
}
