using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The level's countdown on timerObj's Text, shown as m:ss. It counts scaled time, so it stands still
/// while timeScale is 0.
/// </summary>
public class timeReverse : MonoBehaviour
{
    private double left;
    private bool running;
    private bool end;

    public void setTime(int minutes, int seconds)
    {
        left = minutes * 60 + seconds;
        end = false;
        show();
    }

    public void start()
    {
        running = true;
    }

    public bool isEnd()
    {
        return end;
    }

    void Update()
    {
        if (running)
        {
            left -= Time.deltaTime;
            if (left <= 0)
            {
                left = 0;
                running = false;
                end = true;
            }
            show();
        }
    }

    void show()
    {
        int s = (int)System.Math.Ceiling(left);
        GetComponent<Text>().text = s / 60 + ":" + (s % 60).ToString("00");
    }
}
