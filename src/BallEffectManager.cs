using UnityEngine;

/// <summary>
/// The in-play ball effects, one object per ball in ShopManager.ballStates order; only the worn
/// ball's effect is on.
/// </summary>
public class BallEffectManager : MonoBehaviour
{
    public static BallEffectManager instance;

    public GameObject[] ballEffectObjs;

    void Awake()
    {
        instance = this;
    }

    public void InitBallEffect(int ballIndex)
    {
        SetBallEffect(ballIndex);
    }

    public void SetBallEffect(int ballIndex)
    {
        for (int i = 0; i < ballEffectObjs.Length; i++)
        {
            ballEffectObjs[i].SetActive(i == ballIndex);
        }
    }
}
