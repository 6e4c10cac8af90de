/*
 * Sends stored viewing statistics to a web endpoint at startup and then opens the main scene. For
 * each name in imageTargets it reads the saved counter and timer and posts them one after another
 * with device, country, IP and time data plus an MD5 check value. It deletes the keys once a post
 * succeeds, so failed ones are sent again on a later run. The main scene loads after every post
 * has finished, whether it succeeded or not.
 */
using System.Collections;
using System.Collections.Generic;
using System.Security.Cryptography;
using UnityEngine;

public class DMController : MonoBehaviour {

    /// <summary>
    /// Names must match the PlayerPrefs prefixes the recorders write, for example a
    /// DataMiningRecorder eventName or "zenroFenAR_" plus a trackable name.
    /// </summary>
    public string[] imageTargets;
    public string addScoreURL;
    private string sendData_url;
    public string appName;
    private string osSystem;
    private string ipNumber;
    private string userDeviceModel;
    private string date;
    private string countryName;
    public string mainSceneToLoad;

    private string currentDTM;

    private string secretKey = "YOUR_SECRET_KEY";

    void Awake()
    {
        osSystem = "Android";
    }

    // Use this for initialization
    void Start()
    {
        if (PlayerPrefs.HasKey("IPADDRESS"))
        {
            ipNumber = PlayerPrefs.GetString("IPADDRESS");
        }
        else
        {
            ipNumber = "UNKNOWN";
        }

        userDeviceModel = SystemInfo.deviceModel;
        // One local timestamp, taken once, is shared by every post of this run.
        date = System.DateTime.Now.ToString("yyyyMMddHHmmss");
        countryName = PlayerPrefs.GetString("CountryName");
        StartCoroutine(StartData());
    }

    IEnumerator StartData()
    {
        foreach (string imageTargetName in imageTargets)
        {
            if (PlayerPrefs.HasKey(imageTargetName + "counter") && PlayerPrefs.HasKey(imageTargetName + "timer"))
            {
                int counter = PlayerPrefs.GetInt(imageTargetName + "counter");
                float timer = PlayerPrefs.GetFloat(imageTargetName + "timer");
                // Entries with no views, or with 3 seconds or less, are skipped and left in
                // PlayerPrefs.
                if (counter > 0 && timer > 3)
                {
                    // Yielding the nested coroutine makes the posts run in sequence.
                    yield return StartCoroutine(PostSession(appName, osSystem, countryName, ipNumber, imageTargetName, timer, counter, userDeviceModel, date, PlayerPrefs.GetInt(imageTargetName + "Shared")));
                }
            }
        }
        yield return null;
        Application.LoadLevel(mainSceneToLoad);
    }

    IEnumerator PostSession(string appName, string osSystem, string countryName, string ipNumber, string imageTargetName, float timer, int counter, string userDeviceModel, string date, int shared)
    {
        string myCounter = counter.ToString();

        // Whole seconds are split into hours, minutes and seconds; 3725 gives 1, 2 and 5,
        // formatted as 01:02:05.
        int hours = (int)timer / 3600;
        string myHours = hours.ToString();
        int minutes = ((int)timer / 60) - (hours * 60);
        string myMinutes = minutes.ToString();
        int seconds = (int)timer - (hours * 3600) - (minutes * 60);
        string mySeconds = seconds.ToString();

        string myTimer = string.Format("{0:00}:{1:00}:{2:00}", hours, minutes, seconds);

        // The hash covers the fields in this order with secretKey last, so changing any field's
        // format or order changes it. The key itself is not put in the URL.
        string hash = md5Functions.Md5Sum(appName + osSystem + countryName + ipNumber + imageTargetName + myTimer + myCounter + userDeviceModel + date + shared + secretKey);

        // Every parameter begins with &, so addScoreURL must already carry a query part for the
        // first one to parse. Counter and Shared are integers and need no escaping.
        string sendData_url = addScoreURL + "&AppName=" + WWW.EscapeURL(appName) +
        "&OS=" + WWW.EscapeURL(osSystem) +
        "&Country=" + WWW.EscapeURL(countryName) +
        "&IP=" + WWW.EscapeURL(ipNumber) +
        "&Marker=" + WWW.EscapeURL(imageTargetName) +
        "&Timer=" + WWW.EscapeURL(myTimer) +
        "&Counter=" + counter +
        "&Device=" + WWW.EscapeURL(userDeviceModel) +
        "&Date=" + WWW.EscapeURL(date) +
        "&Shared=" + shared +
        "&hash=" + hash;


        WWW www = new WWW(sendData_url);

        yield return www;

        if (!string.IsNullOrEmpty(www.error))
        {
            //DTM data not sent, kept for the next attempt
        }
        else
        {
            PlayerPrefs.DeleteKey(imageTargetName + "timer");
            PlayerPrefs.DeleteKey(imageTargetName + "counter");
            PlayerPrefs.DeleteKey(imageTargetName + "Shared");

        }

    }
}
