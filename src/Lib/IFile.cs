/*
 * Describes a loadable asset by its name, content kind and storage source, with queries for load
 * completion and load errors; ErrorCode and LoadPriority list error and priority values.
 */
using UnityEngine;

namespace Lib
{
	public enum AssetFileType
	{
		Text,
		Bytes,
		Texture,
		Sprite,
		Audio,
		Prefab,
		Csv,
		AnimatorController,
		GameObject,
	}

	public enum AssetFileStrageType
	{
		Resources,
		WWW,
		WWWCache,
		StreamingAssets,
	}

	///	<summary>
	///	読み込みエラーコード.
	///	</summary>
	public	enum	ErrorCode
	{
		None,
		Etc,
	}

	public interface IFile
	{
		string				FileName		{ get; }
		AssetFileType		FileType		{ get; }
		AssetFileStrageType	StrageType		{ get; }

		bool				IsLoadEnd		();
		bool				IsLoadError		();
		string				LoadErrorMsg	{ get; }
	}

	public	enum	LoadPriority
	{
		Default,
		Preload,
	}
}
