/*
 * Builds an in-memory description of a sound project as nested objects. At the top is one AcfInfo,
 * below it a list of AcbInfo cue sheets, and each sheet holds a dictionary of CueInfo entries
 * keyed by cue id. All three share the id, name and comment fields of InfoBase. GetCueInfo fills
 * the static acfInfo field by scanning one directory for the first file with an .acf extension,
 * and it builds only the top-level object. GetCueInfoInternal instead replaces acfInfo with a
 * table fixed in code: sixteen control names and 51 cue sheets with their cues. Both methods write
 * the same static field, so whichever runs last decides what readers of CriAtomAcfInfo.acfInfo
 * see.
 */
using UnityEngine;
using System.Collections.Generic;
using System.IO;

/// <summary>
/// Static container for the nested info types and the single shared acfInfo instance. It holds no
/// per-instance state of its own; every member that matters is static or is a nested type.
/// </summary>
public class CriAtomAcfInfo {

	/// <summary>
	/// Common base for the top-level, sheet and cue records. The defaults shown here apply only
	/// when a subclass constructor leaves a field unset, and every constructor in this class
	/// assigns all three.
	/// </summary>
	public class InfoBase {
		/// <summary>
		/// Numeric identifier. For AcbInfo entries built by GetCueInfoInternal it equals the
		/// entry's index in acbInfoList, and for CueInfo entries it equals the dictionary key the
		/// cue is stored under.
		/// </summary>
		public int id;
		/// <summary>
		/// Placeholder name that each constructor here overwrites with its n argument.
		/// </summary>
		public string name = "dummyCueSheet";
		/// <summary>
		/// Free-text comment. Every call in this class passes string.Empty, so the field is never
		/// filled with other text here.
		/// </summary>
		public string comment = string.Empty;
	}

	/// <summary>
	/// Top-level record. It carries the project file name and optional full path, the list of cue
	/// sheets and the list of control names. GetCueInfo creates it with empty GUID and bus-setting
	/// strings, which replace the non-empty field defaults, while GetCueInfoInternal passes
	/// explicit values for both.
	/// </summary>
	public class AcfInfo : InfoBase {
		/// <summary>
		/// File name with its extension but without any directory. GetCueInfo takes it from
		/// Path.GetFileName, so "Sound/proj.acf" yields "proj.acf".
		/// </summary>
		public string acfPath = "dummyCueSheet.acf";
		/// <summary>
		/// Ordered list of cue sheets. In GetCueInfoInternal the list position of each sheet
		/// matches its id (0 to 50), so acbInfoList[5] is the sheet whose id is 5. GetCueInfo
		/// leaves this list empty.
		/// </summary>
		public List<AcbInfo> acbInfoList = new List<AcbInfo>();
		private List<AcbInfo> tmpAcbInfoList = new List<AcbInfo>();
		/// <summary>
		/// GUID string stored exactly as passed to the constructor; nothing here parses or checks
		/// its format.
		/// </summary>
		public string atomGuid = string.Empty;
		/// <summary>
		/// Default bus-setting name. Both constructors overwrite it: GetCueInfo passes string.Empty
		/// and GetCueInfoInternal passes the same text as this default.
		/// </summary>
		public string dspBusSetting = "DspBusSetting_0";
		/// <summary>
		/// Control names in the order they were added, so an index into this list identifies one
		/// name. GetCueInfoInternal puts "Any" at 0 and "AisacControl15" at 15; GetCueInfo adds
		/// none.
		/// </summary>
		public List<string> aisacControlNameList = new List<string>();
		/// <summary>
		/// Full path of the .acf file as returned by Directory.GetFiles, with the original
		/// separators kept. Only GetCueInfo sets it; objects built by GetCueInfoInternal keep
		/// string.Empty.
		/// </summary>
		public string acfFilePath = string.Empty;
		/// <summary>
		/// Copies each argument into the matching field. acfFilePath is not a parameter and must be
		/// assigned afterwards, as GetCueInfo does.
		/// </summary>
		public AcfInfo(string n, int inId, string com, string inAcfPath, string _guid, string _dspBusSetting) {
			name = n;
			id = inId;
			comment = com;
			acfPath = inAcfPath;
			atomGuid = _guid;
			dspBusSetting = _dspBusSetting;
		}
	}

	/// <summary>
	/// One cue sheet. It records the names of its .acb and .awb files, a GUID string and the cues
	/// it contains. GetCueInfoInternal creates every sheet with acbPath and awbPath equal to the
	/// sheet name plus ".acb" and ".awb"; for example, "se_adv" gets "se_adv.acb" and "se_adv.awb".
	/// </summary>
	public class AcbInfo : InfoBase {
		/// <summary>
		/// Placeholder that the constructor always overwrites with inAcbPath.
		/// </summary>
		public string acbPath = "dummyCueSheet.acb";
		/// <summary>
		/// Placeholder that the constructor always overwrites with inAwbPath. Its "_streamfiles"
		/// suffix does not appear in any value passed by GetCueInfoInternal.
		/// </summary>
		public string awbPath = "dummyCueSheet_streamfiles.awb";
		public string atomGuid = string.Empty;
		/// <summary>
		/// Maps cue id to cue record. Lookups go by key, not by position, and keys need not be
		/// contiguous: se_adv has no keys 15 and 58. Dictionary.Add throws ArgumentException on a
		/// repeated key, so each id may appear only once per sheet. The same cue name may still
		/// appear in two different sheets.
		/// </summary>
		public Dictionary<int, CueInfo> cueInfoList = new Dictionary<int, CueInfo>();

		/// <summary>
		/// Assigns every field except cueInfoList. That dictionary starts empty and is filled by
		/// the caller after the sheet has been added to acbInfoList.
		/// </summary>
		public AcbInfo(string n, int inId, string com, string inAcbPath, string inAwbPath, string _guid) {
			name = n;
			id = inId;
			comment = com;
			acbPath = inAcbPath;
			awbPath = inAwbPath;
			atomGuid = _guid;
		}
	}

    /// <summary>
    /// Single cue: a name plus an id. Its id is expected to equal the key it is stored under in
    /// AcbInfo.cueInfoList, and every entry in GetCueInfoInternal keeps that match.
    /// </summary>
    public class CueInfo : InfoBase
	{
		/// <summary>
		/// Copies the name, id and comment; the base-class default name is always replaced.
		/// </summary>
		public CueInfo(string n, int inId, string com) {
			name = n;
			id = inId;
			comment = com;
		}

	}
	/// <summary>
	/// Process-wide shared result. It is null until GetCueInfo finds an .acf file or
	/// GetCueInfoInternal runs, and readers must check it for null before use.
	/// </summary>
	public static AcfInfo acfInfo = null;

	/// <summary>
	/// Locates the project file in one directory and stores a top-level record for it in acfInfo.
	/// It returns true when acfInfo ends up non-null, including when an earlier value is reused
	/// without scanning. Only the record itself is set up: acbInfoList and aisacControlNameList
	/// stay empty.
	/// </summary>
	public static bool GetCueInfo(bool forceReload, string searchPath) {

		// Scans only when nothing is loaded yet or the caller forces it. A second call with
		// forceReload false returns the cached result without touching the disk.
		if ((acfInfo == null) || (forceReload == true)) {
			//acfのファイル名をとる
			//一覧をとってきて、acfの拡張子でファイル名取得できたら終了。
			string[] filelist = System.IO.Directory.GetFiles(searchPath);
			// Stops at the first match, so with several .acf files the one that GetFiles lists
			// first is used.
			for (int i = 0; i < filelist.Length; i++) {
				string file = filelist[i];
				// Backslashes become forward slashes here, but only the extension check reads this
				// string. The stored path below uses the original file string.
				string fileNomal = file.Replace ("\\", "/");
				// The comparison below is an exact, case-sensitive string match, so a file ending
				// in ".ACF" is skipped. Path.GetExtension keeps the leading dot; for
				// "dir/proj.acf" it returns ".acf".
				string extensionStr = System.IO.Path.GetExtension(fileNomal);
				if (extensionStr == ".acf") {
					// For "Sound/proj.acf" this gives "proj", which becomes the record name.
					string acfFileName = System.IO.Path.GetFileNameWithoutExtension(file);
					// For the same path this gives "proj.acf", stored as acfPath.
					string acfPath = System.IO.Path.GetFileName(file);
					// Id 0 and empty comment, GUID and bus-setting strings are passed. The GUID
					// and bus-setting fields therefore hold string.Empty here instead of their
					// declared defaults.
					acfInfo = new AcfInfo(acfFileName, 0, string.Empty, acfPath, string.Empty, string.Empty);
					// Keeps the full path exactly as GetFiles returned it, with no separator
					// change, for callers that need to open the file itself.
					acfInfo.acfFilePath = file;
					// Ends the loop so that later .acf files cannot replace the first match.
					break;
				}
			}
			// Logs the searched directory when nothing was found, so the caller can see which path
			// was checked. The method still returns false and throws nothing in this case.
			if (acfInfo == null) {
				Debug.Log("CriAtomAcfInfo.acfInfo is null. \"" + searchPath + "\"");
			}
		}
		// True means acfInfo is non-null. It does not mean any cue sheets were loaded, because
		// this method adds none.
		return acfInfo != null;
	}

	/// <summary>
	/// Replaces acfInfo with a complete table written in code. The table has sixteen control names
	/// and 51 cue sheets with ids 0 to 50, each added in id order, so list index equals id. After
	/// each sheet is added, its cues are filled through the same info variable. Running this
	/// discards any record that GetCueInfo built, including its acfFilePath.
	/// </summary>
	private static void GetCueInfoInternal() {

		// The file name, GUID and bus-setting strings are stored as literals. acfFilePath is left
		// at string.Empty because no file is read.
		acfInfo = new AcfInfo("ACF", 0, string.Empty, "mono_proj.acf", "cf570f0c-e4d1-40a4-acbd-d3d3fbdc55a2", "DspBusSetting_0");
		// Add order defines each control's index: "Any" 0, "Distance" 1, "CrossFade" 2, then
		// AisacControl03 to AisacControl15 at indexes 3 to 15, sixteen entries in total. Inserting
		// or removing a line shifts every later index.
		acfInfo.aisacControlNameList.Add("Any");
		acfInfo.aisacControlNameList.Add("Distance");
		acfInfo.aisacControlNameList.Add("CrossFade");
		acfInfo.aisacControlNameList.Add("AisacControl03");
		acfInfo.aisacControlNameList.Add("AisacControl04");
		acfInfo.aisacControlNameList.Add("AisacControl05");
		acfInfo.aisacControlNameList.Add("AisacControl06");
		acfInfo.aisacControlNameList.Add("AisacControl07");
		acfInfo.aisacControlNameList.Add("AisacControl08");
		acfInfo.aisacControlNameList.Add("AisacControl09");
		acfInfo.aisacControlNameList.Add("AisacControl10");
		acfInfo.aisacControlNameList.Add("AisacControl11");
		acfInfo.aisacControlNameList.Add("AisacControl12");
		acfInfo.aisacControlNameList.Add("AisacControl13");
		acfInfo.aisacControlNameList.Add("AisacControl14");
		acfInfo.aisacControlNameList.Add("AisacControl15");

		// Starts the sheet list from zero entries, so the list positions assigned below begin at 0
		// and line up with the sheet ids.
		acfInfo.acbInfoList.Clear();

		// One variable is reused for every sheet. Each block of cue Adds below writes to the most
		// recently created sheet, so a cue line placed above the wrong "info = new" lands in the
		// wrong sheet.
		AcbInfo info = null;
// Sheet id 0, at list index 0. Its cues are added with keys 1, 0 and 2, in that order; lookups are
// by key, so cueInfoList[0].name is "No01_theme".
info = new AcbInfo("local", 0, string.Empty, "local.acb", "local.awb", "01fc1cfa-f111-4c33-9df3-bb0c005e41dd");
acfInfo.acbInfoList.Add(info);
		// "mcrm_se_144_sys_enter" is also key 5 in se_system (id 10). Names need not be unique
		// across sheets, only keys within one sheet.
		info.cueInfoList.Add(1, new CueInfo("mcrm_se_144_sys_enter", 1, string.Empty));
		info.cueInfoList.Add(0, new CueInfo("No01_theme", 0, string.Empty));
		info.cueInfoList.Add(2, new CueInfo("title_call", 2, string.Empty));
// Sheet id 1 holds a single cue stored under key 1, with no key 0, so looking up cueInfoList[0]
// here throws KeyNotFoundException.
info = new AcbInfo("scene_home", 1, string.Empty, "scene_home.acb", "scene_home.awb", "65442eb8-ee58-43a0-86ce-009840510cc1");
acfInfo.acbInfoList.Add(info);
		info.cueInfoList.Add(1, new CueInfo("bgm_home", 1, string.Empty));
// Sheets 2 to 4 each hold one cue under key 0. Sheet 4 reuses the cue name "No01_theme" that sheet
// 0 also has.
info = new AcbInfo("bgm_battle", 2, string.Empty, "bgm_battle.acb", "bgm_battle.awb", "7afb5294-8165-40ee-9bd3-5c4cf0534a30");
acfInfo.acbInfoList.Add(info);
		info.cueInfoList.Add(0, new CueInfo("No03_dungeon", 0, string.Empty));
info = new AcbInfo("bgm_audition", 3, string.Empty, "bgm_audition.acb", "bgm_audition.awb", "eb65781d-1831-4b6c-8325-c893897d548f");
acfInfo.acbInfoList.Add(info);
		info.cueInfoList.Add(0, new CueInfo("No04_audition", 0, string.Empty));
info = new AcbInfo("bgm_adv", 4, string.Empty, "bgm_adv.acb", "bgm_adv.awb", "b1e1e311-2fde-42b8-9304-5624cb30faf7");
acfInfo.acbInfoList.Add(info);
		info.cueInfoList.Add(0, new CueInfo("No01_theme", 0, string.Empty));
// Sheet id 5 has 82 cues. Keys run 0 to 83 with 15 and 58 absent, and several keys are added out
// of numeric order (74 after 9, 75 after 57, 78 before 76 and 77).
info = new AcbInfo("se_adv", 5, string.Empty, "se_adv.acb", "se_adv.awb", "9e90938a-06bc-4ce2-a52e-4f0ca74a7104");
acfInfo.acbInfoList.Add(info);
		info.cueInfoList.Add(0, new CueInfo("mcrm_se_062_adv_walk", 0, string.Empty));
		info.cueInfoList.Add(1, new CueInfo("mcrm_se_063_adv_run", 1, string.Empty));
		info.cueInfoList.Add(2, new CueInfo("mcrm_se_064_adv_car_run", 2, string.Empty));
		info.cueInfoList.Add(3, new CueInfo("mcrm_se_065_adv_hit1", 3, string.Empty));
		info.cueInfoList.Add(4, new CueInfo("mcrm_se_066_adv_hit2", 4, string.Empty));
		info.cueInfoList.Add(5, new CueInfo("mcrm_se_067_adv_warm_hole", 5, string.Empty));
		info.cueInfoList.Add(6, new CueInfo("mcrm_se_069_adv_warp", 6, string.Empty));
		info.cueInfoList.Add(7, new CueInfo("mcrm_se_070_adv_shine", 7, string.Empty));
		info.cueInfoList.Add(8, new CueInfo("mcrm_se_071_adv_docking", 8, string.Empty));
		info.cueInfoList.Add(9, new CueInfo("mcrm_se_072_adv_town", 9, string.Empty));
		// Key 74 is added between keys 9 and 10. The key, not the line position, identifies the
		// cue, so acbInfoList[5].cueInfoList[74].name is "mcrm_se_073_adv_rain1".
		info.cueInfoList.Add(74, new CueInfo("mcrm_se_073_adv_rain1", 74, string.Empty));
		info.cueInfoList.Add(10, new CueInfo("mcrm_se_074_adv_wave", 10, string.Empty));
		info.cueInfoList.Add(11, new CueInfo("mcrm_se_075_adv_thunder", 11, string.Empty));
		info.cueInfoList.Add(12, new CueInfo("mcrm_se_076_adv_wood_door_close", 12, string.Empty));
		info.cueInfoList.Add(13, new CueInfo("mcrm_se_077_adv_wood_large_door_close", 13, string.Empty));
		info.cueInfoList.Add(14, new CueInfo("mcrm_se_078_adv_ambulance", 14, string.Empty));
		// Key 15 is skipped here, so cueInfoList.ContainsKey(15) is false for this sheet and a
		// lookup on 15 throws.
		info.cueInfoList.Add(16, new CueInfo("mcrm_se_079_adv_glass_break", 16, string.Empty));
		info.cueInfoList.Add(17, new CueInfo("mcrm_se_086_adv_chicken", 17, string.Empty));
		info.cueInfoList.Add(18, new CueInfo("mcrm_se_087_adv_dog", 18, string.Empty));
		info.cueInfoList.Add(19, new CueInfo("mcrm_se_088_adv_cat", 19, string.Empty));
		info.cueInfoList.Add(20, new CueInfo("mcrm_se_089_adv_telephone", 20, string.Empty));
		info.cueInfoList.Add(21, new CueInfo("mcrm_se_090_adv_interphone", 21, string.Empty));
		info.cueInfoList.Add(22, new CueInfo("mcrm_se_092_adv_goal_cheer", 22, string.Empty));
		// The three "goal_cheer" entries share a prefix but have distinct keys 22, 23 and 24, so
		// none of them overwrites another.
		info.cueInfoList.Add(23, new CueInfo("mcrm_se_092_adv_goal_cheer_cheer", 23, string.Empty));
		info.cueInfoList.Add(24, new CueInfo("mcrm_se_092_adv_goal_cheer_tapecut", 24, string.Empty));
		info.cueInfoList.Add(25, new CueInfo("mcrm_se_093_adv_booing", 25, string.Empty));
		info.cueInfoList.Add(26, new CueInfo("mcrm_se_094_adv_fanfare", 26, string.Empty));
		info.cueInfoList.Add(27, new CueInfo("mcrm_se_095_adv_car_stop_door", 27, string.Empty));
		info.cueInfoList.Add(28, new CueInfo("mcrm_se_096_adv_car_crash", 28, string.Empty));
		info.cueInfoList.Add(29, new CueInfo("mcrm_se_097_adv_railroad_crossing", 29, string.Empty));
		info.cueInfoList.Add(30, new CueInfo("mcrm_se_098_adv_warning", 30, string.Empty));
		info.cueInfoList.Add(31, new CueInfo("mcrm_se_099_adv_second_hand", 31, string.Empty));
		info.cueInfoList.Add(32, new CueInfo("mcrm_se_100_adv_alarm", 32, string.Empty));
		info.cueInfoList.Add(33, new CueInfo("mcrm_se_101_adv_ignition_fire", 33, string.Empty));
		info.cueInfoList.Add(34, new CueInfo("mcrm_se_102_adv_shooting_star", 34, string.Empty));
		info.cueInfoList.Add(35, new CueInfo("mcrm_se_103_adv_shooting_star_flash", 35, string.Empty));
		info.cueInfoList.Add(36, new CueInfo("mcrm_se_104_adv_set1", 36, string.Empty));
		info.cueInfoList.Add(37, new CueInfo("mcrm_se_105_adv_soft_punch", 37, string.Empty));
		info.cueInfoList.Add(38, new CueInfo("mcrm_se_106_adv_fall", 38, string.Empty));
		info.cueInfoList.Add(39, new CueInfo("mcrm_se_107_adv_swing", 39, string.Empty));
		info.cueInfoList.Add(40, new CueInfo("mcrm_se_108_adv_charge", 40, string.Empty));
		info.cueInfoList.Add(41, new CueInfo("mcrm_se_109_adv_throwing", 41, string.Empty));
		info.cueInfoList.Add(42, new CueInfo("mcrm_se_110_adv_dish_hit", 42, string.Empty));
		info.cueInfoList.Add(43, new CueInfo("mcrm_se_111_adv_crow", 43, string.Empty));
		info.cueInfoList.Add(44, new CueInfo("mcrm_se_112_adv_quake", 44, string.Empty));
		info.cueInfoList.Add(45, new CueInfo("mcrm_se_112_adv_volceno", 45, string.Empty));
		info.cueInfoList.Add(46, new CueInfo("mcrm_se_113_adv_fall_down2", 46, string.Empty));
		info.cueInfoList.Add(47, new CueInfo("mcrm_se_114_adv_broil", 47, string.Empty));
		info.cueInfoList.Add(48, new CueInfo("mcrm_se_115_adv_river", 48, string.Empty));
		info.cueInfoList.Add(49, new CueInfo("mcrm_se_116_adv_book_turn1", 49, string.Empty));
		info.cueInfoList.Add(50, new CueInfo("mcrm_se_117_adv_write", 50, string.Empty));
		info.cueInfoList.Add(51, new CueInfo("mcrm_se_118_adv_roll", 51, string.Empty));
		info.cueInfoList.Add(52, new CueInfo("mcrm_se_119_adv_water_drop", 52, string.Empty));
		info.cueInfoList.Add(53, new CueInfo("mcrm_se_120_adv_chain", 53, string.Empty));
		info.cueInfoList.Add(54, new CueInfo("mcrm_se_121_adv_can_open", 54, string.Empty));
		info.cueInfoList.Add(55, new CueInfo("mcrm_se_122_adv_package_open", 55, string.Empty));
		info.cueInfoList.Add(56, new CueInfo("mcrm_se_123_adv_mechanical pencil_knock", 56, string.Empty));
		info.cueInfoList.Add(57, new CueInfo("mcrm_se_124_adv_pencil", 57, string.Empty));
		// Key 75 takes the place where 58 would come in sequence; 58 is never added to this sheet.
		info.cueInfoList.Add(75, new CueInfo("mcrm_se_125_adv_cloth", 75, string.Empty));
		info.cueInfoList.Add(59, new CueInfo("mcrm_se_126_adv_helicopter", 59, string.Empty));
		info.cueInfoList.Add(60, new CueInfo("mcrm_se_127_adv_zipper", 60, string.Empty));
		info.cueInfoList.Add(61, new CueInfo("mcrm_se_128_adv_airplane", 61, string.Empty));
		info.cueInfoList.Add(62, new CueInfo("mcrm_se_129_adv_toilet", 62, string.Empty));
		info.cueInfoList.Add(63, new CueInfo("mcrm_se_130_adv_pour_water_into_glass", 63, string.Empty));
		info.cueInfoList.Add(64, new CueInfo("mcrm_se_131_adv_bell_gorgeous", 64, string.Empty));
		info.cueInfoList.Add(65, new CueInfo("mcrm_se_132_adv_announce", 65, string.Empty));
		info.cueInfoList.Add(66, new CueInfo("mcrm_se_133_adv_break_baki", 66, string.Empty));
		info.cueInfoList.Add(67, new CueInfo("mcrm_se_134_adv_radio_tuning2", 67, string.Empty));
		info.cueInfoList.Add(68, new CueInfo("mcrm_se_135_adv_train_gatangoton", 68, string.Empty));
		info.cueInfoList.Add(69, new CueInfo("mcrm_se_136_adv_crossing_alarm", 69, string.Empty));
		info.cueInfoList.Add(70, new CueInfo("mcrm_se_137_adv_range_bell", 70, string.Empty));
		info.cueInfoList.Add(71, new CueInfo("mcrm_se_138_adv_door_gi_batan2", 71, string.Empty));
		info.cueInfoList.Add(72, new CueInfo("mcrm_se_139_adv_sys_menu_select", 72, string.Empty));
		info.cueInfoList.Add(73, new CueInfo("mcrm_se_140_adv_rope_fire_rewind", 73, string.Empty));
		// The last eight cues use keys 76 to 83 but are added as 78, 76, 77, then 79 to 83. Adding
		// any of these keys a second time throws.
		info.cueInfoList.Add(78, new CueInfo("se_adv_add_001_walk-asphalt1", 78, string.Empty));
		info.cueInfoList.Add(76, new CueInfo("se_adv_add_002_dash-asphalt1", 76, string.Empty));
		info.cueInfoList.Add(77, new CueInfo("se_adv_add_003_sliding1", 77, string.Empty));
		info.cueInfoList.Add(79, new CueInfo("se_adv_add_004_heart", 79, string.Empty));
		info.cueInfoList.Add(80, new CueInfo("se_adv_add_005_onpu", 80, string.Empty));
		info.cueInfoList.Add(81, new CueInfo("se_adv_add_006_hatena", 81, string.Empty));
		info.cueInfoList.Add(82, new CueInfo("se_adv_add_007_odoroki", 82, string.Empty));
		info.cueInfoList.Add(83, new CueInfo("se_adv_add_008_kanashimi", 83, string.Empty));
// Sheet id 6 has 12 cues with contiguous keys 0 to 11, added in order.
info = new AcbInfo("se_audition", 6, string.Empty, "se_audition.acb", "se_audition.awb", "dd10fdd4-be19-44d0-9c27-2156a9f24af0");
acfInfo.acbInfoList.Add(info);
		info.cueInfoList.Add(0, new CueInfo("mcrm_se_055_aud_foot_heel1", 0, string.Empty));
		info.cueInfoList.Add(1, new CueInfo("mcrm_se_055_aud_foot_heel2", 1, string.Empty));
		info.cueInfoList.Add(2, new CueInfo("mcrm_se_056_aud_foot_sand1", 2, string.Empty));
		info.cueInfoList.Add(3, new CueInfo("mcrm_se_056_aud_foot_sand2", 3, string.Empty));
		info.cueInfoList.Add(4, new CueInfo("mcrm_se_057_aud_foot_nor1", 4, string.Empty));
		info.cueInfoList.Add(5, new CueInfo("mcrm_se_057_aud_foot_nor2", 5, string.Empty));
		info.cueInfoList.Add(6, new CueInfo("mcrm_se_058_aud_foot_geta1", 6, string.Empty));
		info.cueInfoList.Add(7, new CueInfo("mcrm_se_058_aud_foot_geta2", 7, string.Empty));
		info.cueInfoList.Add(8, new CueInfo("mcrm_se_059_aud_camera", 8, string.Empty));
		info.cueInfoList.Add(9, new CueInfo("mcrm_se_060_aud_cheer_s", 9, string.Empty));
		info.cueInfoList.Add(10, new CueInfo("mcrm_se_061_aud_cheer_l", 10, string.Empty));
		info.cueInfoList.Add(11, new CueInfo("mcrm_se_147_audition_lvup", 11, string.Empty));
// Sheet id 7 has 29 cues with contiguous keys 0 to 28.
info = new AcbInfo("se_battle", 7, string.Empty, "se_battle.acb", "se_battle.awb", "a7d67947-c388-4169-a51d-0008bb660868");
acfInfo.acbInfoList.Add(info);
		info.cueInfoList.Add(0, new CueInfo("mcrm_se_004_btl_m_barrier", 0, string.Empty));
		info.cueInfoList.Add(1, new CueInfo("mcrm_se_008_btl_e_bound1", 1, string.Empty));
		info.cueInfoList.Add(2, new CueInfo("mcrm_se_008_btl_e_bound2", 2, string.Empty));
		info.cueInfoList.Add(3, new CueInfo("mcrm_se_008_btl_e_bound3", 3, string.Empty));
		info.cueInfoList.Add(4, new CueInfo("mcrm_se_009_btl_m_get_gold", 4, string.Empty));
		info.cueInfoList.Add(5, new CueInfo("mcrm_se_010_btl_m_get_mana", 5, string.Empty));
		info.cueInfoList.Add(6, new CueInfo("mcrm_se_011_btl_m_get_item1", 6, string.Empty));
		info.cueInfoList.Add(7, new CueInfo("mcrm_se_011_btl_m_get_item2", 7, string.Empty));
		info.cueInfoList.Add(8, new CueInfo("mcrm_se_012_btl_m_skill", 8, string.Empty));
		info.cueInfoList.Add(9, new CueInfo("mcrm_se_013_btl_m_jump", 9, string.Empty));
		info.cueInfoList.Add(10, new CueInfo("mcrm_se_016_btl_m_laser_shot", 10, string.Empty));
		info.cueInfoList.Add(11, new CueInfo("mcrm_se_017_btl_e_press", 11, string.Empty));
		info.cueInfoList.Add(12, new CueInfo("mcrm_se_018_btl_e_death", 12, string.Empty));
		info.cueInfoList.Add(13, new CueInfo("mcrm_se_019_btl_e_repair", 13, string.Empty));
		info.cueInfoList.Add(14, new CueInfo("mcrm_se_020_btl_e_homerun", 14, string.Empty));
		info.cueInfoList.Add(15, new CueInfo("mcrm_se_021_btl_e_fireball", 15, string.Empty));
		info.cueInfoList.Add(16, new CueInfo("mcrm_se_022_btl_e_slash", 16, string.Empty));
		info.cueInfoList.Add(17, new CueInfo("mcrm_se_023_btl_e_sniper_shot", 17, string.Empty));
		info.cueInfoList.Add(18, new CueInfo("mcrm_se_028_btl_e_laser_hit", 18, string.Empty));
		info.cueInfoList.Add(19, new CueInfo("mcrm_se_029_btl_exp", 19, string.Empty));
		info.cueInfoList.Add(20, new CueInfo("mcrm_se_047_btl_stair", 20, string.Empty));
		info.cueInfoList.Add(21, new CueInfo("mcrm_se_068_btl_m_damage", 21, string.Empty));
		info.cueInfoList.Add(22, new CueInfo("mcrm_se_080_btl_guage", 22, string.Empty));
		info.cueInfoList.Add(23, new CueInfo("mcrm_se_082_btl_rankup", 23, string.Empty));
		info.cueInfoList.Add(24, new CueInfo("mcrm_se_141_btl_readygo", 24, string.Empty));
		info.cueInfoList.Add(25, new CueInfo("mcrm_se_148_btl_lvup", 25, string.Empty));
		info.cueInfoList.Add(26, new CueInfo("mcrm_se_149_btl_m_roo_in", 26, string.Empty));
		info.cueInfoList.Add(27, new CueInfo("mcrm_se_150_btl_m_roo_out", 27, string.Empty));
		info.cueInfoList.Add(28, new CueInfo("se_battle_add_001_decision24", 28, string.Empty));
// Sheet id 8 has 7 cues with keys 0 to 6.
info = new AcbInfo("se_gacha", 8, string.Empty, "se_gacha.acb", "se_gacha.awb", "42a79678-53ce-421f-bdcb-2b95911ab796");
acfInfo.acbInfoList.Add(info);
		info.cueInfoList.Add(0, new CueInfo("mcrm_se_049_gacha_roo_mv_start", 0, string.Empty));
		info.cueInfoList.Add(1, new CueInfo("mcrm_se_050_gacha_roo_mv_motor", 1, string.Empty));
		info.cueInfoList.Add(2, new CueInfo("mcrm_se_051_gacha_roo_drink", 2, string.Empty));
		info.cueInfoList.Add(3, new CueInfo("mcrm_se_052_gacha_roo_catch", 3, string.Empty));
		info.cueInfoList.Add(4, new CueInfo("mcrm_se_053_gacha_roo_open", 4, string.Empty));
		info.cueInfoList.Add(5, new CueInfo("mcrm_se_054_gacha_itemget", 5, string.Empty));
		info.cueInfoList.Add(6, new CueInfo("mcrm_se_081_gacha_lvup", 6, string.Empty));
// Sheet id 9 has 33 cues covering keys 0 to 32 with no gaps, although key 28 is added between keys
// 8 and 9.
info = new AcbInfo("se_skill", 9, string.Empty, "se_skill.acb", "se_skill.awb", "393db3ca-4f0d-44ae-bb3d-7aadf09b716e");
acfInfo.acbInfoList.Add(info);
		info.cueInfoList.Add(0, new CueInfo("mcrm_se_005_skill_beam_charge", 0, string.Empty));
		info.cueInfoList.Add(1, new CueInfo("mcrm_se_006_skill_beam_shot", 1, string.Empty));
		info.cueInfoList.Add(2, new CueInfo("mcrm_se_014_skill_states_up", 2, string.Empty));
		info.cueInfoList.Add(3, new CueInfo("mcrm_se_015_skill_states_down", 3, string.Empty));
		info.cueInfoList.Add(4, new CueInfo("mcrm_se_024_skill_shovel", 4, string.Empty));
		info.cueInfoList.Add(5, new CueInfo("mcrm_se_025_skill_brake", 5, string.Empty));
		info.cueInfoList.Add(6, new CueInfo("mcrm_se_026_skill_race", 6, string.Empty));
		info.cueInfoList.Add(7, new CueInfo("mcrm_se_027_skill_speedup", 7, string.Empty));
		info.cueInfoList.Add(8, new CueInfo("mcrm_se_030_skill_electro", 8, string.Empty));
		// Key 28 is added early; the run 9 to 27 that follows does not reuse it, so no
		// duplicate-key exception occurs.
		info.cueInfoList.Add(28, new CueInfo("mcrm_se_031_skill_magic", 28, string.Empty));
		info.cueInfoList.Add(9, new CueInfo("mcrm_se_032_skill_fly", 9, string.Empty));
		info.cueInfoList.Add(10, new CueInfo("mcrm_se_033_skill_summon", 10, string.Empty));
		info.cueInfoList.Add(11, new CueInfo("mcrm_se_034_skill_focus", 11, string.Empty));
		info.cueInfoList.Add(12, new CueInfo("mcrm_se_035_skill_ice", 12, string.Empty));
		info.cueInfoList.Add(13, new CueInfo("mcrm_se_036_skill_wind_attack", 13, string.Empty));
		info.cueInfoList.Add(14, new CueInfo("mcrm_se_037_skill_bound", 14, string.Empty));
		info.cueInfoList.Add(15, new CueInfo("mcrm_se_038_skill_jump", 15, string.Empty));
		info.cueInfoList.Add(16, new CueInfo("mcrm_se_039_skill_flame", 16, string.Empty));
		info.cueInfoList.Add(17, new CueInfo("mcrm_se_040_skill_shield", 17, string.Empty));
		info.cueInfoList.Add(18, new CueInfo("mcrm_se_041_skill_sepia", 18, string.Empty));
		info.cueInfoList.Add(19, new CueInfo("mcrm_se_042_skill_water_barrier", 19, string.Empty));
		info.cueInfoList.Add(20, new CueInfo("mcrm_se_043_skill_water", 20, string.Empty));
		info.cueInfoList.Add(21, new CueInfo("mcrm_se_044_skill_slash", 21, string.Empty));
		info.cueInfoList.Add(22, new CueInfo("mcrm_se_045_skill_hammer", 22, string.Empty));
		info.cueInfoList.Add(23, new CueInfo("mcrm_se_046_skill_bell1", 23, string.Empty));
		info.cueInfoList.Add(24, new CueInfo("mcrm_se_083_skill_bell2", 24, string.Empty));
		info.cueInfoList.Add(25, new CueInfo("mcrm_se_084_skill_tsukkomi", 25, string.Empty));
		info.cueInfoList.Add(26, new CueInfo("mcrm_se_085_skill_wind", 26, string.Empty));
		info.cueInfoList.Add(27, new CueInfo("mcrm_se_091_skill_conveni", 27, string.Empty));
		info.cueInfoList.Add(29, new CueInfo("se_skill_add_001_school-chime1", 29, string.Empty));
		info.cueInfoList.Add(30, new CueInfo("se_skill_add_002_minminzemi-cry1", 30, string.Empty));
		info.cueInfoList.Add(31, new CueInfo("se_skill_add_003_spring-mountain1", 31, string.Empty));
		info.cueInfoList.Add(32, new CueInfo("se_skill_add_004_shine1", 32, string.Empty));
// Sheet id 10 has 8 cues with keys 0 to 7.
info = new AcbInfo("se_system", 10, string.Empty, "se_system.acb", "se_system.awb", "6b97407a-31e4-44ce-b001-b45873b10f8c");
acfInfo.acbInfoList.Add(info);
		info.cueInfoList.Add(0, new CueInfo("mcrm_se_001_sys_select", 0, string.Empty));
		info.cueInfoList.Add(1, new CueInfo("mcrm_se_002_sys_cancel", 1, string.Empty));
		info.cueInfoList.Add(2, new CueInfo("mcrm_se_003_sys_error", 2, string.Empty));
		info.cueInfoList.Add(3, new CueInfo("mcrm_se_142_sys_dialog", 3, string.Empty));
		info.cueInfoList.Add(4, new CueInfo("mcrm_se_143_sys_equip", 4, string.Empty));
		info.cueInfoList.Add(5, new CueInfo("mcrm_se_144_sys_enter", 5, string.Empty));
		info.cueInfoList.Add(6, new CueInfo("mcrm_se_145_sys_word", 6, string.Empty));
		info.cueInfoList.Add(7, new CueInfo("mcrm_se_146_sys_decide", 7, string.Empty));
// Sheet id 11 has 2 cues with keys 0 and 1.
info = new AcbInfo("adv_voice_001", 11, string.Empty, "adv_voice_001.acb", "adv_voice_001.awb", "8aede1ca-7c4d-45c6-9750-6ca4046f8250");
acfInfo.acbInfoList.Add(info);
		info.cueInfoList.Add(0, new CueInfo("adv_voice_001_001", 0, string.Empty));
		info.cueInfoList.Add(1, new CueInfo("adv_voice_001_002", 1, string.Empty));
// Sheet id 12 is added with no cues, so its cueInfoList stays empty and any key lookup on it
// throws.
info = new AcbInfo("voice_system", 12, string.Empty, "voice_system.acb", "voice_system.awb", "37d1cef5-c469-4698-8dea-f0bfe5c27375");
acfInfo.acbInfoList.Add(info);
// Sheet id 13 has one cue under key 0.
info = new AcbInfo("voice_mono", 13, string.Empty, "voice_mono.acb", "voice_mono.awb", "b575ba15-5644-46f0-a5c1-7a89c50246ed");
acfInfo.acbInfoList.Add(info);
		info.cueInfoList.Add(0, new CueInfo("voice_mono_001", 0, string.Empty));
// Sheet id 14 has 13 cues. Keys 1 to 12 come first and key 0 is added last, so the full range 0 to
// 12 is present.
info = new AcbInfo("scene_tutorial_0001", 14, string.Empty, "scene_tutorial_0001.acb", "scene_tutorial_0001.awb", "b54ee3ed-b751-4aa4-be8e-10e57735c0ba");
acfInfo.acbInfoList.Add(info);
		info.cueInfoList.Add(1, new CueInfo("mono_100102", 1, string.Empty));
		info.cueInfoList.Add(2, new CueInfo("mono_100103", 2, string.Empty));
		info.cueInfoList.Add(3, new CueInfo("mono_100104", 3, string.Empty));
		info.cueInfoList.Add(4, new CueInfo("mono_100105", 4, string.Empty));
		info.cueInfoList.Add(5, new CueInfo("mono_100106", 5, string.Empty));
		info.cueInfoList.Add(6, new CueInfo("mono_100201", 6, string.Empty));
		info.cueInfoList.Add(7, new CueInfo("mono_100202", 7, string.Empty));
		info.cueInfoList.Add(8, new CueInfo("mono_100203", 8, string.Empty));
		info.cueInfoList.Add(9, new CueInfo("mono_100204", 9, string.Empty));
		info.cueInfoList.Add(10, new CueInfo("mono_100205", 10, string.Empty));
		info.cueInfoList.Add(11, new CueInfo("mono_100206", 11, string.Empty));
		info.cueInfoList.Add(12, new CueInfo("mono_100207", 12, string.Empty));
		// Key 0 is added after keys 1 to 12; lookups by key are unaffected by this order.
		info.cueInfoList.Add(0, new CueInfo("mono_100101", 0, string.Empty));
// Sheet id 15 has 20 cues with keys 0 to 19 in order.
info = new AcbInfo("scene_tutorial_0003", 15, string.Empty, "scene_tutorial_0003.acb", "scene_tutorial_0003.awb", "0bd11d2b-6d60-4679-8fc6-03fb132fcb12");
acfInfo.acbInfoList.Add(info);
		info.cueInfoList.Add(0, new CueInfo("mono_100301", 0, string.Empty));
		info.cueInfoList.Add(1, new CueInfo("mono_100302", 1, string.Empty));
		info.cueInfoList.Add(2, new CueInfo("mono_100303", 2, string.Empty));
		info.cueInfoList.Add(3, new CueInfo("mono_100304", 3, string.Empty));
		info.cueInfoList.Add(4, new CueInfo("mono_100305", 4, string.Empty));
		info.cueInfoList.Add(5, new CueInfo("mono_100306", 5, string.Empty));
		info.cueInfoList.Add(6, new CueInfo("mono_100307", 6, string.Empty));
		info.cueInfoList.Add(7, new CueInfo("mono_100308", 7, string.Empty));
		info.cueInfoList.Add(8, new CueInfo("mono_100401", 8, string.Empty));
		info.cueInfoList.Add(9, new CueInfo("mono_100402", 9, string.Empty));
		info.cueInfoList.Add(10, new CueInfo("mono_100403", 10, string.Empty));
		info.cueInfoList.Add(11, new CueInfo("mono_100404", 11, string.Empty));
		info.cueInfoList.Add(12, new CueInfo("mono_100405", 12, string.Empty));
		info.cueInfoList.Add(13, new CueInfo("mono_100406", 13, string.Empty));
		info.cueInfoList.Add(14, new CueInfo("mono_100407", 14, string.Empty));
		info.cueInfoList.Add(15, new CueInfo("mono_100408", 15, string.Empty));
		info.cueInfoList.Add(16, new CueInfo("mono_100501", 16, string.Empty));
		info.cueInfoList.Add(17, new CueInfo("mono_100502", 17, string.Empty));
		info.cueInfoList.Add(18, new CueInfo("mono_100503", 18, string.Empty));
		info.cueInfoList.Add(19, new CueInfo("mono_100504", 19, string.Empty));
// Sheets with ids 16 to 34 follow the same pattern: each holds cues keyed from 0 upward with no
// gaps, added in key order.
info = new AcbInfo("scene_0006", 16, string.Empty, "scene_0006.acb", "scene_0006.awb", "02960fff-db64-43c8-b7eb-91fa22bd364a");
acfInfo.acbInfoList.Add(info);
		info.cueInfoList.Add(0, new CueInfo("mono_100601", 0, string.Empty));
		info.cueInfoList.Add(1, new CueInfo("mono_100602", 1, string.Empty));
		info.cueInfoList.Add(2, new CueInfo("mono_100603", 2, string.Empty));
		info.cueInfoList.Add(3, new CueInfo("mono_100604", 3, string.Empty));
		info.cueInfoList.Add(4, new CueInfo("mono_100605", 4, string.Empty));
		info.cueInfoList.Add(5, new CueInfo("mono_100606", 5, string.Empty));
		info.cueInfoList.Add(6, new CueInfo("mono_100607", 6, string.Empty));
info = new AcbInfo("scene_0007", 17, string.Empty, "scene_0007.acb", "scene_0007.awb", "60ab8165-6556-4ec9-80cf-ce890fee56f9");
acfInfo.acbInfoList.Add(info);
		info.cueInfoList.Add(0, new CueInfo("mono_100701", 0, string.Empty));
		info.cueInfoList.Add(1, new CueInfo("mono_100702", 1, string.Empty));
		info.cueInfoList.Add(2, new CueInfo("mono_100703", 2, string.Empty));
		info.cueInfoList.Add(3, new CueInfo("mono_100704", 3, string.Empty));
		info.cueInfoList.Add(4, new CueInfo("mono_100705", 4, string.Empty));
		info.cueInfoList.Add(5, new CueInfo("mono_100706", 5, string.Empty));
info = new AcbInfo("scene_0008", 18, string.Empty, "scene_0008.acb", "scene_0008.awb", "58779108-a5fe-4fea-b64f-8d0d90b6f9c6");
acfInfo.acbInfoList.Add(info);
		info.cueInfoList.Add(0, new CueInfo("mono_100801", 0, string.Empty));
		info.cueInfoList.Add(1, new CueInfo("mono_100802", 1, string.Empty));
		info.cueInfoList.Add(2, new CueInfo("mono_100803", 2, string.Empty));
		info.cueInfoList.Add(3, new CueInfo("mono_100804", 3, string.Empty));
		info.cueInfoList.Add(4, new CueInfo("mono_100805", 4, string.Empty));
		info.cueInfoList.Add(5, new CueInfo("mono_100806", 5, string.Empty));
info = new AcbInfo("scene_0009", 19, string.Empty, "scene_0009.acb", "scene_0009.awb", "6856b0f8-eea3-474f-b3d4-c77819b853d1");
acfInfo.acbInfoList.Add(info);
		info.cueInfoList.Add(0, new CueInfo("mono_100901", 0, string.Empty));
		info.cueInfoList.Add(1, new CueInfo("mono_100902", 1, string.Empty));
		info.cueInfoList.Add(2, new CueInfo("mono_100903", 2, string.Empty));
		info.cueInfoList.Add(3, new CueInfo("mono_100904", 3, string.Empty));
		info.cueInfoList.Add(4, new CueInfo("mono_100905", 4, string.Empty));
		info.cueInfoList.Add(5, new CueInfo("mono_100906", 5, string.Empty));
		info.cueInfoList.Add(6, new CueInfo("mono_100907", 6, string.Empty));
		info.cueInfoList.Add(7, new CueInfo("mono_100908", 7, string.Empty));
info = new AcbInfo("scene_0010", 20, string.Empty, "scene_0010.acb", "scene_0010.awb", "fc84a000-a18f-4122-af74-af6ee580c7f8");
acfInfo.acbInfoList.Add(info);
		info.cueInfoList.Add(0, new CueInfo("mono_101001", 0, string.Empty));
		info.cueInfoList.Add(1, new CueInfo("mono_101002", 1, string.Empty));
		info.cueInfoList.Add(2, new CueInfo("mono_101003", 2, string.Empty));
		info.cueInfoList.Add(3, new CueInfo("mono_101004", 3, string.Empty));
		info.cueInfoList.Add(4, new CueInfo("mono_101005", 4, string.Empty));
info = new AcbInfo("scene_0011", 21, string.Empty, "scene_0011.acb", "scene_0011.awb", "6eeeebb5-0ec3-495f-8244-705c74a021b0");
acfInfo.acbInfoList.Add(info);
		info.cueInfoList.Add(0, new CueInfo("mono_101101", 0, string.Empty));
		info.cueInfoList.Add(1, new CueInfo("mono_101102", 1, string.Empty));
// Sheet id 22 has 4 cues with keys 0 to 3; key 2 is stored with the name "mono_101204".
info = new AcbInfo("scene_0012", 22, string.Empty, "scene_0012.acb", "scene_0012.awb", "b6821a38-18f8-4b2d-87a5-78240496a02f");
acfInfo.acbInfoList.Add(info);
		info.cueInfoList.Add(0, new CueInfo("mono_101201", 0, string.Empty));
		info.cueInfoList.Add(1, new CueInfo("mono_101202", 1, string.Empty));
		info.cueInfoList.Add(2, new CueInfo("mono_101204", 2, string.Empty));
		info.cueInfoList.Add(3, new CueInfo("mono_101205", 3, string.Empty));
info = new AcbInfo("scene_0013", 23, string.Empty, "scene_0013.acb", "scene_0013.awb", "1d58480b-38c4-472b-931e-f4d7c3cd02ac");
acfInfo.acbInfoList.Add(info);
		info.cueInfoList.Add(0, new CueInfo("mono_101301", 0, string.Empty));
		info.cueInfoList.Add(1, new CueInfo("mono_101302", 1, string.Empty));
		info.cueInfoList.Add(2, new CueInfo("mono_101303", 2, string.Empty));
		info.cueInfoList.Add(3, new CueInfo("mono_101304", 3, string.Empty));
		info.cueInfoList.Add(4, new CueInfo("mono_101305", 4, string.Empty));
		info.cueInfoList.Add(5, new CueInfo("mono_101306", 5, string.Empty));
		info.cueInfoList.Add(6, new CueInfo("mono_101307", 6, string.Empty));
		info.cueInfoList.Add(7, new CueInfo("mono_101308", 7, string.Empty));
info = new AcbInfo("scene_0014", 24, string.Empty, "scene_0014.acb", "scene_0014.awb", "b715bd93-5591-42e2-829c-1a9845f6ecd8");
acfInfo.acbInfoList.Add(info);
		info.cueInfoList.Add(0, new CueInfo("mono_101401", 0, string.Empty));
		info.cueInfoList.Add(1, new CueInfo("mono_101402", 1, string.Empty));
		info.cueInfoList.Add(2, new CueInfo("mono_101403", 2, string.Empty));
		info.cueInfoList.Add(3, new CueInfo("mono_101404", 3, string.Empty));
		info.cueInfoList.Add(4, new CueInfo("mono_101405", 4, string.Empty));
		info.cueInfoList.Add(5, new CueInfo("mono_101406", 5, string.Empty));
		info.cueInfoList.Add(6, new CueInfo("mono_101407", 6, string.Empty));
info = new AcbInfo("scene_0015", 25, string.Empty, "scene_0015.acb", "scene_0015.awb", "57c67195-e8ad-46cb-a6da-ecc3ed849235");
acfInfo.acbInfoList.Add(info);
		info.cueInfoList.Add(0, new CueInfo("mono_101501", 0, string.Empty));
		info.cueInfoList.Add(1, new CueInfo("mono_101502", 1, string.Empty));
		info.cueInfoList.Add(2, new CueInfo("mono_101503", 2, string.Empty));
		info.cueInfoList.Add(3, new CueInfo("mono_101504", 3, string.Empty));
		info.cueInfoList.Add(4, new CueInfo("mono_101505", 4, string.Empty));
		info.cueInfoList.Add(5, new CueInfo("mono_101506", 5, string.Empty));
		info.cueInfoList.Add(6, new CueInfo("mono_101507", 6, string.Empty));
		info.cueInfoList.Add(7, new CueInfo("mono_101508", 7, string.Empty));
		info.cueInfoList.Add(8, new CueInfo("mono_101509", 8, string.Empty));
		info.cueInfoList.Add(9, new CueInfo("mono_101510", 9, string.Empty));
info = new AcbInfo("scene_0016", 26, string.Empty, "scene_0016.acb", "scene_0016.awb", "b254c191-4096-4f01-b85a-0a38e2588c5a");
acfInfo.acbInfoList.Add(info);
		info.cueInfoList.Add(0, new CueInfo("mono_101601", 0, string.Empty));
		info.cueInfoList.Add(1, new CueInfo("mono_101602", 1, string.Empty));
		info.cueInfoList.Add(2, new CueInfo("mono_101603", 2, string.Empty));
		info.cueInfoList.Add(3, new CueInfo("mono_101604", 3, string.Empty));
		info.cueInfoList.Add(4, new CueInfo("mono_101605", 4, string.Empty));
		info.cueInfoList.Add(5, new CueInfo("mono_101606", 5, string.Empty));
info = new AcbInfo("scene_0017", 27, string.Empty, "scene_0017.acb", "scene_0017.awb", "67bef5e3-66b8-4809-9ddb-67c837d86a32");
acfInfo.acbInfoList.Add(info);
		info.cueInfoList.Add(0, new CueInfo("mono_101701", 0, string.Empty));
		info.cueInfoList.Add(1, new CueInfo("mono_101702", 1, string.Empty));
		info.cueInfoList.Add(2, new CueInfo("mono_101703", 2, string.Empty));
		info.cueInfoList.Add(3, new CueInfo("mono_101704", 3, string.Empty));
		info.cueInfoList.Add(4, new CueInfo("mono_101705", 4, string.Empty));
		info.cueInfoList.Add(5, new CueInfo("mono_101706", 5, string.Empty));
info = new AcbInfo("scene_0018", 28, string.Empty, "scene_0018.acb", "scene_0018.awb", "307c482b-8662-40d5-9daf-e8a0e5e013cb");
acfInfo.acbInfoList.Add(info);
		info.cueInfoList.Add(0, new CueInfo("mono_101801", 0, string.Empty));
		info.cueInfoList.Add(1, new CueInfo("mono_101802", 1, string.Empty));
		info.cueInfoList.Add(2, new CueInfo("mono_101803", 2, string.Empty));
		info.cueInfoList.Add(3, new CueInfo("mono_101804", 3, string.Empty));
		info.cueInfoList.Add(4, new CueInfo("mono_101805", 4, string.Empty));
		info.cueInfoList.Add(5, new CueInfo("mono_101806", 5, string.Empty));
		info.cueInfoList.Add(6, new CueInfo("mono_101807", 6, string.Empty));
// Sheet id 29 has 9 cues with keys 0 to 8.
info = new AcbInfo("scene_0020", 29, string.Empty, "scene_0020.acb", "scene_0020.awb", "32f8c59b-e0bb-42ec-874f-eda43561f6a8");
acfInfo.acbInfoList.Add(info);
		info.cueInfoList.Add(0, new CueInfo("mono_102001", 0, string.Empty));
		info.cueInfoList.Add(1, new CueInfo("mono_102002", 1, string.Empty));
		info.cueInfoList.Add(2, new CueInfo("mono_102003", 2, string.Empty));
		info.cueInfoList.Add(3, new CueInfo("mono_102004", 3, string.Empty));
		info.cueInfoList.Add(4, new CueInfo("mono_102005", 4, string.Empty));
		info.cueInfoList.Add(5, new CueInfo("mono_102006", 5, string.Empty));
		info.cueInfoList.Add(6, new CueInfo("mono_102007", 6, string.Empty));
		info.cueInfoList.Add(7, new CueInfo("mono_102008", 7, string.Empty));
		info.cueInfoList.Add(8, new CueInfo("mono_102009", 8, string.Empty));
info = new AcbInfo("scene_0022", 30, string.Empty, "scene_0022.acb", "scene_0022.awb", "7d6e0e9a-22a8-4ced-bfcb-a878462b8d75");
acfInfo.acbInfoList.Add(info);
		info.cueInfoList.Add(0, new CueInfo("mono_102201", 0, string.Empty));
		info.cueInfoList.Add(1, new CueInfo("mono_102202", 1, string.Empty));
		info.cueInfoList.Add(2, new CueInfo("mono_102203", 2, string.Empty));
		info.cueInfoList.Add(3, new CueInfo("mono_102204", 3, string.Empty));
		info.cueInfoList.Add(4, new CueInfo("mono_102205", 4, string.Empty));
info = new AcbInfo("scene_0023", 31, string.Empty, "scene_0023.acb", "scene_0023.awb", "d6a9247c-54d7-40a6-8773-cea5d55d9af9");
acfInfo.acbInfoList.Add(info);
		info.cueInfoList.Add(0, new CueInfo("mono_102301", 0, string.Empty));
		info.cueInfoList.Add(1, new CueInfo("mono_102302", 1, string.Empty));
		info.cueInfoList.Add(2, new CueInfo("mono_102303", 2, string.Empty));
		info.cueInfoList.Add(3, new CueInfo("mono_102304", 3, string.Empty));
		info.cueInfoList.Add(4, new CueInfo("mono_102305", 4, string.Empty));
		info.cueInfoList.Add(5, new CueInfo("mono_102306", 5, string.Empty));
info = new AcbInfo("scene_0024", 32, string.Empty, "scene_0024.acb", "scene_0024.awb", "dbecfae7-ad47-4d6e-8bd5-32164f52c152");
acfInfo.acbInfoList.Add(info);
		info.cueInfoList.Add(0, new CueInfo("mono_102401", 0, string.Empty));
		info.cueInfoList.Add(1, new CueInfo("mono_102402", 1, string.Empty));
		info.cueInfoList.Add(2, new CueInfo("mono_102403", 2, string.Empty));
		info.cueInfoList.Add(3, new CueInfo("mono_102404", 3, string.Empty));
		info.cueInfoList.Add(4, new CueInfo("mono_102405", 4, string.Empty));
		info.cueInfoList.Add(5, new CueInfo("mono_102406", 5, string.Empty));
		info.cueInfoList.Add(6, new CueInfo("mono_102407", 6, string.Empty));
		info.cueInfoList.Add(7, new CueInfo("mono_102408", 7, string.Empty));
// Sheet id 33 has 15 cues with keys 0 to 14.
info = new AcbInfo("scene_0025", 33, string.Empty, "scene_0025.acb", "scene_0025.awb", "c44bfd60-30c8-47f9-a108-d986b4052d10");
acfInfo.acbInfoList.Add(info);
		info.cueInfoList.Add(0, new CueInfo("mono_102501", 0, string.Empty));
		info.cueInfoList.Add(1, new CueInfo("mono_102502", 1, string.Empty));
		info.cueInfoList.Add(2, new CueInfo("mono_102503", 2, string.Empty));
		info.cueInfoList.Add(3, new CueInfo("mono_102504", 3, string.Empty));
		info.cueInfoList.Add(4, new CueInfo("mono_102505", 4, string.Empty));
		info.cueInfoList.Add(5, new CueInfo("mono_102506", 5, string.Empty));
		info.cueInfoList.Add(6, new CueInfo("mono_102507", 6, string.Empty));
		info.cueInfoList.Add(7, new CueInfo("mono_102508", 7, string.Empty));
		info.cueInfoList.Add(8, new CueInfo("mono_102509", 8, string.Empty));
		info.cueInfoList.Add(9, new CueInfo("mono_102510", 9, string.Empty));
		info.cueInfoList.Add(10, new CueInfo("mono_102511", 10, string.Empty));
		info.cueInfoList.Add(11, new CueInfo("mono_102512", 11, string.Empty));
		info.cueInfoList.Add(12, new CueInfo("mono_102513", 12, string.Empty));
		info.cueInfoList.Add(13, new CueInfo("mono_102514", 13, string.Empty));
		info.cueInfoList.Add(14, new CueInfo("mono_102515", 14, string.Empty));
info = new AcbInfo("scene_0026", 34, string.Empty, "scene_0026.acb", "scene_0026.awb", "a53abeb4-ca20-4bc8-872b-8cfc7d312532");
acfInfo.acbInfoList.Add(info);
		info.cueInfoList.Add(0, new CueInfo("mono_102601", 0, string.Empty));
		info.cueInfoList.Add(1, new CueInfo("mono_102602", 1, string.Empty));
		info.cueInfoList.Add(2, new CueInfo("mono_102603", 2, string.Empty));
		info.cueInfoList.Add(3, new CueInfo("mono_102604", 3, string.Empty));
		info.cueInfoList.Add(4, new CueInfo("mono_102605", 4, string.Empty));
		info.cueInfoList.Add(5, new CueInfo("mono_102606", 5, string.Empty));
		info.cueInfoList.Add(6, new CueInfo("mono_102607", 6, string.Empty));
		info.cueInfoList.Add(7, new CueInfo("mono_102608", 7, string.Empty));
		info.cueInfoList.Add(8, new CueInfo("mono_102609", 8, string.Empty));
		info.cueInfoList.Add(9, new CueInfo("mono_102610", 9, string.Empty));
		info.cueInfoList.Add(10, new CueInfo("mono_102611", 10, string.Empty));
		info.cueInfoList.Add(11, new CueInfo("mono_102612", 11, string.Empty));
		info.cueInfoList.Add(12, new CueInfo("mono_102613", 12, string.Empty));
// Sheet id 35 is added after id 34. Its list position follows the id, not the number in its name.
info = new AcbInfo("scene_0021", 35, string.Empty, "scene_0021.acb", "scene_0021.awb", "58a1f7e5-eb64-4669-89a0-d8875f237b9c");
acfInfo.acbInfoList.Add(info);
		info.cueInfoList.Add(0, new CueInfo("mono_102101", 0, string.Empty));
		info.cueInfoList.Add(1, new CueInfo("mono_102102", 1, string.Empty));
		info.cueInfoList.Add(2, new CueInfo("mono_102103", 2, string.Empty));
		info.cueInfoList.Add(3, new CueInfo("mono_102104", 3, string.Empty));
		info.cueInfoList.Add(4, new CueInfo("mono_102105", 4, string.Empty));
		info.cueInfoList.Add(5, new CueInfo("mono_102106", 5, string.Empty));
		info.cueInfoList.Add(6, new CueInfo("mono_102107", 6, string.Empty));
		info.cueInfoList.Add(7, new CueInfo("mono_102108", 7, string.Empty));
// Sheets with ids 36 to 39 each hold between 5 and 8 cues keyed from 0 upward.
info = new AcbInfo("scene_maid", 36, string.Empty, "scene_maid.acb", "scene_maid.awb", "da4faeb1-1aef-41d8-948f-0d5bbd0edfed");
acfInfo.acbInfoList.Add(info);
		info.cueInfoList.Add(0, new CueInfo("mono_200101", 0, string.Empty));
		info.cueInfoList.Add(1, new CueInfo("mono_200102", 1, string.Empty));
		info.cueInfoList.Add(2, new CueInfo("mono_200103", 2, string.Empty));
		info.cueInfoList.Add(3, new CueInfo("mono_200104", 3, string.Empty));
		info.cueInfoList.Add(4, new CueInfo("mono_200105", 4, string.Empty));
info = new AcbInfo("scene_china", 37, string.Empty, "scene_china.acb", "scene_china.awb", "bc65390a-abb6-49f2-b108-d6b98305c4f3");
acfInfo.acbInfoList.Add(info);
		info.cueInfoList.Add(0, new CueInfo("mono_200201", 0, string.Empty));
		info.cueInfoList.Add(1, new CueInfo("mono_200202", 1, string.Empty));
		info.cueInfoList.Add(2, new CueInfo("mono_200203", 2, string.Empty));
		info.cueInfoList.Add(3, new CueInfo("mono_200204", 3, string.Empty));
		info.cueInfoList.Add(4, new CueInfo("mono_200205", 4, string.Empty));
		info.cueInfoList.Add(5, new CueInfo("mono_200206", 5, string.Empty));
		info.cueInfoList.Add(6, new CueInfo("mono_200207", 6, string.Empty));
		info.cueInfoList.Add(7, new CueInfo("mono_200208", 7, string.Empty));
info = new AcbInfo("scene_bunny", 38, string.Empty, "scene_bunny.acb", "scene_bunny.awb", "7735412e-e554-4b35-8d1c-813b538f79e8");
acfInfo.acbInfoList.Add(info);
		info.cueInfoList.Add(0, new CueInfo("mono_200301", 0, string.Empty));
		info.cueInfoList.Add(1, new CueInfo("mono_200302", 1, string.Empty));
		info.cueInfoList.Add(2, new CueInfo("mono_200303", 2, string.Empty));
		info.cueInfoList.Add(3, new CueInfo("mono_200304", 3, string.Empty));
		info.cueInfoList.Add(4, new CueInfo("mono_200305", 4, string.Empty));
		info.cueInfoList.Add(5, new CueInfo("mono_200306", 5, string.Empty));
		info.cueInfoList.Add(6, new CueInfo("mono_200307", 6, string.Empty));
info = new AcbInfo("scene_concert", 39, string.Empty, "scene_concert.acb", "scene_concert.awb", "e7be844b-abce-4c97-866b-2cad79469a65");
acfInfo.acbInfoList.Add(info);
		info.cueInfoList.Add(0, new CueInfo("mono_200401", 0, string.Empty));
		info.cueInfoList.Add(1, new CueInfo("mono_200402", 1, string.Empty));
		info.cueInfoList.Add(2, new CueInfo("mono_200403", 2, string.Empty));
		info.cueInfoList.Add(3, new CueInfo("mono_200404", 3, string.Empty));
		info.cueInfoList.Add(4, new CueInfo("mono_200405", 4, string.Empty));
		info.cueInfoList.Add(5, new CueInfo("mono_200406", 5, string.Empty));
// Sheets with ids 40 to 50 each hold between 4 and 7 cues keyed from 0 upward. With id 50 the list
// reaches 51 entries.
info = new AcbInfo("scene_audition_passing_0001", 40, string.Empty, "scene_audition_passing_0001.acb", "scene_audition_passing_0001.awb", "767ee36d-9fea-4a16-a716-4ea25d5574a2");
acfInfo.acbInfoList.Add(info);
		info.cueInfoList.Add(0, new CueInfo("mono_300101", 0, string.Empty));
		info.cueInfoList.Add(1, new CueInfo("mono_300102", 1, string.Empty));
		info.cueInfoList.Add(2, new CueInfo("mono_300103", 2, string.Empty));
		info.cueInfoList.Add(3, new CueInfo("mono_300104", 3, string.Empty));
info = new AcbInfo("scene_audition_passing_0002", 41, string.Empty, "scene_audition_passing_0002.acb", "scene_audition_passing_0002.awb", "994592ea-f59c-474b-be0e-7dc065ac9fca");
acfInfo.acbInfoList.Add(info);
		info.cueInfoList.Add(0, new CueInfo("mono_300201", 0, string.Empty));
		info.cueInfoList.Add(1, new CueInfo("mono_300202", 1, string.Empty));
		info.cueInfoList.Add(2, new CueInfo("mono_300203", 2, string.Empty));
		info.cueInfoList.Add(3, new CueInfo("mono_300204", 3, string.Empty));
		info.cueInfoList.Add(4, new CueInfo("mono_300205", 4, string.Empty));
info = new AcbInfo("scene_audition_passing_0003", 42, string.Empty, "scene_audition_passing_0003.acb", "scene_audition_passing_0003.awb", "eda4a078-019a-4d13-86a0-01bb229e9630");
acfInfo.acbInfoList.Add(info);
		info.cueInfoList.Add(0, new CueInfo("mono_300301", 0, string.Empty));
		info.cueInfoList.Add(1, new CueInfo("mono_300302", 1, string.Empty));
		info.cueInfoList.Add(2, new CueInfo("mono_300303", 2, string.Empty));
		info.cueInfoList.Add(3, new CueInfo("mono_300304", 3, string.Empty));
		info.cueInfoList.Add(4, new CueInfo("mono_300305", 4, string.Empty));
		info.cueInfoList.Add(5, new CueInfo("mono_300306", 5, string.Empty));
		info.cueInfoList.Add(6, new CueInfo("mono_300307", 6, string.Empty));
info = new AcbInfo("scene_audition_passing_0004", 43, string.Empty, "scene_audition_passing_0004.acb", "scene_audition_passing_0004.awb", "47af4c32-4b39-47db-9a8c-22b7e8ed0d21");
acfInfo.acbInfoList.Add(info);
		info.cueInfoList.Add(0, new CueInfo("mono_300401", 0, string.Empty));
		info.cueInfoList.Add(1, new CueInfo("mono_300402", 1, string.Empty));
		info.cueInfoList.Add(2, new CueInfo("mono_300403", 2, string.Empty));
		info.cueInfoList.Add(3, new CueInfo("mono_300404", 3, string.Empty));
info = new AcbInfo("scene_audition_passing_0005", 44, string.Empty, "scene_audition_passing_0005.acb", "scene_audition_passing_0005.awb", "686cc21d-c788-44fa-bffe-2778110f6c09");
acfInfo.acbInfoList.Add(info);
		info.cueInfoList.Add(0, new CueInfo("mono_300501", 0, string.Empty));
		info.cueInfoList.Add(1, new CueInfo("mono_300502", 1, string.Empty));
		info.cueInfoList.Add(2, new CueInfo("mono_300503", 2, string.Empty));
		info.cueInfoList.Add(3, new CueInfo("mono_300504", 3, string.Empty));
info = new AcbInfo("scene_audition_passing_0006", 45, string.Empty, "scene_audition_passing_0006.acb", "scene_audition_passing_0006.awb", "e82d92e0-6396-4bdb-b5ff-2bbb12fc40a6");
acfInfo.acbInfoList.Add(info);
		info.cueInfoList.Add(0, new CueInfo("mono_300601", 0, string.Empty));
		info.cueInfoList.Add(1, new CueInfo("mono_300602", 1, string.Empty));
		info.cueInfoList.Add(2, new CueInfo("mono_300603", 2, string.Empty));
		info.cueInfoList.Add(3, new CueInfo("mono_300604", 3, string.Empty));
info = new AcbInfo("scene_audition_passing_0007", 46, string.Empty, "scene_audition_passing_0007.acb", "scene_audition_passing_0007.awb", "789ac3d2-4fa0-48aa-b97c-8a837ff84d6c");
acfInfo.acbInfoList.Add(info);
		info.cueInfoList.Add(0, new CueInfo("mono_300701", 0, string.Empty));
		info.cueInfoList.Add(1, new CueInfo("mono_300702", 1, string.Empty));
		info.cueInfoList.Add(2, new CueInfo("mono_300703", 2, string.Empty));
		info.cueInfoList.Add(3, new CueInfo("mono_300704", 3, string.Empty));
info = new AcbInfo("scene_audition_passing_0008", 47, string.Empty, "scene_audition_passing_0008.acb", "scene_audition_passing_0008.awb", "0421dc98-0cfa-431d-aab5-356c29158ebf");
acfInfo.acbInfoList.Add(info);
		info.cueInfoList.Add(0, new CueInfo("mono_300801", 0, string.Empty));
		info.cueInfoList.Add(1, new CueInfo("mono_300802", 1, string.Empty));
		info.cueInfoList.Add(2, new CueInfo("mono_300803", 2, string.Empty));
		info.cueInfoList.Add(3, new CueInfo("mono_300804", 3, string.Empty));
		info.cueInfoList.Add(4, new CueInfo("mono_300805", 4, string.Empty));
info = new AcbInfo("scene_audition_passing_0009", 48, string.Empty, "scene_audition_passing_0009.acb", "scene_audition_passing_0009.awb", "3b15a595-9b1e-4277-b83b-ce1341241e26");
acfInfo.acbInfoList.Add(info);
		info.cueInfoList.Add(0, new CueInfo("mono_300901", 0, string.Empty));
		info.cueInfoList.Add(1, new CueInfo("mono_300902", 1, string.Empty));
		info.cueInfoList.Add(2, new CueInfo("mono_300903", 2, string.Empty));
		info.cueInfoList.Add(3, new CueInfo("mono_300904", 3, string.Empty));
info = new AcbInfo("scene_audition_passing_0010", 49, string.Empty, "scene_audition_passing_0010.acb", "scene_audition_passing_0010.awb", "d655f3ac-d5fe-49e0-817f-d246e8756275");
acfInfo.acbInfoList.Add(info);
		info.cueInfoList.Add(0, new CueInfo("mono_301001", 0, string.Empty));
		info.cueInfoList.Add(1, new CueInfo("mono_301002", 1, string.Empty));
		info.cueInfoList.Add(2, new CueInfo("mono_301003", 2, string.Empty));
		info.cueInfoList.Add(3, new CueInfo("mono_301004", 3, string.Empty));
// The last sheet, id 50, sits at list index 50; acbInfoList.Count is 51 once this method returns.
info = new AcbInfo("scene_audition_passing_0011", 50, string.Empty, "scene_audition_passing_0011.acb", "scene_audition_passing_0011.awb", "59ef2750-6824-48dc-a861-f93a1e428008");
acfInfo.acbInfoList.Add(info);
		info.cueInfoList.Add(0, new CueInfo("mono_301101", 0, string.Empty));
		info.cueInfoList.Add(1, new CueInfo("mono_301102", 1, string.Empty));
		info.cueInfoList.Add(2, new CueInfo("mono_301103", 2, string.Empty));
		info.cueInfoList.Add(3, new CueInfo("mono_301104", 3, string.Empty));
		// Final entry of the table. After this line acfInfo is fully built, and the method returns
		// without searching any directory.
		info.cueInfoList.Add(4, new CueInfo("mono_301105", 4, string.Empty));
	}
}
