/*
 * Holds one asset request and its result: the path, asset kind, storage kind and priority given at
 * construction, a load state, an error code and message, and one typed slot per asset kind.
 * CoLoadAsync, run as a coroutine with a FileManager, moves the state from LoadWait through
 * Loading to LoadEnd, loading synchronously from Resources through LoadResource or asynchronously
 * from an asset bundle through AssetBundleManager. Failures go through SetError and never stop the
 * state from reaching LoadEnd, so callers check IsLoadEnd, then IsLoadError, before reading the
 * slot that matches FileType. Unload releases what each storage kind allows.
 */
using UnityEngine;
using System.Collections;
using System;
using System.IO;

namespace Lib
{
	[Serializable]
	public class FileWork : IFile
	{
		/// <summary>
		/// Only CoLoadAsync moves the state past LoadWait after construction.
		/// </summary>
		private enum State
		{
			LoadWait,	//ロード前
			Loading,
			LoadEnd,
		}

		[SerializeField]
		private string m_FileName;
		/// <summary>
		/// Bundle name passed to AssetBundleManager for loading and by Unload; unlike m_FileName it
		/// is not serialized.
		/// </summary>
		private string m_AssetBundleName;

		[SerializeField]
		private AssetFileType			m_FileType;
		[SerializeField]
		private AssetFileStrageType		m_StrageType;
		/// <summary>
		/// Stored only for callers through Priority; nothing in this class reads it.
		/// </summary>
		private LoadPriority		m_Priority;

		[SerializeField]
		private State				m_State = State.LoadWait;

		/// <summary>
		/// Stays at its default of zero until SetError runs, and IsLoadError treats zero as
		/// success.
		/// </summary>
		[SerializeField]
		private ErrorCode	m_ErrorCode;
		[SerializeField]
		private string		m_ErrorMsg;

		[SerializeField]
		private string		m_Text;
		[SerializeField]
		private byte[]		m_Bytes;
		[SerializeField]
		private Texture2D	m_Texture;
		[SerializeField]
		private Sprite		m_Sprite;
		[SerializeField]
		private AudioClip	m_Sound;
		[SerializeField]
		private GameObject	m_Prefab;
		/// <summary>
		/// The only result slot that is not serialized.
		/// </summary>
		private AdvGrid	m_Csv;
		[SerializeField]
		private RuntimeAnimatorController	m_AnimatorController;
		[SerializeField]
		private GameObject	m_GameObject;


		/// <summary>
		/// Uses the path as both bundle name and asset name, so a bundle load looks for an asset
		/// named like its bundle.
		/// </summary>
		public FileWork( string filePath, AssetFileType fileType, AssetFileStrageType strageType, LoadPriority priority )
		{
			m_AssetBundleName = filePath;
			m_FileName = filePath;
			m_State = State.LoadWait;
			m_FileType = fileType;
			m_Priority = priority;
			m_StrageType = strageType;
		}

		/// <summary>
		/// Separates the bundle that holds the asset from the asset's name inside it.
		/// </summary>
		public FileWork( string assetBundleName, string filePath, AssetFileType fileType, AssetFileStrageType strageType, LoadPriority priority )
		{
			m_AssetBundleName = assetBundleName;
			m_FileName = filePath;
			m_State = State.LoadWait;
			m_FileType = fileType;
			m_Priority = priority;
			m_StrageType = strageType;
		}

		/// <summary>
		/// The asset name inside the bundle or the path under Resources, as opposed to the bundle
		/// name kept separately.
		/// </summary>
		public string						FileName						{ get { return m_FileName; } }
		public AssetFileType		FileType						{ get { return m_FileType; } }
		public AssetFileStrageType	StrageType						{ get { return m_StrageType; } }
		public LoadPriority		Priority						{ get { return m_Priority; } }



		/// <summary>
		/// True only in LoadEnd, which is also reached after a failed load; a value outside the
		/// enum is logged and pauses the editor through Debug.Break.
		/// </summary>
		public bool	IsLoadEnd()		 								{ switch( m_State )
																	  {
																	  case State.LoadWait:	return false;
																	  case State.Loading:	return false;
																	  case State.LoadEnd:	return true;
																	  default:
																		  Debug.Log("未定義の状態" + m_State.ToString());
																		  Debug.Break();
																		  return false;
																	  }
																	}

		/// <summary>
		/// Any nonzero code counts as an error, and nothing resets the code, so a work that is
		/// loaded again keeps an earlier failure.
		/// </summary>
		public bool IsLoadError()									{	if( 0 == m_ErrorCode)
																	  {
																		  return false;
																	  }
																	  return true;}
		public string				LoadErrorMsg					{	get { return m_ErrorMsg; } }



		/// <summary>
		/// 各ファイルの取得処理
		/// </summary>
		public	string				Text							{ get { return m_Text; } }
		/// <summary>
		/// Each getter returns null until its kind has loaded; only the slot matching FileType is
		/// ever filled by the loaders.
		/// </summary>
		public	byte[]				Bytes							{ get { return m_Bytes; } }
		public	Texture2D			Texture							{ get { return m_Texture; } }
		public Sprite				Sprite							{ get { return m_Sprite; } }
		public AudioClip			Sound							{ get { return m_Sound; } }
		public GameObject			Prefab							{ get { return m_Prefab; } }
		public AdvGrid				Csv								{ get { return m_Csv;	} }
		public	RuntimeAnimatorController	AnimatorController			{ get { return m_AnimatorController; } }

		public	GameObject			GameObject						{ get { return m_GameObject; } }



		/// <summary>
		/// The manager is used only to open an error window when a bundle request finishes without
		/// producing the asset.
		/// </summary>
		public IEnumerator CoLoadAsync( FileManager manager )
		{
			// Set before any yield so that callers see Loading while a bundle request is still
			// pending.
			m_State = State.Loading;
		
			switch ( m_StrageType )
			{
			// Resources loads finish inside this call, so no frame passes before the state becomes
			// LoadEnd.
			case AssetFileStrageType.Resources:	LoadResource(m_FileName);	break;

			case AssetFileStrageType.WWW:
			case AssetFileStrageType.WWWCache:
				{
					// WWWCache differs from WWW only by this flag passed to AssetBundleManager.
					bool	isCache = m_StrageType == AssetFileStrageType.WWWCache;
					string	assetBundleName = m_AssetBundleName;

					AssetBundleLoadAssetOperation	request;
					
					switch( FileType )
					{
					case AssetFileType.Text:
						// A null request means the load never started; the error is recorded
						// without an error window and control skips to LoadEnd.
						request = AssetBundleManager.LoadAssetAsync( assetBundleName, m_FileName, typeof( TextAsset ), isCache );
						if( request == null )
						{
							Debug.Log("リクエスト失敗");
							SetError(ErrorCode.Etc, "LoadResource Error");
							break;
						}
						while (!request.IsDone())	yield return null;
						{
							// The inner block only scopes textAsset; a break inside it leaves the
							// type switch.
							TextAsset textAsset = request.GetAsset< TextAsset >();
							if (textAsset == null)
							{
								Debug.Log("File Not Found : " + assetBundleName + " : " + m_FileName);
								// Each asset kind has its own error window code, from E30 for Text
								// through E38 for GameObject.
								manager.CreateErrorWindow( ErrorCodeList.Code.E30.ToString() );
								// The error is recorded and the type switch is left, so the state
								// still reaches LoadEnd; the manager also shows an error window.
								SetError(ErrorCode.Etc, "LoadResource Error");
								break;
							}
							m_Text = textAsset.text;
						}
						break;
					case AssetFileType.Bytes:
						// Binary data is held in the bundle as a TextAsset, and its bytes are read
						// instead of its text.
						request = AssetBundleManager.LoadAssetAsync( assetBundleName, m_FileName, typeof( TextAsset ), isCache );
						if( request == null )
						{
							Debug.Log("リクエスト失敗");
							SetError(ErrorCode.Etc, "LoadResource Error");
							break;
						}
						while (!request.IsDone())	yield return null;
						{
							TextAsset textAsset = request.GetAsset< TextAsset >();
							if (textAsset == null)
							{
								Debug.Log("File Not Found : " + assetBundleName + " : " + m_FileName);
								manager.CreateErrorWindow( ErrorCodeList.Code.E31.ToString() );
								SetError(ErrorCode.Etc, "LoadResource Error");
								break;
							}
							m_Bytes = textAsset.bytes;
						}
						break;
					case AssetFileType.Texture:
						request = AssetBundleManager.LoadAssetAsync( assetBundleName, m_FileName, typeof( Texture2D ), isCache );
						if( request == null )
						{
							Debug.Log("リクエスト失敗");
							SetError(ErrorCode.Etc, "LoadResource Error");
							break;
						}
						while (!request.IsDone())	yield return null;
						// The slot is assigned before the null check, so after a failure it stays
						// null.
						m_Texture = request.GetAsset< Texture2D >();
						if (m_Texture == null)
						{
							Debug.Log("File Not Found : " + assetBundleName + " : " + m_FileName);
							manager.CreateErrorWindow( ErrorCodeList.Code.E32.ToString() );
							SetError(ErrorCode.Etc, "LoadResource Error");
							break;
						}
						break;
					case AssetFileType.Sprite:
						request = AssetBundleManager.LoadAssetAsync( assetBundleName, m_FileName, typeof( Sprite ), isCache );
						if( request == null )
						{
							Debug.Log("リクエスト失敗");
							SetError(ErrorCode.Etc, "LoadResource Error");
							break;
						}
						while (!request.IsDone())	yield return null;
						m_Sprite = request.GetAsset< Sprite >();
						if (m_Sprite == null)
						{
							Debug.Log("File Not Found : " + assetBundleName + " : " + m_FileName);
							manager.CreateErrorWindow( ErrorCodeList.Code.E33.ToString() );
							SetError(ErrorCode.Etc, "LoadResource Error");
							break;
						}
						break;
					case AssetFileType.Audio:
						request = AssetBundleManager.LoadAssetAsync( assetBundleName, m_FileName, typeof( AudioClip ), isCache );
						if( request == null )
						{
							Debug.Log("リクエスト失敗");
							SetError(ErrorCode.Etc, "LoadResource Error");
							break;
						}
						while (!request.IsDone())	yield return null;
						m_Sound = request.GetAsset< AudioClip >();
						if (m_Sound == null)
						{
							Debug.Log("File Not Found : " + assetBundleName + " : " + m_FileName);
							manager.CreateErrorWindow( ErrorCodeList.Code.E34.ToString() );
							SetError(ErrorCode.Etc, "LoadResource Error");
							break;
						}
						break;
					case AssetFileType.Prefab:
						request = AssetBundleManager.LoadAssetAsync( assetBundleName, m_FileName, typeof( GameObject ), isCache );
						if( request == null )
						{
							Debug.Log("リクエスト失敗");
							SetError(ErrorCode.Etc, "LoadResource Error");
							break;
						}
						while (!request.IsDone())	yield return null;
						m_Prefab = request.GetAsset< GameObject >();
						if (m_Prefab == null)
						{
							Debug.Log("File Not Found : " + assetBundleName + " : " + m_FileName);
							manager.CreateErrorWindow( ErrorCodeList.Code.E35.ToString() );
							SetError(ErrorCode.Etc, "LoadResource Error");
							break;
						}
						break;
					case AssetFileType.Csv:
						request = AssetBundleManager.LoadAssetAsync( assetBundleName, m_FileName, typeof( TextAsset ), isCache );
						if( request == null )
						{
							Debug.Log("リクエスト失敗");
							SetError(ErrorCode.Etc, "LoadResource Error");
							break;
						}
						while (!request.IsDone())	yield return null;
						{
							TextAsset textAsset = request.GetAsset< TextAsset >();
							if (textAsset == null)
							{
								Debug.Log("File Not Found : " + assetBundleName + " : " + m_FileName);
								manager.CreateErrorWindow( ErrorCodeList.Code.E36.ToString() );
								SetError(ErrorCode.Etc, "LoadResource Error");
								break;
							}
							m_Csv = new AdvGrid(m_FileName, textAsset.text, 1);
						}
						break;
					case AssetFileType.AnimatorController:
						request = AssetBundleManager.LoadAssetAsync( assetBundleName, m_FileName, typeof( RuntimeAnimatorController ), isCache );
						if( request == null )
						{
							Debug.Log("リクエスト失敗");
							SetError(ErrorCode.Etc, "LoadResource Error");
							break;
						}
						while (!request.IsDone())	yield return null;
						m_AnimatorController = request.GetAsset< RuntimeAnimatorController >();
						if (m_AnimatorController == null)
						{
							Debug.Log("File Not Found : " + assetBundleName + " : " + m_FileName);
							manager.CreateErrorWindow( ErrorCodeList.Code.E37.ToString() );
							SetError(ErrorCode.Etc, "LoadResource Error");
							break;
						}
						break;
					case AssetFileType.GameObject:
						request = AssetBundleManager.LoadAssetAsync( assetBundleName, m_FileName, typeof( GameObject ), isCache );
						if( request == null )
						{
							Debug.Log("リクエスト失敗");
							SetError(ErrorCode.Etc, "LoadResource Error");
							break;
						}
						while (!request.IsDone())	yield return null;
						m_GameObject = request.GetAsset< GameObject >();
						if (m_GameObject == null)
						{
							Debug.Log("File Not Found : " + assetBundleName + " : " + m_FileName);
							manager.CreateErrorWindow( ErrorCodeList.Code.E38.ToString() );
							SetError(ErrorCode.Etc, "LoadResource Error");
							break;
						}
						break;
					}
				}
				break;
			}
			
			// Reached on success and failure alike, and also for storage kinds with no case above,
			// such as StreamingAssets, which end with no data and no error.
			m_State = State.LoadEnd;
			// One more frame passes before the coroutine finishes.
			yield return null;
		}


		/// <summary>
		/// Resources.Load takes a path without extension, so the extension is stripped and the
		/// parts rejoined with "/": "Sound/bgm.ogg" becomes "Sound/bgm", while a bare "bgm.ogg" has
		/// an empty directory and becomes "/bgm".
		/// </summary>
		private	void LoadResource( string loadPath )
		{
			loadPath = Path.GetDirectoryName(loadPath) + "/" + Path.GetFileNameWithoutExtension(loadPath);
			// The empty directory case above is the one that leaves this leading slash, so "/bgm"
			// ends as "bgm".
			if (loadPath[0] == '/')
			{ // 先頭の '/' は禁止。
				loadPath = loadPath.Substring(1);
			}

			switch( FileType )
			{
			case AssetFileType.Text:
				{
					// The TextAsset is unloaded right after its text is copied, which is why
					// Unload does nothing for Text, Bytes and Csv.
					var	textAsset = Resources.Load(loadPath, typeof(TextAsset)) as TextAsset;
					if (null != textAsset)
					{
						m_Text = textAsset.text;
						Resources.UnloadAsset(textAsset);
					}
					else
					{
						SetError(ErrorCode.Etc, "LoadResource Error");
					}
				}
				break;
			case AssetFileType.Bytes:
				{
					var	asset = Resources.Load(loadPath, typeof(TextAsset)) as TextAsset;
					if (null != asset)
					{
						m_Bytes = asset.bytes;
						Resources.UnloadAsset(asset);
					}
					else
					{
						SetError(ErrorCode.Etc, "LoadResource Error");
					}
				}
				break;
			case AssetFileType.Texture:
				{
					// Texture, Sprite and Audio keep the loaded asset itself, so Unload releases
					// them with Resources.UnloadAsset.
					m_Texture = Resources.Load(loadPath, typeof(Texture2D)) as Texture2D;
					if (null == m_Texture)
					{
						SetError(ErrorCode.Etc, "LoadResource Error");
					}
				}
				break;
			case AssetFileType.Sprite:
				{
					m_Sprite = Resources.Load(loadPath, typeof(Sprite)) as Sprite;
					if (null == m_Sprite)
					{
						SetError(ErrorCode.Etc, "LoadResource Error");
					}
				}
				break;
			case AssetFileType.Audio:
				{
					m_Sound = Resources.Load(loadPath, typeof(AudioClip)) as AudioClip;
					if (null == m_Sound)
					{
						SetError(ErrorCode.Etc, "LoadResource Error");
					}
				}
				break;
			case AssetFileType.Prefab:
				{
					// Loaded without a type filter; any asset at the path that is not a GameObject
					// gives null and an error.
					m_Prefab = Resources.Load(loadPath) as GameObject;
					if (m_Prefab == null)
					{
						SetError(ErrorCode.Etc, "LoadResource Error");
					}
				}
				break;
			case AssetFileType.Csv:
				{
					var	textAsset = Resources.Load(loadPath, typeof(TextAsset)) as TextAsset;
					if (null != textAsset)
					{
						// Named by the extensionless path here, whereas the bundle branch passes
						// m_FileName.
						m_Csv = new AdvGrid(loadPath, textAsset.text, 1);
						Resources.UnloadAsset(textAsset);
					}
					else
					{
						SetError(ErrorCode.Etc, "LoadResource Error");
					}
				}
				break;
			case AssetFileType.AnimatorController:
				{
					m_AnimatorController = Resources.Load(loadPath, typeof(RuntimeAnimatorController)) as RuntimeAnimatorController;
					if (m_AnimatorController == null)
					{
						SetError(ErrorCode.Etc, "LoadResource Error");
					}
				}
				break;
			case AssetFileType.GameObject:
				{
					m_GameObject = Resources.Load(loadPath) as GameObject;
					if (m_GameObject == null)
					{
						SetError(ErrorCode.Etc, "LoadResource Error");
					}
				}
				break;
			}
		}
		
		/// <summary>
		/// Releases per storage kind: kept Resources assets are unloaded one by one, WWW assets of
		/// the listed kinds unload by bundle name, and WWWCache has no case, so nothing is released
		/// for it.
		/// </summary>
		public void Unload()
		{
			switch( StrageType )
			{
			case AssetFileStrageType.Resources:
				switch( FileType )
				{
				case AssetFileType.Text:
					break;
				case AssetFileType.Bytes:
					break;
				case AssetFileType.Texture:
					Resources.UnloadAsset(m_Texture);
					break;
				case AssetFileType.Sprite:
					Resources.UnloadAsset(m_Sprite);
					break;
				case AssetFileType.Audio:
					Resources.UnloadAsset(m_Sound);
					break;
				case AssetFileType.Prefab:
					break;
				case AssetFileType.Csv:
					break;
				case AssetFileType.AnimatorController:
					break;
				}
				break;
				
			case AssetFileStrageType.WWW:
				switch( FileType )
				{
				case AssetFileType.Text:
					break;
				case AssetFileType.Bytes:
					break;
				case AssetFileType.Texture:
				case AssetFileType.Sprite:
				case AssetFileType.Audio:
				case AssetFileType.Prefab:
					// Text and Bytes above are left alone; these kinds release by bundle name
					// rather than by asset.
					AssetBundleManager.UnloadAssetBundle( m_AssetBundleName );
					break;
				}
				break;
				
			case AssetFileStrageType.StreamingAssets:
				Debug.Log("未作成");
				break;
			}
		}
		
		/// <summary>
		/// Overwrites any earlier error, so the last failure recorded wins.
		/// </summary>
		private	void SetError( ErrorCode code, string msg )
		{
			m_ErrorCode = code;
			m_ErrorMsg = msg;
		}
	}
}
