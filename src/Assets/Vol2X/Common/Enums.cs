/// <summary>
/// These are plain value sets with no behavior, used as typed labels for colors, device and power
/// kinds, line types, scenes and view modes. Every enum except MapScene gives its first member the
/// value 0, which is what an unassigned field of that type holds.
/// </summary>
public enum AreaIconColorType
{
    Red,
    Green,
    Blue,
    Gray
}

public enum AreaIconType
{
    Circle,
    Square,
    Pentagon
}

public enum AreaType
{
    Neighbourhoods,
    UniversityTown
}

public enum BuildItemType
{
    IronTower,
    OuterDoorRoom,
    RoofTop,
    CenterRoom,
    Train,
    ControlRoom,
    TrainStation
}

public enum ChangeType
{
    CtoE,
    EtoC
}

public enum ComCategory
{
    Device,
    PortUnit,
    Tray,
    Power,
    ins
}

public enum ComType
{
    Cabinet,
    Device,
    Board,
    Power,
    ins,
    PWR,
    Cam
}

/// <summary>
/// NONE is 2, not 0, so a DCType field left at its default reads as devices rather than NONE.
/// </summary>
public enum DCType
{
    devices,
    battery,
    NONE
}

public enum Devices
{
    powerC,
    ups,
    powerSource,
    devices,
    battery
}

public enum DevicesCC
{
    devices,
    battery,
    power,
    DeviceCCP
}

public enum DevicesCategory
{
    Devices,
    Power,
    battery
}

public enum DevicesType
{
    power,
    ups,
    powerSource,
    devices,
    architecture
}

public enum ECheckLanFrom
{
    HomeView,
    BuildView,
    DeviceItem,
    CabinetItem,
    BoardItem
}

/// <summary>
/// The leading underscores are needed because in and out are C# keywords and can't be used as bare
/// identifiers.
/// </summary>
public enum FlowType
{
    _any,
    _in,
    _out
}

public enum LanType
{
    PORT,
    TEL,
    ATM,
    FE,
    ANT,
    PWR,
    Cable,
    USB,
    Uu
}

public enum LanViewAlignType
{
    Normal,
    Segments,
    Center
}

public enum Language
{
    Chinese,
    English
}

public enum LightWarningMode
{
    Normal,
    Error
}

public enum MapMode
{
    Home,
    Scene3D,
    Room,
    Room2
}

/// <summary>
/// Numbering starts at 1, so BuildSceneRoom is 2 and outDoor is 3, and the default value 0 matches
/// no named member.
/// </summary>
public enum MapScene
{
    MainScene = 1,
    BuildSceneRoom,
    outDoor
}

public enum PwrDCategory
{
    DevToDev,
    DevToBatt,
    BattToBatt
}

public enum PwrLineType
{
    DC,
    AC,
    UPS,
    PWRSource,
    BatteryDCP,
    BatteryDCN
}

/// <summary>
/// none is 0, so an unset PwrType field reads as none.
/// </summary>
public enum PwrType
{
    none,
    PWRSource,
    PWRUPS,
    PWRAC,
    PWRC,
    PWRT,
    PWRD,
    PWRA,
    PWRF,
    ANTC,
    ANTT,
    PWRDA
}

public enum Scene
{
    railwayStation,
    outMountain
}

public enum SetupDirection
{
    H,
    V
}

public enum battery
{
    BatteryP,
    BatteryN
}

public enum batteryType
{
    DC,
    AC,
    UPS,
    PWRSource,
    PWRC
}

public enum lineType
{
    devices,
    cam
}

public enum pwrtype
{
    Pwrt,
    PwrA,
    PwrD
}

public enum securityAccident
{
    spark,
    fallDown,
    fireOn
}

public enum tranSpeed
{
    slowly,
    middle,
    quickly
}

public enum type
{
    LiveW,
    NaughtW
}

public enum typeCurr
{
    AC,
    DC,
    Floor
}
