/*
 * Shows chat above one seat. Text and emotions each run their own five-second coroutine that shows
 * and then hides its object, so both can be visible at once. A new chat of the same kind first
 * stops the previous coroutine, which restarts the full five seconds instead of letting the older
 * timer hide the new content early.
 */
using DG.Tweening;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using static GameServer;
using static UIManager;

public class UserChat : MonoBehaviour
{
    public GameObject objTextChat;
    public Text txtContent;
    Coroutine corShowTextChat;
    Coroutine corShowEmotionChat;
    public Image emotionChat;
    public void Chat(string mess)
    {
        txtContent.text = "mess";
        if (corShowTextChat != null)
            StopCoroutine(corShowTextChat);
        gameObject.SetActive(true);
        txtContent.text = mess;
        corShowTextChat = StartCoroutine(ShowChatText());
    }   
    public void ChatEmotion(Sprite sprite)
    {
        if (corShowEmotionChat != null)
            StopCoroutine(corShowEmotionChat);
        emotionChat.GetComponent<Image>().sprite = sprite;
        gameObject.SetActive(true);
        corShowEmotionChat = StartCoroutine(ShowChatEmotion());
    }
    IEnumerator ShowChatEmotion()
    {
        emotionChat.gameObject.SetActive(true);
        yield return new WaitForSeconds(5);
        emotionChat.gameObject.SetActive(false);
    }
    IEnumerator ShowChatText()
    {
        objTextChat.SetActive(true);
        yield return new WaitForSeconds(5);
        objTextChat.SetActive(false);
    }
}
