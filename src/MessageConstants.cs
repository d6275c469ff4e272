/// <summary>
/// A shared table of string names, grouped by blank lines into UI, lifecycle, state, effect, path,
/// projectile, animation, camera and buff entries. The fields are static readonly rather than
/// const, so they are read at run time and cannot serve as switch case labels or attribute
/// arguments. Several values differ from their field names (ON_DIE holds "OnDieObject",
/// UI_CHANGE_SPRITE holds "SetSprite"), and casing varies ("addEffect", "arenaClearEffect"), so any
/// matching must use the exact value, not the field name.
/// </summary>
public static class MessageConstants
{
    public static readonly string UPDATE_DIFFICULTY_BUTTON_LIST = "UpdateDifficultyButtonList";
    public static readonly string QUEST_DECISION_LIST = "QuestDecisionList";
    public static readonly string UPDATEUI_INVEN_AND_EQUIPMENT_LIST = "UpdateUIInvenAndEquipmentList";
    public static readonly string ON_BUTTON = "OnButton";
    public static readonly string HANDLE_COMMAND = "HandleCommand";
    /// <summary>
    /// The value is "SetSprite", not a form of the field name.
    /// </summary>
    public static readonly string UI_CHANGE_SPRITE = "SetSprite";
    public static readonly string UI_USE_ITEM = "OnUseItem";
    public static readonly string ON_TYPE_BUTTON = "OnClickTypeButton";
    public static readonly string ON_CLICK_ITEMSLOT = "OnClickItemSlot";
    public static readonly string UI_SET_ITEMINFO = "SetItemInfo";
    public static readonly string UI_SET_ITEMSLOTINFO = "SetItemSlotData";
    public static readonly string UI_SET_ITEMINVENINFO = "SetItemInvenInfo";

    public static readonly string INIT = "Init";
    public static readonly string REINIT = "ReInit";
    public static readonly string TERMINATE = "Terminate";
    public static readonly string START_ACTION = "StartAction";
    public static readonly string START_SKILL = "StartSkill";
    public static readonly string SET_ACTIONGROUP_MESSAGE = "SetActionGroupMessage";

    public static readonly string CLEAR_STATE = "ClearState";
    public static readonly string ADD_STATE = "AddState";
    public static readonly string ACTION_CHANGED = "ActionChanged";

    public static readonly string REMOVE_STATE = "RemoveState";
    public static readonly string REMOVE_STATE_ALL = "RemoveStateAll";
    public static readonly string REMOVE_BUFF = "RemoveBuff";
    public static readonly string ACTIVATEAI = "ActivateAI";
    public static readonly string ACTIVATE_ENEMY = "ActivateEnemy";
    public static readonly string DEACTIVATEAI = "DeactivateAI";
    /// <summary>
    /// Holds "OnDieObject", not "OnDie".
    /// </summary>
    public static readonly string ON_DIE = "OnDieObject";

    /// <summary>
    /// These three values start with a lowercase letter, unlike most entries.
    /// </summary>
    public static readonly string ADD_EFFECT = "addEffect";
    public static readonly string SET_EQUIPMENT_EFFECT = "setEquipmentEffect";
    public static readonly string REMOVE_EQUIPMENT_EFFECT = "removeEquipmentEffect";

    public static readonly string TURN_ON_PATH = "TurnOnPath";
    public static readonly string TURN_OFF_PATH = "TurnOffPath";

    public static readonly string SET_EX_VALUE = "SetExValue";
    public static readonly string SET_EX_FOG = "SetExFog";

    public static readonly string FREEZE_OBJECT = "FreezeObject";
    public static readonly string ON_FREEZE_OBJECT = "OnFreezeObject";

    public static readonly string ON_HIT_BY_PROJECTILE = "OnHitByProjectile";

    public static readonly string ON_CREATE_PROJECTILE = "OnCreateProjectile";
    public static readonly string ON_REMOVE_PROJECTILE = "OnRemoveProjectile";
    public static readonly string ON_ATTACH_VISUAL_EFFECT_TO_PROJECTILE = "AttachVisualEffectToProjectile";

    public static readonly string PLAY_ANIM = "PlayAnim";
    public static readonly string PLAY_ANIM_WITH_SPEED = "PlayAnimWithSpeed";
    public static readonly string SET_ANIM_SPEED = "SetAnimSpeed";

    public static readonly string OPEN = "Open";
    public static readonly string CLOSE = "Close";

    public static readonly string SET_CAMERA_ROTATION = "SetCameraRotation";

    public static readonly string ON_BOSS_CLEAR = "OnBossClear";
    public static readonly string ARENA_CLEAR_EFFECT = "arenaClearEffect";

    /// <summary>
    /// From here on, most values look like data names rather than actions, but they are plain
    /// strings like the rest and carry no behavior of their own.
    /// </summary>
    public static readonly string ADD_BUFF = "AddBuff";
    public static readonly string BUFF_DATA = "BuffData";
    public static readonly string BUFF_LEVEL = "BuffLevel";
    public static readonly string ACTION_ID = "ActionId";
    public static readonly string OWNER = "Owner";
    public static readonly string SKILL_INFO_LEVEL = "SkillInfoPerLevel";

}
