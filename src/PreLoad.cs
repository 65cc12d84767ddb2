using UnityEngine;

public class PreLoad : MonoBehaviour
{
    /// <summary>
    /// Hides the loading cover; this component sits on the cover object itself.
    /// </summary>
    public void init()
    {
        gameObject.SetActive(false);
    }
}
