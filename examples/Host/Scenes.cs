using System;
using System.Reflection;
using UnityEngine;
using UnityEngine.SocialPlatforms;

/// <summary>
/// The engine's part for the game's two scenes: it builds each scene's objects and fills their
/// fields the way the scene files would, and runs frames.
/// </summary>
public static class Scenes
{
    public const float FRAME_STEP = 1f / 60f;

    public static string current;

    /// <summary>
    /// Builds the Logo scene, and every scene that the scripts load from then on.
    /// </summary>
    public static void Start()
    {
        EngineLoop.sceneBuilder = Build;
        Build("Logo");
    }

    public static void Build(string scene)
    {
        current = scene;
        if (scene == "Game") BuildGame();
        else BuildLogo();
    }

    /// <summary>
    /// Runs frames for that many seconds.
    /// </summary>
    public static void Wait(float seconds)
    {
        for (int i = 0; i < Math.Round(seconds / FRAME_STEP); i++)
        {
            EngineLoop.Frame(FRAME_STEP);
        }
    }

    private static void BuildLogo()
    {
        LogoSceneChange logo = Add<LogoSceneChange>(field => 0);
        logo.loadingObj.SetActive(false);
        logo.exitPopupTextManager.gameObject.SetActive(false);

        Add<ProfileLoader>(field => 0);
    }

    private static void BuildGame()
    {
        ShopManager shop = Add<ShopManager>(ShopSlots);
        UIManager ui = Add<UIManager>(field => 0);
        ui.loadingObj.SetActive(false);
        Add<SFXManager>(field => Enum.GetValues<SFXManager.SFXType>().Length);
        Add<BallEffectManager>(field => shop.ballStates.Length);
        Add<PopupManager>(field => 0);
        Add<RankingManager>(field => 6);

        GiveLeaderboard();
    }

    /// <summary>
    /// The shop's pages show one object per tab, 4 special items, 4 uniform lockers and 8 ball
    /// lockers; the sprites and animator controllers have one entry per item of the data.
    /// </summary>
    private static int ShopSlots(string field)
    {
        bool isPerItem = field.EndsWith("Sprites") || field.EndsWith("Controllers");
        if (field.Contains("Tap")) return (int)ShopManager.TAP_TYPE.ENUM_LENGTH;
        if (field.StartsWith("special")) return isPerItem ? DataIOUtil.GetSpecialShopDataKeyCount() : 4;
        if (field.StartsWith("ball") || field == "lockerBallImages") return isPerItem ? DataIOUtil.GetBallShopDataKeyCount() : 8;
        return isPerItem ? DataIOUtil.GetCostumeDataKeyCount() : 4;
    }

    /// <summary>
    /// A signed-in player and a few rankers, each with a picture.
    /// </summary>
    private static void GiveLeaderboard()
    {
        string[] names = { "You", "Striker", "Keeper", "Winger", "Captain" };
        long[] values = { 1200, 2500, 1800, 900, 600 };
        for (int i = 0; i < names.Length; i++)
        {
            string id = "player" + i;
            Social.users[id] = new UserProfile { id = id, userName = names[i], image = Picture(i) };
            Social.scores[id] = values[i];
        }
        Social.localUser = Social.users["player0"];
    }

    /// <summary>
    /// A 4 x 4 picture whose pixels all differ.
    /// </summary>
    public static Texture2D Picture(int seed)
    {
        Texture2D picture = new Texture2D(4, 4);
        Color[] pixels = new Color[16];
        for (int i = 0; i < pixels.Length; i++)
        {
            pixels[i] = new Color(i / 16f, seed / 8f, 1f, 1f);
        }
        picture.SetPixels(pixels);
        return picture;
    }

    /// <summary>
    /// Adds the script on a new object, fills its fields, then shows the object, so that it wakes
    /// with its fields set.
    /// </summary>
    private static T Add<T>(Func<string, int> slots) where T : MonoBehaviour
    {
        return (T)Add(typeof(T), typeof(T).Name, slots);
    }

    private static Component Add(Type type, string name, Func<string, int> slots)
    {
        GameObject obj = new GameObject(name);
        obj.SetActive(false);
        Component component = obj.AddComponent(type);
        Fill(component, slots);
        obj.SetActive(true);
        return component;
    }

    /// <summary>
    /// Gives every empty public field of an engine type a new object, and every such array
    /// slots(field name) of them; [HideInInspector] fields stay as the script sets them.
    /// </summary>
    private static void Fill(Component script, Func<string, int> slots)
    {
        foreach (FieldInfo field in script.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance))
        {
            Type type = field.FieldType.IsArray ? field.FieldType.GetElementType() : field.FieldType;
            if (!typeof(UnityEngine.Object).IsAssignableFrom(type) || field.GetValue(script) != null || field.IsDefined(typeof(HideInInspector))) continue;

            if (field.FieldType.IsArray)
            {
                Array array = Array.CreateInstance(type, slots(field.Name));
                for (int i = 0; i < array.Length; i++)
                {
                    array.SetValue(Make(type, field.Name + i), i);
                }
                field.SetValue(script, array);
            }
            else
            {
                field.SetValue(script, Make(type, field.Name));
            }
        }
    }

    /// <summary>
    /// A gotcha object is made hidden, with a ParticleSystem and a ParticleAnimator on it.
    /// </summary>
    private static object Make(Type type, string name)
    {
        if (type == typeof(Sprite)) return Sprite.Create(new Texture2D(1, 1), new Rect(0, 0, 1, 1), new Vector2(0.5f, 0.5f));
        if (type == typeof(RuntimeAnimatorController)) return new RuntimeAnimatorController { name = name };

        if (type != typeof(GameObject)) return Add(type, name, field => 0);

        GameObject obj = new GameObject(name);
        if (name.Contains("Gotcha"))
        {
            obj.SetActive(false);
            obj.AddComponent<ParticleSystem>();
            obj.AddComponent<ParticleAnimator>();
        }
        return obj;
    }
}
