namespace Utils
{
	/// <summary>
	/// Clamper.getClamped in the call form `value.getClamped(status)`, for plain and secure floats.
	/// </summary>
	public static class ClamperExtension
	{
		public static float getClamped(this float value, Clamper.Status status)
		{
			return Clamper.getClamped(value, status);
		}

		public static float getClamped(this SecureTypeForUnity.SecureFloat value, Clamper.Status status)
		{
			return Clamper.getClamped(value, status);
		}
	}
}
