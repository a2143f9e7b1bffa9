/*
 * Runs the Facebook side of login. Awake starts SDK initialization with the component disabled,
 * and SetInit turns it back on. Each of the three login buttons first stores in InState what
 * should follow the login, then asks for read permissions. LoginCallback forwards to OnLoggedIn
 * once the SDK reports a session. OnLoggedIn queries the Graph "me" endpoint, passes the id and
 * name to LoginManager, and then branches on InState to share or to send an app request.
 * OnHideUnity freezes game time while the SDK hides the game.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine.Networking;
using Facebook.MiniJSON;
using Facebook.Unity;

public class FacebookController : MonoBehaviour
{
    string meQueryString = "me?";
    /// <summary>
    /// Set to 1 by LoginFacebook, 2 by OnShareClicked and 3 by onInviteClick, and read by
    /// OnLoggedIn to pick the follow-up action; nothing resets it, so a later login reuses the last
    /// value.
    /// </summary>
    int InState = 0;

    /// <summary>
    /// Read permissions requested by every LogInWithReadPermissions call in this class.
    /// </summary>
    List<string> QueryString = new List<string>() {
        "public_profile",
        "email",
    };


    static Dictionary<string, string> profile = null;


    private enum LoadingState
    {
        WAITING_FOR_INIT,
        WAITING_FOR_INITIAL_PLAYER_DATA,
        DONE,
    }

    private LoadingState loadingState;

    private void TextDebug( string text)
    {
        Debug.Log(text);
    }

    void Awake()
    {
        enabled = false;
        FB.Init (SetInit, OnHideUnity);
    }

    public void SetInit()
    {
        TextDebug("set init");
        // Unity's overloaded equality makes a destroyed component compare equal to null, so this
        // skips re-enabling an object destroyed before initialization finished.
        if (this != null)
            enabled = true;
    }

    public void OnHideUnity(bool isGameShown)
    {
        TextDebug("OnHideUnity");
        // A timeScale of 0 stops time-scaled updates while the SDK overlay covers the game; 1
        // resumes normal speed.
        if (!isGameShown)
            Time.timeScale = 0;
        else
            Time.timeScale = 1;
    }

    public void LoginFacebook()
    {
        SoundManager.Instance.PlayAudioClickBtn();
        TextDebug("Click login facebook");
        // Only this entry point skips the login dialog when a session already exists; share and
        // invite always call the login request.
        InState = 1; 
        if (!FB.IsLoggedIn)
        {   
            TextDebug("FB.IsLoggedIn = false");         
            FB.LogInWithReadPermissions(QueryString, LoginCallback);
        }
        else{
            TextDebug("FB.IsLoggedIn = true");            
            OnLoggedIn();          
        }  
    }

    public void OnShareClicked()
    {
        SoundManager.Instance.PlayAudioClickBtn();
        InState = 2;
        FB.LogInWithReadPermissions(QueryString, LoginCallback);
    }

    public void onInviteClick()
    {
        SoundManager.Instance.PlayAudioClickBtn();
        InState = 3;
        FB.LogInWithReadPermissions(QueryString, LoginCallback);
    }

    /// <summary>
    /// Has to be started with StartCoroutine; it waits at least 5 seconds before opening the login
    /// request.
    /// </summary>
    public IEnumerator GetUserNameFacebook()
    {
        yield return new WaitForSeconds(5.0f);
        FB.LogInWithReadPermissions(QueryString, LoginCallback);
    }

    void LoginCallback(ILoginResult result)
    {
        // The result object is not inspected; a cancelled or failed login leaves IsLoggedIn false
        // and nothing further happens.
        if (FB.IsLoggedIn)
        {
            OnLoggedIn();
        }
    }
    public void Share()
    {
        Debug.Log("share face");
    }

    public void Invite(){
        FB.AppRequest(
        "Bắn cá giải trí giới thiệu: ",
        title: "Mời Bạn Chơi - Nhận Tiền Lời"
        );
    }

    void NameCallBack(IGraphResult result)
    {
        var res = result.ResultDictionary;
    }

    void FriendCallBack(IGraphResult result)
    {
        foreach (var item in (List<object>)result.ResultDictionary["data"])
        {
            var dictItem = (Dictionary<string, object>)item;
        }

    }

    void OnLoggedIn()
    {
        TextDebug("get data");    
        if(FB.IsLoggedIn)  
        {
            TextDebug("FB.IsLoggedIn = true =>>>>");    
            FB.API ("me?fields=first_name", HttpMethod.GET, NameCallBack);   

            // When there is no error, the raw JSON is parsed with MiniJSON and its id and name go
            // to LoginManager.OnLoginFace, which logs into the game server.
            FB.API(meQueryString, HttpMethod.GET, result =>
            {
                if (string.IsNullOrEmpty(result.Error))
                {
                    IDictionary r = Json.Deserialize(result.RawResult) as IDictionary;       
                    string id = r["id"].ToString();
                    TextDebug("idfacebook = " + id);  
                    Debug.Log("name = " + r["name"].ToString());   
                    LoginManager.instance.OnLoginFace(id, r["name"].ToString());
                }
            });
        }
        else
        {
            TextDebug("FB.IsLoggedIn = false =>>>>");    
        } 

        // This branch runs as soon as the Graph requests above are issued, without waiting for
        // their replies; an InState of 0 triggers no follow-up.
        if(InState == 1)
        {
            FB.API(meQueryString, HttpMethod.GET, result =>
            {
                if (string.IsNullOrEmpty(result.Error))
                { 
                }
            });
        } 
        else if(InState == 2)
        {
            Share();
        } 
        else if(InState == 3)
        {
            Invite();
        }
    }
}
