/*
 * Logs the method name of every frame in the current call stack to the Unity console, between a
 * header and a divider line; the first frame logged is StackTrace itself.
 */
using System.Diagnostics;

public class SIXStackTrace
{
	public static void	StackTrace() {
	    StackTrace stackTrace = new StackTrace();
        StackFrame[] frames = stackTrace.GetFrames();
        UnityEngine.Debug.Log("Stack Trace");
        foreach (StackFrame frame in frames)
        {
            global::System.Reflection.MethodBase method = frame.GetMethod();
            UnityEngine.Debug.Log("Name: " + method.Name);
        }
        UnityEngine.Debug.Log("-----------------------------------------");
    }
}
