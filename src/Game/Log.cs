/*
 * Thin wrappers over Unity's Debug logging. They are marked Conditional on ENABLE_LOGS, so in
 * builds without that symbol the calls are dropped at each call site along with the evaluation of
 * their arguments.
 */
using System.Diagnostics;

using Debug = UnityEngine.Debug;

namespace Game
{
    public class Log
    {
        [Conditional("ENABLE_LOGS")]
        public static void Info(object message, UnityEngine.Object context = null)
        {
            // A null context uses the overload that takes none, so no object is linked to the
            // console entry.
            if(context == null)
            {
                Debug.Log(message);
            }
            else
            {
                Debug.Log(message, context);
            }
        }

        [Conditional("ENABLE_LOGS")]
        public static void InfoFormat(string format, params object[] args)
        {
            Debug.LogFormat(format, args);
        }

        [Conditional("ENABLE_LOGS")]
        public static void Error(object message, UnityEngine.Object context = null)
        {
            if(context == null)
            {
                Debug.LogError(message);
            }
            else
            {
                Debug.LogError(message, context);
            }
        }

        [Conditional("ENABLE_LOGS")]
        public static void ErrorFormat(string format, params object[] args)
        {
            Debug.LogErrorFormat(format, args);
        }
    }
}
