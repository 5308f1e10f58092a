// Stand-in for Vive-Teleporter's ParabolicPointer (asset not available here); the project only declares a field of it.
using UnityEngine;

public class ParabolicPointer : MonoBehaviour
{
}
