using UnityEngine;

public class cartScript : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }
    /// <summary>
    /// Items tagged "pickupthing" become children of the cart so they move with it, with their
    /// scale reset to 1.
    /// </summary>
    void OnCollisionEnter(Collision col)
    {
        if (col.gameObject.tag == "pickupthing")
        {
            col.gameObject.transform.parent = gameObject.transform;
            col.gameObject.transform.localScale = new Vector3(1, 1, 1);
        }

    }
}
