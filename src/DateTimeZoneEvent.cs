using UnityEngine;
using UnityEngine.Events;
/// <summary>
/// 時間変化したタイミングで発火するクラス
/// </summary>
[System.Serializable]
public class DateTimeZoneEvent : UnityEvent
{
}
