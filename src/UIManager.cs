/// <summary>
/// UI 공통 이름. 팝업과 시스템 메시지는 모두 이 이름의 패널 아래에 붙는다.
/// </summary>
public static class UIManager
{
	public const string RootPanelName = "Root Panel";
}
