/// <summary>
/// The callback definition used to pass commands
/// </summary>
/// <param name="command">command code</param>
/// <param name="arg1">first command parameter</param>
/// <param name="arg2">second command parameter</param>
public delegate void CommandCallbackType(int command, int arg1, float arg2);
