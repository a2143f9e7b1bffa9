/*
 * Loads the list of card rewards from the server, shows it, and filters it by telcom type. Start
 * registers the singleton, sends GetInfoReward and subscribes to extension responses.
 * ShowRewardData turns the GetInfoReward reply into one ItemChangeCard per record under
 * parentChange. OnSelectTypeTelcom then hides every tracked card whose TypeTel differs from the
 * chosen one.
 */
using Sfs2X.Core;
using Sfs2X.Entities.Data;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class RewardController : MonoBehaviour
{
    private static RewardController instance;
    public List<Sprite> listSpriteTel;

    public List<ItemChangeCard> listItemChange;
    public ItemChangeCard prefabItemChange;
    public Transform parentChange;

    public GameObject panelReward;

    public static RewardController Instance { 
        get { return instance; }
        set { instance = value; }
    }


    void Start()
    {
        // Set before any reply is handled, because each card's TypeTel setter reads listSpriteTel
        // through Instance.
        Instance = this;
        // request info reward from server
        GetInforReward();

        // add event listener
        if (SmartFoxConnection.IsInitialized && SmartFoxConnection.Connection.IsConnected)
        {
            // As in the mail controller, the listener is added only when already connected at
            // Start.
            SmartFoxConnection.Connection.AddEventListener(SFSEvent.EXTENSION_RESPONSE, OnExtensionResponse);
        }
    }

    void OnDestroy()
    {
        if (SmartFoxConnection.IsInitialized)
        {
            SmartFoxConnection.Connection.RemoveEventListener(SFSEvent.EXTENSION_RESPONSE, OnExtensionResponse);
        }
    }

    private void OnExtensionResponse(BaseEvent evt)
    {
        string cmd = evt.Params["cmd"] as string;
        SFSObject data = evt.Params["params"] as SFSObject;

        if (cmd == "GetInfoReward")
        {
            ShowRewardData(data);
        }
    }

    public void OpenReward()
    {
        panelReward.SetActive(true);
    }

    public void GetInforReward()
    {
        SFSObject obj = new SFSObject();
        SmartFoxConnection.SendReadyMsg("GetInfoReward", obj);
    }


    public void ShowRewardData(SFSObject _data)
    {
        ISFSArray arr = _data.GetSFSArray("Data");
        // The tracking list starts fresh on each call, so only the cards made in this call are
        // filtered later.
        listItemChange = new List<ItemChangeCard>();
        foreach (SFSObject data in arr)
        {
            ItemChangeCard newItem = Instantiate(prefabItemChange);
            newItem.transform.parent = parentChange;
            newItem.transform.localScale = new Vector3(1, 1, 1);
            // Only z is reset to 0, which keeps x and y where the reparenting left them.
            newItem.transform.localPosition = new Vector3(
                newItem.transform.localPosition.x, newItem.transform.localPosition.y, 0);
            newItem.SetData(data);
            newItem.gameObject.SetActive(true);
            listItemChange.Add(newItem);
        }
    }

    /// <summary>
    /// Comparison is exact and case-sensitive; for example, a string that no card carries hides all
    /// the cards.
    /// </summary>
    public void OnSelectTypeTelcom(string _nameTel)
    {
        foreach (var change in listItemChange)
        {
            if (change.TypeTel.Equals(_nameTel))
            {
                change.gameObject.SetActive(true);
            }
            else
            {
                change.gameObject.SetActive(false);
            }
        }
    }
}
