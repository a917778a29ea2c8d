using UnityEngine;

/// <summary>
/// Integer grid coordinates in two dimensions, the 2-D counterpart of MassPos3.
/// </summary>
public struct MassPos2
{
    public int x;
    public int y;

    public MassPos2(int x, int y)
    {
        this.x = x;
        this.y = y;
    }

    /// <summary>
    /// マス目の距離. Diagonal steps count as one, as the eight directions of Dir8 do, so (0,0) to
    /// (3,1) is 3.
    /// </summary>
    public static int Distance(MassPos2 p1, MassPos2 p2)
    {
        return Mathf.Max(Mathf.Abs(p1.x - p2.x), Mathf.Abs(p1.y - p2.y));
    }
}
