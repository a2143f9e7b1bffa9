/*
 * Turns a press-and-hold on a UI element into repeated eventSelect calls: one on press, a second
 * after 0.5 s, then one every 0.2 s until release. Pointer enter and exit also set a static flag
 * shared by all instances; the most recent enter or exit across all instances decides its value.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.EventSystems;

public class Aquarium : MonoBehaviour,IPointerDownHandler,IPointerUpHandler,IPointerEnterHandler,IPointerExitHandler
{
    #region prpoperties
    public UnityEngine.Events.UnityEvent eventSelect;
    float timeDelay = 0.2f, timeDelayFirst = 0.5f;
    private Coroutine corSendEvent;
    private bool isSend = false;
    public static bool isBeach = false;
    #endregion
    #region event

    public void OnPointerDown(PointerEventData eventData)
    {
        // Stops any running repeat loop first, so only one loop runs per instance even if a
        // release was missed.
        StopAllCoroutines();
        corSendEvent = StartCoroutine(IESendEvent());
    }
    public void OnPointerUp(PointerEventData eventData)
    {
        // Stopping the coroutine ends the loop at once; resetting isSend covers a loop that is
        // between waits.
        StopAllCoroutines();
        isSend = false;
    }
    #endregion

    #region CORUTINE

    IEnumerator IESendEvent()
    {
        isSend = true;
        eventSelect.Invoke();
        yield return new WaitForSeconds(timeDelayFirst);
        while (isSend)
        {
            eventSelect.Invoke();
            yield return new WaitForSeconds(timeDelay);
        }
    }
    #endregion

    #region EVENT BEACH
    public void OnPointerEnter(PointerEventData eventData)
    {
        isBeach = true;
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        isBeach = false;
    }
    #endregion
}
