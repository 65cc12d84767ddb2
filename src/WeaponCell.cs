/*
 * Represents one shop weapon, keyed by its GameObject name. Start loads the icon from Resources
 * under ui/weapon/ with that name, sets owned and trial state, and subscribes to UserDataMgr's
 * CurWeaponEvent so the selection highlight follows each change. refreshOwn reads ownedWeaponDic
 * and tryWeaponDic to tint the icon black when locked or white when owned or on trial, and shows
 * the trials left. onClick makes the weapon current or the trial weapon and plays a pulse.
 * playRandomGetAnim and playRandomTryAnim select directly and blink the highlight. OnDestroy
 * removes the handler Start added.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using DG.Tweening;
using System.Threading.Tasks;

public class WeaponCell : MonoBehaviour
{

    /// <summary>
    /// owned and istry are set only in refreshOwn and decide what onClick selects.
    /// </summary>
    public bool owned;
    public bool istry;
    public GameObject img_select;
    public Image icon;
    public Text text_tryCount;

    public CanvasGroup mask;

    public Sequence seq;

    void Start()
    {
        transform.localScale = new Vector3(1,1,1);
        icon.overrideSprite = Resources.Load("ui/weapon/"+gameObject.name,typeof(Sprite)) as Sprite; 
        icon.SetNativeSize();

        refreshOwn();

        // Runs once now for the first highlight, then again on each CurWeaponEvent.
        curWeapon();
        UserDataMgr.getInstance().CurWeaponEvent += curWeapon;
    }

    void OnDestroy()
    {
        // A destroyed cell leaves the event, so later weapon changes do not reach it.
        UserDataMgr.getInstance().CurWeaponEvent -= curWeapon;
    }


    public void refreshOwn()
    {
        Color tmpColor;
        // Values other than 0 or 1 leave owned, istry, tint and trial text as they were.
        if (UserDataMgr.getInstance().ownedWeaponDic[gameObject.name] == 0)
        {
            owned = false;

            // A trial count of 0 or less counts as locked: black icon and no trial text.
            if(UserDataMgr.getInstance().tryWeaponDic[gameObject.name] <= 0) 
            {
                istry = false;
                ColorUtility.TryParseHtmlString("#000000", out tmpColor);
                icon.color = tmpColor;
                text_tryCount.gameObject.SetActive(false);


            }else
            {
                istry = true;
                ColorUtility.TryParseHtmlString("#ffffff", out tmpColor);
                icon.color = tmpColor;
                text_tryCount.gameObject.SetActive(true);
                text_tryCount.text = "试用剩余"+ UserDataMgr.getInstance().tryWeaponDic[gameObject.name] +"次";
            }
        }
        else if(UserDataMgr.getInstance().ownedWeaponDic[gameObject.name] == 1)
        {
            owned = true;
            istry = false;

            ColorUtility.TryParseHtmlString("#ffffff", out tmpColor);
            icon.color = tmpColor;
            text_tryCount.gameObject.SetActive(false);
        }
    }

    void curWeapon()
    {
        
        refreshOwn();
        // While curTryWeaponName is empty or its trials are used up, the owned selection decides
        // the highlight; otherwise the trial weapon decides it.
        if (UserDataMgr.getInstance().curTryWeaponName == "" || UserDataMgr.getInstance().tryWeaponDic[UserDataMgr.getInstance().curTryWeaponName] <= 0)
        {
            if(UserDataMgr.getInstance().curWeaponName == gameObject.name)
            {
                img_select.SetActive(true);
            }else
            {
                img_select.SetActive(false);
            }
            
        }else
        {
            // Only the trial weapon's cell lights up in this branch; an owned current weapon shows
            // no highlight while a trial is active.
            if (UserDataMgr.getInstance().curTryWeaponName == gameObject.name
                && UserDataMgr.getInstance().tryWeaponDic[UserDataMgr.getInstance().curTryWeaponName] >= 1)
            {
                img_select.SetActive(true);
            }else
            {
                img_select.SetActive(false);
            }
        }
    }

    public void onClick()
    {
        // A locked weapon with no trials selects nothing but still plays the pulse.
        if(owned)
        {
            AudioSourceManager.getInstance().PlayAudio("ev_shop_select", 1, false);
            UserDataMgr.getInstance().setCurWeapon(gameObject.name);
        }else
        {
            if (istry)
            {
                AudioSourceManager.getInstance().PlayAudio("ev_shop_select", 1, false);
                UserDataMgr.getInstance().setCurTryWeapon(gameObject.name);
            }
        }
        playRandomAnim();
    }

    
    /// <summary>
    /// The haptic pulse follows the shock setting; the scale tween grows and shrinks back over 0.2
    /// s, and after 0.25 s the scale is set to exactly 1. The continuation runs after the await,
    /// when Unity resumes on its main thread.
    /// </summary>
    public async void playRandomAnim()
    {
        if (UserDataMgr.getInstance().shock == 0)
        {
            SDK.IOSShock1();
        }
        AudioSourceManager.getInstance().PlayAudio("ev_shop_select_dududu", 1, false);
        transform.DOScale(new Vector3(1.1f,1.1f,1.1f), 0.1f).SetLoops(2,LoopType.Yoyo);
        // The mask fades to 0.6 alpha and back within 0.1 s.
        mask.DOFade(0.6f, 0.05f).SetLoops(2,LoopType.Yoyo);
       
        await Task.Delay(TimeSpan.FromSeconds(0.25f));

        transform.localScale = new Vector3(1, 1, 1);    //缩放还原到1
    }


    public void playRandomGetAnim()
    {
        //播放一次锁定晃动动画  
        if (UserDataMgr.getInstance().shock == 0)
        {
            print("可播放震动——买武器跑马灯");
            SDK.IOSShock1();
        }else
        {
            print("不可播放震动");
        }
        AudioSourceManager.getInstance().PlayAudio("ev_shop_unlock", 1, false);
        // Makes this the current weapon without reading owned; the event that follows refreshes
        // every subscribed cell.
        UserDataMgr.getInstance().setCurWeapon(gameObject.name);
        img_select.SetActive(true);
        // Ten yoyo loops of 0.15 s blink the highlight five times over 1.5 s; the even count
        // leaves it at its starting alpha.
        img_select.GetComponent<CanvasGroup>().DOFade(0, 0.15f).SetLoops(10, LoopType.Yoyo);
    }

    public void playRandomTryAnim()
    {
        //播放一次锁定晃动动画  
        if (UserDataMgr.getInstance().shock == 0)
        {
            SDK.IOSShock1();
        }else
        {
            print("不可播放震动");
        }
        AudioSourceManager.getInstance().PlayAudio("ev_shop_unlock", 1, false);
        // Makes this the trial weapon without reading istry or the trial count.
        UserDataMgr.getInstance().setCurTryWeapon(gameObject.name);
        img_select.SetActive(true);
        // Same 1.5 s blink as the purchase animation.
        img_select.GetComponent<CanvasGroup>().DOFade(0, 0.15f).SetLoops(10, LoopType.Yoyo);
    }
}
