/*
 * Shows one task group row with its current step, reward, progress text, slider and claim button.
 * init reads the group's claim index from UserDataMgr, clamps it to the last step, and takes that
 * step from ConfigDataMgr. Group 12 pays a fixed 20 diamonds, and every other group pays coins
 * that grow with the step. onClaimClick advances and saves the claim index, plays the reward and
 * asks the parent PanelTask to refresh. refreshBtn sets the button from the progress count and the
 * claim index.
 */
using UnityEngine;
using UnityEngine.UI;

public class TaskCell : MonoBehaviour
{

    public Text text_title;
    public Text text_desc;
    public Text text_reward;
    public Image img_btn;
    public Image icon1;
    public Image icon2;
    public Sprite[] spList;
    public Slider slider;
    public Text text_downCount;

    bool canMove;
    int targetPosY;

    int baseReward;
    int reward;

    int gindex  ;
    int  index  ;
    int  type   ;


    TaskGroupData groupData;
    TaskBranchData data;

    public void init(TaskGroupData g_data)
    {
        groupData = g_data;
        gindex = groupData.id;
        // After every step is claimed the index would run past the list, so the last step is kept;
        // 5 steps with claim index 5 gives index 4.
        if(UserDataMgr.getInstance().taskClaimIndexList2[groupData.id] >= groupData.group.Count)
        {
            index = groupData.group.Count - 1; 
        }else
        {
            index = UserDataMgr.getInstance().taskClaimIndexList2[gindex];
        }

        this.data = ConfigDataMgr.getInstance().taskList[gindex].group[index];

        if(gindex == 12)
        {
            icon1.gameObject.SetActive(false);
            icon2.gameObject.SetActive(true);
            text_title.text = data.name;

            reward = 20;
            // From step 112 on only the title changes; the reward stays 20.
            if(index >= 112)
            {
                reward = 20;
                text_title.text = "水果王者";
            }

            text_reward.text = ""+reward;
            // The shown count is capped at the step target, so 15 done out of 10 reads 10/10.
            text_downCount.text = (UserDataMgr.getInstance().taskCountList2[groupData.id] <= data.count) ? (UserDataMgr.getInstance().taskCountList2[groupData.id] + "/" + data.count) : (data.count + "/" + data.count);
        }else
        {
            icon1.gameObject.SetActive(true);
            icon2.gameObject.SetActive(false);
            text_title.text = (groupData.desc + " "+data.count+" "+groupData.needName);

            baseReward = groupData.reward;
            // Adds 10% of the base per step and truncates; base 100 at index 5 gives 150, base 15
            // at index 1 gives 16.5 and then 16.
            reward = (int)(baseReward * (1 + index/10.0f)); 

            text_reward.text = "" + reward;
            text_downCount.text = (UserDataMgr.getInstance().taskCountList2[groupData.id] <= data.count) ? (UserDataMgr.getInstance().taskCountList2[groupData.id] + "/" + data.count) : (data.count + "/" + data.count);
        }
       
        
    
        //计算进度
        slider.value = (float)UserDataMgr.getInstance().taskCountList2[groupData.id] / data.count;
        //刷新按钮
        refreshBtn();
    }

    //点击领取按钮
    public void onClaimClick()
    {
        // The index moves on before the reward plays, so the next init shows the following step.
        UserDataMgr.getInstance().taskClaimIndexList2[groupData.id] ++;
        UserDataMgr.getInstance().saveTaskClaimList();


        if(gindex == 12)
        {
            PanelCoin.getInstance().showTip("钻石x" + reward);
            PanelCoin.getInstance().play(2, reward, icon1.transform.position);   //钻石
        }else
        {
           
            PanelCoin.getInstance().showTip("金币x" + reward);
            PanelCoin.getInstance().play(1, reward, icon1.transform.position);   //金币
        }

        
        //更新UI
        //重置按钮状态/文本
        img_btn.overrideSprite = spList[1];
        // refreshBtn runs next with this row's old step, so it re-enables the button when the
        // count still meets that step and not every step is claimed.
        img_btn.GetComponent<Button>().enabled = false;
        refreshBtn();

        
        // Needs a PanelTask on this object or above it.
        GetComponentInParent<PanelTask>().refresh();

    }



    /// <summary>
    /// Integer division reaches 1 only once the count meets data.count; 9 of 10 gives 0 and hides
    /// the button. With every step claimed the button shows spList[1] and stays disabled, otherwise
    /// spList[0] and enabled.
    /// </summary>
    void refreshBtn()
    {
        //如果贡献数大于等于最终目标 刷新按钮为可领取状态 否则 不显示按钮
        if(UserDataMgr.getInstance().taskCountList2[groupData.id] / data.count >= 1 )
        {
            img_btn.GetComponent<Button>().enabled = true;
            if (UserDataMgr.getInstance().taskClaimIndexList2[groupData.id] >= groupData.group.Count)
            {
                img_btn.overrideSprite = spList[1];
                img_btn.GetComponent<Button>().enabled = false;
            }
            else
            {
                img_btn.overrideSprite = spList[0];
            }
            img_btn.gameObject.SetActive(true);
        }else
        {
            img_btn.gameObject.SetActive(false);
        }
    }

}
