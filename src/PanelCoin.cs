/*
 * Shows the player's coin and diamond totals from UserDataMgr and rewrites them when CoinEvent or
 * DiaEvent fires and whenever the panel is enabled. showTip and hideTip share tipCount, so
 * overlapping toasts keep the text up until the last one ends. showTip1 and play spawn short-lived
 * copies: a rising "+N" label, and up to five Fly icons aimed at the coin or diamond image.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

/// <summary>
/// Coin and diamond counters, toasts and the flying reward icons.
/// </summary>
public class PanelCoin : MonoBehaviour
{
    /// <summary>
    /// Awake overwrites this with the scene's panel, and getInstance then returns that panel.
    /// </summary>
    static PanelCoin _instance = null;
    public static PanelCoin getInstance()
    {
        if (_instance == null)
        {
            _instance = new PanelCoin();
        }
        return _instance;
    }

    public Text text_coin;
    public Text text_dia;
    public Transform img_coin;
    public Transform img_dia;
    public Text text_tip;
    public Text text_tip1;      //"+N" 模板(隐藏)

    int tipCount = 0;           //正在显示的提示数

    void Awake()
    {
        _instance = this;
        // addCoin/addDiamond invoke these events without a null check.
        UserDataMgr.getInstance().CoinEvent += refreshCoin;
        UserDataMgr.getInstance().DiaEvent += refreshDia;
    }

    void OnEnable()
    {
        refreshCoin();
        refreshDia();
    }

    /// <summary>
    /// 短提示, 1.5秒后隐藏
    /// </summary>
    public void showTip(string text)
    {
        text_tip.text = text;
        text_tip.gameObject.SetActive(true);
        // Each toast schedules one hide; only the last pending one hides the text.
        tipCount++;
        Invoke("hideTip", 1.5f);
    }

    void hideTip()
    {
        tipCount--;
        // Two toasts shown 1 s apart: the hide at 1.5 s drops the count to 1 and the text stays
        // up, and the hide at 2.5 s drops it to 0 and hides the second toast.
        if (tipCount <= 0)
        {
            tipCount = 0;
            text_tip.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// 在t的位置飘字 "+N"
    /// </summary>
    public void showTip1(string text, Transform t)
    {
        GameObject go = Instantiate(text_tip1.gameObject);
        // The copy goes under this panel and then takes its world position from t.
        go.transform.SetParent(transform);
        go.SetActive(true);
        go.transform.position = t.position;
        go.GetComponent<Text>().text = text;
        // The label rises 100 local units over 0.6 s, and the copy is destroyed when the tween
        // completes so the clones do not pile up.
        go.transform.DOLocalMoveY(go.transform.localPosition.y + 100, 0.6f).OnComplete(() =>
        {
            Destroy(go);
        });
    }

    /// <summary>
    /// 飞金币(1)/钻石(2)图标, 所有图标合计正好count
    /// </summary>
    public void play(int type, int count, Vector3 startPos)
    {
        if (count <= 0)
        {
            return;
        }
        // Type 2 flies to the diamond image, and any other type flies to the coin image.
        Vector3 target = (type == 2) ? img_dia.position : img_coin.position;
        // Count 12 gives n = 5, each = 2 and last = 12 - 2 * 4 = 4. Count 3 gives three icons with
        // each = 1 and last = 1. n is at least 1 here, so the division never divides by zero.
        int n = Mathf.Min(count, 5);
        int each = count / n;
        // The last icon carries the remainder.
        int last = count - each * (n - 1);
        for (int i = 0; i < n; i++)
        {
            GameObject obj = Instantiate(Resources.Load("prefab/ui/fly", typeof(GameObject)) as GameObject);
            obj.transform.SetParent(transform);
            obj.transform.position = startPos;
            obj.GetComponent<Fly>().flyToPos(type, each, target, Random.Range(-0.3f, 0.3f), 0.5f, (i == n - 1) ? last : 0);
        }
    }

    public void refreshColorWhite()
    {
        text_coin.color = Color.white;
        text_dia.color = Color.white;
    }

    public void refreshColorBlack()
    {
        text_coin.color = Color.black;
        text_dia.color = Color.black;
    }

    void refreshCoin()
    {
        text_coin.text = "" + UserDataMgr.getInstance().coin;
    }

    void refreshDia()
    {
        text_dia.text = "" + UserDataMgr.getInstance().diamond;
    }
}
