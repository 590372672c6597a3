/// <summary>
/// Plain enumerations shared across the program: an axis selector (also used by
/// ResizeParentRequestInterface), result codes for engine interface calls, login progress, the
/// source of a preset, and the connection transport.
/// </summary>
public enum Dimension
{
    x,
    y,
    both
}

public enum EngineInterfaceError
{
    success,
    successIgnored,
    engineInterfaceTerminating,
    outOfRange,
    invalidParameter,
    wrongValueType,
    notImplemented,
    noDelegate,
    unknownGroupID,
    unknownParamID,
    accessDenied,
    unknownGeneral,
    noNetwork,
    noMorePresetPages
}

public enum LoginStatus
{
    loginStatusNoLogin,
    loginStatusLoggedIn,
    loginStatusLoggingIn
}

public enum PresetSource
{
    device,
    userCloud,
    cloudSearch,
    userFile
}

public enum TransportType
{
    uSB,
    wiFi,
    bluetooth,
    bluetoothLE,
    ethernet,
    none
}
