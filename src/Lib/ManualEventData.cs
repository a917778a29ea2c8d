using System;

namespace Lib
{
	/// <summary>
	/// イベントを自分でコールすることが出来る
	/// インスペクタで関数を登録出来る
	/// (インスペクタで登録するには
	/// ManualEventData<Type>の Type部分に [System.Serializable]属性が必要)
	/// </summary>
	[Serializable]
	public class ManualEventData<Type>{
		/// <summary>
		/// イベントに渡されるパラメータ
		/// </summary>
		public Type m_Param;
		/// <summary>
		/// void型関数ポインタ
		/// インスペクタに登録出来る
		/// </summary>
		public EventFunc m_Func;

		/// <summary>
		/// 関数ポインタ型
		/// </summary>
		public delegate void EventFunc(Type param);


		/// <summary>
		/// コンストラクタ
		/// </summary>
		/// <param name="param">関数に渡されるパラメータ</param>
		/// <param name="func">関数ポインタを代入</param>
		public ManualEventData(Type param, EventFunc func){
			m_Param = param;
			m_Func = func;
		}

		/// <summary>
		/// イベントを強制的に発行する
		/// 弾がヒットした時などに使う
		/// </summary>
		public void OnEvent(){
			// Firing with no function registered does nothing, so an unassigned event is harmless.
			if(m_Func == null){
				return;
			}
			// The same stored parameter is passed on every call, and it can be changed through
			// m_Param between calls.
			m_Func(m_Param);
		}
	}
}
