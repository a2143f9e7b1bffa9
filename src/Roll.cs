/*
 * Drives a prize wheel. When coin_con is 1, onClickRoll draws a number, plays the Standard
 * animation and the slow sound, and starts Slow. Slow picks a prize coroutine by range, and each
 * prize coroutine plays its animation, ticks Roll_1 once per level and ends in result, which opens
 * panel_result. For any other coin_con value the click shows Roll_condition instead, and
 * onClickConditionOK hides it.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class Roll : MonoBehaviour {
    public AudioClip Roll_Standard;
    public AudioClip Roll_Slow;
    public AudioClip Roll_1;
    int Roll_random;
    int max = 100;
    int coin_con = 2;
    public GameObject Roll_condition;
    public GameObject panel_result;

    // Use this for initialization
    void Start() {

    }

    // Update is called once per frame
    void Update() {

    }


    void onClickRoll() {

        if (coin_con == 1) {
            // Random.Range with integer bounds excludes max, so Roll_random runs from 0 to 99.
            Roll_random = Random.Range(0, max);
            Debug.Log(Roll_random);

            GetComponent<Animation>().Play("Standard");
            // Each sound plays at the position of the scene object named Quay_dze, which is looked
            // up by name every time.
            AudioSource.PlayClipAtPoint(Roll_Slow, GameObject.Find("Quay_dze").transform.position);
            StartCoroutine(Slow());
        } else {
            Roll_condition.SetActive(true);
        }

    }


    void onClickConditionOK() {
        Roll_condition.SetActive(false);
    }

    IEnumerator Slow() {
        yield return new WaitForSeconds(3f);
        GetComponent<Animation>().Play("Slow");
        // Thresholds give 51% for 100, 20% for 200, 10% for 500, 8% for 1000 and 11% for 2000.
        if (Roll_random <= 50) {
            StartCoroutine(C100());
        } else if (Roll_random <= 70) {
            StartCoroutine(C200());

        } else if (Roll_random <= 80) {
            // For example, a Roll_random of 75 fails the first two checks and lands here, giving
            // the 500 prize.
            StartCoroutine(C500());
        } else if (Roll_random <= 88) {
            StartCoroutine(C1000());
        } else {
            StartCoroutine(C2000());
        }
    }

    /// <summary>
    /// Each prize coroutine waits 2 s, then plays the animation named after its prize. It ticks
    /// Roll_1 once for 100, twice for 200 and 500, three times for 1000 and four times for 2000,
    /// with the ticks one second apart.
    /// </summary>
    IEnumerator C100() {
        yield return new WaitForSeconds(2f);
        GetComponent<Animation>().Play("100");
        AudioSource.PlayClipAtPoint(Roll_1, GameObject.Find("Quay_dze").transform.position);
        StartCoroutine(result());
    }

    IEnumerator C200() {
        yield return new WaitForSeconds(2f);
        GetComponent<Animation>().Play("200");
        AudioSource.PlayClipAtPoint(Roll_1, GameObject.Find("Quay_dze").transform.position);
        yield return new WaitForSeconds(1f);
        AudioSource.PlayClipAtPoint(Roll_1, GameObject.Find("Quay_dze").transform.position);
        StartCoroutine(result());

    }

    IEnumerator C500() {
        yield return new WaitForSeconds(2f);
        GetComponent<Animation>().Play("500");
        AudioSource.PlayClipAtPoint(Roll_1, GameObject.Find("Quay_dze").transform.position);
        yield return new WaitForSeconds(1f);
        AudioSource.PlayClipAtPoint(Roll_1, GameObject.Find("Quay_dze").transform.position);
        StartCoroutine(result());
    }

    IEnumerator C1000() {
        yield return new WaitForSeconds(2f);
        GetComponent<Animation>().Play("1000");
        AudioSource.PlayClipAtPoint(Roll_1, GameObject.Find("Quay_dze").transform.position);
        yield return new WaitForSeconds(1f);
        AudioSource.PlayClipAtPoint(Roll_1, GameObject.Find("Quay_dze").transform.position);
        yield return new WaitForSeconds(1f);
        AudioSource.PlayClipAtPoint(Roll_1, GameObject.Find("Quay_dze").transform.position);
        StartCoroutine(result());
    }

    /// <summary>
    /// This is the longest path: 3 s in Slow, 2 s here, three 1 s gaps and 2 s in result, so the
    /// panel opens 10 s after the click; for the 100 prize it opens after 7 s.
    /// </summary>
    IEnumerator C2000() {
        yield return new WaitForSeconds(2f);
        GetComponent<Animation>().Play("2000");
        AudioSource.PlayClipAtPoint(Roll_1, GameObject.Find("Quay_dze").transform.position);
        yield return new WaitForSeconds(1f);
        AudioSource.PlayClipAtPoint(Roll_1, GameObject.Find("Quay_dze").transform.position);
        yield return new WaitForSeconds(1f);
        AudioSource.PlayClipAtPoint(Roll_1, GameObject.Find("Quay_dze").transform.position);
        yield return new WaitForSeconds(1f);
        AudioSource.PlayClipAtPoint(Roll_1, GameObject.Find("Quay_dze").transform.position);
        StartCoroutine(result());
    }


    /// <summary>
    /// Every prize path ends here, and this only shows panel_result after a 2 s wait.
    /// </summary>
    IEnumerator result() {
        yield return new WaitForSeconds(2f);
        panel_result.SetActive(true);
    }




}
