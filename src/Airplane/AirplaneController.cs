using UnityEngine;
using UnityEngine.UI;

namespace AirplaneCabin.Airplane
{
	/// <summary>
	/// Flies the plane along its nose. The speed moves towards the top speed scaled by the throttle
	/// (-1 idle, 1 full) while the engine runs, and towards none when it is off; the stick pitches
	/// (Vertical, positive climbs) and turns (Horizontal) the plane.
	/// </summary>
	[RequireComponent(typeof(Rigidbody))]
	public class AirplaneController : MonoBehaviour
	{
		// The speedometer turns 2.2 degrees a unit of speed, so 150 is near the end of its dial.
		public float MaxSpeed = 150f;
		public float Acceleration = 30f;
		public float PitchRate = 30f;
		public float TurnRate = 30f;
		public Slider forceSlider;
		public VirtualJoystick joystick;
		public Rigidbody m_Rigidbody;

		public float ForwardSpeed { get; private set; }

		void Awake() {
			m_Rigidbody = GetComponent<Rigidbody>();
		}

		void Update() {
			// A frozen plane (menus, tutorial) neither turns nor changes speed.
			if (m_Rigidbody.constraints == RigidbodyConstraints.FreezeAll)
				return;
			float aim = MainController.engineOff ? 0 : MaxSpeed * (forceSlider.value + 1) / 2;
			ForwardSpeed = Mathf.MoveTowards(Vector3.Dot(m_Rigidbody.velocity, transform.forward), aim, Acceleration * Time.deltaTime);
			transform.rotation = transform.rotation * Quaternion.Euler(-joystick.Vertical() * PitchRate * Time.deltaTime, joystick.Horizontal() * TurnRate * Time.deltaTime, 0);
			m_Rigidbody.velocity = transform.forward * ForwardSpeed;
		}
	}
}
