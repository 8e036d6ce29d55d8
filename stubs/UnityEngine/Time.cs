// Stand-in for UnityEngine.Time (Unity engine): frame and fixed-step times kept by Engine.
namespace UnityEngine
{
    public partial class Time
    {
        public static float deltaTime
        {
            get { return Engine.inFixed ? Engine.FixedStep : Engine.FrameTime; }
        }

        public static float fixedTime
        {
            get { return (float)Engine.fixedNow; }
        }
    }
}
