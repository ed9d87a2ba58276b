// Engine stand-in: headless replacement for Unity's Rigidbody (see README)
namespace UnityEngine
{
	public sealed class Rigidbody : Component
	{
		public Vector3 velocity, angularVelocity;
		public float sleepVelocity = 0.14f, sleepAngularVelocity = 0.14f;

		/// <summary>
		/// Mass is ignored here, unlike Unity, which divides force by mass.
		/// </summary>
		public void AddForce(Vector3 force) { velocity = velocity + force * Time.fixedDeltaTime; }
		public void AddTorque(Vector3 torque) { angularVelocity = angularVelocity + torque * Time.fixedDeltaTime; }

		public void Sleep() { velocity = angularVelocity = Vector3.zero; }
		public void WakeUp() { }
	}
}
