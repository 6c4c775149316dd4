/// <summary>
/// Handle kinds Position and Free, with the implicit values 0 and 1.
/// </summary>
public enum MegaHandleType
{
    Position,
    Free
}
