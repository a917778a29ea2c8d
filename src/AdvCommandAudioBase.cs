/*
 * Maps an audio entry's scene type and audio type to the sound package that has to be bound before
 * its cue sheet is added. The BGM and character commands call GetPckData from their init
 * coroutines and read m_InstallPath from the result. Local scenes get a package built from the
 * fixed name "local". Adv voice lines choose their package from the entry's own file name. Pairs
 * with no package return null.
 */
using UnityEngine;

public abstract class AdvCommandAudioBase : AdvCommandBase
{
  protected AdvCommandAudioBase(AdvGridRow row) : base(row)
  {
  }

  /// <summary>
  /// cpkFileName defaults to null and is read only in the Adv Voice branch, so other callers can
  /// leave it out.
  /// </summary>
  public static SoundDataName.PckData GetPckData(AdvAudioSettingData.SceneType type, AdvAudioSettingData.AudioType audioType, string cpkFileName = null)
  {
    switch (type)
      {
      case AdvAudioSettingData.SceneType.Local:
        return new SoundDataName.PckData("local", "local");
      case AdvAudioSettingData.SceneType.Home:
        switch (audioType)
          {
          case AdvAudioSettingData.AudioType.BGM:
            return SoundDataName.HomeSoundPck;
          case AdvAudioSettingData.AudioType.SE:
            return null;
          }
        break;
      case AdvAudioSettingData.SceneType.Audition:
        switch (audioType)
          {
          case AdvAudioSettingData.AudioType.BGM:
            return SoundDataName.AuditionBGMPck;
          case AdvAudioSettingData.AudioType.SE:
            return SoundDataName.AuditionSEPck;
          }
        break;
      case AdvAudioSettingData.SceneType.Dungeon:
        switch (audioType)
          {
          case AdvAudioSettingData.AudioType.BGM:
            return SoundDataName.DungeonBGMPck;
          case AdvAudioSettingData.AudioType.SE:
            return SoundDataName.DungeonSEPck;
          }
        break;
      case AdvAudioSettingData.SceneType.Skill:
        switch (audioType)
          {
          case AdvAudioSettingData.AudioType.BGM:
            return null;
          case AdvAudioSettingData.AudioType.SE:
            return SoundDataName.SkillSEPck;
          }
        break;
      case AdvAudioSettingData.SceneType.System:
        switch (audioType)
          {
          case AdvAudioSettingData.AudioType.BGM:
            return null;
          case AdvAudioSettingData.AudioType.SE:
            return SoundDataName.SystemSEPck;
          }
        break;
      case AdvAudioSettingData.SceneType.Gacha:
        switch (audioType)
          {
          case AdvAudioSettingData.AudioType.BGM:
            return null;
          case AdvAudioSettingData.AudioType.SE:
            return SoundDataName.GachaSEPck;
          }
        break;
      case AdvAudioSettingData.SceneType.Adv:
        switch (audioType)
          {
          case AdvAudioSettingData.AudioType.BGM:
            return SoundDataName.ADVBGMPck;
          case AdvAudioSettingData.AudioType.SE:
            return SoundDataName.ADVSEPck;
          case AdvAudioSettingData.AudioType.Voice:
            // This is the only case that depends on the caller's argument rather than a fixed
            // package.
            return SoundDataName.GetPckData(cpkFileName);
          }
        break;
      case AdvAudioSettingData.SceneType.Preview:
        switch (audioType)
          {
          case AdvAudioSettingData.AudioType.BGM:
            return SoundDataName.LiveBgmPreviewPck;
          }
        break;
      }

    // Reached by every pair not matched above, such as Voice outside Adv or SE in Preview, and
    // also after the explicit null cases.
    return null;
  }
}
