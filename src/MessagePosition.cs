/// <summary>
/// Where MessageManager places a message box on screen.
/// </summary>
public enum MessagePosition
{
    up,
    center,
    down,
}
