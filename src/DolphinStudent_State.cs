/// <summary>
/// Student state, with Normal as its only value.
/// </summary>
public enum DolphinStudent_State
{
    Normal
}
