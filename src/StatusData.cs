/*
 * A plain holder for a status string, a message and a numeric code, with no behaviour.
 */
using UnityEngine;

public class StatusData 
{
	public string m_Status;
	public string m_Message;
	public int m_Code;
}
