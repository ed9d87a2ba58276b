/*
 * Empty component; only its presence on a GameObject can carry meaning.
 */
using UnityEngine;

public class DoNotMeshWithMe : MonoBehaviour
{
}
