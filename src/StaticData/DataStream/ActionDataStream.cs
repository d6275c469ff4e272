/*
 * Writes and reads ActionData lists, camera animation info, FOV keyframes and effect lists on a
 * StaticDataStream as extension-method pairs. Every Write starts with an existence flag, and a
 * null value writes only that flag; the matching Read gets null back from it. Collections then
 * write a count followed by their elements. Each Read must consume values in exactly the order its
 * Write produced them, or every later value in the stream is misread. ActionData elements go
 * through a shared ActionDataFormatter, and the other types are written field by field.
 */
using StaticData.Formatter;
using System.Collections.Generic;

namespace StaticData.DataStream
{
    public static class ActionDataStream
    {
        /// <summary>
        /// One formatter instance shared by all calls; it writes each ActionData as the ordered set
        /// of field formatters registered for that type.
        /// </summary>
        private static StaticDataFormatter<ActionData> _formatter = new ActionDataFormatter();

        public static void Write(this StaticDataStream s, IList<ActionData> o)
        {
            if (o == null)
            {
                s.WriteExists(false);
                return;
            }

            s.WriteExists(true);
            // The count is written with WriteSize here and read back with ReadSize, so the reader
            // can size the array before reading any elements.
            s.WriteSize(o.Count);

            foreach (var item in o)
            {
                _formatter.Serialize(s, item);
            }
        }

        public static void Read(this StaticDataStream s, ref ActionData[] o)
        {
            if (s.ReadExists() == false)
            {
                o = null;
                return;
            }

            var count = s.ReadSize();
            // The array gets exactly the written count, so an empty list comes back as a
            // zero-length array rather than null.
            o = new ActionData[count];
            for (int i = 0; i < count; i++)
            {
                o[i] = _formatter.Deserialize(s);
            }
        }

        public static void Write(this StaticDataStream s, CameraAnimationInfo o)
        {
            s.WriteExists(o != null);
            if (o == null)
            {
                return;
            }

            s.Write(o.cameraAnimationPath);
            // Uses the FovInfo array overload below, so the nested array carries its own existence
            // flag and length.
            s.Write(o.fovInfoList);
            s.Write(o.showFilmScreen);
            s.Write(o.AnimationStartTime);
            s.Write(o.isStage);
            s.Write(o.stageId);
            s.Write(o.waveNpcIndex);
        }

        public static void Read(this StaticDataStream s, ref CameraAnimationInfo o)
        {
            if (s.ReadExists() == false)
            {
                o = null;
                return;
            }

            o = new CameraAnimationInfo();
            s.Read(ref o.cameraAnimationPath);
            s.Read(ref o.fovInfoList);
            s.Read(ref o.showFilmScreen);
            s.Read(ref o.AnimationStartTime);
            s.Read(ref o.isStage);
            s.Read(ref o.stageId);
            s.Read(ref o.waveNpcIndex);
        }

        public static void Write(this StaticDataStream s, CameraAnimationInfo.FovInfo[] o)
        {
            s.WriteExists(o);
            if (o == null)
            {
                return;
            }

            // This array uses WriteLength/ReadLength, not WriteSize/ReadSize like the lists in
            // this file; the reader must use the same pairing.
            s.WriteLength(o.Length);
            foreach (var k in o)
            {
                s.Write(k.time);
                s.Write(k.fov);
            }
        }

        public static void Read(this StaticDataStream s, ref CameraAnimationInfo.FovInfo[] o)
        {
            if (s.ReadExists() == false)
            {
                o = null;
                return;
            }

            var length = s.ReadLength();
            o = new CameraAnimationInfo.FovInfo[length];

            for (int i = 0; i < length; i++)
            {
                // A fresh FovInfo is created for each slot before its time and fov are read into
                // it.
                o[i] = new CameraAnimationInfo.FovInfo();
                s.Read(ref o[i].time);
                s.Read(ref o[i].fov);
            }
        }

        public static void Write(this StaticDataStream s, EffectsData o)
        {
            s.WriteExists(o != null);
            if (o == null)
            {
                return;
            }

            s.Write(o.ApplyAnimationSpeed);
            // EffectsData has two flags: one for the object and a second for its List, which
            // follows ApplyAnimationSpeed. A null List still writes ApplyAnimationSpeed.
            s.WriteExists(o.List != null);
            if (o.List == null)
            {
                return;
            }

            s.WriteSize(o.List.Count);
            foreach (var effect in o.List)
            {
                // Type and DestroyTiming are enums; the reader gets them back through ReadEnum and
                // casts them to their enum types.
                s.Write(effect.Type);
                s.Write(effect.DestroyTiming);
                s.Write(effect.EffectId);
                s.Write(effect.StartTime);
            }
        }

        public static void Read(this StaticDataStream s, ref EffectsData o)
        {
            if (s.ReadExists() == false)
            {
                o = null;
                return;
            }

            o = new EffectsData();

            s.Read(ref o.ApplyAnimationSpeed);

            // A false list flag returns early, so List keeps whatever value a new EffectsData
            // starts with.
            if (s.ReadExists() == false)
            {
                return;
            }

            o.List = new List<Effect>();

            var size = s.ReadSize();
            for (int i = 0; i < size; i++)
            {
                var effect = new Effect();
                effect.Type = (Effect.EffectType)s.ReadEnum();
                effect.DestroyTiming = (Effect.DestroyType)s.ReadEnum();

                s.Read(ref effect.EffectId);
                s.Read(ref effect.StartTime);

                o.List.Add(effect);
            }
        }
    }
}
