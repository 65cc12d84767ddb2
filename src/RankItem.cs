/*
 * Works out a player's rank from one progress counter and shows it on this item. On each enable,
 * refresh finds the highest threshold index reached in config task group 12, and refreshRank
 * splits that index into rankId, grade and starCount. refreshSp then picks the icon, reward and
 * name from rankId and turns on one star group, which refreshStar fills in. These fields are
 * shared state written in that order, and the getters return whatever the last refresh left.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class RankItem : MonoBehaviour{
    /// <summary>
    /// Indexed by rankId (0 to 7), so it needs at least eight sprites.
    /// </summary>
    public UnityEngine.Sprite[] spList;
    public Image icon;
    public GameObject starGroup1;
    public GameObject starGroup2;
    public GameObject starGroup3;
    public GameObject starGroup4;
    public GameObject starGroup5;
    
    public int id;
    public int grade;
    public int rankId;
    private string rankName;
    private int reward;
    public int starCount = 1;
    /// <summary>
    /// One reward per rankId from 0 to 7, read in refreshSp; a rankId outside that range would
    /// throw.
    /// </summary>
    private int[] rewardList=new int[]{0,20,50,80,100,120,150,200};
    public void Awake(){
      
    }

    /// <summary>
    /// Recomputes the rank each time the object is enabled, so reopening the panel shows current
    /// progress.
    /// </summary>
    private void OnEnable(){
        refresh();
    }

    public void refresh(){
        // Reset so that a progress value below every threshold leaves -1, which refreshRank treats
        // as the unranked tier.
        id = -1;
        TaskGroupData taskGroup = ConfigDataMgr.getInstance().taskList[12];
        for (int i = 0; i < taskGroup.group.Count; i++){
            // Progress and thresholds both come from slot 12, so every tier up to the top one
            // (id 112) can be reached.
            if (UserDataMgr.getInstance().taskCountList2[12] >= taskGroup.group[i].count){
                // Overwritten on each match, so id ends as the last index, in list order, whose
                // threshold the progress meets.
                id = i;
            }
        }
        refreshRank();
    }

    /// <summary>
    /// Index bands: 0–8 is rank 1 (3 grades of 3 stars), 9–20 rank 2 and 21–36 rank 3 (4 stars per
    /// grade), 37–61, 62–86 and 87–111 ranks 4 to 6 (5 grades of 5 stars), and 112 and up rank 7.
    /// </summary>
    private void refreshRank(){
        if (id == -1){
            rankId = 0; 
            starCount = 0;
            grade = 0;
        }
        else if (id < 9){
            rankId = 1;
            grade = 1 + id / 3;
            // The modulo maps a full grade to its top star instead of 0: id 4 gives grade 1 + 4/3
            // = 2 and (4+1)%3 = 2 stars, while id 8 gives grade 3 and 9%3 = 0, so 3 stars.
            starCount = (id + 1) % 3 == 0 ? 3 : (id + 1) % 3;
        }
        else if (id >= 9 && id < 21){
            rankId = 2;
            grade = 1 + (id - 9) / 4;
            // Same scheme with 4 stars: id 20 gives grade 1 + 11/4 = 3 and 12%4 = 0, so 4 stars.
            starCount = (id - 9 + 1) % 4 == 0 ? 4 : (id - 9 + 1) % 4;
        }
        else if (id >= 21 && id < 37){
            rankId = 3;
            grade = 1 + (id - 21) / 4;
            starCount = (id - 21 + 1) % 4 == 0 ? 4 : (id - 21 + 1) % 4;
        }
        else if (id >= 37 && id < 62){
            rankId = 4;
            grade = 1 + (id - 37) /5;
            starCount = (id - 37 + 1) % 5 == 0 ? 5 : (id - 37 + 1) % 5;
        }
        else if (id >= 62 && id < 87){
            rankId = 5;
            grade = 1 + (id - 62) / 5;
            starCount = (id - 62 + 1) % 5 == 0 ? 5 : (id - 62 + 1) % 5;
        }
        else if (id >= 87 && id < 112)
        {
            rankId = 6;
            grade = 1 + (id - 87) / 5;
            starCount = (id - 87 + 1) % 5 == 0 ? 5 : (id - 87 + 1) % 5;
        }else if (id >= 112){
            rankId = 7;
            grade = 0;
            // The top rank has no grade; stars come straight from progress, e.g. 460 gives (460 -
            // 448) / 4 = 3 by integer division.
            starCount = (UserDataMgr.getInstance().taskCountList2[12] - 448) / 4;
        }
        refreshSp();
    }

    private void refreshSp(){
        // overrideSprite changes what the Image draws while leaving its assigned sprite field as
        // it was.
        icon.overrideSprite = spList[rankId];
        reward = rewardList[rankId];
        switch (rankId){
            case 0:
                // The unranked tier sets only the name and touches no star group, so the groups
                // keep their previous active state.
                rankName = "初学乍练";
                break;
            case 1:
                rankName = "倔强青铜" + UserDataMgr.getInstance().getRomanNum(grade);
                starGroup1.SetActive(true);
                starGroup2.SetActive(false);
                starGroup3.SetActive(false);
                starGroup4.SetActive(false);
                starGroup5.SetActive(false);
                refreshStar(1);
                break;
            case 2:
                rankName = "秩序白银" + UserDataMgr.getInstance().getRomanNum(grade);
                starGroup1.SetActive(false);
                starGroup2.SetActive(true);
                starGroup3.SetActive(false);
                starGroup4.SetActive(false);
                starGroup5.SetActive(false);
                refreshStar(2);
                break;
            case 3:
                rankName = "荣耀黄金" + UserDataMgr.getInstance().getRomanNum(grade);
                starGroup2.SetActive(true);
                starGroup1.SetActive(false);
                starGroup2.SetActive(true);
                starGroup3.SetActive(false);
                starGroup4.SetActive(false);
                starGroup5.SetActive(false);
                refreshStar(2);
                break;
            case 4:
                rankName = "尊贵铂金" + UserDataMgr.getInstance().getRomanNum(grade);
                starGroup1.SetActive(false);
                starGroup2.SetActive(false);
                starGroup3.SetActive(true);
                starGroup4.SetActive(false);
                starGroup5.SetActive(false);
                refreshStar(3);
                break;
            case 5:
                rankName = "永恒钻石" + UserDataMgr.getInstance().getRomanNum(grade);
                starGroup1.SetActive(false);
                starGroup2.SetActive(false);
                starGroup3.SetActive(false);
                starGroup4.SetActive(true);
                starGroup5.SetActive(false);
                refreshStar(4);
                break;
            case 6:
                rankName = "至尊星耀" + UserDataMgr.getInstance().getRomanNum(grade);
                starGroup1.SetActive(false);
                starGroup2.SetActive(false);
                starGroup3.SetActive(false);
                starGroup4.SetActive(true);
                starGroup5.SetActive(false);
                refreshStar(4);
                break;
            case 7:
                rankName = "水果王者";
                starGroup1.SetActive(false);
                starGroup2.SetActive(false);
                starGroup3.SetActive(false);
                starGroup4.SetActive(false);
                starGroup5.SetActive(true);
                refreshStar(5);
                break;
        }
    }

    /// <summary>
    /// type picks the group and how many children named star1 to starN it walks: 3 for type 1, 4
    /// for type 2 and 5 for types 3 and 4. Star i+1 is lit only when starCount is at least i+1. The
    /// group's first Text child then shows the grade as a Roman numeral.
    /// </summary>
    private void refreshStar(int type){
        if (type == 1){
            for (int i = 0; i < 3; i++){
                if (i + 1 <= starCount){
                    starGroup1.transform.Find("star" + (i + 1)).gameObject.SetActive(true);
                }
                else{
                    starGroup1.transform.Find("star" + (i + 1)).gameObject.SetActive(false);
                }
            }

            starGroup1.transform.GetComponentInChildren<Text>().text = UserDataMgr.getInstance().getRomanNum(grade);
        }else if (type == 2) {
            for (int i = 0; i < 4; i++){
                if (i + 1 <= starCount){
                    starGroup2.transform.Find("star" + (i + 1)).gameObject.SetActive(true);
                }
                else{
                    starGroup2.transform.Find("star" + (i + 1)).gameObject.SetActive(false);
                }
            }

            starGroup2.transform.GetComponentInChildren<Text>().text = UserDataMgr.getInstance().getRomanNum(grade);
        }
        else if (type == 3){
            for (int i = 0; i < 5; i++){
                if (i+1 <= starCount){
                    starGroup3.transform.Find("star"+(i+1)).gameObject.SetActive(true);
                }
                else{
                    starGroup3.transform.Find("star"+(i+1)).gameObject.SetActive(false);
                }
            }
            starGroup3.transform.GetComponentInChildren<Text>().text = UserDataMgr.getInstance().getRomanNum(grade);
        }else if (type == 4){
            for (int i = 0; i < 5; i++){
                if (i+1 <= starCount){
                    starGroup4.transform.Find("star"+(i+1)).gameObject.SetActive(true);
                }
                else{
                    starGroup4.transform.Find("star"+(i+1)).gameObject.SetActive(false);
                }
            }
            starGroup4.transform.GetComponentInChildren<Text>().text = UserDataMgr.getInstance().getRomanNum(grade);
        }
        else{
            // The top group lights no stars; its text shows starCount as a numeral instead of the
            // grade.
            starGroup5.transform.GetComponentInChildren<Text>().text = UserDataMgr.getInstance().getRomanNum(starCount);
        }
    }

    /// <summary>
    /// Holds 0 until the first refresh, then the rewardList entry for the current rankId.
    /// </summary>
    public int getReward(){
        return reward;
    }

    public string getRankName(){
        return rankName;
    }

    public int getStarCount(){
        return starCount;
    }
}
