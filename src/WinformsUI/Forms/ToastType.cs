/// <summary>
/// Lists four message kinds, numbered 0 (Information) through 3 (Error).
/// </summary>
public enum ToastType
{
    Information,
    Success,
    Warning,
    Error
}
