/// <summary>
/// Game-wide enums for bonuses, collectible kinds, easing curves, image formats, power-ups, shop
/// selling modes, swipe axes and upgrades. CoinTypes is the only enum with explicit values, so its
/// members cast to those numbers. All the others count from 0 in declaration order, so reordering
/// their members changes any stored or serialized integer values.
/// </summary>
public enum BonusTypes
{
    RollingStart,
    ExtraLife,
    MangoSalad,
    SlowMotion,
}

/// <summary>
/// The power-up members start at 10000, which keeps them apart from the fruit values below.
/// </summary>
public enum CoinTypes
{
    Mango = 1,
    Banana = 2,
    Papaya = 4,
    Pineapple = 10,
    BunchOfBananas = 20,
    Dates = 50,
    PowerUpBurst = 10000,
    PowerUpMagnet = 10001,
    PowerUpShield = 10002,
    PowerUpDouble = 10003,
}

public enum EaseType
{
    bounce,
    InSine,
    InOutSine,
    InOutExpo,
    InOutCirc,
    InQuad,
    OutQuad,
    InOutQuad,
    InOutCubic,
    InOutQuart,
    InQuint,
    OutQuint,
    InOutQuint,
    InBack,
    OutBack,
    InOutBack,
    spring,
    Clerp,
    Lerp,
    Nice,
}

public enum IMGFormat
{
    Tga,
    Jpg,
}

public enum PowerUpTypes
{
    None,
    Shield,
    DoublesCoins,
    Burst,
    Magnet,
}

public enum SellMode
{
    Free,
    BuyableWithInGameCoins,
    BuyableWithRealMoney,
    BuyableAsBundle,
}

public enum SwipeDirection
{
    horizontal,
    vertical,
    none,
}

public enum UpgradeTypes
{
    NewFruits,
    ShieldDuration,
    BananaSplitDuration,
    MagnetDuration,
    BurstDuration,
    SuperRolling,
    PowerUpsProbability,
    ExtraLifeDiscount,
    RollingStartDiscount,
    FruitsDistances,
}
