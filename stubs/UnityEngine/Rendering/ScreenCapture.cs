// Stand-in for UnityEngine's ScreenCapture (CaptureScreenshot prints what it was asked; no file is written).
namespace UnityEngine
{
    public static class ScreenCapture
    {
        public static void CaptureScreenshot(string filename, int superSize)
        {
            Debug.Log("ScreenCapture.CaptureScreenshot: " + filename + " (x" + superSize + ")");
        }
    }
}
