/*
 * Mirrors the SoundManager sound and music flags in two toggles, reading them on Start and writing
 * each toggle back on click; also handles logout and opening the purchase screen.
 */
using UnityEngine;
using UnityEngine.UI;

public class SettingController : MonoBehaviour
{
    public Toggle toggleSound, toggleMusic;

    private void Start()
    {
        toggleSound.isOn = SoundManager.Instance.OnSound;
        toggleMusic.isOn = SoundManager.Instance.OnMusic;
    }

    public void OnClickToggleSound()
    {
        SoundManager.Instance.OnSound = toggleSound.isOn;
    }

    public void OnClickToggleMusic()
    {
        SoundManager.Instance.OnMusic = toggleMusic.isOn;
    }

    public void Logout()
    {
        // Plays the close animation, ends the SmartFox session, then loads the login scene.
        GetComponent<Animator>().SetTrigger("Close");
        SmartFoxConnection.Logout();
        Scenes.LoadSeneceLogin();
    }

    public void ShowPurChase()
    {
        Purchase.Instance.Open();
        GetComponent<Animator>().SetTrigger("Close");
    }


}
