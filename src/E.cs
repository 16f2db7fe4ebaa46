/// <summary>
/// The game's enums. Each follows the row order of its data table, the shop casts item indices to
/// them, and the migration maps old rows to SAVEDATA_TYPE, so their orders must not change.
/// </summary>
public static class E
{
    public enum SAVEDATA_TYPE
    {
        HIGHSCORE,
        SOUNDONOFF,
        DEAD,
        DEADFRONT,
        DEADBACK,
        DRIBBLE,
        SHOOT,
        KILLBOSS1,
        KILLBOSS2,
        KILLBOSS3,
        KILLBOSS4,
        TUTORIAL,
        HIGHPERFECT,
        RATINGSHOW,
        COIN,
        COSTUMEPRICE,
    }

    /// <summary>
    /// The uniforms, in ShopManager.normalPlayerStates order.
    /// </summary>
    public enum COSTUMEDATA_TYPE
    {
        NORMAL,
        GERMANY,
        ITALY,
        BRAZIL,
        COTE,
        KOREA,
        ARGEN,
        DORT,
        INTER,
        HYUNDAI,
        MEXICO,
    }

    /// <summary>
    /// The special outfits, in ShopManager.specialPlayerStates order.
    /// </summary>
    public enum SPECIALSHOPDATA_TYPE
    {
        MANAGER,
        DEVILEATER,
        SUPERSAIYAN,
        PERGUSON,
    }

    /// <summary>
    /// The balls, in ShopManager.ballStates order.
    /// </summary>
    public enum BALLSHOPDATA_TYPE
    {
        NORMAL,
        WORLDCUP,
        WILSON,
        DRAGONBALL,
        DODGEBALL,
        EYE,
        DONUT,
    }

    public enum TEXTDATA_TYPE
    {
        EXITPOPUPTITLE,
        EXITPOPUPCONTENT,
        ANSWER1,
        ANSWER4,
    }
}
