using UnityEngine;

namespace Extensions
{
	/// <summary>
	/// Transform の拡張メソッド
	/// </summary>
	public static class TransformExtension
	{
		/// <summary>
		/// 名前で子孫を探す
		/// Searches the whole hierarchy below, depth first, and returns the first match or null.
		/// </summary>
		public static Transform FindChildObject( this Transform tran, string name )
		{
			foreach( Transform child in tran )
			{
				if( child.name == name )
				{
					return child;
				}
				Transform found = child.FindChildObject( name );
				if( found != null )
				{
					return found;
				}
			}
			return null;
		}
	}
}
