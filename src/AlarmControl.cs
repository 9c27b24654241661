using UnityEngine;
using System.Collections;

public class AlarmControl : MonoBehaviour
{
    public delegate void AlarmFinishedDelegate();
    public static event AlarmFinishedDelegate OnAlarmFinished;

    public AudioSource alarm;
    public AudioClip clipAlarm;
    public AudioClip clipTrueEnd;

    /// <summary>
    /// Must stay within the 13 seconds that GameManager waits after starting the alarm.
    /// </summary>
    public float alarmLength = 10.0f;

    public void StartAlarm()
    {
        StartCoroutine(Alarm());
    }

    private IEnumerator Alarm()
    {
        alarm.clip = clipAlarm;
        alarm.loop = true;
        alarm.Play();
        yield return new WaitForSeconds(alarmLength);
        alarm.Stop();
        if (OnAlarmFinished != null)
            OnAlarmFinished();
    }

    /// <summary>
    /// The true ending's alarm sounds until the game quits.
    /// </summary>
    public void StartTrueEnd()
    {
        alarm.clip = clipTrueEnd;
        alarm.loop = true;
        alarm.Play();
    }
}
