/*
 * Keeps the game's debug switches on one scene component and exposes them through static getters
 * and setters, which find that component with FindObjectOfType and cache it. Init sets up the
 * DebugMenu and Lib.DebugLog components on the same GameObject and notifies the registered
 * listeners. It then applies a network override from PlayerPrefs and writes the chosen API and
 * resource server addresses into DataPath. Listeners added with AddUpdateCallback receive the
 * manager when debug mode actually changes or when the debug view is toggled. Every frame, Update
 * counts down the auto-attack interval and, while the debug menu is enabled, watches for a swipe
 * that toggles the debug view.
 */
using Lib;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// デバッグ.
/// </summary>
public class DebugManager : MonoBehaviour, ISetupSystemData
{
   /// <summary>
   /// Listener signature; a listener gets the manager and reads its state through the static
   /// accessors.
   /// </summary>
   public delegate void ChangeCallback(DebugManager manager);

   // スクリプト.
   [SerializeField]
   List<ChangeCallback> m_Callback = new List<ChangeCallback>();
   /// <summary>
   /// Holds at most one entry, the touch that started a possible swipe. Update adds an entry only
   /// when the list is empty and clears it when that finger ends or vanishes.
   /// </summary>
   [SerializeField]
   List<KeyData> m_KeyData = new List<KeyData>();
   //-------------------------------------------------------

   [SerializeField]
   bool m_UseDebugMode = false;
   [SerializeField]
   bool m_UseDebugView = false;

   [SerializeField]
   bool m_UseDebugMenu = false;

   [SerializeField]
   bool m_ShowDebugVersion = false;

   [SerializeField]
   bool m_DebugShop = false;

   [SerializeField]
   bool m_DevelopServer = false;
   [SerializeField]
   bool m_UseLocalDatabase = false;
   [SerializeField]
   Server m_ServerType = Server.Server_1;
   [SerializeField]
   bool m_SkillReLoad = false;
   [SerializeField]
   bool m_SkillLoadStandAlone = false;
   [SerializeField]
   bool m_SkillCostFree = false;
   [SerializeField]
   bool m_PCResume = false;
   [SerializeField]
   bool m_DungeonGoal = false;
   [SerializeField]
   bool m_AuditionClosed = false;
   [SerializeField]
   bool m_AutoAttack = false;
   /// <summary>
   /// Seconds left until the next auto-attack. It is not serialized; SetAutoAttackInteval sets it,
   /// Update decrements it, and IsAutoAttackInterval reports true while it is above zero.
   /// </summary>
   float m_AutoAttackInterval = 0.0f;
   [SerializeField]
   bool m_Invincible = false;
   [SerializeField]
   bool m_PlayerParam = false;
   [SerializeField]
   int m_GachaEffectType = 0;
   [SerializeField]
   bool m_ExpCheckMode = false;
   [SerializeField]
   bool m_AuditionResultCheckMode = false;
   [SerializeField]
   bool m_EnemyInvincible = false;


   /// <summary>
   /// The getters return base times correction, so with the defaults both game speed and jump come
   /// out as 2.0 * 0.5 = 1.0.
   /// </summary>
   [SerializeField]
   [Header("ダンジョン関係")]
   float m_GameSpeedCorrect = 0.5f;
   [SerializeField]
   float m_GameSpeedBase = 2.0f;
   [SerializeField]
   float m_JumpCorrect = 0.5f;
   [SerializeField]
   float m_JumpBase = 2.0f;
   /// <summary>
   /// ChangeExpBoost multiplies this by ten and wraps, so from the default it cycles 1, 10, 100, 1.
   /// </summary>
   [SerializeField]
   float m_ExpBoost = 1.0f;


   [SerializeField]
   bool m_TestDungeon = false;

   [SerializeField]
   [Header("通信関係")]
   bool m_UseLocalResource = true;
   /// <summary>
   /// Init can override this from the PlayerPrefs key "debug_network".
   /// </summary>
   [SerializeField]
   bool m_OfflineMode = true;

   /// <summary>
   /// These lists are handed out by reference, so a caller that edits them changes this component's
   /// data.
   /// </summary>
   [SerializeField]
   List<int> m_CheckLocalSkill = new List<int>();
   [SerializeField]
   List<int> m_CheckLocalCondition = new List<int>();

   [Header("ライブ関係")]
   [SerializeField]
   bool m_LiveGameOn = false;
   [SerializeField]
   bool m_LiveGameAuto = false;

   [SerializeField]
   bool m_LiveVRMode = false;
   [SerializeField]
   bool m_LiveVRModeDebug = false;
   [SerializeField]
   bool m_LiveVRModeFllScreen = false;
   [SerializeField]
   float m_LiveGameAjust = 0.5f;
   //--------------------------------------------------------
   static DebugManager m_Instance = null;

   /// <summary>
   /// 初期化.
   /// </summary>
   public void Init()
   {
      // Init needs both DebugMenu and Lib.DebugLog on this GameObject.
      GetComponent<DebugMenu>().Init();
      // DebugLog.Init registers its ChangeDebugMode here, so the loop below already includes it
      // and applies the current debug mode to its texts.
      GetComponent<Lib.DebugLog>().Init();
      foreach (var item in GetInstance().m_Callback)
      {
         item(GetInstance());
      }
      // Only an exact "online" or "offline" overrides the serialized offline flag; any other
      // value, or a missing key, keeps the inspector setting.
      if (PlayerPrefs.GetString("debug_network").Equals("online"))
      {
         m_OfflineMode = false;
      }
      else if (PlayerPrefs.GetString("debug_network").Equals("offline"))
      {
         m_OfflineMode = true;
      }


      //loacalとdevlopの場合は別になるため条件分けを行わない

      if (m_DevelopServer)
      {
         // In develop mode, Server_1, Server_2 and Local pick development addresses, and Local
         // uses the same address for both API and resources. Any other server type leaves DataPath
         // as it is.
         switch (m_ServerType)
         {
            case Server.Server_1:
               DataPath.APIServerAddress = DataPath.DevAPIServerAddress_1;
               DataPath.ResourceServerAddress = DataPath.DevRecourceServerAddress_1;
               break;
            case Server.Server_2:
               DataPath.APIServerAddress = DataPath.DevAPIServerAddress_2;
               DataPath.ResourceServerAddress = DataPath.DevRecourceServerAddress_2;
               break;
            case Server.Local:
               DataPath.APIServerAddress = DataPath.DevAPIServerAddress_Local;
               DataPath.ResourceServerAddress = DataPath.DevAPIServerAddress_Local;
               break;
         }
      }
      else
      {
         // Here Server_1, Server_2 and Staging_1 pick their addresses; Local has no case and keeps
         // whatever DataPath already holds.
         switch (m_ServerType)
         {
            case Server.Server_1:
               DataPath.APIServerAddress = DataPath.APIServerAddress_1;
               DataPath.ResourceServerAddress = DataPath.ResourceServerAddress_1;
               break;
            case Server.Server_2:
               DataPath.APIServerAddress = DataPath.APIServerAddress_2;
               DataPath.ResourceServerAddress = DataPath.ResourceServerAddress_2;
               break;
            case Server.Staging_1:
               DataPath.APIServerAddress = DataPath.APIServerAdressStaging_1;
               DataPath.ResourceServerAddress = DataPath.ResourceServerAddressStaging_1;
               break;
         }
      }

   }

   /// <summary>
   /// Reports completion at once, because Init does all its work synchronously.
   /// </summary>
   public bool IsInitEnd()
   {
      return true;
   }

   public void AddCallback(ChangeCallback func)
   {
      // リストに登録.
      m_Callback.Add(func);
   }


   /// <summary>
   /// 定期更新.
   /// </summary>
   private void Update()
   {
      // Uses scaled Time.deltaTime, so the countdown stops while timeScale is zero and may end
      // slightly below zero.
      if (0.0f < m_AutoAttackInterval)
      {
         m_AutoAttackInterval -= Time.deltaTime;
      }

      if (m_UseDebugMenu)
      {
         // The first touch to begin records its finger id and a start position; when that same
         // finger ends, the displacement decides whether the view toggles. Both positions are read
         // from Input.mousePosition.
         for (int i = 0; i < Input.touchCount; ++i)
         {
            Touch t = Input.GetTouch(i);

            // タップしたら.
            if (t.phase == TouchPhase.Began)
            {
               if (m_KeyData.Count <= 0)
               {
                  KeyData key = new KeyData();
                  key.m_Id = t.fingerId;
                  key.m_Pos.x = Input.mousePosition.x;
                  key.m_Pos.y = Input.mousePosition.y;
                  m_KeyData.Add(key);
               }
            }
            else if (t.phase == TouchPhase.Ended)
            {
               if (0 < m_KeyData.Count)
               {
                  if (m_KeyData[0].m_Id == t.fingerId)
                  {
                     float x = Input.mousePosition.x - m_KeyData[0].m_Pos.x;
                     float y = Input.mousePosition.y - m_KeyData[0].m_Pos.y;

                     // Screen y grows upward, so this means at least 400 down and 300 right. For
                     // example, a start at (100,900) and an end at (450,450) give x=350 and
                     // y=-450, which toggles; an end at (450,600) gives y=-300, which does not.
                     if (y <= -400.0f && 300.0f <= x)
                     {
                        ChangeDebugView();
                     }

                     // The entry is cleared whether or not the swipe qualified, so the next touch
                     // can begin a new attempt.
                     m_KeyData.Clear();
                  }
               }
            }
         }

         // キーの読み取り処理.
         if (0 < m_KeyData.Count)
         {
            // If the tracked finger is no longer among the current touches, the stored start is
            // dropped so that tracking cannot stay stuck.
            bool flag = true;
            for (int i = 0; i < Input.touchCount; ++i)
            {
               Touch t = Input.GetTouch(i);

               if (m_KeyData[0].m_Id == t.fingerId)
               {
                  flag = false;
                  break;
               }
            }

            if (flag)
            {
               m_KeyData.Clear();
            }
         }
      }
   }
   /// <summary>
   /// Flips the view flag and always notifies every listener, even with no other change.
   /// </summary>
   public static void ChangeDebugView()
   {
      GetInstance().m_UseDebugView = !GetInstance().m_UseDebugView;

      foreach (var item in GetInstance().m_Callback)
      {
         item(GetInstance());
      }
   }
   public static bool getTestDungeon()
   {
      return GetInstance().m_TestDungeon;
   }

   public void SetGameSpeedCorrect(float rate)
   {
      m_GameSpeedCorrect = rate;
   }
   public void SetJumpCorrect(float rate)
   {
      m_JumpCorrect = rate;
   }

   //staticなgetter
   private static DebugManager GetInstance()
   {
      // The scene is searched on the first call and the result cached. If there is no DebugManager
      // the result is null, so every accessor throws, and the search runs again on the next call.
      if (m_Instance == null)
      {
         m_Instance = (DebugManager)FindObjectOfType(typeof(DebugManager));
      }
      return m_Instance;
   }

   //状態変更
   public static void SetDebugModeFlag(bool flag)
   {
      // Listeners fire only when the value really changes; setting the same value does nothing
      // visible.
      bool changed = GetInstance().m_UseDebugMode != flag;
      GetInstance().m_UseDebugMode = flag;

      if (changed)
      {
         foreach (var item in GetInstance().m_Callback)
         {
            item(GetInstance());
         }
      }
   }

   public static bool UseDebugMode()
   {
      return GetInstance().m_UseDebugMode;
   }
   public static bool UseDebugView()
   {
      return GetInstance().m_UseDebugView;
   }
   public static bool UseLocalData()
   {
      return GetInstance().m_UseLocalResource;
   }
   public static bool OfflineMode()
   {
      return GetInstance().m_OfflineMode;
   }
   public static bool UseLocalDatabase()
   {
      return GetInstance().m_UseLocalDatabase;
   }

   public static List<int> LocalSkillDatabase()
   {
      return GetInstance().m_CheckLocalSkill;
   }

   public static List<int> LocalConditionDatabase()
   {
      return GetInstance().m_CheckLocalCondition;
   }

   public static bool ShowDebugVersion()
   {
      return GetInstance().m_ShowDebugVersion;
   }

   public static bool DebugShop()
   {
      return GetInstance().m_DebugShop;
   }

   public static void SetUseDataType(bool local)
   {
      GetInstance().m_UseLocalResource = local;
   }

   /// <summary>
   /// Returns the enum name, for example "Server_1".
   /// </summary>
   public static string GetServerName()
   {
      return GetInstance().m_ServerType.ToString();
   }

   public static bool GetDevelopServer()
   {
      return GetInstance().m_DevelopServer;
   }

   public static float GetJumpCorrect()
   {
      // Only the correction changes at runtime: SetJumpCorrect(0.75f) with the default base of 2.0
      // gives 1.5.
      return GetInstance().m_JumpBase * GetInstance().m_JumpCorrect;
   }

   public static float GetGameSpeedCorrect()
   {
      // As with jump, SetGameSpeedCorrect(0.25f) with the default base of 2.0 gives 0.5.
      return GetInstance().m_GameSpeedBase * GetInstance().m_GameSpeedCorrect;
   }

   public static float GetLiveGameAjust()
   {
      return GetInstance().m_LiveGameAjust;
   }

   public void SetLiveGameAjust(float rate)
   {
      m_LiveGameAjust = rate;
   }


   /// <summary>
   /// Duplicate registrations are kept, and each one is called separately.
   /// </summary>
   public static void AddUpdateCallback(ChangeCallback func)
   {
      GetInstance().AddCallback(func);
   }

   public static void SetSkillReLoad(bool flag)
   {
      GetInstance().m_SkillReLoad = flag;
   }

   public static bool UseSkillReLoad()
   {
      return GetInstance().m_SkillReLoad;
   }

   public static void SetSkillLoadStandAlone(bool flag)
   {
      GetInstance().m_SkillLoadStandAlone = flag;
   }

   public static bool UseSkillLoadStandAlone()
   {
      return GetInstance().m_SkillLoadStandAlone;
   }

   public static void SetSkillCostFree(bool flag)
   {
      GetInstance().m_SkillCostFree = flag;
   }

   public static bool UseSkillCostFree()
   {
      return GetInstance().m_SkillCostFree;
   }

   public static void SetAutoAttack(bool flag)
   {
      GetInstance().m_AutoAttack = flag;
   }

   public static bool UseAutoAttack()
   {
      return GetInstance().m_AutoAttack;
   }

   public static void SetAutoAttackInteval(float time)
   {

      GetInstance().m_AutoAttackInterval = time;
   }
   /// <summary>
   /// True while the countdown started by SetAutoAttackInteval is still above zero.
   /// </summary>
   public static bool IsAutoAttackInterval()
   {
      if (0.0f < GetInstance().m_AutoAttackInterval)
      {
         return true;
      }

      return false;
   }

   public static void SetInvincible(bool flag)
   {
      GetInstance().m_Invincible = flag;
   }

   public static bool UseInvincible()
   {
      return GetInstance().m_Invincible;
   }

   public static void SetEnemyInvincible(bool flag)
   {
      GetInstance().m_EnemyInvincible = flag;
   }

   public static bool UseEnemyInvincible()
   {
      return GetInstance().m_EnemyInvincible;
   }

   public static bool UsePCResume()
   {
      return GetInstance().m_PCResume;
   }

   public static bool UseDungeonGoal()
   {
      return GetInstance().m_DungeonGoal;
   }

   public static bool UseAuditionClosed()
   {
      return GetInstance().m_AuditionClosed;
   }

   public void SetGachaEffectType(int val)
   {
      m_GachaEffectType = val;
   }

   public static int GachaEffectType()
   {
      return GetInstance().m_GachaEffectType;
   }

   public static void SetPlayerParam(bool flag)
   {
      GetInstance().m_PlayerParam = flag;
   }

   public static bool UsePlayerParam()
   {
      return GetInstance().m_PlayerParam;
   }



   /// <summary>
   /// Clamps the value to 0..99 before storing it on UserData; for example, -3 becomes 0 and 120
   /// becomes 99.
   /// </summary>
   public static void SetDungeonFloor(int floor)
   {
      if (floor < 0)
      {
         floor = 0;
      }

      if (99 < floor)
      {
         floor = 99;
      }

      UserData.GetInstance().Floor = floor;
   }

   public static int UseDungeonFloor()
   {
      return UserData.GetInstance().Floor;
   }

   public static void ChangeExpBoost()
   {
      // Multiplies by ten and resets to 1 once the result reaches 1000. For example, 100 becomes
      // 1000 and then 1, and an inspector value of 5 goes 50, 500, then 1.
      GetInstance().m_ExpBoost = GetInstance().m_ExpBoost * 10.0f;
      if (1000.0f <= GetInstance().m_ExpBoost)
      {
         GetInstance().m_ExpBoost = 1.0f;
      }
   }
   public static float UseExpBoost()
   {
      return GetInstance().m_ExpBoost;
   }
   public static void SetLiveGameOn(bool flag)
   {
      GetInstance().m_LiveGameOn = flag;
   }
   public static bool UseLiveGameOn()
   {
      return GetInstance().m_LiveGameOn;
   }

   public static void SetLiveGameAuto(bool flag)
   {
      GetInstance().m_LiveGameAuto = flag;
   }
   public static bool UseLiveGameAuto()
   {
      return GetInstance().m_LiveGameAuto;
   }



   public static void SetLiveVRMode(bool flag)
   {
      GetInstance().m_LiveVRMode = flag;
   }

   public static bool GetLiveVRMode()
   {
      return GetInstance().m_LiveVRMode;
   }


   public static void SetLiveVRModeDebug(bool flag)
   {
      GetInstance().m_LiveVRModeDebug = flag;
   }

   public static bool GetLiveVRModeDebug()
   {
      return GetInstance().m_LiveVRModeDebug;
   }

   public static void SetLiveVRModeFullScreen(bool flag)
   {
      GetInstance().m_LiveVRModeFllScreen = flag;
   }

   public static bool GetLiveVRModeFullScreen()
   {
      return GetInstance().m_LiveVRModeFllScreen;
   }

   public static bool ExpCheckMode()
   {
      return GetInstance().m_ExpCheckMode;
   }

   public static bool AuditionResultCheckMode()
   {
      return GetInstance().m_AuditionResultCheckMode;
   }

   public static void SetAuditionResultCheckMode(bool flag)
   {
      GetInstance().m_AuditionResultCheckMode = flag;
   }

   //-------------------------------------
   // データ.
   //-------------------------------------
   /// <summary>
   /// キー.
   /// </summary>
   [System.Serializable]
   class KeyData
   {
      /// <summary>
      /// Finger id and start position of the touch being tracked for the swipe.
      /// </summary>
      public int m_Id;
      public Vector2 m_Pos;

      /// <summary>
      /// Copies the finger id and the touch's own position.
      /// </summary>
      public KeyData(Touch touch)
      {
         m_Id = touch.fingerId;
         m_Pos = touch.position;
      }
      /// <summary>
      /// Update uses this form and fills the fields itself.
      /// </summary>
      public KeyData()
      {
      }
   }

   /// <summary>
   /// Unity stores enum fields as integers, so reordering these members changes which server the
   /// saved inspector values select.
   /// </summary>
   private enum Server
   {
      Server_1,
      Server_2,
      Local,
      Staging_1,
   }
   //-------------------------------------
   // 削除機能.
   //-------------------------------------
   /// <summary>
   /// チュートリアルキー削除.
   /// </summary>
   [ContextMenu("ClearTutorial")]
   public void OnClearTutorialKey()
   {
      // Deletes one PlayerPrefs key per tutorial type listed here; any type not listed keeps its
      // key. It runs from the component's inspector context menu.
      PlayerPrefs.DeleteKey(GameId.TutorialType.Main.ToString());
      PlayerPrefs.DeleteKey(GameId.TutorialType.Home.ToString());
      PlayerPrefs.DeleteKey(GameId.TutorialType.Menu.ToString());
      PlayerPrefs.DeleteKey(GameId.TutorialType.Audition.ToString());
      PlayerPrefs.DeleteKey(GameId.TutorialType.Costume.ToString());
      PlayerPrefs.DeleteKey(GameId.TutorialType.Contents.ToString());
      PlayerPrefs.DeleteKey(GameId.TutorialType.Dungeon.ToString());
      PlayerPrefs.DeleteKey(GameId.TutorialType.Gacha.ToString());
      PlayerPrefs.DeleteKey(GameId.TutorialType.DungeonSelect.ToString());
      PlayerPrefs.DeleteKey(GameId.TutorialType.AuditionOperate.ToString());
      PlayerPrefs.DeleteKey(GameId.TutorialType.IdolRankUp.ToString());
      PlayerPrefs.DeleteKey(GameId.TutorialType.Live.ToString());
      PlayerPrefs.DeleteKey(GameId.TutorialType.BeforeLiveAdv.ToString());
      PlayerPrefs.DeleteKey(GameId.TutorialType.AfterLiveAdv.ToString());

      Debug.Log("チュートリアルキー削除");
   }

   /// <summary>
   /// 全ユーザー情報削除.
   /// </summary>
   [ContextMenu("ClearUser")]
   public void OnClearPrefs()
   {
      // Also removes the "debug_network" override that Init reads.
      PlayerPrefs.DeleteAll();

      Debug.Log("ユーザー情報削除");
   }

   /// <summary>
   /// キャッシュの削除.
   /// </summary>
   [ContextMenu("ClearCache")]
   public void OnClearCache()
   {
      // Logs the boolean returned by Caching.CleanCache next to the message.
      Debug.Log("キャッシュ削除" + Caching.CleanCache());
   }
}
