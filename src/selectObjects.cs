using UnityEngine;

/// <summary>
/// While enabled, a touch casts a ray from the selection camera: an item tagged "pickupthing" sets
/// GameManager.isPicked and a spot tagged "demo" sets GameManager.isDemoPick.
/// </summary>
public class selectObjects : MonoBehaviour
{
    private Camera cam;

    public void getCamera(GameObject gb)
    {
        cam = gb.GetComponent<Camera>();
    }

    void Update()
    {
        if (Input.GetMouseButtonDown(0))
        {
            // Camera.main until a camera is handed over; trashWorker never hands one.
            Camera c = cam ? cam : Camera.main;
            RaycastHit hit;
            if (Physics.Raycast(c.ScreenPointToRay(Input.mousePosition), out hit))
            {
                if (hit.transform.gameObject.tag == "pickupthing")
                {
                    GameManager.isPicked = true;
                }
                if (hit.transform.gameObject.tag == "demo")
                {
                    GameManager.isDemoPick = true;
                }
            }
        }
    }
}
