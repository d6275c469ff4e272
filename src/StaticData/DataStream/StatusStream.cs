/*
 * Stores ClassData.Status as its public instance fields, ordered by metadata token and each cast
 * to float, with no existence byte.
 */
using System.Linq;
using System.Reflection;

namespace StaticData.DataStream
{
	/// <summary>
	/// ClassData.Status 는 구조체라 존재 여부 없이 모든 필드(float)를 선언 순서대로 씁니다.
	/// </summary>
	public static class StatusStream
	{
		static readonly FieldInfo[] _fields = typeof(ClassData.Status)
			.GetFields(BindingFlags.Public | BindingFlags.Instance)
			.OrderBy(field => field.MetadataToken)
			.ToArray();

		public static void Write(StaticDataStream s, ClassData.Status o)
		{
			foreach (var field in _fields)
			{
				s.Write((float)field.GetValue(o));
			}
		}

		public static ClassData.Status ReadStatus(StaticDataStream s)
		{
			// Boxed first so that each SetValue changes the same copy, which is then unboxed and
			// returned.
			object status = new ClassData.Status();
			foreach (var field in _fields)
			{
				field.SetValue(status, s.ReadFloat());
			}
			return (ClassData.Status)status;
		}
	}
}
