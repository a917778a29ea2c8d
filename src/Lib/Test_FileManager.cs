/*
 * Exercises FileManager in a scene: Start requests every file listed in the inspector from
 * Resources and keeps the returned works, and Update waits until all of them report LoadEnd. It
 * then asks FileManager for each file again, expecting the returned work to be finished already
 * and pausing the editor if it is not. Any audio file is played on the attached AudioSource before
 * the test stops in End.
 */
using UnityEngine;
using System.Collections.Generic;
using Lib;

namespace Lib
{
	public class Test_FileManager : MonoBehaviour
	{
		[System.Serializable]
		public class Info
		{
			public string				m_FileName;
			public AssetFileType		m_FileType;
			public LoadPriority		m_Priority;
		}

		private enum State
		{
			InitWait,
			FileTest,
			End,
		}
		
		private State	m_State;
		
		
		[SerializeField]
		private List<FileWork>		m_TestWork = new List<FileWork>();
		[SerializeField]
		private List<Info>			m_CheckFileName = new List<Info>();
		
		
		void Start ()
		{
			foreach( Info info in m_CheckFileName )
			{
				m_TestWork.Add( FileManager.Load(info.m_FileName, info.m_FileType , AssetFileStrageType.Resources, info.m_Priority) );
			}
		}
		
		// Update is called once per frame
		void Update ()
		{
			// m_State starts at InitWait, the first enum value; an empty list moves straight to
			// FileTest because zero finished equals a count of zero.
			switch ( m_State )
			{
			case State.InitWait:	// ファイルの読み込みを待つ。
				int endCount = 0;
				foreach (var request in m_TestWork)
				{
					if (request.IsLoadEnd())	endCount++;
				}
				if (endCount == m_TestWork.Count) m_State = State.FileTest;
				break;
			case State.FileTest:	// エラーコードを返すものを読み込ませない限りはエラーにならないはず。
				foreach( Info info in m_CheckFileName )
				{
					FileWork file = FileManager.Load( info.m_FileName, info.m_FileType , AssetFileStrageType.Resources, info.m_Priority );
					if( !file.IsLoadEnd() )
					{
						Debug.Log("違うファイルを検索してしまった：" + info.m_FileName );
						Debug.Break();
					}

					// Each audio entry replaces the clip, so only the last one listed is left
					// playing.
					if( file.FileType == AssetFileType.Audio )
					{
						AudioSource audioSource = GetComponent<AudioSource>();
						audioSource.clip = file.Sound;
						audioSource.Play();
					}
				}
				
				m_State = State.End;
				break;
			}
		}
	}
}
