public interface DamageScatter
{
	float Scatter(float damage);
}
