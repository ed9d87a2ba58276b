/*
 * Declares a Unity component that adds no fields or methods beyond MonoBehaviour.
 */
using UnityEngine;

public class AnimationDemoInterface : MonoBehaviour {
}
