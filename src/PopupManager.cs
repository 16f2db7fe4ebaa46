using UnityEngine;

/// <summary>
/// Popup state of the Game scene; isBlockBackKey is set while a store purchase runs.
/// </summary>
public class PopupManager : MonoBehaviour
{
    public static PopupManager instance;

    public bool isBlockBackKey = false;

    void Awake()
    {
        instance = this;
    }
}
