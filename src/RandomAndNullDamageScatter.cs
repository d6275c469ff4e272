/// <summary>
/// Spreads damage randomly: under 50 by up to ±2 points, otherwise by up to ±5%, e.g. 200 becomes
/// 190–210.
/// </summary>
public class RandomDamageScatter : DamageScatter {
  public float Scatter(float damage) {
    var scatterDamage = damage;
    if (damage < 50f) {
      scatterDamage = damage + UnityEngine.Random.Range(-2f, 2f);
    } else {
      scatterDamage = damage + damage * UnityEngine.Random.Range(-0.05f, 0.05f);
    }

    return scatterDamage;
  }
}

/// <summary>
/// Returns the damage unchanged.
/// </summary>
public class NullDamageScatter : DamageScatter {
  public float Scatter(float damage) {
    return damage;
  }
}
