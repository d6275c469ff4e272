namespace StaticData
{
	/// <summary>
	/// IncreaseStatus.value 를 더하는지 (고정값) 비율로 쓰는지. StatusIncrement 는 이 값을 보지 않고 더한다.
	/// </summary>
	public enum IncreaseType
	{
		VALUE = 0,
		RATE = 1,
	}
}
