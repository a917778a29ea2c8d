/*
 * Records the audio install paths and cue sheet names in use so they can be released together.
 * Clear removes each cue sheet and unbinds each path through Lib.AudioManager, then empties both
 * sets; CoClear first fades out all BGM, waits, and clears the play list.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class AdvAudioInfoManager : MonoBehaviour
{
	/// <summary>
	/// Sets ignore duplicates, so a path recorded twice is unbound once.
	/// </summary>
	private HashSet<string> m_InstallPaths = new HashSet<string>();
	private HashSet<string> m_CueSheetNames = new HashSet<string>();
	
	public HashSet<string> InstallPaths{
		get{ return m_InstallPaths; }
	}
	public HashSet<string> CueSheetNames{
		get{ return m_CueSheetNames; }
	}

	public void Init() {
		m_InstallPaths.Clear();
		m_CueSheetNames.Clear();
	}
	
	public void Clear() {
		foreach ( var cueSheetName in CueSheetNames ) {
			Lib.AudioManager.RemoveCueSheet( cueSheetName );
		}
		foreach ( var installPath in InstallPaths ) {
			Lib.AudioManager.UnBindFile( installPath );
		}
		
		m_InstallPaths.Clear();
		m_CueSheetNames.Clear();
		
	}
	
	public IEnumerator CoClear() {
		// Only cue sheet names gate this, so install paths recorded without any cue sheet stay
		// bound here.
		if ( m_CueSheetNames.Count > 0 ) {
			Lib.AudioManager.FadeOutBGM_All( 0.5f );
			// The wait matches the fade length so the play list is cleared after the fade ends.
			yield return new WaitForSeconds( 0.5f );
			Lib.AudioManager.ClearPlayList();

			Clear();
		}
		yield return null;
	}

	public void SetUesdAdvAudioInfo( string installPath, string cueSheetName ) {
		m_InstallPaths.Add( installPath );
		m_CueSheetNames.Add( cueSheetName );
	}

	public void AddInstallPath( string installPath ) {
		m_InstallPaths.Add( installPath );
	}

	public void AddCheSheetName( string cueSheetName ) {
		m_CueSheetNames.Add( cueSheetName );
	}
}
