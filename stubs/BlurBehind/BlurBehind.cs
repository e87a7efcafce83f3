// Stand-in for the BlurBehind camera image effect (no rendering here): only switched on and off.
using UnityEngine;

public class BlurBehind : MonoBehaviour
{
}
