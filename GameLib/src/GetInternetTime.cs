/*
 * Fetches a time page over HTTP on a component attached to Main's object and logs the date parsed
 * from it. DoGet finds or adds that component and starts getTime. getTime waits for the download
 * and hands the response to splitString. splitString reads name=value tokens, which are separated
 * by semicolons, spaces or line breaks, into date fields and builds a DateTime for the log.
 */
using UnityEngine;
using System.Collections;
public class GetInternetTime : MonoBehaviour
{
    public string timeURL = "http://www.beijing-time.org/time.asp";

    public static void DoGet()
    {
        if (Main.Instance)
        {
            GetInternetTime instance = Main.Instance.GetComponent<GetInternetTime>();
            // The component is added on first use, so later calls reuse it; without Main.Instance
            // nothing starts.
            if (instance == null) instance = Main.Instance.gameObject.AddComponent<GetInternetTime>();
            if(instance != null) instance.StartCoroutine(instance.getTime());
        }
    }
    IEnumerator getTime()
    {
        Debug.Log("Start get web time");
        WWW www = new WWW(timeURL);
        while (!www.isDone)
        {
            Debug.Log("Getting web time");
            // Yielding the WWW suspends until the download ends, so isDone is true afterwards and
            // the loop body runs once.
            yield return www;
            Debug.Log("Finish getting web time and whole xml is :   " + www.text);
            splitString(www);
        }
    }
    public void splitString(WWW www)
    {
        System.String[] data = www.text.Split(new char[] { ';', ' ', '\r', '\n' });
        Debug.Log("Internet Time Got : " + www.text);

        int nYear = 2014, nMonth = 1, nDay = 1, nHour = 0, nMin = 0;
        for (int d = 0; d < data.Length; ++d)
        {
            string[] p = data[d].Split(new char[] { '=' });
            // Tokens without exactly one '=' are skipped; a value that isn't an integer makes
            // Convert.ToInt32 throw.
            if (p.Length != 2) continue;
            switch (p[0])
            {
                case "nyear":
                    nYear = System.Convert.ToInt32(p[1]);
                    break;
                case "nmonth":
                    nMonth = System.Convert.ToInt32(p[1]);
                    break;
                case "nday":
                    nDay = System.Convert.ToInt32(p[1]);
                    break;
                case "nhrs":
                    nHour = System.Convert.ToInt32(p[1]);
                    break;
                case "nmin":
                    nMin = System.Convert.ToInt32(p[1]);
                    break;
                default:
                    break;
            }
        }
        // Fields not found keep their defaults, so an empty response gives 1 January of the
        // default year at midnight; out-of-range values make the constructor throw.
        System.DateTime netDateTime = new System.DateTime(nYear, nMonth, nDay, nHour, nMin, 0);
        Debug.Log("Internet Time Got Parsed: " + netDateTime.ToString());
    }
}
