// Stand-in for UnityEngine's ParticleSystem, Rigidbody2D and PolygonCollider2D (Unity engine): plain, they keep their state
// and emit, move or collide nothing.
namespace UnityEngine
{
    public partial class ParticleSystem : Component
    {
        internal bool playing;
        internal MinMaxCurve startLifetime = 5f;

        public MainModule main
        {
            get { return new MainModule(this); }
        }

        public void Play()
        {
            playing = true;
        }

        public void Stop()
        {
            playing = false;
        }

        public partial struct MainModule
        {
            readonly ParticleSystem system;

            internal MainModule(ParticleSystem system)
            {
                this.system = system;
            }

            public MinMaxCurve startLifetime
            {
                get { return system.startLifetime; }
                set { system.startLifetime = value; }
            }
        }

        public partial struct MinMaxCurve
        {
            internal float constant;

            public static implicit operator MinMaxCurve(float constant)
            {
                return new MinMaxCurve { constant = constant };
            }
        }
    }

    public partial class Rigidbody2D : Component
    {
        public bool useAutoMass;
        public float gravityScale = 1f;
        // Forces added since the body was made; nothing moves the body.
        internal Vector2 force;

        public void AddForceAtPosition(Vector2 force, Vector2 position)
        {
            this.force = this.force + force;
        }
    }

    public partial class PolygonCollider2D : Behaviour
    {
    }
}
