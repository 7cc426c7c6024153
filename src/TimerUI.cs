/*
 * Shows a seconds count as minutes:seconds on a TextMesh, and once ten or fewer seconds remain,
 * the TimerFlash coroutine toggles the text between white and red every quarter second.
 */
using System.Collections;

using UnityEngine;

public class TimerUI : MonoBehaviour
{
    public static TimerUI Instance;

    private TextMesh TimeUI;
    private bool TimeFlash;

    private void Awake()
    {
        Instance = this;
        TimeFlash=false;

        TimeUI = GetComponent<TextMesh>();
        StartCoroutine("TimerFlash");
    }

    public void UpdateTime(int _seconds)
    {
        TimeFlash=_seconds <= 10;
        // Integer division drops the remainder, so 125 seconds shows as 2:05.
        string MinStr=Mathf.Floor(_seconds/60).ToString();
        string SecStr=(_seconds%60).ToString("00");
        TimeUI.text=MinStr+":"+SecStr;

        TimeUI.color=Color.white;
    }

    private IEnumerator TimerFlash()
    {
        while(true)
        {
            if(TimeFlash)
            {
                TimeUI.color=TimeUI.color==Color.white?Color.red:Color.white;
            }
            yield return new WaitForSeconds(0.25f);
        }
    }
}
