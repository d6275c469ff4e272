/// <summary>
/// 출석 보상 화면에 넘길 상태: 오늘 출석 보상을 아직 보여줘야 하는지와 몇 번째 출석인지.
/// </summary>
public class AttendUIEvent
{
	// true이면 출석 보상 화면을 보여줘야 한다
	public bool isShow;
	public int attendCount;

	public AttendUIEvent()
	{
	}

	public AttendUIEvent(bool isShow, int attendCount)
	{
		this.isShow = isShow;
		this.attendCount = attendCount;
	}
}
