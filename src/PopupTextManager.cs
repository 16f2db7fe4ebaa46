using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The labels of a two-button popup.
/// </summary>
public class PopupTextManager : MonoBehaviour
{
    public Text titleText;
    public Text contentText;
    public Text button1Text;
    public Text button2Text;
}
