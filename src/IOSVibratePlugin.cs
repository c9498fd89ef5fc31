/*
 * Static wrapper that forwards a vibration code to the native _vibrate function linked into the
 * app.
 */
using System.Runtime.InteropServices;

public class IOSVibratePlugin
{
    [DllImport("__Internal", EntryPoint = "_vibrate")]
    private static extern void _vibrate(int code);

    public static void vibrate(int code)
    {
        _vibrate(code);
    }

    public static void vibrateShort()
    {
    }
}
