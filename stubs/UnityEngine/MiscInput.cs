// Stand-in for the Unity engine's input API (UnityEngine.Input, Touch, TouchPhase, KeyCode, Gyroscope) and the Space enum.
// No device is attached: the state is "no input" (no touches, no keys, mouse at the origin, gyroscope at rest).
using System;

namespace UnityEngine
{
	public enum Space { World = 0, Self = 1 }

	public enum TouchPhase { Began = 0, Ended = 3 }

	public enum KeyCode { Return = 13, RightControl = 305, LeftControl = 306, Mouse0 = 323 }

	// no touch is ever reported, so none carries values
	public struct Touch
	{
		public int fingerId { get; }
		public Vector2 position { get; }
		public TouchPhase phase { get; }
	}

	public class Gyroscope
	{
		// Whether the gyroscope is on; the request is kept, but no device supplies readings.
		public bool enabled { get; set; }
		public Quaternion attitude { get { return Quaternion.identity; } }
	}

	public static class Input
	{
		static readonly Gyroscope s_Gyro = new Gyroscope();

		public static Vector3 mousePosition { get { return Vector3.zero; } }
		public static bool multiTouchEnabled { get; set; } = true;
		public static Gyroscope gyro { get { return s_Gyro; } }

		public static int touchCount { get { return 0; } }
		public static Touch GetTouch(int index) { throw new ArgumentOutOfRangeException(nameof(index), "Index out of bounds."); }

		public static bool GetKey(KeyCode key) { return false; }
		public static bool GetKeyDown(KeyCode key) { return false; }
		public static bool GetMouseButton(int button) { return false; }
		public static bool GetMouseButtonDown(int button) { return false; }
		// no button is ever down (the game's "OK" button is in no input settings here)
		public static bool GetButtonDown(string buttonName) { return false; }
	}
}
