// Stand-in for the Unity engine's input API (UnityEngine.Input, Touch, TouchPhase, KeyCode, Gyroscope) and the Space enum.
// No device is attached: the state is "no input" (no touches, no keys, mouse at the origin, gyroscope at rest).
using System;

namespace UnityEngine
{
    public enum Space { World = 0, Self = 1 }

    public enum TouchPhase { Began = 0, Moved = 1, Stationary = 2, Ended = 3, Canceled = 4 }

    public enum KeyCode
    {
        None = 0, Return = 13, RightControl = 305, LeftControl = 306, Mouse0 = 323,
    }

    public struct Touch
    {
        public int fingerId { get; set; }
        public Vector2 position { get; set; }
        public TouchPhase phase { get; set; }
    }

    public class Gyroscope
    {
        /// <summary>Whether the gyroscope is on; the request is kept, but no device supplies readings.</summary>
        public bool enabled { get; set; }
        public Quaternion attitude => Quaternion.identity;
    }

    public static class Input
    {
        static readonly Gyroscope s_Gyro = new Gyroscope();

        public static Vector3 mousePosition => Vector3.zero;
        public static bool multiTouchEnabled { get; set; } = true;
        public static Gyroscope gyro => s_Gyro;

        public static int touchCount => 0;
        public static Touch GetTouch(int index) => throw new ArgumentOutOfRangeException(nameof(index), "Index out of bounds.");

        public static bool GetKey(KeyCode key) => false;
        public static bool GetKeyDown(KeyCode key) => false;
        public static bool GetMouseButton(int button) => false;
        public static bool GetMouseButtonDown(int button) => false;
        /// <summary>No button is ever pressed. (Unity throws for a name missing from its input settings; the game's
        /// "OK" button is not defined anywhere here, and is simply never down.)</summary>
        public static bool GetButtonDown(string buttonName) => false;
    }
}
