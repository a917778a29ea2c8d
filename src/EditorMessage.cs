/*
 * Integer-backed message codes, grouped in bands of ten, with 255 reserved.
 */
using UnityEngine;

public enum EditorMessage : int
{
	Invalid				= 00,
	Hello				= 01,
	GyroSettings		= 02,
	ScreenOrientation	= 03,

	ScreenStream		= 10,

	WebCamStartStream	= 20,
	WebCamStopStream	= 21,

	Reserved			= 255
}
