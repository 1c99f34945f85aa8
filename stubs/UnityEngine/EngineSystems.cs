// Stand-in for the Unity engine: the engine parts that the frame loop (Host.cs) steps. Each part implements its
// partial method in its own file (Physics, Animation, Audio, ParticleSystem).
namespace UnityEngine
{
	internal static partial class EngineSystems
	{
		static partial void PhysicsStep(float dt);
		static partial void AnimationStep(float dt);
		static partial void AudioStep(float dt);
		static partial void ParticleStep(float dt);

		internal static void FixedStep(float dt) { PhysicsStep(dt); }

		internal static void Frame(float dt)
		{
			AnimationStep(dt);
			AudioStep(dt);
			ParticleStep(dt);
		}
	}
}
