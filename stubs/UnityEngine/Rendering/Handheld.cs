// Stand-in for UnityEngine's Handheld (PlayFullScreenMovie prints what it was asked and returns true) and its movie enums.
namespace UnityEngine
{
    public enum FullScreenMovieControlMode { CancelOnInput = 2, Hidden = 3 }

    public enum FullScreenMovieScalingMode { AspectFill = 2 }

    public sealed class Handheld
    {
        public static bool PlayFullScreenMovie(string path, Color bgColor, FullScreenMovieControlMode controlMode, FullScreenMovieScalingMode scalingMode)
        {
            Debug.Log("Handheld.PlayFullScreenMovie: " + path + " (" + controlMode + ", " + scalingMode + ")");
            return true;
        }
    }
}
