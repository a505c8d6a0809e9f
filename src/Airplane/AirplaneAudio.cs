using UnityEngine;

namespace AirplaneCabin.Airplane
{
	/// <summary>
	/// Plays the engine's looping source while the engine runs and stops it when it is off;
	/// engineSound is the engine's level, following the speed.
	/// </summary>
	public class AirplaneAudio : MonoBehaviour
	{
		public AudioSource m_EngineSoundSource;
		public float engineSound;

		AirplaneController m_Plane;

		void Awake() {
			m_Plane = GetComponent<AirplaneController>();
		}

		void Update() {
			engineSound = Mathf.MoveTowards(engineSound, m_Plane.ForwardSpeed / m_Plane.MaxSpeed, Time.deltaTime);
			if (MainController.engineOff) {
				if (m_EngineSoundSource.isPlaying)
					m_EngineSoundSource.Stop();
			} else if (!m_EngineSoundSource.isPlaying) {
				m_EngineSoundSource.Play();
			}
		}
	}
}
