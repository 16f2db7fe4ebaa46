using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The main screen: its coin text and the loading object. It starts the shop's data when the Game
/// scene starts.
/// </summary>
public class UIManager : MonoBehaviour
{
    public static UIManager instance;

    public GameObject loadingObj;
    public Text coinText;

    void Awake()
    {
        instance = this;
    }

    void Start()
    {
        ShopManager.instance.InitShopData();
    }

    public void SetCoinText(int coin)
    {
        coinText.text = string.Format("x {0}", coin);
    }
}
