using System;
using System.Collections.Generic;

namespace Weltavex
{
    /// <summary>
    /// Beat map of one track, read with JsonUtility from Resources/Music/&lt;MusicEnum&gt;.json.
    /// Beats are in seconds from the track's start, in rising order; CollisionSpawner wraps its
    /// song time by length and spawns obstacles on them.
    /// </summary>
    [Serializable]
    public class MusicData
    {
        public List<Beat> beatList;
        public float length;

        [Serializable]
        public class Beat
        {
            public float time;
        }
    }
}
