/// <summary>
/// Compares grid positions by MassPos2.Distance from m_BasePos, nearest first. Near returns -1, 0
/// or 1, so it can serve as a List.Sort comparison.
/// </summary>
public class MassPosSort
{
    public MassPos2 m_BasePos;

    public MassPosSort(MassPos2 pos)
    {
        m_BasePos = pos;
    }

    public int Near(MassPos2 l, MassPos2 r)
    {
        int dist1 = MassPos2.Distance(m_BasePos, l);
        int dist2 = MassPos2.Distance(m_BasePos, r);

        if(dist1 < dist2)
        {
            return -1;
        }
        else if(dist1 == dist2)
        {
            return 0;
        }
        else
        {
            return 1;
        }
    }
}
