/*
 * Shows a frame rate, a per-frame log buffer and debug status in UI Text fields. Update counts
 * frames and recomputes the average FPS about once per second of real time. It then copies the
 * text gathered by AddDebugLog into m_LogText and empties the buffer, so a message is shown only
 * until the next frame. Init must run first, since it records the start time and registers
 * ChangeDebugMode with DebugManager. ChangeDebugMode then shows or hides the texts whenever debug
 * mode changes.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
namespace Lib
{
   //! デバッグログ機能.
   public class DebugLog : MonoBehaviour
   {
      // FPS 計測定数.
      const float INTERVAL = 1.0f;

      // FPS 計測記録.
      private float m_OldTime = 0.0f;
      private int m_FrameCount = 0;
      private float m_FrameRate = 0.0f;
      private float m_MemSizeSystem = 0.0f;
      private float m_MemSizeGraphic = 0.0f;
      private float m_MemSizeUsedHeap = 0.0f;
      private float m_MemSizeGC = 0.0f;
      private float m_MemSizeMonoHeap = 0.0f;
      private float m_MemSizeMonoUsedHeap = 0.0f;
      /// <summary>
      /// Appended to by AddDebugLog and consumed and reset by every Update.
      /// </summary>
      private string m_DebugLog;
      public Text m_DebugStatusText;
      public Text m_LogText;
      public Text m_ObjectListText;
      //-------------------------------------------------------
      private static DebugLog m_Instance = null;

      /// <summary>
      /// 初期化.
      /// </summary>
      public void Init()
      {
         // Uses real time, so the FPS average does not depend on timeScale.
         m_OldTime = Time.realtimeSinceStartup;
         DebugManager.AddUpdateCallback(ChangeDebugMode);
      }
      private void OnEnable()
      {
      }
      /// <summary>
      /// デバッグ文字列を取得.
      /// </summary>
      public string GetDebugString()
      {
         // Returns the FPS line, for example "FPS:59.8\n".
         return FpsToString();
      }
      private string FpsToString()
      {
         var builder = "FPS:" + m_FrameRate + "\n";
         return builder;
      }
      private string MemToString()
      {
         string mem = "Mem:\n" +
            "  System " + m_MemSizeSystem + "MB\n" +
            "  Graphic " + m_MemSizeGraphic + "MB\n" +
            "  GC " + m_MemSizeGC + "MB\n" +
            "  UsedHeap " + m_MemSizeUsedHeap + "MB\n" +
            "  MonoHeap " + m_MemSizeMonoHeap + "MB\n" +
            "  MonoUsedHeap " + m_MemSizeMonoUsedHeap + "MB\n";

         return mem;
      }
      /// <summary>
      /// 更新.
      /// </summary>
      private void Update()
      {
         UpdateFPS();
         m_LogText.text = m_DebugLog;
         m_DebugLog = "";
      }
      private void UpdateFPS()
      {
         // Counts frames until at least one second has passed, then divides. For example, 58
         // frames over 1.02 s gives about 56.9, and the counters restart.
         m_FrameCount++;
         // 経過時間
         float diffTime = Time.realtimeSinceStartup - m_OldTime;

         // 1秒毎に平均FPSを計算.
         if (diffTime >= INTERVAL)
         {
            // FPS を計測.
            m_FrameRate = m_FrameCount / diffTime;

            // 記録時間を更新.
            m_OldTime = Time.realtimeSinceStartup;

            // フレーム数を初期化.
            m_FrameCount = 0;
         }
      }

      /// <summary>
      /// SystemInfo already reports MB; the other values are bytes, divided by 1024 twice to get
      /// MB.
      /// </summary>
      private void UpdateMemSize()
      {
         //システムメモリーサイズ MB
         m_MemSizeSystem = SystemInfo.systemMemorySize;
         //グラフィックスメモリーサイズ MB
         m_MemSizeGraphic = SystemInfo.graphicsMemorySize;
         //GCが使用しているメモリ量（byte単位で取れるのでMBに変換）
         m_MemSizeGC = 1f * System.GC.GetTotalMemory(false) / 1024f / 1024f;
         //ゲームが使用しているメモリ量
         m_MemSizeUsedHeap = 1f * (float)UnityEngine.Profiler.usedHeapSize / 1024f / 1024f;
         //Monoのヒープサイズ
         m_MemSizeMonoHeap = 1f * (float)UnityEngine.Profiler.GetMonoHeapSize() / 1024f / 1024f;
         //Monoの領域からゲームが使用している量
         m_MemSizeMonoUsedHeap = 1f * (float)UnityEngine.Profiler.GetMonoUsedSize() / 1024f / 1024f;
      }

      /// <summary>
      /// Refreshes the memory values and the status text every 0.1 s of scaled time, looping until
      /// the coroutine is stopped.
      /// </summary>
      private IEnumerator CoUpdate()
      {
         while (true)
         {
            UpdateMemSize();
            m_DebugStatusText.text = GetDebugString();
            yield return new WaitForSeconds(0.1f);
         }
      }
      public void ChangeDebugMode(DebugManager manager)
      {
         bool use = DebugManager.UseDebugMode();
         // Toggles the parent GameObject of the status text, so everything under that parent is
         // shown or hidden with it.
         m_DebugStatusText.transform.parent.gameObject.SetActive(use);
         m_LogText.enabled = use;
         m_ObjectListText.enabled = use;
      }

      //staticなgetter
      private static DebugLog GetInstance()
      {
         // Lazy scene lookup, cached after the first successful find.
         if (m_Instance == null)
         {
            m_Instance = (DebugLog)FindObjectOfType(typeof(DebugLog));
         }
         return m_Instance;
      }
      /// <summary>
      /// Each message gets a trailing newline and stays in the buffer until the next Update shows
      /// and clears it.
      /// </summary>
      public static void AddDebugLog(string str)
      {
         GetInstance().m_DebugLog += str;
         GetInstance().m_DebugLog += "\n";
      }
   }
}
