using UnityEngine;

/// <summary>
/// Plays the sound effects, one AudioSource per SFXType, while the sound setting is "On".
/// </summary>
public class SFXManager : MonoBehaviour
{
    public static SFXManager instance;

    public enum SFXType
    {
        ButtonClick,
        Kick,
        Gotcha,
    }

    /// <summary>
    /// Indexed by SFXType.
    /// </summary>
    public AudioSource[] sfxAudioSources;

    void Awake()
    {
        instance = this;
    }

    public void SFXPlay(SFXType type)
    {
        if (DataIOUtil.GetSaveDataByString(E.SAVEDATA_TYPE.SOUNDONOFF).Equals("On"))
        {
            sfxAudioSources[(int)type].Play();
        }
    }
}
