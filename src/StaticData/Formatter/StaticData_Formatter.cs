/*
 * Builds a table of named field writers and readers for ActionData and Action, so the shared
 * StaticDataFormatter base can serialize and deserialize these objects field by field. Each static
 * constructor creates a fresh ObjectFormatter and adds one entry per field, pairing a writer that
 * takes the stream and object with a reader that fills that field in place. Plain fields go
 * straight through the stream's own Write and Read. Nested and list fields are handed to
 * ActionDataStream or StateListStream.
 */
using System;
using System.Collections.Generic;
using StaticData.DataStream;

namespace StaticData.Formatter
{
    public class ActionDataFormatter : StaticDataFormatter<ActionData>
    {
        #region Initialize

        /// <summary>
        /// A static constructor runs once, before the class is first used, so the field table is
        /// complete before any ActionData is written or read.
        /// </summary>
        static ActionDataFormatter()
        {
            _objectFormatter = new ObjectFormatter<ActionData>();
            _objectFormatter.Add("ActionId", (s, o) => s.Write(o.ActionId), (s, o) => s.Read(ref o.ActionId));
            _objectFormatter.Add("AnimationFilePath", (s, o) => s.Write(o.AnimationFilePath), (s, o) => s.Read(ref o.AnimationFilePath));
            _objectFormatter.Add("PlayTime", (s, o) => s.Write(o.PlayTime), (s, o) => s.Read(ref o.PlayTime));
            _objectFormatter.Add("NextActionId", (s, o) => s.Write(o.NextActionId), (s, o) => s.Read(ref o.NextActionId));
            // Enum fields are written directly but read back through ReadEnum and then cast to
            // their enum type, unlike the primitive fields, which are read by ref.
            _objectFormatter.Add("Type", (s, o) => s.Write(o.Type), (s, o) => o.Type = (ActionData.ActionType)s.ReadEnum());
            _objectFormatter.Add("Category", (s, o) => s.Write(o.Category), (s, o) => o.Category = (ActionData.CategoryType)s.ReadEnum());
            _objectFormatter.Add("SpeedDependency", (s, o) => s.Write(o.SpeedDependency), (s, o) => o.SpeedDependency = (ActionData.SpeedDependencyType)s.ReadEnum());
            _objectFormatter.Add("AttackPowerRate", (s, o) => s.Write(o.AttackPowerRate), (s, o) => s.Read(ref o.AttackPowerRate));
            _objectFormatter.Add("EnableDirectionChange", (s, o) => s.Write(o.EnableDirectionChange), (s, o) => s.Read(ref o.EnableDirectionChange));
            _objectFormatter.Add("AnimationDrivenMoving", (s, o) => s.Write(o.AnimationDrivenMoving), (s, o) => s.Read(ref o.AnimationDrivenMoving));
            _objectFormatter.Add("LimitAnimationMoving", (s, o) => s.Write(o.LimitAnimationMoving), (s, o) => s.Read(ref o.LimitAnimationMoving));
            _objectFormatter.Add("AnimationDrivenCamera", (s, o) => s.Write(o.AnimationDrivenCamera), (s, o) => s.Read(ref o.AnimationDrivenCamera));
            _objectFormatter.Add("CameraAnimationInfo", (s, o) => ActionDataStream.Write(s, o.CameraAnimationInfo), (s, o) => ActionDataStream.Read(s, ref o.CameraAnimationInfo));
            _objectFormatter.Add("EnableRepeat", (s, o) => s.Write(o.EnableRepeat), (s, o) => s.Read(ref o.EnableRepeat));
            _objectFormatter.Add("PTAttackPowerRate", (s, o) => s.Write(o.PTAttackPowerRate), (s, o) => s.Read(ref o.PTAttackPowerRate));
            _objectFormatter.Add("MTAttackPowerRate", (s, o) => s.Write(o.MTAttackPowerRate), (s, o) => s.Read(ref o.MTAttackPowerRate));
            // The cast to IList<StateBase> selects the StateListStream.Write overload for that
            // interface, while the reader fills o.StateList by ref.
            _objectFormatter.Add("StateList", (s, o) => StateListStream.Write(s, (IList<StateBase>)o.StateList), (s, o) => StateListStream.Read(s, ref o.StateList));
            _objectFormatter.Add("Effects", (s, o) => ActionDataStream.Write(s, o.Effects), (s, o) => ActionDataStream.Read(s, ref o.Effects));
            // The cast to IList<string> selects the stream's string-list Write overload.
            _objectFormatter.Add("EffectPath", (s, o) => s.Write((IList<string>)o.EffectPath), (s, o) => s.Read(ref o.EffectPath));
        }

        #endregion

    }

    public class ActionFormatter : StaticDataFormatter<Action>
    {
        #region Initialize

        static ActionFormatter()
        {
            _objectFormatter = new ObjectFormatter<Action>();
            _objectFormatter.Add("Id", (s, o) => s.Write(o.Id), (s, o) => s.Read(ref o.Id));
            // An Action's list is stored as ActionData elements and is handled by the same
            // ActionDataStream helpers that ActionData uses for its nested fields.
            _objectFormatter.Add("ActionList", (s, o) => ActionDataStream.Write(s, (IList<ActionData>)o.ActionList), (s, o) => ActionDataStream.Read(s, ref o.ActionList));
        }
        #endregion
    }
}
