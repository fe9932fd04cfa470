// Stand-in for Risk of Rain 2: a hooked method runs its On. chain (run...).
using RoR2;
using RoR2.Skills;
using static On.EntityStates.Croco.ChainableLeap;
using UnityEngine;

namespace RoR2
{
    [Flags]
    public enum DamageType { Generic = 0, Stun1s = 1, BypassBlock = 2, FallDamage = 4, PoisonOnHit = 8, BlightOnHit = 16, AOE = 32 }
    public class DamageInfo { public GameObject attacker; public float damage; public DamageType damageType; public Vector3 force; public bool rejected; }
    public class BuffDef(int buffIndex) { public int buffIndex = buffIndex; }
    public class NetworkSoundEventDef : UnityEngine.Object { public int index; }
    public static class EffectManager { public static void SimpleSoundEffect(int soundIndex, Vector3 position, bool transmit) { } }

    public class DamageReport(DamageInfo damageInfo)
    {
        public DamageInfo damageInfo = damageInfo;
        public CharacterBody attackerBody = damageInfo.attacker?.GetComponent<CharacterBody>();
        public int attackerBodyIndex => attackerBody?.bodyIndex ?? -1;
    }

    public class HealthComponent : MonoBehaviour
    {
        public static List<HealthComponent> instances = [];
        public CharacterBody body; public float health = 1000f; public DamageInfo lastHit;
        public bool alive => health > 0f;
        public HealthComponent() => instances.Add(this);
        /// <summary>
        /// Only subtracts damage and records the hit, while the game's TakeDamage also applies
        /// armor, block and other rules.
        /// </summary>
        public void TakeDamage(DamageInfo damageInfo) => run(this, damageInfo);

        internal static On.RoR2.HealthComponent.orig_TakeDamage run = (self, damageInfo) =>
        {
            if (self.alive)
            {
                self.health -= damageInfo.damage;
                self.lastHit = damageInfo;
                if (!self.alive)
                {
                    GlobalEventManager.instance.OnCharacterDeath(new(damageInfo));
                }
            }
        };
    }

    public class GlobalEventManager
    {
        public static GlobalEventManager instance = new();
        internal static On.RoR2.GlobalEventManager.orig_OnCharacterDeath run = (self, damageReport) => { };
        public void OnCharacterDeath(DamageReport damageReport) => run(this, damageReport);
    }

    public class CharacterBody : MonoBehaviour
    {
        public int bodyIndex; public float damage;
        public Rigidbody rigidbody; public Vector3 footPosition; public SkillLocator skillLocator;
        int[] buffs = new int[3];
        public int GetBuffCount(BuffDef buffDef) => buffs[buffDef.buffIndex];
        /// <summary>
        /// Duration is ignored and stacks never expire, unlike the game's timed buffs.
        /// </summary>
        public void AddTimedBuff(int buffIndex, float duration) => buffs[buffIndex]++;
        public void AddTimedBuffAuthority(int buffIndex, float duration) => buffs[buffIndex]++;
    }

    public static class BodyCatalog
    {
        static Dictionary<string, int> indices = new();
        /// <summary>
        /// Unknown names get a new index here, where the game returns BodyIndex.None.
        /// </summary>
        public static int FindBodyIndex(string name) => indices.TryGetValue(name, out int index) ? index : indices[name] = indices.Count;
    }

    public static class RoR2Content { public static class Buffs { public static BuffDef CrocoRegen = new(0), Poisoned = new(1), Blight = new(2); } }

    public class DotController : MonoBehaviour
    {
        public enum DotIndex { Poison, Blight }
        public class DotStack { public DotIndex dotIndex; public float timer; }
        public List<DotStack> dotStackList = [];
        public static DotController FindDotController(GameObject gameObject) => gameObject.GetComponent<DotController>();
    }

    public class BlastAttack
    {
        public GameObject attacker; public float baseDamage; public DamageType damageType;
        public struct Result { public int hitCount; }

        public Result Fire()
        {
            // Hits every living HealthComponent except the attacker, with none of the game's
            // radius, team or falloff checks.
            var victims = HealthComponent.instances.FindAll(victim => victim.alive && victim.gameObject != attacker);
            victims.ForEach(victim => victim.TakeDamage(new() { attacker = attacker, damage = baseDamage, damageType = damageType | DamageType.AOE }));
            return new() { hitCount = victims.Count };
        }
    }
}

namespace RoR2.Skills
{
    public class GenericSkill { public float cooldownRemaining; public void RunRecharge(float seconds) => cooldownRemaining = Math.Max(0f, cooldownRemaining - seconds); }

    public class SkillLocator : MonoBehaviour
    {
        public GenericSkill secondary = new(), utility = new();
        /// <summary>
        /// Recharges only secondary and utility, while the game deducts from every skill slot.
        /// </summary>
        public void DeductCooldownFromAllSkillsServer(float seconds) => Array.ForEach([secondary, utility], skill => skill.RunRecharge(seconds));
    }
}

namespace EntityStates.Croco
{
    public class BaseLeap { public static NetworkSoundEventDef landingSound = new(); }

    public class ChainableLeap : BaseLeap
    {
        public static float refundPerHit = 2f;
        internal static orig_DoImpactAuthority runDoImpactAuthority = self => self.skillLocator.utility.RunRecharge(self.DetonateAuthority().hitCount * refundPerHit);
        internal static orig_GetBlastDamageType runGetBlastDamageType = self => DamageType.Stun1s | DamageType.PoisonOnHit;
        public CharacterBody characterBody;
        public SkillLocator skillLocator => characterBody.skillLocator;
        public void DoImpactAuthority() => runDoImpactAuthority(this);
        public DamageType GetBlastDamageType() => runGetBlastDamageType(this);
        public BlastAttack.Result DetonateAuthority() => new BlastAttack { attacker = characterBody.gameObject, baseDamage = characterBody.damage * 5.5f, damageType = GetBlastDamageType() }.Fire();
    }
}
