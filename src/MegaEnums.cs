/// <summary>
/// Enums for spline, loft, hose and rope settings: axes, follow and walk modes, hose smoothing and
/// cross-section, loft easing, rule and UV origin choices, repeat modes, rope solver and rope
/// kinds, and mesh shape styles. They all use implicit values counting from 0, so their order fixes
/// any stored integers.
/// </summary>
public enum MegaAxis
{
    X,
    Y,
    Z,
}

/// <summary>
/// MegaFollowMode and MegaWalkMode declare the same two members in the same order.
/// </summary>
public enum MegaFollowMode
{
    Alpha,
    Distance,
}

public enum MegaHoseSmooth
{
    SMOOTHALL,
    SMOOTHNONE,
    SMOOTHSIDES,
    SMOOTHSEGS,
}

public enum MegaHoseType
{
    Round,
    Rectangle,
    DSection,
}

public enum MegaLoftEaseType
{
    Sine,
    Expo,
    Circ,
    Quad,
    Cubic,
    Quart,
    Quint,
    Back,
    Square,
    Lerp,
}

public enum MegaLoftRuleType
{
    Start,
    End,
    Filler,
    Regular,
    Placed,
}

public enum MegaLoftType
{
    Simple,
    Complex,
    Clone,
    CloneRules,
    CloneSimple,
    CloneSpline,
    CloneSplineRules,
    CloneSplineSimple,
    Scatter,
    ScatterSimple,
    ScatterSpline,
}

public enum MegaLoftUVOrigin
{
    SplineStart,
    LoftStart,
}

public enum MegaRepeatMode
{
    Loop,
    Clamp,
    PingPong,
}

public enum MegaRopeSolverType
{
    Euler,
    Verlet,
}

public enum MegaRopeType
{
    Rope,
    Chain,
    Hose,
    Object,
}

public enum MegaWalkMode
{
    Alpha,
    Distance,
}

public enum MeshShapeType
{
    Fill,
    Tube,
    Box,
    Ribbon,
}
