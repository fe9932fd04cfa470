/*
 * Changes one character's skills through BepInEx and MonoMod hooks. On load it reads two config
 * switches, rewrites skill description text to match them, then installs four hooks. One hook adds
 * a FallDamage flag to the leap's blast; the damage hook reads that flag as a marker and strips it
 * before the original damage handling runs. The damage hook also drives slam hits downward, scales
 * qualifying hits by the victim's Poisoned and Blight buff count, and afterwards resets those
 * damage-over-time timers. A death hook rewards kills made with BypassBlock damage by the body
 * named CrocoBody.
 */
using BepInEx;
using BepInEx.Configuration;
using RoR2;
using UnityEngine;
using R2API;
using R2API.Utils;
using RoR2.Skills;

namespace Savage_Acrid
{
    [BepInDependency("com.bepis.r2api")]
    [BepInDependency("com.Torrovio.AcridBlightStack")]
    [BepInPlugin("com.Torrovio.Savage_Acrid", "Savage Acrid", "1.0.2")]
    [R2APISubmoduleDependency(nameof(LanguageAPI))]
    [NetworkCompatibility(CompatibilityLevel.EveryoneMustHaveMod, VersionStrictness.EveryoneNeedSameModVersion)]

    public class SavageAcrid : BaseUnityPlugin
    {

        /// <summary>
        /// Fraction of extra damage per Poisoned or Blight stack. It is not read from config, and
        /// both the description text and the damage formula use it.
        /// </summary>
        public float damageBonusPerStack = 0.15f;
        /// <summary>
        /// These defaults are overwritten by ReadConfig before the language text or any hook can
        /// use them.
        /// </summary>
        public bool enableRegenDamage = true;
        public bool enableSlam = true;
        /// <summary>
        /// ReadConfig must run before ModifyLanguage, because the keyword text depends on
        /// enableRegenDamage.
        /// </summary>
        public void Awake()
        {
            ReadConfig();
            ModifyLanguage();
            AddHooks();
        }

        public void ReadConfig()
        {
            enableRegenDamage = Config.Bind<bool>(new ConfigDefinition("General Settings", "Enable Regenerative Damage Bonus"), true, new ConfigDescription("Regenerative attacks deal bonus damage against poisoned targets.")).Value;
            enableSlam = Config.Bind<bool>(new ConfigDefinition("General Settings", "Enable Utility Slam"), true, new ConfigDescription("Acrid's Utility skills slam enemies downwards.")).Value;
        }

        public void ModifyLanguage()
        {
            string regenText = "<style=cKeywordName>Regenerative</style><style=cSub>Heal for <style=cIsHealing>5%</style> of your maximum health over 0.5s.";
            if (enableRegenDamage)
            {
                // "P0" formats 0.15 as a whole percentage, for example "15 %" or "15%" depending
                // on culture; the Replace calls drop spaces and group separators so the text reads
                // "+15%".
                regenText += " Deal <style=cIsDamage>+" + damageBonusPerStack.ToString("P0").Replace(" ", "").Replace(",", "") + "</style> TOTAL damage per stack of <style=cIsHealing>Poison</style> and <style=cIsDamage>Blight</style> on the enemy.</style>";
            }
            LanguageAPI.Add("KEYWORD_RAPID_REGEN", regenText);

            LanguageAPI.Add("CROCO_SECONDARY_ALT_DESCRIPTION", "<style=cIsHealing>Poisonous</style>. <style=cIsDamage>Slayer</style>. <style=cIsHealing>Regenerative</style>. Bite an enemy for <style=cIsDamage>310% damage</style>. Kills reduce all skill cooldowns by <style=cIsUtility>1.0s</style>.");
            LanguageAPI.Add("CROCO_UTILITY_ALT1_DESCRIPTION", "<style=cIsDamage>Stunning</style>. <style=cIsHealing>Regenerative</style>. Leap in the air, dealing <style=cIsDamage>550% damage</style>. <style=cIsUtility>Reduce</style> the cooldown by <style=cIsUtility>2s</style> for every enemy hit.");
        }

        private void AddHooks()
        {
            On.EntityStates.Croco.ChainableLeap.DoImpactAuthority += ChainableLeap_DoImpactAuthority;
            On.EntityStates.Croco.ChainableLeap.GetBlastDamageType += ChainableLeap_GetBlastDamageType;
            On.RoR2.HealthComponent.TakeDamage += HealthComponent_TakeDamage;
            On.RoR2.GlobalEventManager.OnCharacterDeath += GlobalEventManager_OnCharacterDeath;
        }

        /// <summary>
        /// Calls the original first so normal death handling finishes before the kill reward is
        /// applied.
        /// </summary>
        private void GlobalEventManager_OnCharacterDeath(On.RoR2.GlobalEventManager.orig_OnCharacterDeath orig, GlobalEventManager self, DamageReport damageReport)
        {
            orig(self, damageReport);
            if (damageReport.attackerBody && damageReport.attackerBodyIndex == BodyCatalog.FindBodyIndex("CrocoBody"))
            {
                if ((damageReport.damageInfo.damageType & DamageType.BypassBlock) > 0)
                {
                    //Use this to identify attacks done by Poison Bite specifically
                    damageReport.attackerBody.AddTimedBuff(RoR2Content.Buffs.CrocoRegen.buffIndex, 0.5f);
                    if (damageReport.attackerBody.skillLocator)
                    {
                        damageReport.attackerBody.skillLocator.DeductCooldownFromAllSkillsServer(1f);
                    }
                }
            }
        }

        /// <summary>
        /// Replaces the original impact logic entirely, because orig is never called. It plays the
        /// landing sound and detonates, then refunds utility cooldown per enemy hit; for example, 3
        /// hits recharge 3 times refundPerHit. It grants the 0.5s regen buff only when at least one
        /// enemy was hit.
        /// </summary>
        private void ChainableLeap_DoImpactAuthority(On.EntityStates.Croco.ChainableLeap.orig_DoImpactAuthority orig, EntityStates.Croco.ChainableLeap self)
        {
            if (EntityStates.Croco.BaseLeap.landingSound)
            {
                EffectManager.SimpleSoundEffect(EntityStates.Croco.BaseLeap.landingSound.index, self.characterBody.footPosition, true);
            }
            BlastAttack.Result result = self.DetonateAuthority();
            self.skillLocator.utility.RunRecharge(result.hitCount * EntityStates.Croco.ChainableLeap.refundPerHit);
            if (result.hitCount > 0)
            {
                self.characterBody.AddTimedBuffAuthority(RoR2Content.Buffs.CrocoRegen.buffIndex, 0.5f);
            }
        }

        /// <summary>
        /// FallDamage is added only as a marker, so HealthComponent_TakeDamage can recognise this
        /// blast.
        /// </summary>
        private DamageType ChainableLeap_GetBlastDamageType(On.EntityStates.Croco.ChainableLeap.orig_GetBlastDamageType orig, EntityStates.Croco.ChainableLeap self)
        {
            return orig(self) | DamageType.FallDamage;
        }

        private void HealthComponent_TakeDamage(On.RoR2.HealthComponent.orig_TakeDamage orig, HealthComponent self, DamageInfo damageInfo)
        {
            // Non-matching attackers leave isProcced false and procCount 0, which skips the timer
            // reset after orig.
            CharacterBody attackerBody = null;
            bool isProcced = false;
            int procCount = 0;
            if (damageInfo.attacker)
            {
                attackerBody = damageInfo.attacker.GetComponent<CharacterBody>();
                if (attackerBody && attackerBody.bodyIndex == BodyCatalog.FindBodyIndex("CrocoBody"))
                {
                    bool isChainableLeap = (damageInfo.damageType & DamageType.FallDamage) != DamageType.Generic;
                    bool isPoison = (damageInfo.damageType & DamageType.PoisonOnHit) != DamageType.Generic;
                    bool isBlight = (damageInfo.damageType & DamageType.BlightOnHit) != DamageType.Generic;
                    // A slam is recognised by Stun1s, AOE, and poison or blight all being set
                    // together.
                    bool isUtilitySlam = ((damageInfo.damageType & DamageType.Stun1s) > 0) && (isPoison || isBlight) && ((damageInfo.damageType & DamageType.AOE) != DamageType.Generic);
                    bool isPoisonBite = (damageInfo.damageType & DamageType.BypassBlock) > 0 && (isPoison || isBlight);
                    // A heavy hit is any other hit whose damage is more than 3.95 times the
                    // attacker's base damage; for example, 400 damage against a base of 100
                    // qualifies.
                    bool isHeavyHit = !isChainableLeap && !isPoison && !isBlight && !isPoisonBite && damageInfo.damage / attackerBody.damage > 3.95f;

                    //Remove the Fall damage flag that marks Frenzied Leap
                    if (isChainableLeap)
                    {
                        // The flag is removed before orig, so the original handler does not see
                        // this hit as fall damage.
                        damageInfo.damageType &= ~DamageType.FallDamage;
                    }

                    if (enableSlam && (isChainableLeap | isUtilitySlam))
                    {
                        //Slam Override: boost Utility slam down force
                        damageInfo.force -= 2700 * Vector3.up;
                        Rigidbody rigidBody = self.body.rigidbody;
                        if (rigidBody)
                        {
                            // Scales force by mass/100, clamped to the range 1 to 20. A 50-mass
                            // body stays at 1x, a 500-mass body gets 5x, and a 3000-mass body is
                            // capped at 20x.
                            damageInfo.force *= Mathf.Min(Mathf.Max(rigidBody.mass / 100f, 1), 20f);
                        }
                    }

                    if (isHeavyHit || isPoisonBite || isChainableLeap)
                    {
                        isProcced = true;
                        // Counts the victim's stacks before orig applies this hit, so any poison
                        // this hit adds is not counted. For example, 4 stacks give 1 + 4 × 0.15 =
                        // 1.6x damage.
                        procCount = self.body.GetBuffCount(RoR2Content.Buffs.Poisoned) + self.body.GetBuffCount(RoR2Content.Buffs.Blight);
                        if (enableRegenDamage)
                        {
                            damageInfo.damage *= 1 + (procCount * damageBonusPerStack);
                        }
                    }
                }
            }
            orig(self, damageInfo);
            // Runs only when the hit qualified, was not rejected and the victim already carried
            // stacks.
            if (isProcced && !damageInfo.rejected && procCount > 0)
            {
                DotController dotController = DotController.FindDotController(self.gameObject);
                if (dotController)
                {
                    // Sets every Blight stack's timer to 5 and every Poison stack's timer to 10;
                    // other damage-over-time types are left alone.
                    for (int i = 0; i < dotController.dotStackList.Count; i++)
                    {
                        DotController.DotStack dotStack = dotController.dotStackList[i];
                        switch (dotStack.dotIndex)
                        {
                            case DotController.DotIndex.Blight:
                                dotStack.timer = 5f;
                                break;
                            case DotController.DotIndex.Poison:
                                dotStack.timer = 10f;
                                break;
                            default: break;
                        }
                    }
                }
            }
        }
    }
}
