/// <summary>
/// Two-valued direction enum where FORWARD is 0 and BACKWARD is 1.
/// </summary>
public enum Direction { FORWARD, BACKWARD }
