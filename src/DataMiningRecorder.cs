/*
 * Counts the visits and the total whole seconds spent while this object exists, under eventName
 * keys in PlayerPrefs that DMController reads later.
 */
using UnityEngine;
using System.Diagnostics;

public class DataMiningRecorder : MonoBehaviour {

    private float timer;
    private int counter;
    private Stopwatch stopwatch;

    public string eventName;

    void Awake()
    {
        stopwatch = new Stopwatch();
        timer = 0;
        counter = 0;
    }

    // Use this for initialization
    void Start()
    {
        InitiateDTM();
    }

    void OnDestroy()
    {
        RecordDTM();
    }

    void OnApplicationQuit()
    {
        RecordDTM();
    }


    private void InitiateDTM()
    {
        stopwatch.Reset();
        stopwatch.Start();

        // Continues from the stored totals, so the counts build up across runs; this visit then
        // adds one.
        if (counter == 0)
        {
            if (PlayerPrefs.HasKey(eventName + "timer"))
            {
                timer = PlayerPrefs.GetFloat(eventName + "timer");
            }

            if (PlayerPrefs.HasKey(eventName + "counter"))
            {
                counter = PlayerPrefs.GetInt(eventName + "counter");
            }
        }

        counter++;

    }

    private void RecordDTM()
    {
        if (stopwatch != null)
        {
            stopwatch.Stop();
            // Whole seconds only: 2999 ms adds 2. Reset once added, so the second of quit and
            // destroy adds nothing.
            timer += stopwatch.ElapsedMilliseconds / 1000;
            stopwatch.Reset();

            // With no stored time and under a second this visit, timer stays 0 and nothing is
            // saved, so that visit's count is not kept.
            if (timer > 0)
            {
                PlayerPrefs.SetFloat(eventName + "timer", timer);
                PlayerPrefs.SetInt(eventName + "counter", counter);
            }
        }
    }


}
