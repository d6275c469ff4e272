/*
 * Projectile database that adds nothing of its own to LazyStaticDatabase<Projectile>.
 */
using UnityEngine;

using StaticData.Formatter;
using StaticData.DataStream;

namespace StaticData
{
    public class ProjectileStaticDatabase : LazyStaticDatabase<Projectile>
    {
    }
}
