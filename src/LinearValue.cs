/// <summary>
/// A value that moves in a straight line from one number to another over a set time, after an
/// optional delay. Update advances it and reports whether the value changed this step.
/// </summary>
public class LinearValue
{
	private float from;
	private float to;
	private float duration;
	private float delay;
	private float elapsed;
	private bool running;

	public float value;

	public void Start(float from, float to, float time, float delay = 0f)
	{
		this.from = from;
		this.to = to;
		this.duration = time;
		this.delay = delay;
		this.elapsed = 0f;
		this.running = true;
		this.value = from;
	}

	public bool Update(float dt)
	{
		if (!running)
			return false;

		if (delay > 0f)
		{
			delay -= dt;
			if (delay > 0f)
				return false;
			// The part of this step left after the delay moves the value.
			dt = -delay;
			delay = 0f;
		}

		elapsed += dt;
		if (duration <= 0f || elapsed >= duration)
		{
			value = to;
			running = false;
		}
		else
		{
			value = from + (to - from) * (elapsed / duration);
		}
		return true;
	}
}
