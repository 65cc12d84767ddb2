/*
 * Shows and pays out a single sign-in reward. init and initWeapon choose which icon and label are
 * visible and record an internal type. onClaimClick then pays by that type: coins, diamonds, a
 * trial knife, a permanent knife, or a fixed 2000 coins. The 2000-coin type chains into the
 * permanent knife: after paying, it re-inits itself as a knife, so a second click grants it. The
 * other paths close the reward and its grandparent after a delay.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
public class SignReward : MonoBehaviour
{
    public Transform img_coin;
    public Transform img_dia;
    public Transform img_weapon;
    public Text text_count;
    public Transform img_light;

    private int count;
    private int type;
    private string weaponName;
    private int weaponType;
    private bool claimed = false;

    // Start is called before the first frame update
    void Start()
    {
        // Spins the light a quarter turn every 2 s; incremental loops keep it turning instead of
        // snapping back.
        img_light.DOLocalRotate(new Vector3(0, 0, -90), 2, RotateMode.FastBeyond360).SetLoops(-1, LoopType.Incremental).SetEase(Ease.Linear);
    }

    /// <summary>
    /// 初始化
    /// </summary>
    public void init(int type, int count)
    {
        print("资源类型-货币");
        claimed = false;
        this.count = count;
        this.type = type;
        switch (type)
        {

            case (int)EnumItemType.Coin:
                img_coin.gameObject.SetActive(true);
                img_dia.gameObject.SetActive(false);
                img_weapon.gameObject.SetActive(false);
                text_count.text = "金币x" + count;
                break;

            case (int)EnumItemType.Diamond:
                img_coin.gameObject.SetActive(false);
                img_dia.gameObject.SetActive(true);
                img_weapon.gameObject.SetActive(false);
                text_count.text = "钻石x" + count;
                break;

            // Incoming 3 maps to internal type 5, so claiming takes the 2000-coin path and then
            // showWeapon.
            case 3:
                this.type = 5;
                img_coin.gameObject.SetActive(true);
                img_dia.gameObject.SetActive(false);
                img_weapon.gameObject.SetActive(false);
                text_count.text = "金币x" + count;
                break;

        }
    }

    /// <summary>
    /// 初始化-武器
    /// </summary>
    public void initWeapon(int type, string name, int weaponType)
    {
        print("资源类型-武器");
        claimed = false;
        this.type = type;
        weaponName = name;
        this.weaponType = weaponType;
        // Loads the sprite from Resources at ui/weapon/ plus the name; it is applied for every
        // type, even those that then hide the weapon image.
        img_weapon.GetComponent<Image>().overrideSprite = Resources.Load("ui/weapon/" + weaponName, typeof(Sprite)) as Sprite;
        img_weapon.GetComponent<Image>().SetNativeSize();
        img_weapon.transform.localScale = new Vector3(1f, 1f, 1f);
        switch (type)
        {

            case 3:
                img_coin.gameObject.SetActive(false);
                img_dia.gameObject.SetActive(false);
                img_weapon.gameObject.SetActive(true);
                text_count.text = "飞刀(试用)x" + 10;
                break;

            // Incoming 4 becomes internal 5 (2000 coins first); incoming 5, used by showWeapon,
            // becomes internal 4 (the permanent knife).
            case 4:

                this.type = 5;
                img_coin.gameObject.SetActive(true);
                img_dia.gameObject.SetActive(false);
                img_weapon.gameObject.SetActive(false);
                text_count.text = "金币x" + 2000;
                break;
            case 5:
                this.type = 4;
                img_coin.gameObject.SetActive(false);
                img_dia.gameObject.SetActive(false);
                img_weapon.gameObject.SetActive(true);
                text_count.text = "飞刀x" + 1;
                break;
        }
    }

    /// <summary>
    /// 领取按钮
    /// </summary>
    public void onClaimClick()
    {
        // claimed blocks repeat clicks until the next init, initWeapon or showWeapon resets it.
        if (!claimed)
        {
            claimed = true;
        }
        else
            return;
        print(type);
        print("奖励类型");
        
        switch (type)
        {

            case (int)EnumItemType.Coin:
                AudioSourceManager.getInstance().PlayAudio("ev_fortune_reward_coins", 1, false);
                print("获得金币x" + count);
                PanelCoin.getInstance().showTip("金币x" + count);
                // Coin paths pass 1 and diamond paths pass 2 as PanelCoin.play's first argument,
                // with the count animated from the coin icon's position.
                PanelCoin.getInstance().play(1, count, img_coin.position);
                this.Invoke("back", 1.5f);
                break;

            case (int)EnumItemType.Diamond:
                AudioSourceManager.getInstance().PlayAudio("ev_fortune_reward_gems", 1, false);
                print("获得钻石x" + count);
                PanelCoin.getInstance().showTip("钻石x" + count);
                PanelCoin.getInstance().play(2, count, img_coin.position);
                this.Invoke("back", 1.2f);
                break;
            case 3:
                AudioSourceManager.getInstance().PlayAudio("ev_fortune_reward_weapon", 1, false);
                print("获得试用飞刀");
                // Passes 10, the same count the label shows for this type.
                UserDataMgr.getInstance().getRandomTryWeaponByName(weaponName, 10);
                PanelCoin.getInstance().showTip("飞刀(试用）"+ "x" + 10);
                this.Invoke("back", 1.2f);
                break;
            case 4:
                AudioSourceManager.getInstance().PlayAudio("ev_fortune_reward_weapon", 1, false);
                print("获得飞刀+");
                // The knife is a gift: page 3 is getWeaponByName's free path (weaponType would buy it
                // at its page's price), and initWeapon then recounts the knife's own page.
                UserDataMgr.getInstance().getWeaponByName(3, weaponName);
                UserDataMgr.getInstance().initWeapon();
                PanelCoin.getInstance().showTip("飞刀" + "x" + 1);
                // Internal type 4 is set only by initWeapon(5), which showWeapon calls after the
                // 2000-coin step.
                this.Invoke("back", 0.2f);
                break;
            case 5:
                AudioSourceManager.getInstance().PlayAudio("ev_fortune_reward_coins", 1, false);
                print("获得+2000g");
                PanelCoin.getInstance().showTip("金币x" + 2000);
                PanelCoin.getInstance().play(1, 2000, img_coin.position);
                // Pays only the coins; showWeapon turns this same object into the permanent knife
                // reward 1.2 s later instead of calling back.
                this.Invoke("showWeapon", 1.2f);
                break;
            default:
                break;
        }
    }

    private void showWeapon()
    {
        
        // Passes 5, which initWeapon maps to internal type 4, and reuses the weaponName and
        // weaponType stored by the first initWeapon.
        initWeapon(5, weaponName, weaponType);
        claimed = false;
    }

    private void back()
    {
        this.gameObject.SetActive(false);
        // Hides the grandparent as well as itself, so the object to be closed must sit exactly two
        // levels above this reward.
        transform.parent.parent.gameObject.SetActive(false);
        // Uses the same login-flag check as PanelSignin.onCloseClick, but sets the coin bar to
        // black in both outcomes.
        if (UserDataMgr.getInstance().threeCount == 0 && LayerHome.getInstance().IsLoginCheck == true)
        {
            LayerHome.getInstance().checkOutLine();
           
        }
        LayerHome.getInstance().IsLoginCheck = false;

        PanelCoin.getInstance().refreshColorBlack();
    }

}
