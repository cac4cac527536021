using UnityEngine;

/// <summary>
/// While enabled, the item's colour pulses toward yellow so that it stands out; disabling it, once the
/// item is picked, gives the colour back.
/// </summary>
public class fadeColor : MonoBehaviour
{
    private Color color;

    void OnEnable()
    {
        color = GetComponent<MeshRenderer>().material.color;
    }

    void Update()
    {
        GetComponent<MeshRenderer>().material.color = Color.Lerp(color, Color.yellow, Mathf.PingPong(Time.time, 1));
    }

    void OnDisable()
    {
        GetComponent<MeshRenderer>().material.color = color;
    }
}
