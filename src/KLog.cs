using UnityEngine;

namespace Weltavex
{
    /// <summary>
    /// The project's log line, marked so it stands out from engine messages.
    /// </summary>
    public static class KLog
    {
        public static void Log(object message)
        {
            Debug.Log("[Weltavex] " + message);
        }
    }
}
