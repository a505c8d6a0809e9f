using UnityEngine;

namespace AirplaneCabin.Airplane
{
	/// <summary>
	/// Puts the plane back where and as it stood when the scene was loaded, at rest.
	/// </summary>
	public class ResetPosition : MonoBehaviour
	{
		Vector3 m_StartPosition;
		Quaternion m_StartRotation;

		void Awake() {
			m_StartPosition = transform.position;
			m_StartRotation = transform.rotation;
		}

		public void ResetPos() {
			transform.position = m_StartPosition;
			transform.rotation = m_StartRotation;
			GetComponent<Rigidbody>().velocity = Vector3.zero;
		}

		public void DelayedReset(float delay) {
			Invoke("ResetPos", delay);
		}
	}
}
