// Engine stand-in: headless replacement for Unity's ParticleEmitter and ParticleSystem (see README)
namespace UnityEngine
{
	public class ParticleEmitter : Component
	{
		public void Emit() { }
		public void Emit(Vector3 pos, Vector3 velocity, float size, float energy, Color color) { }
	}

	public sealed class ParticleSystem : Component
	{
		public Color startColor = Color.white;
		public bool enableEmission = true;
		public float emissionRate = 10f, startLifetime = 5f;
		public bool isPlaying { get; private set; }

		public void Play() { Play(true); }
		public void Play(bool withChildren) { isPlaying = true; }
		public void Pause() { isPlaying = false; }
		public void Clear() { }
		/// <summary>
		/// No particles are spawned here, unlike Unity, which emits count particles at once.
		/// </summary>
		public void Emit(int count) { }
	}
}
