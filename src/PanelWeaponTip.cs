using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using DG.Tweening.Core;

/// <summary>
/// An empty MonoBehaviour that declares no fields or methods, so attaching it adds no behaviour.
/// </summary>
public class PanelWeaponTip : MonoBehaviour
{
}
