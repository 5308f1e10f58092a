/*
 * Simulates battery charge levels. Every eleTime seconds, while the power cabinet's
 * RectifierModule.eleIn is true, it raises eleInAmount by one up to 60. It writes that amount to
 * as many of the four battery texts as the cabinet's BatteryLine has lines, and the rest show 0%.
 * When eleIn is false, the amount drops to 0 without touching the texts. Start also writes random
 * room and battery temperatures if the temperature panel is active.
 */
using UnityEngine;
using UnityEngine.UI;

public class EleInAmount : MonoBehaviour
{

    public Transform powercabinet;
    public float eleInAmount = 10f;
    public float eleInTimer;
    public float eleTime;
    public float randomTemp;
    public int lineCount;
    public Transform temp;
    public Transform batteryTemp;

    public Transform battery1;
    public Transform battery2;
    public Transform battery3;
    public Transform battery4;


    // Use this for initialization
    void Start()
    {
        eleInTimer = 0f;
        // These values replace any set in the Inspector. A timer of 0 makes the first Update run
        // ELeInA at once.
        eleTime = 60f;

        if (temp.parent.gameObject.activeInHierarchy)//默认打开温度
        {
            // Integer Random.Range excludes its maximum, giving 20 to 29 ℃ for the room and 25 to
            // 69 ℃ for the battery.
            temp.GetComponent<Text>().text = Random.Range(20, 30) + "℃";
            batteryTemp.GetComponent<Text>().text =Random.Range (25,70)+"℃";
        }
    }

    // Update is called once per frame
    void Update()
    {
        // Read from child 1's BatteryLine on every frame, so each tick uses the current line
        // count.
        lineCount = powercabinet.transform.GetChild(1).GetComponent<BatteryLine>().line.Count;
        if (eleInTimer > 0)
        {
            eleInTimer -= Time.deltaTime;
        }
        // Clamps overshoot so the equality test below can fire. For example, 0.01 left minus a
        // 0.016 delta gives -0.006, which becomes 0.
        if (eleInTimer < 0)
        {
            eleInTimer = 0;
        }
        // After firing, the timer is reloaded with eleTime, so ticks are eleTime seconds apart (60
        // s by default).
        if (eleInTimer == 0)
        {
            ELeInA();
            eleInTimer = eleTime;
        }
    }


    void ELeInA()
    {
        if (powercabinet.GetComponent<RectifierModule>().eleIn)
        {

            // The increment comes before the texts are written, so starting from 10 the first tick
            // shows 11%. Reaching 60 takes 50 ticks, which is 50 minutes at 60 s each.
            if (eleInAmount < 60)
            {
                eleInAmount = eleInAmount + 1f;
                // A lineCount above 4 matches no branch, so the texts keep their previous values.
                if (lineCount == 0)
                {
                    battery1.GetComponent<Text>().text = "0%";
                    battery2.GetComponent<Text>().text = "0%";
                    battery3.GetComponent<Text>().text = "0%";
                    battery4.GetComponent<Text>().text = "0%";
                }
                else if (lineCount == 1)
                {
                    battery1.GetComponent<Text>().text = eleInAmount + "%";
                    battery2.GetComponent<Text>().text = "0%";
                    battery3.GetComponent<Text>().text = "0%";
                    battery4.GetComponent<Text>().text = "0%";
                }
                else if (lineCount == 2)
                {
                    battery1.GetComponent<Text>().text = eleInAmount + "%";
                    battery2.GetComponent<Text>().text = eleInAmount + "%";
                    battery3.GetComponent<Text>().text = "0%";
                    battery4.GetComponent<Text>().text = "0%";
                }
                else if (lineCount == 3)
                {
                    battery1.GetComponent<Text>().text = eleInAmount + "%";
                    battery2.GetComponent<Text>().text = eleInAmount + "%";
                    battery3.GetComponent<Text>().text = eleInAmount + "%";
                    battery4.GetComponent<Text>().text = "0%";
                }
                else if (lineCount == 4)
                {
                    battery1.GetComponent<Text>().text = eleInAmount + "%";
                    battery2.GetComponent<Text>().text = eleInAmount + "%";
                    battery3.GetComponent<Text>().text = eleInAmount + "%";
                    battery4.GetComponent<Text>().text = eleInAmount + "%";
                }
            }
            else
            {
                // Once the amount reaches 60, the texts are no longer rewritten.
                eleInAmount = 60;
            }

        }
        else
        {
            // Losing eleIn resets the amount, so when charging resumes the first tick shows 1%.
            eleInAmount = 0;
        }
    }
}
