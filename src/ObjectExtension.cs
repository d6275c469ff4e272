/*
 * Extension methods that turn loosely typed message values into int, float or bool, trying the
 * exact type first, then string parsing, then IConvertible conversion.
 */
using System.Globalization;

namespace System
{
	/// <summary>
	/// 메시지 값(object)을 안전하게 숫자/bool로 바꾼다. null이나 바꿀 수 없는 값은 0, false.
	/// </summary>
	public static class ObjectExtension
	{
		public static int ToIntSafe(this object value)
		{
			if (value == null)
			{
				return 0;
			}
			if (value is int)
			{
				return (int)value;
			}
			if (value is Enum)
			{
				return Convert.ToInt32(value);
			}
			if (value is string)
			{
				int result;
				// Parsing uses the invariant culture with the Integer style, so "1,000" or "3.5"
				// fail to parse and give 0.
				return int.TryParse((string)value, NumberStyles.Integer, CultureInfo.InvariantCulture, out result) ? result : 0;
			}
			// Bools are excluded so true does not become 1; a double 2.5 rounds to 2 by banker's
			// rounding, and a value outside int range throws and gives 0.
			if (value is IConvertible && !(value is bool))
			{
				try
				{
					return Convert.ToInt32(value, CultureInfo.InvariantCulture);
				}
				catch (Exception)
				{
					return 0;
				}
			}
			return 0;
		}

		public static float ToFloatSafe(this object value)
		{
			if (value == null)
			{
				return 0f;
			}
			if (value is float)
			{
				return (float)value;
			}
			if (value is string)
			{
				float result;
				return float.TryParse((string)value, NumberStyles.Float, CultureInfo.InvariantCulture, out result) ? result : 0f;
			}
			if (value is IConvertible && !(value is bool))
			{
				try
				{
					return Convert.ToSingle(value, CultureInfo.InvariantCulture);
				}
				catch (Exception)
				{
					return 0f;
				}
			}
			return 0f;
		}

		public static bool ToBoolSafe(this object value)
		{
			if (value == null)
			{
				return false;
			}
			if (value is bool)
			{
				return (bool)value;
			}
			if (value is string)
			{
				bool result;
				// Only "true" or "false" in any letter case parse, so "1" gives false.
				return bool.TryParse((string)value, out result) && result;
			}
			if (value is IConvertible)
			{
				try
				{
					// Any nonzero number is true, so 0.5 gives true; types such as char that
					// cannot become a double throw and give false.
					return Convert.ToDouble(value, CultureInfo.InvariantCulture) != 0.0;
				}
				catch (Exception)
				{
					return false;
				}
			}
			return false;
		}
	}
}
