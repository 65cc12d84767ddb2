/*
 * Renders one sign-in day and, when its day is claimable, turns its config reward into a
 * SignReward. InitCell reads the day's SigninReward by 1-based index and masks days already
 * signed. It marks the next day claimable once at least a day has passed since the last sign-in.
 * onClaimClick picks the reward by data.type1, falling back from one weapon tier to the next by
 * the UserDataMgr tier counts, and to diamonds when none is left. It then records the sign-in time
 * and tells PanelSignin to refresh its buttons.
 */
using UnityEngine;
using UnityEngine.UI;

using DG.Tweening;

public class SigninCell : MonoBehaviour
{
    /// <summary>
    /// 图标
    /// </summary>
    public Image img_icon;
    /// <summary>
    /// 图标2
    /// </summary>
    public Image img_icon2;
    /// <summary>
    /// 标题
    /// </summary>
    public Text text_title;
    /// <summary>
    /// 数量
    /// </summary>
    public Text text_count;
    /// <summary>
    /// 遮罩
    /// </summary>
    public GameObject mask;

    /// <summary>
    /// 图标列表
    /// </summary>
    public Sprite[] iconList;

    /// <summary>
    /// 数据
    /// </summary>
    SigninReward data;

    public PanelSignin PanelSignin;

    /// <summary>
    /// The SignReward that every claim path initializes.
    /// </summary>
    public SignReward reward;

    /// <summary>
    /// 是否可以领取
    /// </summary>
    public bool canClaim = false;



    public void InitCell(int index)
    {
        // index is 1-based, so 1 reads signinRewardList[0].
        data = ConfigDataMgr.getInstance().signinRewardList[index-1];
        text_title.text = data.day;
        text_count.text = "x" + data.count1;

        
        // Elapsed time in days, treating the difference as seconds: 129600 / 3600 / 24 = 1.5.
        float day = ((GlobalConst.GetCurTime()) - UserDataMgr.getInstance().lastSigninDayTime)/3600f/24f;

        // With signinDayCount 3, cells 1 to 3 are masked as taken and only cell 4 can become
        // claimable.
        if(index <= UserDataMgr.getInstance().signinDayCount)
        {
            mask.SetActive(true);
        }
        // Needs at least one full day since lastSigninDayTime; at 0.9 days the next cell is not
        // marked claimable.
        if(index == UserDataMgr.getInstance().signinDayCount+1 && day >= 1f)
        {
            canClaim = true;
        }

        this.initIcon(index);


        
        // Types 3 and 4 are labelled as 10-use trials and type 5 as permanent, replacing the count
        // label set above.
        switch (data.type1)
        {

            case 3:
                text_count.text = "试用x10";
                break;

            case 4:
                text_count.text = "试用x10";
                break;

            case 5:
                text_count.text = "永久";
                break;

        }


    }


    private void initIcon(int index)
    {


    }

    public void onClaimClick()
    {

        if (canClaim)
        {
            reward.gameObject.SetActive(true);

            int type = data.type1;

            switch (type)
            {
                case (int)EnumItemType.Coin:
                    reward.init((int)EnumItemType.Coin, data.count1);
                    break;

                case (int)EnumItemType.Diamond:
                    reward.init((int)EnumItemType.Diamond, data.count1);
                    break;
                case 3: //刀

                    // Type 3 tries tier 1, then 2, then 3 by UserDataMgr.count1 to count3, giving
                    // a trial of the first tier with a count above 0; with all three at 0 it gives
                    // 200 diamonds. The tier 1 name is fetched before the check and is kept only
                    // when tier 1 is chosen.
                    string weaponName = UserDataMgr.getInstance().getRandomWeaponName(1);
                    if(UserDataMgr.getInstance().count1 <= 0)
                    {
                        if(UserDataMgr.getInstance().count2 <= 0)
                        {
                            if(UserDataMgr.getInstance().count3 <= 0)
                            {
                                reward.init((int)EnumItemType.Diamond, 200);
                            }
                            else
                            {
                                weaponName = UserDataMgr.getInstance().getRandomWeaponName(3);
                                reward.initWeapon(3, weaponName, 3);
                            }
                        }else
                        {
                            weaponName = UserDataMgr.getInstance().getRandomWeaponName(2);
                            reward.initWeapon(3, weaponName, 2);
                        }
                    }else
                    {
                        reward.initWeapon(3, weaponName, 1);
                    }


                    break;

                case 4: //刀

                    // Type 4 does the same from tier 2 down: tier 2, then 3, then 200 diamonds,
                    // always as a trial.
                    string weaponName1 = UserDataMgr.getInstance().getRandomWeaponName(2);
                    if (UserDataMgr.getInstance().count2 <= 0)
                    {
                        if (UserDataMgr.getInstance().count3 <= 0)
                        {
                            reward.init((int)EnumItemType.Diamond, 200);
                        }
                        else
                        {
                            weaponName1 = UserDataMgr.getInstance().getRandomWeaponName(3);
                            reward.initWeapon(3, weaponName1, 3);
                        }
                    }
                    else
                    {
                        reward.initWeapon(3, weaponName1, 2);
                    }


                    break;
                case 5://武器优先金币

                   

                    // Permanent knife tries tiers 0, 1 and 2 in that order. An empty or null name,
                    // or every tier count at 0, gives 200 diamonds instead.
                    if (UserDataMgr.getInstance().count0 <= 0)
                    {
                        if (UserDataMgr.getInstance().count1 <= 0)
                        {
                            if (UserDataMgr.getInstance().count2 <= 0)
                            {
                                print("已获取初中高三级所有武器");
                                reward.init((int)EnumItemType.Diamond, 200);
                            }
                            else
                            {
                                
                                string weaponName3 = UserDataMgr.getInstance().getRandomWeaponName(2);
                                if(weaponName3 == null || weaponName3 == "")
                                {
                                    reward.init((int)EnumItemType.Diamond, 200);
                                    break;
                                }
                                // initWeapon(4) makes SignReward pay 2000 coins first and then
                                // offer this knife as a permanent reward on the next click.
                                reward.initWeapon(4, weaponName3, 2);
                            }
                        }
                        else
                        {
                            string weaponName3 = UserDataMgr.getInstance().getRandomWeaponName(1);

                            if (weaponName3 == null || weaponName3 == "")
                            {
                                reward.init((int)EnumItemType.Diamond, 200);
                                break;
                            }
                            reward.initWeapon(4, weaponName3, 1);
                        }
                    }
                    else
                    {
                        
                        string weaponName3 = UserDataMgr.getInstance().getRandomWeaponName(0);
                        if (weaponName3 == null || weaponName3 == "")
                        {
                            reward.init((int)EnumItemType.Diamond, 200);
                            break;
                        }
                        reward.initWeapon(4, weaponName3, 0);
                    }
                    break;
                default:
                    break;
            }

            // This second switch runs after the first on the same reward. For coin, diamond, 3 and
            // 5, its init call is the one left in effect, while type 4 keeps the first switch's
            // choice.
            switch (type)
            {
                case (int)EnumItemType.Coin:
                    reward.init((int)EnumItemType.Coin, data.count1);
                    break;
                case (int)EnumItemType.Diamond:
                    reward.init((int)EnumItemType.Diamond, data.count1);
                    break;
                case 3:

                    // Here data.count1 is the weapon tier, not an amount: a count1 of 2 picks a
                    // tier 2 name and a trial of it, or 100 diamonds if the name comes back null
                    // or empty.
                    string weaponName = UserDataMgr.getInstance().getRandomWeaponName(data.count1);
                    if(weaponName == null || weaponName == "")
                    {
                        reward.init((int)EnumItemType.Diamond, 100);
                        break;
                    }
                    reward.initWeapon(3, weaponName, data.count1);
                    break;

                case 5:



                    // Repeats the first switch's tier 0 to 2 choice with a new getRandomWeaponName
                    // call, whose name replaces the one set above.
                    if (UserDataMgr.getInstance().count0 <= 0)
                    {
                        if (UserDataMgr.getInstance().count1 <= 0)
                        {
                            if (UserDataMgr.getInstance().count2 <= 0)
                            {
                                print("已获取初中高三级所有武器");
                                reward.init((int)EnumItemType.Diamond, 200);
                            }
                            else
                            {

                                string weaponName3 = UserDataMgr.getInstance().getRandomWeaponName(2);
                                if (weaponName3 == null || weaponName3 == "")
                                {
                                    reward.init((int)EnumItemType.Diamond, 200);
                                    break;
                                }
                                reward.initWeapon(4, weaponName3, 2);
                            }
                        }
                        else
                        {
                            string weaponName3 = UserDataMgr.getInstance().getRandomWeaponName(1);

                            if (weaponName3 == null || weaponName3 == "")
                            {
                                reward.init((int)EnumItemType.Diamond, 200);
                                break;
                            }
                            reward.initWeapon(4, weaponName3, 1);
                        }
                    }
                    else
                    {

                        string weaponName3 = UserDataMgr.getInstance().getRandomWeaponName(0);
                        if (weaponName3 == null || weaponName3 == "")
                        {
                            reward.init((int)EnumItemType.Diamond, 200);
                            break;
                        }
                        reward.initWeapon(4, weaponName3, 0);
                    }

                    break;
                default:
                    break;
            }

            // Masks the cell as taken and clears canClaim below, so a second click does nothing.
            mask.SetActive(true);

            UserDataMgr.getInstance().saveLastSigninDayTime();
            this.canClaim = false;
            // Finds PanelSignin above this cell at run time, not through the PanelSignin field,
            // and calls its private refreshBtn by name.
            this.transform.GetComponentInParent<PanelSignin>().SendMessage("refreshBtn");
        }

    }
}
