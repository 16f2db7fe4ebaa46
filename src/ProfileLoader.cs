/*
 * Loads player profiles through Unity's Social API and writes names and pictures into six ranking
 * slots held by RankingManager.instance. LoadProfile either shows a cached slot, keeps a spinner
 * on a slot already loading, or queues a promise factory from CreateLoadUsersDeferred, and
 * StartProfilePromise then runs the queued factories. Per-slot arrays record which slots need a
 * load and which are in flight, and SetNeedProfiles marks them all stale again. When the slot
 * named by WaitRankingBoardProfileImage finishes loading, its sprite is copied to the ranking
 * board and StaticContainer. LoadMyProfile separately fetches the local player's name and picture.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine.SocialPlatforms;
using uPromise;

using Macaron;

public class ProfileLoader : MonoBehaviour
{
    /// <summary>
    /// Set by the latest Awake; DontDestroyOnLoad keeps this object alive across scene loads.
    /// </summary>
    public static ProfileLoader instance;

    /// <summary>
    /// Stays null until LoadMyProfile receives a picture that the pixel sampling finds varied.
    /// </summary>
    [HideInInspector]
    public Sprite myProfileImage;

    /// <summary>
    /// True only while LoadMyProfile waits for its request; it blocks a second request.
    /// </summary>
    [HideInInspector]
    public bool isConnectingMyProfile = false;
    [HideInInspector]
    public string myName = string.Empty;
    /// <summary>
    /// Starts true and becomes false once LoadMyProfile finds a varied picture; nothing here sets
    /// it back to true.
    /// </summary>
    [HideInInspector]
    public bool isDefaultImage = true;

    /// <summary>
    /// Holds factories, not running promises, so no request starts until StartProfilePromise hands
    /// them to Promise.AllSequentially.
    /// </summary>
    [HideInInspector]
    public List<Func<Promise>> promiseList = new List<Func<Promise>>();

    /// <summary>
    /// Caches for each ranking slot, indexed 0 to 5 like the RankingManager slot arrays used below;
    /// an index of 6 or more throws.
    /// </summary>
    private Sprite[] rankerProfileSprites = new Sprite[6];
    private string[] rankerProfileNames = new string[6];
    /// <summary>
    /// True means the slot must be fetched again; it is cleared only when a load returns a first
    /// profile.
    /// </summary>
    private bool[] isNeedProfiles = { true, true, true, true, true, true };
    [HideInInspector]
    public bool[] isConnectingProfiles = new bool[6];

    /// <summary>
    /// -1 means no slot is awaited for the ranking board picture.
    /// </summary>
    private int waitUserIndex = -1;

    void Awake()
    {
        instance = this;
        DontDestroyOnLoad(this);
    }

    /// <summary>
    /// Marks every slot stale, so the next LoadProfile for each slot queues a fresh request even if
    /// that slot was loaded before.
    /// </summary>
    public void SetNeedProfiles()
    {
        for (int i = 0; i < isNeedProfiles.Length; i++)
        {
            isNeedProfiles[i] = true;
        }
    }

    /// <summary>
    /// Builds a factory for one slot. The Deferred is created here, once per factory, and the
    /// Social.LoadUsers callback resolves or rejects it. The factory itself runs only when the
    /// chain started by StartProfilePromise reaches it.
    /// </summary>
    private Func<Promise> CreateLoadUsersDeferred(int userIndex, string userId)
    {
        var deferred = new Deferred<IUserProfile[]>();
        Func<Promise> func = () =>
        {
            // Before the request, the slot is reset to the default sprite and "Loading..." with
            // its spinner shown. It is also marked in flight, so LoadProfile will not queue it
            // again in the meantime.
            isConnectingProfiles[userIndex] = true;
            rankerProfileSprites[userIndex] = RankingManager.instance.defaultProfileSprite;
            rankerProfileNames[userIndex] = "Loading...";
            RankingManager.instance.profileImages[userIndex].sprite = rankerProfileSprites[userIndex];
            RankingManager.instance.idTexts[userIndex].text = rankerProfileNames[userIndex];
            RankingManager.instance.profileImageLoadingObjs[userIndex].SetActive(true);

            // The in-flight flag is cleared in the callback whether or not the answer is usable.
            Social.LoadUsers(new string[] { userId }, (profile) =>
            {
                isConnectingProfiles[userIndex] = false;
                // An empty or null answer rejects the promise, leaving the slot still in need of a
                // load.
                if (profile != null && profile.Length > 0)
                {
                    deferred.Resolve(profile);
                }
                else
                {
                    deferred.Reject();
                }
            });

            // The chained handler runs on resolve. The Fail handler is empty, so after a rejection
            // the slot keeps its spinner and "Loading..." text.
            return deferred.Then(obj =>
            {
                if (obj == null) return null;

                IUserProfile[] profiles = (IUserProfile[])obj;
                // When the first profile is null, the slot keeps showing "Loading..." and its need
                // of a load, and the result passes on unchanged.
                if (profiles == null || profiles[0] == null) return obj;

                // From here the slot counts as loaded, so later LoadProfile calls redraw it from
                // the cache until SetNeedProfiles runs.
                isNeedProfiles[userIndex] = false;
                rankerProfileNames[userIndex] = profiles[0].userName;
                bool isDefaultImage = true;
                // Samples 10 random pixels against the first; if all match, the picture is treated
                // as a blank default and the default sprite stays. A varied picture can still pass
                // by chance. A missing picture counts as blank.
                Color[] color = profiles[0].image == null ? new Color[1] : profiles[0].image.GetPixels();
                Color firstColor = color[0];
                // Example: a 64 by 64 picture gives 4096 colors. Ten random indices in 0 to 4095
                // are compared with color[0], and the first mismatch ends the loop with
                // isDefaultImage false. With the one-entry array used for a missing picture, every
                // index is 0, so the flag stays true.
                for (int i = 0; i < 10; i++)
                {
                    int randomIndex = UnityEngine.Random.Range(0, color.Length);
                    if (firstColor != color[randomIndex])
                    {
                        isDefaultImage = false;
                        break;
                    }
                }
                // Only a varied picture replaces the default sprite set before the request; the
                // new sprite covers the whole texture with a centred pivot.
                if (!isDefaultImage)
                {
                    Texture2D profileTexture = profiles[0].image;
                    Rect rect = new Rect(0, 0, profileTexture.width, profileTexture.height);
                    rankerProfileSprites[userIndex] = Sprite.Create(profileTexture, rect, new Vector2(0.5f, 0.5f));
                }

                // Writes the result to the visible slot and hides its spinner.
                RankingManager.instance.profileImages[userIndex].sprite = rankerProfileSprites[userIndex];
                RankingManager.instance.idTexts[userIndex].text = rankerProfileNames[userIndex];

                Debug.Log("name ==>>>>>>>>>>>>>>> " + rankerProfileNames[userIndex]);

                RankingManager.instance.profileImageLoadingObjs[userIndex].SetActive(false);

                // Only a load that finishes after WaitRankingBoardProfileImage has named this slot
                // copies its sprite. The wait is then cleared, so later loads of the slot do not
                // copy again.
                if (userIndex == waitUserIndex)
                {
                    waitUserIndex = -1;
                    StaticContainer.challengeProfileSprite = rankerProfileSprites[userIndex];
                    RankingManager.instance.rankingBoardProfileImage.sprite = StaticContainer.challengeProfileSprite;
                }

                return obj;
            })
            .Fail(() =>
            {
            });
        };

        return func;
    }

    #region Profile Loder

    /// <summary>
    /// Loads the local player's name and picture at most once: it returns while a request is in
    /// flight or once a name has been stored.
    /// </summary>
    public void LoadMyProfile(string userId)
    {
        Debug.Log("ProfileLoader > start");

        if (isConnectingMyProfile || myName.Length > 0) return;

        isConnectingMyProfile = true;
        Debug.Log("ProfileLoader > connecting...");

        Social.LoadUsers(new string[] { userId }, (profile) =>
        {
            // When the result is null or empty, the name stays unset, so a later call asks again.
            isConnectingMyProfile = false;
            if (profile == null || profile.Length == 0 || profile[0] == null) return;

            Debug.Log("ProfileLoader > userId = " + userId);
            Debug.Log("ProfileLoader > name = " + profile[0].userName);

            // The name is stored before the picture checks, so a player without a picture still
            // counts as loaded and is not requested again.
            myName = profile[0].userName;

            if (null == profile[0].image) return;

            // The same ten-sample check as the slot loads; myProfileImage stays null when every
            // sample matches the first pixel.
            Color[] color = profile[0].image.GetPixels();
            Color firstColor = color[0];
            for (int i = 0; i < 10; i++)
            {
                int randomIndex = UnityEngine.Random.Range(0, color.Length);
                if (firstColor != color[randomIndex])
                {
                    isDefaultImage = false;
                    break;
                }
            }

            if (!isDefaultImage)
            {
                Texture2D profileTexture = profile[0].image;
                Rect rect = new Rect(0, 0, profileTexture.width, profileTexture.height);
                myProfileImage = Sprite.Create(profileTexture, rect, new Vector2(0.5f, 0.5f));
            }
        });
    }

    #endregion

    #region Profile
    /// <summary>
    /// There are three outcomes for a slot. In flight, it only re-shows the spinner; already
    /// loaded, it redraws from the cache; otherwise it queues a factory that does nothing until
    /// StartProfilePromise. Two calls for a stale slot before starting queue two factories.
    /// </summary>
    public void LoadProfile(int userIndex, string userId)
    {
        if (isConnectingProfiles[userIndex])
        {
            RankingManager.instance.profileImageLoadingObjs[userIndex].SetActive(true);
            return;
        }
        if (!isNeedProfiles[userIndex])
        {
            RankingManager.instance.profileImages[userIndex].sprite = rankerProfileSprites[userIndex];
            RankingManager.instance.idTexts[userIndex].text = rankerProfileNames[userIndex];
            RankingManager.instance.profileImageLoadingObjs[userIndex].SetActive(false);
            return;
        }

        promiseList.Add(CreateLoadUsersDeferred(userIndex, userId));
    }

    /// <summary>
    /// Passes a snapshot array of the queued factories to Promise.AllSequentially, then swaps in a
    /// new list so later calls form a new batch. With nothing queued it does nothing.
    /// </summary>
    public void StartProfilePromise()
    {
        if (promiseList.Count > 0)
        {
            Promise.AllSequentially(promiseList.ToArray());
            promiseList = new List<Func<Promise>>();
        }
    }

    /// <summary>
    /// Only records the slot, and a later call replaces an earlier one. The copy happens when that
    /// slot's next load completes; a slot that has already loaded is not copied here.
    /// </summary>
    public void WaitRankingBoardProfileImage(int userIndex)
    {
        waitUserIndex = userIndex;
    }
    #endregion

    #region Coroutines
    /// <summary>
    /// Coroutine form of a single load, fixed to slot 0. It shows the placeholder, waits one frame,
    /// then sends the request. The callback repeats the steps of the promise path without a promise
    /// chain.
    /// </summary>
    IEnumerator CoLoadProfile0(string userId)
    {
        isConnectingProfiles[0] = true;
        rankerProfileSprites[0] = RankingManager.instance.defaultProfileSprite;
        rankerProfileNames[0] = "Loading...";
        RankingManager.instance.profileImages[0].sprite = rankerProfileSprites[0];
        RankingManager.instance.idTexts[0].text = rankerProfileNames[0];
        RankingManager.instance.profileImageLoadingObjs[0].SetActive(true);

        // The one-frame wait lets the placeholder appear before the request is made.
        yield return null;

        // As in the promise form, a null or empty result leaves the slot in need of a load, and a
        // missing picture counts as blank.
        Social.LoadUsers(new string[] { userId }, (profile) =>
        {
            isConnectingProfiles[0] = false;
            if (profile == null || profile.Length == 0 || profile[0] == null) return;
            isNeedProfiles[0] = false;
            rankerProfileNames[0] = profile[0].userName;
            bool isDefaultImage = true;
            Color[] color = profile[0].image == null ? new Color[1] : profile[0].image.GetPixels();
            Color firstColor = color[0];
            for (int i = 0; i < 10; i++)
            {
                int randomIndex = UnityEngine.Random.Range(0, color.Length);
                if (firstColor != color[randomIndex])
                {
                    isDefaultImage = false;
                    break;
                }
            }
            if (!isDefaultImage)
            {
                Texture2D profileTexture = profile[0].image;
                Rect rect = new Rect(0, 0, profileTexture.width, profileTexture.height);
                rankerProfileSprites[0] = Sprite.Create(profileTexture, rect, new Vector2(0.5f, 0.5f));
            }

            RankingManager.instance.profileImages[0].sprite = rankerProfileSprites[0];
            RankingManager.instance.idTexts[0].text = rankerProfileNames[0];

            RankingManager.instance.profileImageLoadingObjs[0].SetActive(false);

            // Copies to the ranking board only when slot 0 is the awaited slot, then clears the
            // wait.
            if (waitUserIndex == 0)
            {
                waitUserIndex = -1;
                StaticContainer.challengeProfileSprite = rankerProfileSprites[0];
                RankingManager.instance.rankingBoardProfileImage.sprite = StaticContainer.challengeProfileSprite;
            }
        });
    }

    /// <summary>
    /// Same steps as CoLoadProfile0, for slot 1; the ranking board takes the slot sprite directly,
    /// which is the same value stored in StaticContainer.
    /// </summary>
    IEnumerator CoLoadProfile1(string userId)
    {
        isConnectingProfiles[1] = true;
        rankerProfileSprites[1] = RankingManager.instance.defaultProfileSprite;
        rankerProfileNames[1] = "Loading...";
        RankingManager.instance.profileImages[1].sprite = rankerProfileSprites[1];
        RankingManager.instance.idTexts[1].text = rankerProfileNames[1];
        RankingManager.instance.profileImageLoadingObjs[1].SetActive(true);

        yield return null;

        Social.LoadUsers(new string[] { userId }, (profile) =>
        {
            isConnectingProfiles[1] = false;
            if (profile == null || profile.Length == 0 || profile[0] == null) return;
            isNeedProfiles[1] = false;
            rankerProfileNames[1] = profile[0].userName;
            bool isDefaultImage = true;
            Color[] color = profile[0].image == null ? new Color[1] : profile[0].image.GetPixels();
            Color firstColor = color[0];
            for (int i = 0; i < 10; i++)
            {
                int randomIndex = UnityEngine.Random.Range(0, color.Length);
                if (firstColor != color[randomIndex])
                {
                    isDefaultImage = false;
                    break;
                }
            }
            if (!isDefaultImage)
            {
                Texture2D profileTexture = profile[0].image;
                Rect rect = new Rect(0, 0, profileTexture.width, profileTexture.height);
                rankerProfileSprites[1] = Sprite.Create(profileTexture, rect, new Vector2(0.5f, 0.5f));
            }

            RankingManager.instance.profileImages[1].sprite = rankerProfileSprites[1];
            RankingManager.instance.idTexts[1].text = rankerProfileNames[1];

            RankingManager.instance.profileImageLoadingObjs[1].SetActive(false);

            if (waitUserIndex == 1)
            {
                waitUserIndex = -1;
                StaticContainer.challengeProfileSprite = rankerProfileSprites[1];
                RankingManager.instance.rankingBoardProfileImage.sprite = rankerProfileSprites[1];
            }
        });
    }

    /// <summary>
    /// Same steps as CoLoadProfile0, for slot 2.
    /// </summary>
    IEnumerator CoLoadProfile2(string userId)
    {
        isConnectingProfiles[2] = true;
        rankerProfileSprites[2] = RankingManager.instance.defaultProfileSprite;
        rankerProfileNames[2] = "Loading...";
        RankingManager.instance.profileImages[2].sprite = rankerProfileSprites[2];
        RankingManager.instance.idTexts[2].text = rankerProfileNames[2];
        RankingManager.instance.profileImageLoadingObjs[2].SetActive(true);

        yield return null;

        Social.LoadUsers(new string[] { userId }, (profile) =>
        {
            isConnectingProfiles[2] = false;
            if (profile == null || profile.Length == 0 || profile[0] == null) return;
            isNeedProfiles[2] = false;
            rankerProfileNames[2] = profile[0].userName;
            bool isDefaultImage = true;
            Color[] color = profile[0].image == null ? new Color[1] : profile[0].image.GetPixels();
            Color firstColor = color[0];
            for (int i = 0; i < 10; i++)
            {
                int randomIndex = UnityEngine.Random.Range(0, color.Length);
                if (firstColor != color[randomIndex])
                {
                    isDefaultImage = false;
                    break;
                }
            }
            if (!isDefaultImage)
            {
                Texture2D profileTexture = profile[0].image;
                Rect rect = new Rect(0, 0, profileTexture.width, profileTexture.height);
                rankerProfileSprites[2] = Sprite.Create(profileTexture, rect, new Vector2(0.5f, 0.5f));
            }

            RankingManager.instance.profileImages[2].sprite = rankerProfileSprites[2];
            RankingManager.instance.idTexts[2].text = rankerProfileNames[2];

            RankingManager.instance.profileImageLoadingObjs[2].SetActive(false);

            if (waitUserIndex == 2)
            {
                waitUserIndex = -1;
                StaticContainer.challengeProfileSprite = rankerProfileSprites[2];
                RankingManager.instance.rankingBoardProfileImage.sprite = rankerProfileSprites[2];
            }
        });
    }

    /// <summary>
    /// Same steps as CoLoadProfile0, for slot 3.
    /// </summary>
    IEnumerator CoLoadProfile3(string userId)
    {
        isConnectingProfiles[3] = true;
        rankerProfileSprites[3] = RankingManager.instance.defaultProfileSprite;
        rankerProfileNames[3] = "Loading...";
        RankingManager.instance.profileImages[3].sprite = rankerProfileSprites[3];
        RankingManager.instance.idTexts[3].text = rankerProfileNames[3];
        RankingManager.instance.profileImageLoadingObjs[3].SetActive(true);

        yield return null;

        Social.LoadUsers(new string[] { userId }, (profile) =>
        {
            isConnectingProfiles[3] = false;
            if (profile == null || profile.Length == 0 || profile[0] == null) return;
            isNeedProfiles[3] = false;
            rankerProfileNames[3] = profile[0].userName;
            bool isDefaultImage = true;
            Color[] color = profile[0].image == null ? new Color[1] : profile[0].image.GetPixels();
            Color firstColor = color[0];
            for (int i = 0; i < 10; i++)
            {
                int randomIndex = UnityEngine.Random.Range(0, color.Length);
                if (firstColor != color[randomIndex])
                {
                    isDefaultImage = false;
                    break;
                }
            }
            if (!isDefaultImage)
            {
                Texture2D profileTexture = profile[0].image;
                Rect rect = new Rect(0, 0, profileTexture.width, profileTexture.height);
                rankerProfileSprites[3] = Sprite.Create(profileTexture, rect, new Vector2(0.5f, 0.5f));
            }

            RankingManager.instance.profileImages[3].sprite = rankerProfileSprites[3];
            RankingManager.instance.idTexts[3].text = rankerProfileNames[3];

            RankingManager.instance.profileImageLoadingObjs[3].SetActive(false);

            if (waitUserIndex == 3)
            {
                waitUserIndex = -1;
                StaticContainer.challengeProfileSprite = rankerProfileSprites[3];
                RankingManager.instance.rankingBoardProfileImage.sprite = rankerProfileSprites[3];
            }
        });
    }

    /// <summary>
    /// Same steps as CoLoadProfile0, for slot 4.
    /// </summary>
    IEnumerator CoLoadProfile4(string userId)
    {
        isConnectingProfiles[4] = true;
        rankerProfileSprites[4] = RankingManager.instance.defaultProfileSprite;
        rankerProfileNames[4] = "Loading...";
        RankingManager.instance.profileImages[4].sprite = rankerProfileSprites[4];
        RankingManager.instance.idTexts[4].text = rankerProfileNames[4];
        RankingManager.instance.profileImageLoadingObjs[4].SetActive(true);

        yield return null;

        Social.LoadUsers(new string[] { userId }, (profile) =>
        {
            isConnectingProfiles[4] = false;
            if (profile == null || profile.Length == 0 || profile[0] == null) return;
            isNeedProfiles[4] = false;
            rankerProfileNames[4] = profile[0].userName;
            bool isDefaultImage = true;
            Color[] color = profile[0].image == null ? new Color[1] : profile[0].image.GetPixels();
            Color firstColor = color[0];
            for (int i = 0; i < 10; i++)
            {
                int randomIndex = UnityEngine.Random.Range(0, color.Length);
                if (firstColor != color[randomIndex])
                {
                    isDefaultImage = false;
                    break;
                }
            }
            if (!isDefaultImage)
            {
                Texture2D profileTexture = profile[0].image;
                Rect rect = new Rect(0, 0, profileTexture.width, profileTexture.height);
                rankerProfileSprites[4] = Sprite.Create(profileTexture, rect, new Vector2(0.5f, 0.5f));
            }

            RankingManager.instance.profileImages[4].sprite = rankerProfileSprites[4];
            RankingManager.instance.idTexts[4].text = rankerProfileNames[4];

            RankingManager.instance.profileImageLoadingObjs[4].SetActive(false);

            if (waitUserIndex == 4)
            {
                waitUserIndex = -1;
                StaticContainer.challengeProfileSprite = rankerProfileSprites[4];
                RankingManager.instance.rankingBoardProfileImage.sprite = rankerProfileSprites[4];
            }
        });
    }

    /// <summary>
    /// Same steps as CoLoadProfile0, for slot 5.
    /// </summary>
    IEnumerator CoLoadProfile5(string userId)
    {
        isConnectingProfiles[5] = true;
        rankerProfileSprites[5] = RankingManager.instance.defaultProfileSprite;
        rankerProfileNames[5] = "Loading...";
        RankingManager.instance.profileImages[5].sprite = rankerProfileSprites[5];
        RankingManager.instance.idTexts[5].text = rankerProfileNames[5];
        RankingManager.instance.profileImageLoadingObjs[5].SetActive(true);

        yield return null;

        Social.LoadUsers(new string[] { userId }, (profile) =>
        {
            isConnectingProfiles[5] = false;
            // A missing user leaves slot 5 marked as needing a load, with its placeholder still
            // showing.
            if (profile == null || profile.Length == 0 || profile[0] == null) return;
            isNeedProfiles[5] = false;
            rankerProfileNames[5] = profile[0].userName;
            bool isDefaultImage = true;
            Color[] color = profile[0].image == null ? new Color[1] : profile[0].image.GetPixels();
            Color firstColor = color[0];
            for (int i = 0; i < 10; i++)
            {
                int randomIndex = UnityEngine.Random.Range(0, color.Length);
                if (firstColor != color[randomIndex])
                {
                    isDefaultImage = false;
                    break;
                }
            }
            if (!isDefaultImage)
            {
                Texture2D profileTexture = profile[0].image;
                Rect rect = new Rect(0, 0, profileTexture.width, profileTexture.height);
                rankerProfileSprites[5] = Sprite.Create(profileTexture, rect, new Vector2(0.5f, 0.5f));
            }

            RankingManager.instance.profileImages[5].sprite = rankerProfileSprites[5];
            RankingManager.instance.idTexts[5].text = rankerProfileNames[5];

            RankingManager.instance.profileImageLoadingObjs[5].SetActive(false);

            // Copies to the ranking board only when slot 5 is the awaited slot.
            if (waitUserIndex == 5)
            {
                waitUserIndex = -1;
                StaticContainer.challengeProfileSprite = rankerProfileSprites[5];
                RankingManager.instance.rankingBoardProfileImage.sprite = rankerProfileSprites[5];
            }
        });
    }
    #endregion
}
