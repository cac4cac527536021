using UnityEngine;

/// <summary>
/// While enabled, the shelf item's scale pulses, as workerSetting does for its cart items.
/// </summary>
public class itwana : MonoBehaviour
{
    void OnEnable()
    {
        iTween.ScaleTo(gameObject, iTween.Hash("x", 1.2, "y", 1.2, "z", 1.2, "time", 1, "LoopType", "pingPong", "EaseType", "linear"));
    }
}
