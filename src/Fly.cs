/*
 * Flies a coin or diamond icon along a curved path and credits the user when it lands. flyToPos
 * picks the icon by type, builds a middle point from the two offsets, and tweens the Rigidbody
 * through three points over 1.5 s. On completion it adds last, or count when last is 0, to coins
 * for type 1 or diamonds for type 2, then destroys the object.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;

public class Fly : MonoBehaviour
{
    #region 弧线动画用

    public Sprite[] iconList;        //图标列表   0-金币 1-钻石
    public Image icon;

    Vector3 pos1;
    Vector3 pos2;
    Vector3 pos3;
    Vector3[] posList;
    Tweener tw;

    #endregion

    /// <summary>
    /// 首先确定起始位置pos1 和目标位置 pos3
    /// 根据偏移量计算中间点
    /// 赋值 pos2
    /// 
    /// 添加移动动画 （基于三个坐标点的弧线路径）
    /// </summary>
    public void flyToPos(int type, int count, Vector3 targetPos, float offsetx, float offsety, int last)
    {
        // Any other type keeps the current sprite and credits nothing at the end.
        switch (type)
        {
            case 1:
                icon.overrideSprite = iconList[0];
                break;
            case 2:
                icon.overrideSprite = iconList[1];
                break;
        }

        transform.GetComponent<RectTransform>().localScale = new Vector3(1, 1, 1);
        pos1 = transform.position;
        pos3 = targetPos;
        // The middle point is pos1 plus offsety times the start-to-target vector plus offsetx
        // times that vector turned 90 degrees; pos1 (0,0), pos3 (10,0), offsetx 0.3, offsety 0.5
        // give pos2 (5,3).
        float ny = (pos3.x - pos1.x) * offsetx + pos1.y + (pos3.y - pos1.y) * (offsety);
        float nx = pos1.x + (pos3.x - pos1.x) * (offsety) - (pos3.y - pos1.y) * offsetx;

        pos2 = new Vector3(nx, ny, 0);

        posList = new Vector3[] { pos1, pos2, pos3 };

        // CatmullRom passes through all three points; TopDown2D mode with path resolution 10.
        GetComponent<Rigidbody>().DOPath(posList, 1.5f, PathType.CatmullRom, PathMode.TopDown2D, 10).OnComplete(() =>
        {
            switch (type)
            {
                case 1:
                    if (last != 0)
                    {
                        UserDataMgr.getInstance().addCoin(last);
                    }
                    else
                    {
                        UserDataMgr.getInstance().addCoin(count);
                    }

                    break;
                case 2:

                    if (last != 0)
                    {
                        UserDataMgr.getInstance().addDiamond(last);
                    }
                    else
                    {
                        UserDataMgr.getInstance().addDiamond(count);
                    }
                    break;
            }

            Destroy(this.gameObject);
        });
    }
}
