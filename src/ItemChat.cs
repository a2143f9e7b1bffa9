/*
 * Renders one chat-log line in a single Text label, adding rich-text markup for a coloured,
 * enlarged sender prefix; ChatController uses the one-argument form for the local player's
 * messages and the two-argument form for others'.
 */
using UnityEngine;
using UnityEngine.UI;

public class ItemChat : MonoBehaviour
{
    [SerializeField]
    private Text labelMessage;
    [SerializeField]
    private Image imgAvt;
    [SerializeField]
    private GameObject ObjAvt;
    public void SetMessage(string message)
    {
        labelMessage.text = message;
    }
    /// <summary>
    /// This is the only variant that also sets the avatar image.
    /// </summary>
    public void SetMessage(string message, string NameUser, Sprite avt)
    {
        string mess = "<color= #0000a0ff>" + NameUser + ": </color>";
        mess += message;
        labelMessage.text = mess;
        imgAvt.sprite = avt;
    }
    public void SetMessage(string message, string nameUser)
    {
        string mess = "<size=30><color=blue>" + nameUser + ": </color></size>";
        mess += message;
        labelMessage.text = mess;
    }
    public void SetMessageSystem(string message)
    {
        string mess = "<size=30><color=blue>" + message + ": </color></size>";
        labelMessage.text = mess;
    }
}
