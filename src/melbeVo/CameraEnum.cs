/*
 * Declares enums for camera styles in RPG mode, camera types, editor and play mode switches, focus
 * notices and NPC facing direction.
 */
namespace melbeVo
{
    /// <summary>
    /// Values are set explicitly from 0 to 4, so casts to and from int keep these numbers.
    /// </summary>
    public enum TowardDirection//方便npc转向
    {
        North = 0,
        South = 1,
        East = 2,
        West = 3,
        None = 4,
    }
    public enum Enum_CamerStyleInRpgMode
    {
        Rpg_NormalMode,//正常模式
        Rpg_InteractableMode,//可交互类型
        Rpg_TargetMode,//有目标模型类型
    }
    public enum Enum_CameraType
    {
        EditableType,
        RpgType,
    }

    public enum Enum_CameraModeChange
    {
        EditorMode,
        PlayMode,
    }

    public enum Enum_FocusOnTranform
    {
        FocusOn,
    }
    
    public enum Enum_CameraFocusNotice
    {
        FocusNotice,
    }
}
