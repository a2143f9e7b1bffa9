using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The top-up panel: a phone card's type, serial and number go to the server as CharngingCard.
/// </summary>
public class Purchase : MonoBehaviour
{
    public static Purchase Instance;
    public GameObject panelPurchase;
    public InputField inputTypeCard;
    public InputField inputSeriCard;
    public InputField inputNumberCard;

    void Awake()
    {
        Instance = this;
    }

    public void Open()
    {
        panelPurchase.SetActive(true);
    }

    public void OnClickSendCard()
    {
        SFSResponse.SendCharngingCard(inputTypeCard.text, inputSeriCard.text, inputNumberCard.text);
    }
}
