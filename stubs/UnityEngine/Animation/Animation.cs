// Stands in for the legacy UnityEngine.Animation: it has no clips to play.
namespace UnityEngine
{
    public class Animation : Behaviour
    {
        public bool Play() { return false; }
    }
}
