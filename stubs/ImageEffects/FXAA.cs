// Stand-in for the FXAA image effect of Unity's standard assets: a camera post effect, plain: it draws nothing.
using UnityEngine;

public class FXAA : MonoBehaviour { }
