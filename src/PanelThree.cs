/*
 * Closes its panel by deactivating its own GameObject.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using DG.Tweening.Core;

public class PanelThree : MonoBehaviour
{
    public void OnPanelClose()
    {
        this.gameObject.SetActive(false);
    }
}
