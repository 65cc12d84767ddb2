/*
 * Runs one level of the play screen. RePlay resets the per-level counters, picks the knife sprite
 * (spending one trial use if one is set) and calls loadNext, which lays out one group of fruit on
 * a circle under an endlessly rotating node from the next row of UserDataMgr's level list. A tap
 * throws the knife down to the circle's bottom; when the throw lands, resolveHit cuts the fruit
 * nearest straight down or, on an empty slot, takes a life and opens the result panel once lives
 * reach zero. Fruit reaching the juicer call AnimScaleY, which fills the juicer and, once the
 * group is empty, spawns the cup. Awake must run before OnEnable's RePlay, since it captures the
 * knife's rest position.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

/// <summary>
/// The play screen: rotating fruit groups, the thrown weapon, the juicer and lives.
/// </summary>
public class LayerPlay : MonoBehaviour
{
    /// <summary>
    /// Set to the live component in Awake.
    /// </summary>
    static LayerPlay _instance = null;
    public static LayerPlay getInstance()
    {
        if (_instance == null)
        {
            _instance = new LayerPlay();
        }
        return _instance;
    }

    // Fruit count per layout id, the same table as UserDataMgr.initData (other ids: 7).
    static int[] slotCountList = { 6, 6, 8, 9, 6, 7, 7, 8, 6, 7, 7, 8, 6, 7, 6, 8 };
    /// <summary>
    /// Also used by onScreenClick to find the height of the circle's bottom.
    /// </summary>
    const float radius = 200f;      //水果圆半径
    const float groupY = 250f;      //水果组中心在playNode中的高度

    public Transform target;        //切开的水果飞向的榨汁机口
    public Transform playNode;
    public Transform panelResult;
    public Transform diaNode;
    public Sprite[] cupSprList;

    public Transform juicer;
    public Image img_juice;
    public Transform knife;
    public Image img_knife;
    public Transform hitTip;
    public GameObject[] hearts;
    public Slider slider_progress;
    public Text text_level;
    public Text text_three;

    public int count;               //榨汁机中的水果数
    public int subCoin;
    public int curCoin;
    public int fruitCount;          //本组未切的水果数
    public int playCount;           //本关已加载的组数
    public bool haveCup;
    /// <summary>
    /// Cleared when lives run out; it blocks both new throws and a landing throw's resolveHit.
    /// </summary>
    public bool canClick;
    public int threeCount;
    public int lifeCount;
    /// <summary>
    /// Counts how often the result panel has opened for lost lives this level; reset in RePlay.
    /// </summary>
    public int reLiveCount;

    GameObject fruitGroup;
    Transform rotator;
    Fruit[] fruits;
    /// <summary>
    /// Denominator for the juicer's fill in refreshJuicer.
    /// </summary>
    int groupFruitCount;            //本组水果总数
    Tween rotTween;
    Tween juicerTween;
    Tween knifeTween;
    /// <summary>
    /// True while the knife tween runs, so a second tap cannot start another throw.
    /// </summary>
    bool isThrowing;
    /// <summary>
    /// Rest position of the knife, restored after each throw and in RePlay.
    /// </summary>
    Vector3 knifePos;

    void Awake()
    {
        _instance = this;
        // Captured before any throw can move the knife.
        knifePos = knife.localPosition;
        hitTip.gameObject.SetActive(false);
        UserDataMgr.getInstance().CurFruitCountEvent += refreshProgress;
    }

    void OnEnable()
    {
        // Showing the layer always restarts the current level.
        RePlay();
    }

    /// <summary>
    /// 重新开始本关
    /// </summary>
    public void RePlay()
    {
        subCoin = 0;
        playCount = 0;
        count = 0;
        curCoin = 1;
        lifeCount = 3;
        refreshLife(lifeCount);
        reLiveCount = 0;
        haveCup = false;
        canClick = true;
        // Killing a pending throw keeps its OnComplete from resolving a hit in the restarted
        // level.
        if (knifeTween != null)
        {
            knifeTween.Kill();
            knifeTween = null;
        }
        isThrowing = false;
        knife.localPosition = knifePos;
        juicer.localScale = Vector3.one;
        UserDataMgr.getInstance().refreshCurCount(0);
        text_level.text = "第" + UserDataMgr.getInstance().curLevel + "关";
        refreshThree();

        // A current trial weapon is used for this level and loses one use.
        string weaponName = UserDataMgr.getInstance().curWeaponName;
        string tryName = UserDataMgr.getInstance().curTryWeaponName;
        // The trial weapon is used only when named, present in tryWeaponDic and above zero; e.g. 2
        // uses left become 1, saved, and this level shows the trial sprite.
        if (tryName != "" && UserDataMgr.getInstance().tryWeaponDic.ContainsKey(tryName) && UserDataMgr.getInstance().tryWeaponDic[tryName] > 0)
        {
            weaponName = tryName;
            UserDataMgr.getInstance().tryWeaponDic[tryName]--;
            UserDataMgr.getInstance().saveTryWeaponeData1();
        }
        img_knife.sprite = Resources.Load("ui/weapon/" + weaponName, typeof(Sprite)) as Sprite;

        // loadNext clears the old group and refreshes the juicer.
        loadNext();
    }

    void clearGroup()
    {
        if (rotTween != null)
        {
            rotTween.Kill();
            rotTween = null;
        }
        if (fruitGroup != null)
        {
            // Hidden first so GameObject.Find no longer sees it this frame.
            fruitGroup.SetActive(false);
            Destroy(fruitGroup);
        }
        fruitGroup = null;
        rotator = null;
        fruits = null;
        groupFruitCount = 0;
    }

    /// <summary>
    /// 加载下一组水果 fruitGroup/rotator/slotN/Fruit
    /// </summary>
    public void loadNext()
    {
        clearGroup();
        int[][] list = UserDataMgr.getInstance().list;
        // With no rows left the group stays cleared, so fruitGroup is null and onScreenClick
        // ignores taps.
        if (list == null || playCount >= list.Length)
        {
            return;
        }
        // row[1] picks the rotation time band, row[2] the slot layout, and row[2] with row[3] give
        // the id passed to each fruit.
        int[] row = list[playCount];
        int n = getSlotCount(row[2]);

        fruitGroup = new GameObject("fruitGroup");
        fruitGroup.transform.SetParent(playNode);
        fruitGroup.transform.localPosition = new Vector3(0, groupY, 0);
        fruitGroup.transform.localScale = Vector3.one;

        rotator = new GameObject("rotator").transform;
        rotator.SetParent(fruitGroup.transform);
        rotator.localPosition = Vector3.zero;
        rotator.localScale = Vector3.one;

        GameObject prefab = Resources.Load("prefab/ui/play/fruit", typeof(GameObject)) as GameObject;
        int id = UserDataMgr.getInstance().getId(row[2], row[3]);
        fruits = new Fruit[n];
        // Worked example for n = 4: k = 1 sits at 270 degrees (0, -200), k = 2 at 360 (200, 0), k
        // = 3 at 450 (0, 200), k = 4 at 540 (-200, 0).
        for (int k = 1; k <= n; k++)
        {
            // Slot 1 starts at the bottom, the others follow evenly around the circle.
            float angle = (270f + 360f * (k - 1) / n) * Mathf.Deg2Rad;
            Transform slot = new GameObject("slot" + k).transform;
            slot.SetParent(rotator);
            slot.localPosition = new Vector3(radius * Mathf.Cos(angle), radius * Mathf.Sin(angle), 0);
            slot.localScale = Vector3.one;

            GameObject obj = Instantiate(prefab);
            obj.transform.SetParent(slot);
            obj.transform.localPosition = Vector3.zero;
            Fruit fruit = obj.GetComponent<Fruit>();
            fruit.init(row, id, k);
            fruits[k - 1] = fruit;
        }

        fruitGroup.AddComponent<FruitArray>().init(n);
        fruitCount = n;
        groupFruitCount = n;
        // Counts groups loaded; compared with the list length here and with UserDataMgr.playCount
        // in AnimScaleY.
        playCount++;

        // One full negative turn every getTurnTime seconds at constant speed, repeated without end
        // until clearGroup kills it.
        rotTween = rotator.DOLocalRotate(new Vector3(0, 0, -360), getTurnTime(row[1]), RotateMode.FastBeyond360).SetLoops(-1, LoopType.Incremental).SetEase(Ease.Linear);
        refreshJuicer();
    }

    public static int getSlotCount(int layoutId)
    {
        if (layoutId >= 0 && layoutId < slotCountList.Length)
        {
            return slotCountList[layoutId];
        }
        // Ids outside the table fall back to 7 slots, e.g. id 16 or -1.
        return 7;
    }

    /// <summary>
    /// Bands map as: 1 or less to timer1, 2 to 3 to timer2, 4 to 5 to timer3, 6 to 7 to timer4, 8
    /// to timer5, anything higher to timer6.
    /// </summary>
    float getTurnTime(int band)
    {
        UserDataMgr u = UserDataMgr.getInstance();
        if (band <= 1) return u.timer1;
        if (band <= 3) return u.timer2;
        if (band <= 5) return u.timer3;
        if (band <= 7) return u.timer4;
        if (band == 8) return u.timer5;
        return u.timer6;
    }

    /// <summary>
    /// Index (0 based) of the slot nearest straight down, for n slots laid out from 270 degrees
    /// when the rotating node is turned by angleZ degrees.
    /// </summary>
    public static int getBottomSlot(float angleZ, int n)
    {
        int best = 0;
        float bestDist = 999f;
        for (int k = 0; k < n; k++)
        {
            // Slot k starts at 270 + 360k/n degrees, so d is its distance past straight down after
            // rotation, folded into 0 to 360; e.g. n = 4 and angleZ 270 give d = 0 for k = 1.
            float d = ((360f * k / n + angleZ) % 360f + 360f) % 360f;
            float dist = Mathf.Min(d, 360f - d);
            // The small tolerance makes exact ties keep the lower index.
            if (dist < bestDist - 0.001f)
            {
                bestDist = dist;
                best = k;
            }
        }
        return best;
    }

    int getHitSlot()
    {
        return getBottomSlot(rotator.eulerAngles.z, fruits.Length);
    }

    /// <summary>
    /// 点击屏幕 扔出武器
    /// </summary>
    public void onScreenClick()
    {
        if (!canClick || haveCup || isThrowing || fruitGroup == null || fruitCount <= 0)
        {
            return;
        }
        isThrowing = true;
        // The knife flies to the bottom of the fruit circle.
        float hitY = rotator.position.y - radius * fruitGroup.transform.localScale.y;
        // The knife moves only vertically for timer9 seconds; the hit is judged on the rotation at
        // the moment it lands.
        knifeTween = knife.DOMove(new Vector3(knife.position.x, hitY, knife.position.z), UserDataMgr.getInstance().timer9).SetEase(Ease.Linear).OnComplete(() =>
        {
            knifeTween = null;
            knife.localPosition = knifePos;
            isThrowing = false;
            resolveHit();
        });
    }

    void resolveHit()
    {
        // A throw landing after lives ran out or after the group was cleared does nothing.
        if (fruitGroup == null || fruits == null || !canClick)
        {
            return;
        }
        int index = getHitSlot();
        if (isAlive(fruits[index]))
        {
            fruits[index].cutFruit();
            // "three": the next two uncut fruit in slot order are cut too.
            if (threeCount > 0)
            {
                int cut = 0;
                // Walks forward from the hit slot with wrap-around; e.g. with 6 slots and index 4
                // it tries 5, 0, 1 and so on until two are cut, and the use is spent even if fewer
                // were left.
                for (int i = 1; i < fruits.Length && cut < 2; i++)
                {
                    Fruit f = fruits[(index + i) % fruits.Length];
                    if (isAlive(f))
                    {
                        f.cutFruit();
                        cut++;
                    }
                }
                threeCount--;
                refreshThree();
            }
            for (int i = 0; i < fruits.Length; i++)
            {
                if (isAlive(fruits[i]) && fruits[i].seq != null)
                {
                    fruits[i].playRotate();
                }
            }
        }
        else
        {
            // Miss: the slot is already empty.
            AudioSourceManager.getInstance().PlayAudio("ev_knife_miss", 1, false);
            lifeCount--;
            refreshLife(lifeCount);
            if (lifeCount <= 0)
            {
                canClick = false;
                panelResult.gameObject.SetActive(true);
                PanelCoin.getInstance().refreshColorWhite();
                // The first time lives run out the panel opens with init(2), later times with
                // init(1).
                panelResult.GetComponent<PanelResult>().init(reLiveCount == 0 ? 2 : 1);
                reLiveCount++;
            }
        }
    }

    bool isAlive(Fruit f)
    {
        // A fruit counts only while its alive flag is set and its object is active.
        return f != null && f.alive && f.gameObject.activeSelf;
    }

    /// <summary>
    /// 水果到达榨汁机
    /// </summary>
    public void AnimScaleY(int index)
    {
        count++;
        refreshJuicer();
        if (juicerTween != null)
        {
            juicerTween.Kill();
        }
        juicer.localScale = Vector3.one;
        // Two yoyo loops stretch the juicer to scaleNum on Y and back, taking timer7 seconds in
        // all.
        juicerTween = juicer.DOScale(new Vector3(1, UserDataMgr.getInstance().scaleNum, 1), UserDataMgr.getInstance().timer7 / 2).SetLoops(2, LoopType.Yoyo);

        // haveCup also blocks onScreenClick, so no throw starts once the group is empty.
        if (fruitCount <= 0 && !haveCup)
        {
            haveCup = true;
            int i = 0;
            // The level's last group pours its special juice.
            if (playCount >= UserDataMgr.getInstance().playCount)
            {
                // Level number picks one of four juice slots, e.g. level 6 gives slot 1 and i = 2;
                // earlier groups pass 0 to CupDragon.
                int slot = (UserDataMgr.getInstance().curLevel - 1) % 4;
                i = slot + 1;
                UserDataMgr.getInstance().elseJuiceList[slot] = i;
                UserDataMgr.getInstance().saveelseJuiceData();
            }
            GameObject obj = Instantiate(Resources.Load("prefab/ui/play/cupDragon", typeof(GameObject)) as GameObject);
            obj.transform.SetParent(playNode);
            obj.transform.position = juicer.position;
            obj.GetComponent<CupDragon>().init(i);
        }
    }

    /// <summary>
    /// 榨汁机倒出果汁
    /// </summary>
    public void JuiceAnimScaleY()
    {
        if (juicerTween != null)
        {
            juicerTween.Kill();
        }
        juicer.localScale = Vector3.one;
        // A short squash to 0.85 on Y and back over two 0.15-second halves.
        juicerTween = juicer.DOScale(new Vector3(1, 0.85f, 1), 0.15f).SetLoops(2, LoopType.Yoyo);
    }

    public void refreshJuicer()
    {
        // Fill is fruit in the juicer over the group's total, capped at 1; e.g. 3 of 6 gives 0.5.
        img_juice.fillAmount = groupFruitCount > 0 ? Mathf.Min(1f, count / (float)groupFruitCount) : 0;
    }

    void refreshProgress()
    {
        int sub = UserDataMgr.getInstance().subFruitCount;
        // Progress is cut fruit over the level's total, 0 when the total is 0 to avoid dividing by
        // zero.
        slider_progress.value = sub > 0 ? UserDataMgr.getInstance().curCutFruitCount / (float)sub : 0;
    }

    /// <summary>
    /// 击中闪光
    /// </summary>
    public void showTip(Vector3 pos)
    {
        hitTip.position = pos;
        hitTip.gameObject.SetActive(true);
        // Invoke calls hideHitTip by name after 0.3 seconds; each hit schedules its own hide.
        Invoke("hideHitTip", 0.3f);
    }

    void hideHitTip()
    {
        hitTip.gameObject.SetActive(false);
    }

    public void refreshLife(int n)
    {
        // Heart i shows only while i is below n; e.g. n = 2 shows the first two.
        for (int i = 0; i < hearts.Length; i++)
        {
            hearts[i].SetActive(i < n);
        }
    }

    void refreshThree()
    {
        text_three.text = "x" + threeCount;
    }

    public void onThreeClick()
    {
        AudioSourceManager.getInstance().PlayAudio("click", 1, false);
        // A stored "three" is spent first; only without one is a rewarded ad offered, whose reward
        // arrives through threeAdCallBack.
        if (UserDataMgr.getInstance().threeCount > 0)
        {
            UserDataMgr.getInstance().addThree(-1);
            threeCount++;
            refreshThree();
        }
        else if (SDK.IsReady_RewardedVideo("Three"))
        {
            UserDataMgr.getInstance().playRewardAD("Three");
        }
        else
        {
            PanelCoin.getInstance().showTip("暂无广告，请稍后再试！");
        }
    }

    public void threeAdCallBack()
    {
        threeCount++;
        refreshThree();
    }

    public void onAddHpClick()
    {
        AudioSourceManager.getInstance().PlayAudio("click", 1, false);
        if (SDK.IsReady_RewardedVideo("AddHp"))
        {
            UserDataMgr.getInstance().playRewardAD("AddHp");
        }
        else
        {
            PanelCoin.getInstance().showTip("暂无广告，请稍后再试！");
        }
    }

    public void hpAdCallBack()
    {
        // Lives never rise above the starting three.
        lifeCount = Mathf.Min(lifeCount + 1, 3);
        refreshLife(lifeCount);
    }

    void onHomeClick1()
    {
        gameObject.SetActive(false);
        // The home layer is found by name among this layer's siblings.
        transform.parent.Find("LayerHome").gameObject.SetActive(true);
    }
}
