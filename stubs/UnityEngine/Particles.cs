// Engine stand-in: headless replacement for Unity's ParticleEmitter and ParticleSystem (see README)
namespace UnityEngine
{
	public class ParticleEmitter : Component
	{
		public int particleCount;

		public void Emit() { particleCount++; }
		public void Emit(Vector3 pos, Vector3 velocity, float size, float energy, Color color) { particleCount++; }
	}

	public sealed class ParticleSystem : Component
	{
		public Color startColor = Color.white;
		public bool enableEmission = true;
		public float emissionRate = 10f, startLifetime = 5f;
		public int particleCount;
		public bool isPlaying { get; private set; }

		public void Play() { Play(true); }
		public void Play(bool withChildren) { isPlaying = true; }
		public void Pause() { isPlaying = false; }
		public void Clear() { particleCount = 0; }
		public void Emit(int count) { particleCount += count; }
	}
}
