/*
 * An empty MonoBehaviour that adds no behavior to its GameObject.
 */
using UnityEngine;

namespace Norberex.BaseSystem.Sound
{
    public class SoundSystemView : MonoBehaviour
    {
    }
}
