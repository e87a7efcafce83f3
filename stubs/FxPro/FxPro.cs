// Stand-in for the FxPro bloom image effect (no rendering here): holds the bloom tint it is given.
using System;
using UnityEngine;

public class FxPro : MonoBehaviour
{
    [Serializable]
    public class BloomSettings
    {
        public Color BloomTint = Color.white;
    }

    public BloomSettings BloomParams = new BloomSettings();

    // Rebuilds the effect from its parameters in the real package; nothing to rebuild here.
    public void Init(bool searchForNonDepthmapAlphaObjects)
    {
    }
}
