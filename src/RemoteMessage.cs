/*
 * Byte-backed message codes grouped in bands of ten, so each code fits in one byte.
 */
using UnityEngine;

public enum RemoteMessage : byte
{
	Invalid					= 00,
	Hello					= 01,
	
	Options					= 02,
	GyroSettings			= 03,
	DeviceOrientation		= 04,

	TouchInput				= 10,
	AccelerometerInput		= 11,
	TrackBallInput			= 12,
	Key						= 13,
	GyroInput				= 14,

	WebCamDeviceList		= 20,
	WebCamStream			= 21,

	Reserved				= 255
}
