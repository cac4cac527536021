using UnityEngine;

/// <summary>
/// Unity lifecycle stubs with no behaviour.
/// </summary>
public class cutScene1 : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }

}
