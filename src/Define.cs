/*
 * Direction helpers for a square grid. Four-way and eight-way direction enums hold integers that
 * run clockwise from north. The helpers convert between the two enums, to a Y rotation angle, to
 * grid offsets (MassPos2 with x east and y north) and to Unity XZ vectors. Eight-way arithmetic
 * works on the enum integers modulo 8. RotToDir8 snaps an angle to one of eight 45-degree bands,
 * so AddDir8 and DecDir8 can turn a direction by a rotation. GetDir8 gives the compass direction
 * from one grid position to another.
 */
using UnityEngine;

public class Define
{
    public enum Dir4
    {
        N,
        E,
        S,
        W,
    }

    /// <summary>
    /// The values 0 to 7 go clockwise in 45-degree steps; DirToRotY, ReverseDir8, AddDir8 and
    /// DecDir8 all depend on this order.
    /// </summary>
    public enum Dir8
    {
        N,
        NE,
        E,
        SE,
        S,
        SW,
        W,
        NW,
    }

    public static float DirToRotY(Dir8 dir)
    {
        float rotY = 0.0f;
        // Each step is 45 degrees, so SW (5) gives 225 and NW (7) gives 315.
        rotY = (45 * (int)dir);
        return rotY;
    }

    public static Dir4 ReverseDir4(Dir4 dir)
    {
        switch (dir)
        {
            case Dir4.N: return Dir4.S;
            case Dir4.E: return Dir4.W;
            case Dir4.S: return Dir4.N;
            case Dir4.W: return Dir4.E;
        }

        // Reached only by values outside the four named members.
        return Dir4.S;
    }

    public static Dir8 ReverseDir8(Dir8 dir)
    {
        Dir8 retVal = Dir8.N;
        // Four steps is a half turn: NE (1) becomes 5 (SW), and NW (7) becomes 11 % 8 = 3 (SE).
        retVal = (Dir8)(((int)dir + 4) % 8);

        return retVal;
    }

    public static Dir8 Dir4ToDir8(Dir4 dir)
    {
        switch (dir)
        {
            case Dir4.N: return Dir8.N;
            case Dir4.E: return Dir8.E;
            case Dir4.S: return Dir8.S;
            case Dir4.W: return Dir8.W;
        }

        return Dir8.N;
    }

    /// <summary>
    /// Each diagonal folds into the cardinal direction just before it in clockwise order: NE to N,
    /// SE to E, SW to S and NW to W.
    /// </summary>
    public static Dir4 Dir8ToDir4(Dir8 dir)
    {
        switch (dir)
        {
            case Dir8.N:
            case Dir8.NE: return Dir4.N;
            case Dir8.E:
            case Dir8.SE: return Dir4.E;
            case Dir8.S: 
            case Dir8.SW: return Dir4.S;
            case Dir8.W: 
            case Dir8.NW: return Dir4.W;
        }

        return Dir4.N;
    }

    public static MassPos2 GetDirPos(Dir4 dir)
    {
        switch (dir)
        {
            // North is +y and east is +x, the same axes GetDir8 compares.
            case Dir4.N: return new MassPos2(0, 1);
            case Dir4.E: return new MassPos2(1, 0);
            case Dir4.S: return new MassPos2(0, -1);
            case Dir4.W: return new MassPos2(-1, 0);
        }

        return new MassPos2(0, 1);
    }

    public static MassPos2 GetDirPos(Dir8 dir)
    {
        switch (dir)
        {
            case Dir8.N: return new MassPos2(0, 1);
            case Dir8.NE: return new MassPos2(1, 1);
            case Dir8.E: return new MassPos2(1, 0);
            case Dir8.SE: return new MassPos2(1, -1);
            case Dir8.S: return new MassPos2(0, -1);
            case Dir8.SW: return new MassPos2(-1, -1);
            case Dir8.W: return new MassPos2(-1, 0);
            case Dir8.NW: return new MassPos2(-1, 1);
        }

        return new MassPos2(0, 1);
    }

    /// <summary>
    /// North maps to +Z and east to +X on the ground plane. Diagonals are not normalised, so their
    /// length is about 1.414.
    /// </summary>
    public static Vector3 GetDirPos_Vector3(Dir8 dir)
    {
        switch (dir)
        {
            case Dir8.N: return new Vector3(0, 0, 1);
            case Dir8.NE: return new Vector3(1, 0, 1);
            case Dir8.E: return new Vector3(1, 0, 0);
            case Dir8.SE: return new Vector3(1, 0, -1);
            case Dir8.S: return new Vector3(0, 0, -1);
            case Dir8.SW: return new Vector3(-1, 0, -1);
            case Dir8.W: return new Vector3(-1, 0, 0);
            case Dir8.NW: return new Vector3(-1, 0, 1);
        }

        return new Vector3(0, 0, 1);
    }

    //====================================
    //角度から８方向を算出する関数群
    // ※Ｙ軸方向の回転角度基準
    //====================================

    /// <summary>
    /// 角度から８方向を算出する関数
    /// </summary>
    /// <param name="rotY">Ｙ軸回転角度</param>
    /// <returns>８方向</returns>
    public static Dir8 RotToDir8(float rotY)
    {
        //---------------------------
        // ０～３６０度に修正
        //---------------------------
        while (360f <= rotY)
        {
            // Wraps the angle into a single turn, for example 400 becomes 40 and -30 becomes 330.
            rotY -= 360f;
        }
        while (rotY < 0.0f)
        {
            rotY += 360f;
        }

        //---------------------------
        // ８方向を求める
        //---------------------------
        //８方向
        Dir8 dir = Dir8.N;

        // Bands are 45 degrees wide and centred on each direction, so N covers 337.5 to 22.5;
        // each band includes its lower boundary.
        if (22.5f <= rotY && rotY < 67.5f)
        {
            // For example, 40 degrees lands here and gives NE.
            dir = Dir8.NE;
        }

        if (67.5f <= rotY && rotY < 112.5f)
        {
            dir = Dir8.E;
        }
        
        if (112.5f <= rotY && rotY < 157.5f)
        {
            dir = Dir8.SE;
        }

        if (157.5f <= rotY && rotY < 202.5f)
        {
            dir = Dir8.S;
        }

        if (202.5f <= rotY && rotY < 247.5f)
        {
            dir = Dir8.SW;
        }

        if (247.5f <= rotY && rotY < 292.5f)
        {
            dir = Dir8.W;
        }

        if (292.5f <= rotY && rotY < 337.5f)
        {
            dir = Dir8.NW;
        }

        // Angles that match no band, from 337.5 up to 360 or below 22.5, keep the starting value
        // N.
        return dir;
    }

    /// <summary>
    /// 8方向を足して、８方向を返す（回転方向つき）
    /// </summary>
    /// <param name="dir">元になる方向</param>
    /// <param name="rotY">Ｙ軸回転角度</param>
    /// <returns>８方向</returns>
    public static Dir8 AddDir8(Dir8 dir, float rotY)
    {
        Dir8 retVal = Dir8.N;
        // The angle is snapped first, so 100 degrees counts as E (2). Turning NE (1) by it gives
        // SE (3), and any sum past NW wraps through % 8.
        retVal = (Dir8)(((int)dir + (int)RotToDir8(rotY)) % 8);

        return retVal;
    }

    /// <summary>
    /// Inverse of AddDir8: turns the direction back by the snapped angle.
    /// </summary>
    public static Dir8 DecDir8(Dir8 dir, float rotY)
    {
        Dir8 retVal = Dir8.N;
        // The extra 8 keeps the sum from going negative; for example N minus a 100 degree turn
        // (E, 2) gives W (6).
        retVal = (Dir8)((8+ (int)dir - (int)RotToDir8(rotY)) % 8);

        return retVal;
    }

    /// <summary>
    ///  ローカル８方向ベクトルを算出する関数
    /// </summary>
    /// <param name="dir">元になる方向</param>
    /// <param name="rotY">Ｙ軸回転角度</param>
    /// <returns>８方向ベクトル</returns>
    public static Vector3 GetDirPos_Vector3(Dir8 dir, float rotY)
    {
        // Turns dir by rotY in 45-degree steps before the lookup. For example, N with rotY 90
        // gives (1, 0, 0).
        Dir8 d8 = AddDir8(dir, rotY);

        switch (d8)
        {
            case Dir8.N: return new Vector3(0, 0, 1);
            case Dir8.NE: return new Vector3(1, 0, 1);    
            case Dir8.E: return new Vector3(1, 0, 0);
            case Dir8.SE: return new Vector3(1, 0, -1);
            case Dir8.S: return new Vector3(0, 0, -1);
            case Dir8.SW: return new Vector3(-1, 0, -1);
            case Dir8.W: return new Vector3(-1, 0, 0);
            case Dir8.NW: return new Vector3(-1, 0, 1);
        }

        return new Vector3(0, 0, 1);
    }

    /// <summary>
    /// Only the signs of the x and y differences count, so (0,0) to (5,1) gives NE rather than E.
    /// </summary>
    public static Dir8 GetDir8(MassPos2 p1, MassPos2 p2)
    {
        if(p1.x < p2.x)
        {
            if(p1.y < p2.y)
            {
                return Dir8.NE;
            }
            else if (p1.y > p2.y)
            {
                return Dir8.SE;
            }
            else
            {
                return Dir8.E;
            }
        }

        if (p1.x > p2.x)
        {
            if (p1.y < p2.y)
            {
                return Dir8.NW;
            }
            else if (p1.y > p2.y)
            {
                return Dir8.SW;
            }
            else
            {
                return Dir8.W;
            }
        }

        if (p1.y < p2.y)
        {
            return Dir8.N;
        }
        else if (p1.y > p2.y)
        {
            return Dir8.S;
        }

        // Reached only when both positions are equal.
        return Dir8.N;
    }

}
