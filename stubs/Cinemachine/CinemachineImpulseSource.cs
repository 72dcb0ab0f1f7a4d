// Plain stand-in of Cinemachine's impulse source: it counts the impulses made; the camera shake
// that a renderer would show is not rebuilt.
using UnityEngine;

namespace Cinemachine
{
    public class CinemachineImpulseSource : MonoBehaviour
    {
        public int impulseCount;
        public void GenerateImpulse() => impulseCount++;
    }
}
