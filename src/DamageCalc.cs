/*
 * Turns an attack or a heal between two units into a DamageData.Single. Calc derives HP damage
 * from the attacker's Atk and the defender's Def, each scaled by option and boost rates. It then
 * applies the critical and damage-rate multipliers, sets the toughness and pinball-mode flags, and
 * computes knockback. RecoveryCalc heals by the attacker's Atk, and the two fixed variants store a
 * given amount for the defender alone. Every method returns a non-null Single even when a unit is
 * null, leaving the unset fields at their defaults.
 */
using UnityEngine;

/// <summary>
/// ダメージ計算
/// </summary>
public class DamageCalc{
    public struct Option {
        public bool m_ItemDropDisable;
        public bool m_Destruct;
        public Vector3 m_Knockback;
        public bool m_NotKnockback;
        /// <summary>
        /// When positive, replaces the default toughness damage of 1 and can switch the defender
        /// into pinball mode.
        /// </summary>
        public int m_ToughnessDamage;
        public float m_DamageCutRate;     //ダメージカットの率
        public float m_DamageUpRate;      //ダメージアップの率
        /// <summary>
        /// These rates add to a base of 1.0 together with the boost params; AtkUp 0.2 and AtkDown
        /// 0.1 give an atk_rate of 1.1 before boosts.
        /// </summary>
        public float m_AtkUpRate;
        public float m_DefUpRate;
        public float m_AtkDownRate;
        public float m_DefDownRate;
        public bool m_Critical;
    }

    public DamageCalc()
    {

    }

    //防御側のみから固定ダメージを計算。受け取ったデータをそのまま保存
    public DamageData.Single CalcFixDamage(UnitStatus defStatus, int baseDamage, Option option)
    {
        DamageData.Single single = new DamageData.Single();

        single.m_ItemDropDisable = option.m_ItemDropDisable;

        // A null defender returns only the drop flag, with damage 0 and m_Type at its default,
        // HPDamage.
        if (defStatus == null)
        {
            return single;
        }

        // Stored unchanged; no attack, defense or boost rates apply.
        int damage = baseDamage;

        single.m_DefStatus = defStatus;
        single.m_Damage = damage;

        return single;
    }

    //防御側のみから固定回復量を計算。受け取ったデータをそのまま保存
    public DamageData.Single CalcFixRecovery(UnitStatus defStatus, int baseDamage) {
        DamageData.Single single = new DamageData.Single();

        if (defStatus == null) {
            return single;
        }

        int damage = baseDamage;

        single.m_DefStatus = defStatus;
        single.m_Damage = damage;
        // Marked as HPRecovery, which is what DamageView checks to color the number as a heal.
        single.m_Type = DamageData.Type.HPRecovery;

        return single;
    }

    public DamageData.Single Calc(UnitStatus atkStatus,UnitStatus defStatus,Option option = default(Option))
    {
        DamageData.Single single = new DamageData.Single();

        single.m_ItemDropDisable = option.m_ItemDropDisable;
        
        // A null unit returns a Single with only the drop flag set.
        if (atkStatus == null)
        {
            return single;
        }

        if (defStatus == null)
        {
            return single;
        }

        single.m_AtkStatus = atkStatus;
        single.m_DefStatus = defStatus;
        single.m_Type = DamageData.Type.HPDamage;

        //トンネラー
        if(single.m_AtkStatus.Type == UnitStatus.UnitType.Player) {
            // When the player hits an enemy that has toughness left, the hit deals 1 toughness
            // damage; at zero toughness it flags the switch to pinball mode instead.
            if(single.m_DefStatus.Type == UnitStatus.UnitType.Enemy) {
                if(0 < single.m_DefStatus.Toughness) {
                    single.m_ToughnessDamage = 1;
                }
                else {
                    single.m_ChangePinballMode = true;
                }
            }
        }

        // With toughness 3, an option toughness damage of 3 sets the switch and 2 does not.
        if (0 < option.m_ToughnessDamage)
        {
            single.m_ToughnessDamage = option.m_ToughnessDamage;
            if(single.m_DefStatus.Toughness <= single.m_ToughnessDamage) {
                single.m_ChangePinballMode = true;
            }
        }

        // m_Type was set to HPDamage above, so that case is the one taken here.
        switch (single.m_Type)
        {
            case DamageData.Type.HPDamage:
                {
                    //即死
                    if (option.m_Destruct)
                    {
                        // Instant kill uses the defender's Hp, not the attacker's.
                        single.m_Damage = defStatus.Hp;
                    }
                    else
                    {
                        // Attack rate is 1 plus the option and boost rates, floored at 0.
                        float atk_rate = 1.0f;

                        atk_rate += option.m_AtkUpRate;
                        atk_rate -= option.m_AtkDownRate;

                        atk_rate += atkStatus.GetBoostParam(UnitStatus.BoostType.AtkUp);
                        atk_rate -= atkStatus.GetBoostParam(UnitStatus.BoostType.AtkDown);

                        if (0.0f < atkStatus.MaxHp &&
                            atkStatus.IsBoost(UnitStatus.BoostType.DamageAtkUp)) {

                            // Fraction of HP lost: MaxHp 200 and Hp 50 give 0.75, so a DamageAtkUp
                            // param of 0.4 adds 0.3 to atk_rate.
                            float hp_rate = (float)(atkStatus.MaxHp - atkStatus.Hp) / atkStatus.MaxHp;

                            atk_rate += hp_rate * atkStatus.GetBoostParam(UnitStatus.BoostType.DamageAtkUp);
                        }

                        if (atk_rate < 0.0f) {
                            atk_rate = 0.0f;
                        }

                        float def_rate = 1.0f;

                        def_rate += option.m_DefUpRate;
                        def_rate -= option.m_DefDownRate;

                        def_rate += defStatus.GetBoostParam(UnitStatus.BoostType.DefUp);
                        def_rate -= defStatus.GetBoostParam(UnitStatus.BoostType.DefDown);
                        
                        if (def_rate < 0.0f) {
                            def_rate = 0.0f;
                        }

                        // Defense counts at 40%. With Atk 100, Def 50 and both rates at 1, damage
                        // is 100 - 20 = 80; a critical makes it 120, and a DamageCut param of 0.25
                        // then leaves 90.
                        float def_power_rate = 0.4f;

                        single.m_Damage = (int)(atkStatus.Atk * atk_rate - defStatus.Def * def_rate * def_power_rate);

                        if (option.m_Critical)
                        {
                            single.m_Damage = (int)(single.m_Damage * 1.5f);
                        }

                        float damage_rate = 1.0f;

                        //ダメージアップ
                        damage_rate += option.m_DamageUpRate;
                        //ダメージカット
                        damage_rate -= option.m_DamageCutRate;

                        damage_rate -= defStatus.GetBoostParam(UnitStatus.BoostType.DamageCut);

                        if(damage_rate < 0.0f)
                        {
                            damage_rate = 0.0f;
                        }

                        single.m_Damage = (int)(single.m_Damage * damage_rate);
                    }

                    // Every hit, the instant kill included, deals at least 1.
                    if (single.m_Damage <= 0)
                    {
                        single.m_Damage = 1;
                    }
                }
                break;
            default:
                Debug.Log("未定義のダメージ計算 : " + single.m_Type);
                Debug.Break();
                break;
        }

        //ノックバックの値
        switch (defStatus.m_Type)
        {
            case UnitStatus.UnitType.Player:
                {
                    // A player hit by a unit without an Enemy component keeps a rate of 1.
                    float knockback = 1.0f;

                    if (single.m_AtkStatus != null)
                    {
                        Enemy ene_atk = single.m_AtkStatus.GetComponent<Enemy>();

                        if (ene_atk != null)
                        {
                            //ノックバックの倍率
                            knockback = ene_atk.KnockBackRate;

                            if (!option.m_NotKnockback)
                            {
                                //向きが変わると分離してしまうため向きを解除
                                defStatus.gameObject.GetComponent<Rigidbody>().velocity = Vector3.zero;
                                defStatus.gameObject.GetComponent<Rigidbody>().angularVelocity = Vector3.zero;
                            }
                        }
                    }

                    // Pushes the player left and up, so a rate of 1.5 gives (-450,150,0).
                    single.m_KnockBack = new Vector3(-300.0f * knockback, 100.0f * knockback, 0.0f);
                }
                break;

            default:
                // Non-player attackers knock the defender by (100,100). An enemy already in
                // pinball mode gets no base knockback, though the option vector is still added
                // after the switch.
                if (single.m_AtkStatus.Type != UnitStatus.UnitType.Player)
                {
                    Enemy enemy = single.m_DefStatus.GetComponent<Enemy>();

                    if (enemy != null && enemy.IsPinballMode)
                    {
                        break;
                    }

                    single.m_KnockBack = new Vector3(100.0f, 100.0f, 0);
                }
                else
                {
                    // Player attacks knock by (300,300), doubled to (600,600) for an enemy in both
                    // pinball and joint mode.
                    float scale = 1.0f;

                    Enemy enemy = single.m_DefStatus.GetComponent<Enemy>();

                    if (enemy != null) {
                        if (enemy.IsPinballMode && enemy.IsUseJointMode) {
                            scale = 2.0f;
                        }
                    }
                    single.m_KnockBack = new Vector3(300.0f, 300.0f, 0.0f) * scale;
                }

                break;
        }

        // The option knockback adds to the base, but m_NotKnockback then zeroes the total.
        single.m_KnockBack += option.m_Knockback;

        if (option.m_NotKnockback)
        {
            single.m_KnockBack = new Vector3(0.0f, 0.0f, 0.0f);
        }

        return single;
    }

    public DamageData.Single RecoveryCalc(UnitStatus atkStatus, UnitStatus defStatus, Option option = default(Option)) {
        DamageData.Single single = new DamageData.Single();
        
        single.m_ItemDropDisable = option.m_ItemDropDisable;
        
        if (atkStatus == null) {
            return single;
        }

        if (defStatus == null) {
            return single;
        }

        single.m_AtkStatus = atkStatus;
        single.m_DefStatus = defStatus;
        single.m_Type = DamageData.Type.HPRecovery;

        switch (single.m_Type) {
            case DamageData.Type.HPRecovery:
                {
                    // The heal amount is the attacker's Atk with negative values raised to 0;
                    // unlike damage, there is no minimum of 1.
                    single.m_Damage = atkStatus.Atk;

                    if (single.m_Damage <= 0) {
                        single.m_Damage = 0;
                    }
                }
                break;
            default:
                Debug.Log("未定義のダメージ計算 : " + single.m_Type);
                Debug.Break();
                break;
        }
        
        return single;
    }
}
