using System;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[Collection("Engine")]
public class DungeonRuleTests : IDisposable
{
    readonly string m_Folder = Path.Combine(Path.GetTempPath(), "dungeon-" + Path.GetRandomFileName());
    readonly GameObject m_SceneManager;

    public DungeonRuleTests()
    {
        Engine.Reset();
        Engine.PersistentDataPath = m_Folder;
        new GameObject("DebugManager").AddComponent<DebugManager>();
        new GameObject("FileManager").AddComponent<Lib.FileManager>();
        new GameObject("UserData").AddComponent<UserData>();
        // the dungeon scene's manager object (Host scene table); its own start (server, map) is the dungeon job's
        m_SceneManager = new GameObject("SceneManager");
        m_SceneManager.AddComponent<DungeonSceneManger>().enabled = false;
        foreach (Type t in new[] { typeof(DamageView), typeof(DungeonEffectManager), typeof(DungeonOperateManager), typeof(HitMarkControl), typeof(DungeonConditionManager), typeof(DungeonSkillManager) })
            m_SceneManager.AddComponent(t);
        // a blank made for a window's link back to the manager would be a second manager: the scene links the one
        foreach (DungeonSceneManger blank in m_SceneManager.GetComponentsInChildren<DungeonSceneManger>(true).Skip(1))
            UnityEngine.Object.DestroyImmediate(blank.gameObject);
    }

    public void Dispose()
    {
        Engine.Reset();
        if (Directory.Exists(m_Folder)) Directory.Delete(m_Folder, true);
    }

    static UnitStatus Unit(string tag, UnitStatus.UnitType type, int atk, int def, int hp)
    {
        var go = new GameObject(tag) { tag = tag };
        go.AddComponent<Rigidbody>();
        var status = go.AddComponent<UnitStatus>();
        status.m_Type = type;
        status.Init(atk, def, hp);
        return status;
    }

    // a condition as the server sends it with the dungeon's data (DungeonSceneManger, EnemyDatabase)
    static void ConditionData(int id)
    {
        DungeonConditionManager.GetInstance().SetConditionData(
            JsonUtility.FromJson<SkillCoditionData>("{\"m_SkillID\":" + id + ",\"m_MovementTypeID\":100,\"m_TimeTypeID\":1}"));
    }

    [Fact]
    public void Calc_CountsTheBoostConditionsOfBothSides_UntilTheirTimeRunsOut()
    {
        UnitStatus player = Unit("Player", UnitStatus.UnitType.Player, 100, 40, 500);
        UnitStatus enemy = Unit("Enemy", UnitStatus.UnitType.Enemy, 60, 50, 300);
        foreach (int id in new[] { 101, 401, 17001 }) ConditionData(id);   // AtkUp, DefDown, DamageCut
        Engine.Frame();
        var calc = new DamageCalc();
        Assert.Equal(80, calc.Calc(player, enemy).m_Damage);                     // Atk 100 - Def 50 x 0.4

        player.AddCondition(101, 0.5f, 2f, UnitStatus.CreateType.Active);
        enemy.AddCondition(401, 0.5f, 30f, UnitStatus.CreateType.Active);
        player.AddCondition(17001, 0.25f, 30f, UnitStatus.CreateType.Passive);
        Assert.Equal(140, calc.Calc(player, enemy).m_Damage);                    // 100 x 1.5 - 50 x 0.5 x 0.4
        Assert.Equal(231, calc.Calc(player, enemy, new DamageCalc.Option { m_Critical = true, m_DamageUpRate = 0.1f }).m_Damage);   // 140 x 1.5 x 1.1
        Assert.Equal(33, calc.Calc(enemy, player).m_Damage);                      // (60 - 40 x 0.4) x (1 - 0.25)

        for (int i = 0; i < 90; i++) Engine.Frame();                              // 3 s: the 2 s AtkUp is over
        Assert.Equal(90, calc.Calc(player, enemy).m_Damage);
    }

    // sets a field as the scene file (or, for m_Player and m_UnitStatus, the manager's own start) leaves it
    static void Set(object target, string field, object value)
    {
        for (Type t = target.GetType(); t != null; t = t.BaseType)
        {
            FieldInfo f = t.GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly);
            if (f != null) { f.SetValue(target, value); return; }
        }
        throw new MissingFieldException(target.GetType().Name, field);
    }

    [Fact]
    public void AnEnemysAttack_TakesTheCalculatedDamageFromThePlayersHp_ShowsIt_AndStaggersThePlayerForAWhile()
    {
        var manager = m_SceneManager.GetComponent<DungeonSceneManger>();
        UnitStatus player = Unit("Player", UnitStatus.UnitType.Player, 100, 40, 500);
        player.gameObject.AddComponent<Player>().Init(300, null);
        UnitStatus enemy = Unit("Enemy", UnitStatus.UnitType.Enemy, 60, 50, 300);
        Set(manager, "m_Unit", player.gameObject);
        Set(manager, "m_UnitStatus", player);
        Set(manager, "m_Player", player.GetComponent<Player>());
        // the hit effects, loaded as the manager's start loads them
        var effects = m_SceneManager.GetComponent<DungeonEffectManager>();
        effects.Init(null);
        for (int i = 0; i < 300 && !effects.IsInitEnd(); i++) Engine.Frame();
        for (int id = 170; id <= 176; id++) effects.AddLoadEffect(id);
        for (int i = 0; i < 300 && !effects.IsLoadEnd(); i++) Engine.Frame();
        int damage = new DamageCalc().Calc(enemy, player).m_Damage;

        // what EnemyAction_NearAttack does when its attack lands
        manager.Battle_NormalAttack(enemy, player, new DamageCalc.Option { m_Knockback = new Vector3(-1000, 100, 0) });

        Assert.Equal(44, damage);
        Assert.Equal(500 - 44, player.Hp);
        Assert.Equal("456/500", m_SceneManager.GetComponentsInChildren<Text>(true).First(t => t.name == "m_HPText").text);
        Assert.Contains(UnityEngine.Object.FindObjectsOfType<DamageTextData>(), d => d.DamageText.text == "44");
        Assert.True(player.GetComponent<Player>().IsUnitThrough());
        for (int i = 0; i < 60; i++) Engine.Frame();                               // the 1.5 s stagger ends
        Assert.False(player.GetComponent<Player>().IsUnitThrough());
        Assert.Equal(456, player.Hp);
    }
}
