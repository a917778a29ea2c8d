/// <summary>
/// A scenario the server hands out (with an entry, a claimed present or a result): the scenario's
/// file name, and the name and number of the item it comes with.
/// </summary>
public class ADVData {
    public string m_Filename;
    public string m_Itemname;
    public int m_Itemnum;
}
