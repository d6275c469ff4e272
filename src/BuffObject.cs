using StaticData;

/// <summary>
/// One buff running on an object: its data, level, how long it lasts and how long it has run.
/// Its states are held by the owner's StateController under GetUniqueId().
/// </summary>
public class BuffObject
{
	public string buffId;
	public int buffLevel;
	public BuffData buffData;
	// 0 이하면 지울 때까지 계속된다
	public float duration;
	public float elapsedTime;

	public BuffObject(BuffData buffData, int buffLevel, float duration)
	{
		this.buffData = buffData;
		this.buffId = buffData.Id;
		this.buffLevel = buffLevel;
		this.duration = duration;
		this.elapsedTime = 0f;
	}

	public bool IsExpired
	{
		get { return duration > 0f && elapsedTime >= duration; }
	}

	/// <summary>
	/// The state-group key of the buff, e.g. "Stun_buff" (StateController keeps
	/// "ResurrectBuff_buff" through a resurrection).
	/// </summary>
	public string GetUniqueId()
	{
		return buffId + "_buff";
	}
}
