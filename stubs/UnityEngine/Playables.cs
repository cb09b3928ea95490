// Stand-in for UnityEngine.Playables: the game only names the namespace; the director keeps whether it plays.
namespace UnityEngine.Playables
{
    public enum PlayState { Paused, Playing }

    public class PlayableDirector : Behaviour
    {
        public PlayState state { get; private set; }

        public void Play() => state = PlayState.Playing;
        public void Pause() => state = PlayState.Paused;
        public void Stop() => state = PlayState.Paused;
    }
}
