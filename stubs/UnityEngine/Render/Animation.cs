// Stand-in for Unity's legacy Animation (UnityEngine): the calls the game makes; there are no clips to play or sample.
namespace UnityEngine
{
    public class Animation : Behaviour
    {
        /// <summary>Starts the default clip; with no clips nothing moves.</summary>
        public bool Play()
        {
            return true;
        }

        /// <summary>Back to the start; with no clips there is no time to reset.</summary>
        public void Rewind()
        {
        }

        /// <summary>Applies the current pose; with no clips there is none.</summary>
        public void Sample()
        {
        }
    }
}
