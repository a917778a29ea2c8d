using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;

[Collection("Engine")]
public class DungeonRuleTests : IDisposable
{
    readonly string m_Folder = Path.Combine(Path.GetTempPath(), "dungeon-" + Path.GetRandomFileName());
    readonly GameObject m_SceneManager;

    public DungeonRuleTests()
    {
        Engine.Reset();
        Engine.PersistentDataPath = m_Folder;
        // the setup object the title leaves (local data, offline), and the dungeon scene; the scene manager's own start
        // (server, map, unit) is the dungeon job's, so it is kept from starting
        Object.DontDestroyOnLoad(new GameObject("SetupAssetData", typeof(DebugManager), typeof(Lib.FileManager), typeof(UserData)));
        Host.Scenes.Register();
        Engine.LoadScene(SceneName.Dungeon);
        m_SceneManager = Object.FindObjectOfType<DungeonSceneManger>().gameObject;
        m_SceneManager.GetComponent<DungeonSceneManger>().enabled = false;
    }

    public void Dispose()
    {
        Engine.Reset();
        PlayerPrefs.Save();   // nothing left to write into the folder later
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

    [Fact]
    public void AnEnemysAttack_TakesTheCalculatedDamageFromThePlayersHp_ShowsIt_AndStaggersThePlayerForAWhile()
    {
        var manager = m_SceneManager.GetComponent<DungeonSceneManger>();
        UnitStatus player = Unit("Player", UnitStatus.UnitType.Player, 100, 40, 500);
        player.gameObject.AddComponent<Player>().Init(300, null);
        UnitStatus enemy = Unit("Enemy", UnitStatus.UnitType.Enemy, 60, 50, 300);
        // the unit as the manager's start leaves it
        Host.Scenes.Set(manager, "m_Unit", player.gameObject);
        Host.Scenes.Set(manager, "m_UnitStatus", player);
        Host.Scenes.Set(manager, "m_Player", player.GetComponent<Player>());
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
        Assert.Contains(Object.FindObjectsOfType<DamageTextData>(), d => d.DamageText.text == "44");
        Assert.True(player.GetComponent<Player>().IsUnitThrough());
        for (int i = 0; i < 60; i++) Engine.Frame();                               // the 1.5 s stagger ends
        Assert.False(player.GetComponent<Player>().IsUnitThrough());
        Assert.Equal(456, player.Hp);
    }
}
