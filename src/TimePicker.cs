using System;
using System.Globalization;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A date and time typed as "dd/MM/yyyy HH:mm"; TimeTick is its ticks, 0 when it does not parse.
/// </summary>
public class TimePicker : MonoBehaviour
{
    public InputField inputTime;

    public long TimeTick
    {
        get
        {
            DateTime time;
            if (DateTime.TryParseExact(inputTime.text, "dd/MM/yyyy HH:mm", CultureInfo.InvariantCulture, DateTimeStyles.None, out time))
            {
                return time.Ticks;
            }
            return 0;
        }
    }
}
