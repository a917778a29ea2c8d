/*
 * Plain mutable value triple of int coordinates x, y and z.
 */
using UnityEngine;

public struct MassPos3
{
    public int x;
    public int y;
    public int z;
}
