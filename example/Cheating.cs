using UnityEngine;

namespace Player
{
    // What the player's view catches: a cheating check at the eyes shoots view bullets forward,
    // which a student's visual check feels and the block before the player's own sheet absorbs.
    public static partial class Scenes
    {
        static void BuildCheatingCheck(Transform view)
        {
            CheatingCheck check = Add<CheatingCheck>("CheatingCheck", view);
            GameObject bullet = Art.Prefab("View_Bullet");
            bullet.AddComponent<ShotBullet>();
            bullet.AddComponent<MeshRenderer>().sharedMaterial = Art.Material("View_Bullet");
            SphereCollider hit = bullet.AddComponent<SphereCollider>();
            hit.radius = 0.1f;
            hit.isTrigger = true;
            check.Shoot_Bullet = bullet;
        }
    }
}
