/*
 * Shows the task list as one cell per config task. Claimable tasks come first, then tasks still in
 * progress, then tasks whose every branch is claimed. sortData rebuilds the three lists from
 * ConfigDataMgr.taskList and the parallel UserDataMgr arrays taskClaimIndexList2 and
 * taskCountList2. addCell creates the cells once on Start, while OnEnable and refresh re-sort and
 * re-init the existing cells in place. Unity calls OnEnable before the first Start, so on first
 * open refreshCell finds no cells and addCell then fills them.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class PanelTask : MonoBehaviour
{
    /// <summary>
    /// 每一个格子
    /// </summary>
    public Transform content;
    public GameObject cellPb;

    /// <summary>
    /// 滚动视窗
    /// </summary>
    public ScrollRect sc;

    /// <summary>
    /// 达成的任务
    /// </summary>
    ArrayList canClaimDataList;

    /// <summary>
    /// 未达成的任务
    /// </summary>
    ArrayList cantClaimDataList;
    /// <summary>
    /// 到底任务
    /// </summary>
    ArrayList downDataList;


    /// <summary>
    /// 格子list
    /// </summary>
    TaskCell[] cellList;

    // Start is called before the first frame update
    void Start()
    {
        addCell();
    }

    private void OnEnable()
    {
        print("PanelTask.OnEnable");
       
        PanelCoin.getInstance().refreshColorWhite();
        this.sortData();
        this.refreshCell();

        // Scrolls back to the top each time the panel opens.
        sc.verticalNormalizedPosition = 1;

    }

    private void sortData()
    {

        this.canClaimDataList = new ArrayList();
        this.cantClaimDataList = new ArrayList();
        this.downDataList = new ArrayList();
        for (int i = 0; i < ConfigDataMgr.getInstance().taskList.Length; i++)
        {
            TaskGroupData data = ConfigDataMgr.getInstance().taskList[i];

            // taskClaimIndexList2 and taskCountList2 are indexed like taskList, so i is the same
            // task in all three.
            int index = UserDataMgr.getInstance().taskClaimIndexList2[i];

            // An index past the last branch means the whole group is done; with 3 branches, index
            // 3 puts the task in downDataList.
            if (index >= data.group.Count)
            {
                downDataList.Add(data);
                continue;
            }
            else
            {
                TaskBranchData data2 = data.group[index];

                // Claimable once progress reaches the current branch's target: a count of 5
                // against a target of 5 qualifies.
                if (UserDataMgr.getInstance().taskCountList2[i] >= data2.count)
                {

                    canClaimDataList.Add(data);
                }
                else
                {
                    this.cantClaimDataList.Add(data);
                }
            }

            
        }
    }


    /// <summary>
    /// 添加格子
    /// </summary>
    private void addCell()
    {
        this.sortData();
        this.cellList = new TaskCell[ConfigDataMgr.getInstance().taskList.Length];
        for (int i = 0; i < cellList.Length; i++)
        {

            // Index i walks the three lists as one sequence in the order canClaim, cantClaim,
            // down; with 2 and 3 entries, i = 6 reads downDataList[1]. The three branches differ
            // only in which list supplies the data.
            if (i < canClaimDataList.Count)
            {
                GameObject gm = GameObject.Instantiate(cellPb);
                gm.transform.SetParent(content);
                // Cells stack downward 200 units apart, starting at -100, so cell 2 sits at y =
                // -500.
                gm.transform.localPosition = new Vector3(0, -100 - 200 * i, 0);
                gm.transform.localScale = new Vector3(1, 1, 1);
                gm.GetComponent<TaskCell>().init(canClaimDataList[i] as TaskGroupData);

            }
            else if (i >= canClaimDataList.Count && i < canClaimDataList.Count + cantClaimDataList.Count)
            {


                GameObject gm = GameObject.Instantiate(cellPb);
                gm.transform.SetParent(content);
                gm.transform.localPosition = new Vector3(0, -100 - 200 * i, 0);
                gm.transform.localScale = new Vector3(1, 1, 1);
                gm.GetComponent<TaskCell>().init(cantClaimDataList[i - canClaimDataList.Count] as TaskGroupData);

            }else 
            {
                GameObject gm = GameObject.Instantiate(cellPb);
                gm.transform.SetParent(content);
                gm.transform.localPosition = new Vector3(0, -100 - 200 * i, 0);
                gm.transform.localScale = new Vector3(1, 1, 1);
                gm.GetComponent<TaskCell>().init(downDataList[i - canClaimDataList.Count-cantClaimDataList.Count] as TaskGroupData);
            
            }


        }
    }

    private void refreshCell()
    {
        // Takes the cells in hierarchy order, which matches the order addCell parented them, so
        // re-sorted data fills them from top to bottom.
        this.cellList = content.GetComponentsInChildren<TaskCell>();

        for (int i = 0; i < this.cellList.Length; i++)
        {
            

            if (i < canClaimDataList.Count)
            {
                cellList[i].init(canClaimDataList[i] as TaskGroupData);
            }else if(i>=canClaimDataList.Count&& i < canClaimDataList.Count + cantClaimDataList.Count)
            {
                cellList[i].init(cantClaimDataList[i - canClaimDataList.Count] as TaskGroupData);
            }
            else
            {
                cellList[i].init(downDataList[i - canClaimDataList.Count - cantClaimDataList.Count] as TaskGroupData);
            }
        }
    }

    /// <summary>
    /// 返回主页
    /// </summary>
    public void onHomeClick()
    {

        AudioSourceManager.getInstance().PlayAudio("click", 1, false);

        this.gameObject.SetActive(false);

        PanelCoin.getInstance().refreshColorBlack();
        // Asks LayerHome to refresh its claim state once the panel has closed.
        LayerHome.getInstance().refreshClaimState();
    }

    public void refresh()
    {
        // Does the same re-sort and re-init as OnEnable, without the scroll reset or the coin bar
        // colour change.
        this.sortData();
        this.refreshCell();
    }
}
