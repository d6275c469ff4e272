/*
 * Attribute allowed once per class that records a formatter type, exposed read-only through
 * FormatterType.
 */
using System;

namespace StaticData
{
	[AttributeUsage (AttributeTargets.Class, AllowMultiple = false)]
	public class FormatterAttribute : Attribute
	{
		public FormatterAttribute (Type formatterType)
		{
			FormatterType = formatterType;
		}

		public Type FormatterType { get; private set; }
	}
}
