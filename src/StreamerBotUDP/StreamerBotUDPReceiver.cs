/*
 * Declares an empty Unity component that holds no state and runs no logic.
 */
using UnityEngine;
namespace StreamerBotUDP
{
	/// <summary>
	/// As a MonoBehaviour, it can be attached to GameObjects.
	/// </summary>
	public class StreamerBotUDPReceiver : MonoBehaviour
	{
	}
}
