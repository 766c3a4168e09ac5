// Stand-in for the FXMaker effect kit: the base of its effect scripts, with nothing of its own.
using UnityEngine;

public class NcEffectBehaviour : MonoBehaviour
{
}
