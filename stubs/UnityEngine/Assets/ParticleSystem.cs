// Stand-in for UnityEngine's ParticleSystem: play state and main-module values kept, no particles simulated.
namespace UnityEngine
{
	public sealed class ParticleSystem : Component
	{
		private bool playing;
		private float simulationSpeed = 1f;

		public bool isPlaying
		{
			get { return playing; }
		}

		public MainModule main
		{
			get { return new MainModule(this); }
		}

		public void Play()
		{
			foreach (ParticleSystem system in GetComponentsInChildren<ParticleSystem>())
				system.playing = true;
		}

		public void Stop()
		{
			foreach (ParticleSystem system in GetComponentsInChildren<ParticleSystem>())
				system.playing = false;
		}

		public void Clear()
		{
			Clear(true);
		}

		/// <summary>
		/// This does nothing here, as no particles exist; Unity removes the live particles.
		/// </summary>
		public void Clear(bool withChildren)
		{
		}

		public struct MainModule
		{
			private readonly ParticleSystem m_ParticleSystem;

			internal MainModule(ParticleSystem particleSystem)
			{
				m_ParticleSystem = particleSystem;
			}

			public float simulationSpeed
			{
				get { return m_ParticleSystem.simulationSpeed; }
				set { m_ParticleSystem.simulationSpeed = value; }
			}
		}
	}
}
