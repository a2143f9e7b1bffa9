/*
 * Gathers the login entry points and screenshot sharing. OnLoginFace, which FacebookController
 * calls, and OnLoginDevice both pass an identifier and a login type code to SFSConnection.Login.
 * AutoJoinRoom sends the current user's id to the server. ShareScreen saves a screen capture as a
 * PNG in persistent storage and hands it to an Android send intent. ShareFaceBook posts a capture
 * to the Graph me/photos endpoint. Both captures wait until the frame is drawn before reading
 * pixels.
 */
using System.Collections;
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.UI;

using Sfs2X.Entities.Data;
using System;
using Facebook.Unity;

public class LoginManager : MonoBehaviour
{
    public InputField inputIDTest;
    public InputField inputName;
    public static LoginManager instance = null;
    public GameObject btnPlayNow;
    private void Awake()
    {
        instance = this;
    }

    // Đăng nhập facebook
    public void OnLoginFace(string idFace, string nameUser)
    {
        // Type 2 carries the Facebook id together with the display name.
        SFSConnection.instance.Login(idFace, 2, nameUser);
    }
    // Đăng nhập bằng device
    public void OnLoginDevice()
    {
        // Type 1 joins the device identifier with the typed name, so one device with two different
        // names gives two distinct identifiers; the name argument is empty.
        SFSConnection.instance.Login(SystemInfo.deviceUniqueIdentifier + inputName.text, 1, "");
    }
    // Đăng nhập google plus
    public void OnLoginGooglePlus()
    {

    }

    public void AutoJoinRoom()
    {
        SFSObject dataPacket = new SFSObject();
        dataPacket.PutInt("IdUser", Global.userLogin.IdUser);
        SmartFoxConnection.SendReadyMsg("AutoJoinRoom", dataPacket);
    }


    public void ShareScreen()
    {
        StartCoroutine(IEShareScreen());
    }

    // The frame can be read only once it is drawn.
    IEnumerator IEShareScreen()
    {
        yield return new WaitForEndOfFrame();

        Texture2D tex = new Texture2D(Screen.width, Screen.height, TextureFormat.RGB24, true);
        tex.ReadPixels(new Rect(0, 0, Screen.width, Screen.height), 0, 0);
        tex.Apply();
        byte[] pixels = tex.EncodeToPNG();
        // Only the encoded bytes are needed after this, so the texture is released straight away.
        Destroy(tex);
        string destination = Application.persistentDataPath + "/MyImage.png";
        // Writes to a fixed file name, so every share overwrites the previous image.
        System.IO.File.WriteAllBytes(destination, pixels);

        // The Android Intent is built through JNI wrappers, so this path relies on the Android
        // player's Java classes.
        AndroidJavaClass intentClass = new AndroidJavaClass("android.content.Intent");
        AndroidJavaObject intentObject = new AndroidJavaObject("android.content.Intent");
        intentObject.Call<AndroidJavaObject>("setAction", intentClass.GetStatic<string>("ACTION_SEND"));
        AndroidJavaClass unity = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        AndroidJavaObject currentActivity = unity.GetStatic<AndroidJavaObject>("currentActivity");
        // The file goes through the app's FileProvider (Plugins/Android), as a content address the receiver may read.
        AndroidJavaClass uriClass = new AndroidJavaClass("androidx.core.content.FileProvider");
        AndroidJavaObject uriObject = uriClass.CallStatic<AndroidJavaObject>("getUriForFile", currentActivity,
            Application.identifier + ".fileprovider", new AndroidJavaObject("java.io.File", destination));
        // Gives the receiving app read access to the content URI; without it the receiver could
        // not open the file.
        intentObject.Call<AndroidJavaObject>("addFlags", intentClass.GetStatic<int>("FLAG_GRANT_READ_URI_PERMISSION"));
        intentObject.Call<AndroidJavaObject>("putExtra", intentClass.GetStatic<string>("EXTRA_STREAM"), uriObject);
        intentObject.Call<AndroidJavaObject>("setType", "text/plain");
        intentObject.Call<AndroidJavaObject>("putExtra", intentClass.GetStatic<string>("EXTRA_TITLE"), "Color Shoot");
        intentObject.Call<AndroidJavaObject>("putExtra", intentClass.GetStatic<string>("EXTRA_TEXT"), "My Score ");
        // setType replaces the earlier type, so the intent goes out as image/png.
        intentObject.Call<AndroidJavaObject>("setType", "image/png");
        // Starts the activity directly, without wrapping the intent in a chooser.
        currentActivity.Call("startActivity", intentObject);


    }
    public void ShareFaceBook()
    {
        StartCoroutine(TakeScreenshot());
    }

    private System.Collections.IEnumerator TakeScreenshot()
    {
        yield return new WaitForEndOfFrame();

        var width = Screen.width;
        var height = Screen.height;
        var tex = new Texture2D(width, height, TextureFormat.RGB24, false);
        // Read screen contents into the texture
        tex.ReadPixels(new Rect(0, 0, width, height), 0, 0);
        tex.Apply();
        byte[] screenshot = tex.EncodeToPNG();
        Destroy(tex);

        // The form carries the PNG bytes in the image field and a text message, and it is sent as
        // a POST to me/photos.
        var wwwForm = new WWWForm();
        wwwForm.AddBinaryData("image", screenshot, "InteractiveConsole.png");
        wwwForm.AddField("message", "herp derp.  I did a thing!  Did I do this right?");

        FB.API("me/photos", HttpMethod.POST, ShareScreenShotCallback, wwwForm);
    }
    private void ShareScreenShotCallback(IResult result)
    {
    }


}
