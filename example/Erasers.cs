using System.Linq;
using UnityEngine;
using UnityStandIn;

namespace Player
{
    // The eraser the player throws and the classroom's eraser targets: the clock and the
    // distraction props, each reacting once a quiz.
    public static partial class Scenes
    {
        // The flying eraser (with the collider the targets' sub-targets meet) and its smoke puff.
        static partial void BuildShotEraser(ThrowEraser thrower)
        {
            GameObject puff = Art.Prefab("Smoke_Puff");
            puff.AddComponent<SmokePuff>();
            Shape("Smoke", puff.transform);

            GameObject shot = Art.Prefab("Shot_Eraser");
            ShotEraser flight = shot.AddComponent<ShotEraser>();
            flight.Bullet_Speed = 20f;
            flight.Gravity = 100f;
            flight.Fly_Distance = 12f;
            flight.Smoke_Puff = puff;
            shot.AddComponent<SphereCollider>().radius = 0.15f;
            Shape("Eraser", shot.transform);
            thrower.Shot_Eraser = shot;
        }

        // The clock's target and one prop of each kind around the room's edges.
        static partial void BuildClassroomProps(Classroom room)
        {
            Transform t = room.transform;
            EraserTarget clock = room.Clock_Controller.gameObject.AddComponent<EraserTarget>();
            clock.IS_CLOCK = true;
            Shape("Clock_Face", clock.transform);
            SubTarget(clock.transform, 0.6f);

            // Each teacher's body (example/Teacher.cs builds the teacher without one).
            foreach (BasicTeacher teacher in room.ALL_TC.SelectMany(tc => tc.m_Teachers))
            {
                EraserTarget target = teacher.gameObject.AddComponent<EraserTarget>();
                target.IS_TEACHER = true;
                target.m_Teach = teacher;
                SubTarget(teacher.transform, 0.6f).localPosition = new Vector3(0f, 1.2f, 0f);
            }

            Prop<RotateGlobe>("Globe", t, new Vector3(-4f, 1.2f, 6f)).Eular_Angles = Vector3.up;
            Prop<SpinTarget>("Spinner", t, new Vector3(4.5f, 1.2f, 4f));

            NedController ned = Prop<NedController>("Ned", t, new Vector3(-4.5f, 1.2f, 3f));
            ned.Ned_Animation = ned.gameObject.AddComponent<Animation>();
            ned.Ned_Animation.AddState("idle", 1f).wrapMode = WrapMode.Loop;
            ned.Ned_Animation.AddState("thrash", 1.5f);

            PhysicsCollapse skeleton = Prop<PhysicsCollapse>("Skeleton", t, new Vector3(4.5f, 0f, 1f), 1.2f);
            skeleton.Skeleton_Prefab = Art.Prefab("Skeleton_Prefab");
            string[] bones = { "Skull", "Ribs", "Pelvis", "Leg_L", "Leg_R" };
            for (int i = 0; i < bones.Length; i++)
                Shape(bones[i], skeleton.Skeleton_Prefab.transform, "Bone").transform.localPosition = new Vector3(i < 3 ? 0f : i * 0.4f - 1.4f, 1.6f - Mathf.Min(i, 3) * 0.4f, 0f);

            IfHitTurnOff lamp = Prop<IfHitTurnOff>("Lamp", t, new Vector3(0f, 3f, 5f));
            lamp.Turn_This_Off = Shape("Lamp_Light", lamp.transform).gameObject;
            lamp.Texture_Timers = new[] { 0.1f, 0.1f, 0.1f, 0.2f };

            IfHitFlickerTexture poster = Prop<IfHitFlickerTexture>("Poster", t, new Vector3(-4.9f, 1.8f, 0f));
            poster.m_MeshRenderer = poster.GetComponentInChildren<MeshRenderer>();
            poster.m_Textures = new[] { "Poster", "Poster_Flicker", "Poster", "Poster_Flicker", "Poster" }.Select(n => Art.Texture(n)).ToArray();
            poster.Texture_Timers = new[] { 0.1f, 0.1f, 0.1f, 0.1f, 0.1f };

            IfHitPlayAnimation plant = Prop<IfHitPlayAnimation>("Plant", t, new Vector3(4.5f, 1f, -1f));
            Animation sway = plant.gameObject.AddComponent<Animation>();
            sway.AddState("Idle", 1f).wrapMode = WrapMode.Loop;
            sway.AddState("Hit", 1f);
            plant.m_Animations = new[] { sway };

            // Each target its own trophy number (0 stays the students', all from one prefab) and its looks.
            EraserTarget[] targets = room.GetComponentsInChildren<EraserTarget>();
            for (int i = 0; i < targets.Length; i++)
            {
                targets[i].id_number = i + 1;
                TrophyLooks(targets[i]);
            }
            Add<SetTrophyVisibility>("Trophies", t);
        }

        // Two blank looks, collected and not, that the scene's SetTrophyVisibility switches.
        static void TrophyLooks(EraserTarget target)
        {
            target.collected_object = Obj("Collected", target.transform);
            target.uncollected_object = Obj("Uncollected", target.transform);
        }

        // A prop: its eraser target holding the reacting part (with a shape) and a sub-target.
        static T Prop<T>(string name, Transform room, Vector3 at, float height = 0f) where T : RespawnEraserTriggers
        {
            EraserTarget target = Add<EraserTarget>(name + "_Target", room, at);
            T prop = Add<T>(name, target.transform);
            Shape(name + "_Mesh", prop.transform, name);
            SubTarget(target.transform, 0.5f).localPosition = new Vector3(0f, height, 0f);
            target.m_TriggerObject = prop;
            return prop;
        }

        // The collider a thrown eraser meets, linked to the target above it by its Awake.
        public static Transform SubTarget(Transform target, float radius)
        {
            GameObject sub = Obj("0SUBTARGET", target);
            sub.layer = LayerMask.NameToLayer("EraserTargets");
            sub.AddComponent<EraserSubTarget>();
            sub.AddComponent<SphereCollider>().radius = radius;
            return sub.transform;
        }
    }
}
