/*
 * Plain helper class, not a component, holding reusable UI animations: iTween moves, a money
 * counter that ticks toward a new total, alpha fades on Images, and a timed show and hide. The
 * coroutine methods only run when a caller passes them to StartCoroutine on some MonoBehaviour, as
 * EffectChangeValueMoney does with the one it is given.
 */
using System;
using System.Collections;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class EffectSimple
{
    private const float timeDelayBeforeChangeAlpha = 0.5f;

    private const float speedDelayWhenChangingAlpha = 0.02f;

    private const float speedChangeAlpha = 0.1f;

    public void MoveUp(GameObject obj)
    {
        // Moves the object 50 units up over 2 s at constant speed.
        iTween.MoveBy(obj, iTween.Hash(new object[]
        {
            "y",
            50,
            "time",
            2,
            "easetype",
            "linear"
        }));
    }

    public void MoveToLinear(GameObject obj, Vector3 positionEnd)
    {
        iTween.MoveTo(obj, iTween.Hash(new object[]
        {
            "position",
            positionEnd,
            "time",
            2,
            "easetype",
            "linear"
        }));
    }

    public void MoveToOldPosition(GameObject obj, Vector3 oldPostion)
    {
        // Quick 0.3 s ease-out return to the given position.
        iTween.MoveTo(obj, iTween.Hash(new object[]
        {
            "position",
            oldPostion,
            "time",
            0.3f,
            "easetype",
            iTween.EaseType.easeOutQuad
        }));
    }

    public void EffectChangeValueMoney(bool increase, Text txt, long valueAdd, MonoBehaviour mono)
    {
        // Reads the current amount back from the label with the dots removed, so "1.250.000"
        // parses as 1250000; any other non-digit makes long.Parse throw.
        mono.StartCoroutine(this.EffectChangeMoney(increase, txt, long.Parse(txt.text.Replace(".", "")), valueAdd));
    }

    public IEnumerator EffectChangeMoney(bool increase, Text txt, long valueBegin, long valueAdd)
    {
        long valueText = valueBegin;
        // The steps grow: tick i adds moneyStep * i. With valueAdd 3000, moneyStep is 10, and the
        // 19 ticks add 10, 20 … 190 for a total of 1900. Below 300, the integer division makes the
        // step 0, so the label only jumps at the end.
        long moneyStep = valueAdd / 300L;
        int i = 1;

        // 19 ticks of 0.04 s is about 0.76 s of counting.
        while (i < 20)
        {
            long valuePlus = moneyStep * i;
            if (increase)
            {
                valueText += valuePlus;
            }
            else
            {
                valueText -= valuePlus;
            }
            txt.text = Utility.ConvertMoneyFormat(valueText);
            yield return new WaitForSeconds(0.04f);
            i++;
        }
        // The final value is computed from valueBegin, not the running valueText, so the label
        // always ends on exactly begin ± valueAdd.
        if (increase)
        {
            valueBegin += valueAdd;
        }
        else
        {
            valueBegin -= valueAdd;
        }
        txt.text = Utility.ConvertMoneyFormat(valueBegin);
    }

    public IEnumerator EffectIncreaseAlpha(Image img)
    {
        yield return new WaitForSeconds(0.5f);
        Color color = img.color;
        float alpha = 0f;
        color.a = alpha;
        img.color = color;
        // Reads the alpha back from the image and stops once it reaches 1; the final assignment
        // also forces the RGB channels to white.
        while (img.color.a < 1f)
        {
            alpha += 0.1f;
            color.a = alpha;
            img.color = color;
            yield return new WaitForSeconds(0.02f);
        }
        img.color = new Color(1f, 1f, 1f, 1f);
    }

    public IEnumerator EffectReduceAlpha(Image img)
    {
        yield return new WaitForSeconds(0.5f);
        Color color = img.color;
        float alpha = 1f;
        color.a = alpha;
        img.color = color;
        // Mirror of the fade-in: stops once alpha is no longer above 0, then forces transparent
        // white.
        while (img.color.a > 0f)
        {
            alpha -= 0.1f;
            color.a = alpha;
            img.color = color;
            yield return new WaitForSeconds(0.02f);
        }
        img.color = new Color(1f, 1f, 1f, 0f);
    }

    public IEnumerator ChangeEnableObject(GameObject obj)
    {
        // The object is visible from 3.2 s to 8 s after the coroutine starts.
        yield return new WaitForSeconds(3.2f);
        obj.SetActive(true);
        yield return new WaitForSeconds(4.8f);
        obj.SetActive(false);
    }
}
