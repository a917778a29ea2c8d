using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// GameObject / Transform / Rigidbody の拡張メソッド
/// Every helper that walks a hierarchy covers the object itself and all of its children, inactive
/// ones included.
/// </summary>
public static class ObjectExtension
{
	// レイヤーを子供まで変更する
	public static void ChangeLayer( this GameObject obj, int layer )
	{
		foreach( Transform tran in obj.GetComponentsInChildren<Transform>( true ) )
		{
			tran.gameObject.layer = layer;
		}
	}

	// タグを子供まで変更する
	public static void ChangeTag( this GameObject obj, string tag )
	{
		foreach( Transform tran in obj.GetComponentsInChildren<Transform>( true ) )
		{
			tran.gameObject.tag = tag;
		}
	}

	// 描画の有効・無効を子供まで切り替える
	public static void RendererSwitch( this GameObject obj, bool flag )
	{
		foreach( Renderer renderer in obj.GetComponentsInChildren<Renderer>( true ) )
		{
			renderer.enabled = flag;
		}
	}

	// MeshRendererを子供まで削除する
	public static void DestroyMeshRenderer( this GameObject obj )
	{
		foreach( MeshRenderer renderer in obj.GetComponentsInChildren<MeshRenderer>( true ) )
		{
			Object.Destroy( renderer );
		}
	}

	/// <summary>
	/// Destroys the material instances of every renderer below, which Unity does not free with
	/// the object.
	/// </summary>
	public static void DestroyMaterial( this GameObject obj )
	{
		foreach( Renderer renderer in obj.GetComponentsInChildren<Renderer>( true ) )
		{
			foreach( Material material in renderer.materials )
			{
				Object.Destroy( material );
			}
		}
	}

	/// <summary>
	/// Destroys every child. They are detached first, so a list rebuilt right after in the same
	/// frame counts only its new children.
	/// </summary>
	public static void DestroyChildren( this Transform tran )
	{
		for( int i = tran.childCount - 1; 0 <= i; i-- )
		{
			Transform child = tran.GetChild( i );
			child.SetParent( null );
			Object.Destroy( child.gameObject );
		}
	}

	// リストのオブジェクトを全て削除する (リスト自体は呼び出し側でクリアする)
	public static void DestroyList( this List<GameObject> list )
	{
		foreach( GameObject obj in list )
		{
			if( obj != null )
			{
				Object.Destroy( obj );
			}
		}
	}

	// 物理の力を止める
	public static void ResetForce( Rigidbody body )
	{
		body.velocity = Vector3.zero;
		body.angularVelocity = Vector3.zero;
	}
}
