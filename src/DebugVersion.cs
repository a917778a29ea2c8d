/*
 * Static build number and build time strings, set directly in source.
 */
using UnityEngine;

public class DebugVersion : MonoBehaviour
{
    public static string m_BuildVersion     = "#3247";
    public static string m_BuildDate        = "2016-11-25 20:10:33";
}
