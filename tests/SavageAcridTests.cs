/*
 * Checks the Savage Acrid plugin against the stubs. One shared plugin is built, and its Awake runs
 * once in the static constructor, so whatever it hooks stays in place for every test. xUnit runs
 * the instance constructor before each test; it empties the static HealthComponent list and turns
 * both switches back on, because tests flip them on the shared plugin. Body gives damage 10, mass
 * 500 and 10-second secondary and utility cooldowns. Hit deals 31 damage and returns what the
 * victim actually took after the hooks.
 */
using System.IO;
using EntityStates.Croco;
using RoR2;
using Xunit;

public class SavageAcridTests
{
    static Savage_Acrid.SavageAcrid mod = Plugin();
    const DamageType Bite = DamageType.BypassBlock | DamageType.PoisonOnHit;
    CharacterBody acrid = Body("CrocoBody");

    static SavageAcridTests() => mod.Awake();

    public SavageAcridTests()
    {
        HealthComponent.instances.Clear();
        mod.enableRegenDamage = mod.enableSlam = true;
    }

    static Savage_Acrid.SavageAcrid Plugin() => new UnityEngine.GameObject().AddComponent<Savage_Acrid.SavageAcrid>();

    static CharacterBody Body(string name)
    {
        var body = new UnityEngine.GameObject().AddComponent<CharacterBody>();
        body.bodyIndex = BodyCatalog.FindBodyIndex(name);
        body.damage = 10f;
        body.skillLocator = new() { secondary = { cooldownRemaining = 10f }, utility = { cooldownRemaining = 10f } };
        body.rigidbody = new() { mass = 500f };
        return body;
    }

    static HealthComponent Enemy()
    {
        var body = Body("BeetleBody");
        var health = body.gameObject.AddComponent<HealthComponent>();
        health.body = body;
        return health;
    }

    static float Hit(HealthComponent victim, CharacterBody attacker, DamageType type)
    {
        victim.TakeDamage(new() { attacker = attacker.gameObject, damage = 31f, damageType = type });
        return victim.lastHit.damage;
    }

    [Fact]
    public void LoadHooksTheLeapBlast() => Assert.Equal(DamageType.Stun1s | DamageType.PoisonOnHit | DamageType.FallDamage, new ChainableLeap().GetBlastDamageType());

    [Fact]
    public void ConfigFileTurnsTheBonusAndItsTextOff()
    {
        Directory.CreateDirectory("BepInEx/config");
        // The file name must carry the plugin's GUID, because the stub Config reads
        // BepInEx/config/GUID.cfg. Only the regen key is written, so the slam setting keeps its
        // default.
        File.WriteAllText("BepInEx/config/com.Torrovio.Savage_Acrid.cfg", "[General Settings]\nEnable Regenerative Damage Bonus = false");
        var plugin = Plugin();
        plugin.ReadConfig();
        plugin.ModifyLanguage();
        Directory.Delete("BepInEx", true);
        Assert.True(!plugin.enableRegenDamage && plugin.enableSlam);
        Assert.DoesNotContain("+15%", R2API.LanguageAPI.strings["KEYWORD_RAPID_REGEN"]);
        // LanguageAPI.strings is one static dictionary where later writes replace earlier ones, so
        // rerunning the shared plugin's text brings the bonus wording back for the other tests.
        mod.ModifyLanguage();
        Assert.Contains("+15%", R2API.LanguageAPI.strings["KEYWORD_RAPID_REGEN"]);
    }

    [Fact]
    public void BiteGainsBonusPerStackAndRefreshesDotsOnlyFromAcridWhenOn()
    {
        var enemy = Enemy();
        var dots = enemy.gameObject.AddComponent<DotController>();
        foreach (var (buff, dot) in new[] { (RoR2Content.Buffs.Poisoned, DotController.DotIndex.Poison), (RoR2Content.Buffs.Blight, DotController.DotIndex.Blight) })
        {
            enemy.body.AddTimedBuff(buff.buffIndex, 10f);
            dots.dotStackList.Add(new() { dotIndex = dot, timer = 1f });
        }
        Assert.Equal(31f, Hit(enemy, Body("LemurianBody"), Bite));
        // Two debuff stacks (one poison, one blight) at 15% each give 31 × 1.3 = 40.3, compared to
        // 3 decimal places.
        Assert.Equal(31f * 1.3f, Hit(enemy, acrid, Bite), 3);
        Assert.Equal(10f, dots.dotStackList[0].timer);
        Assert.Equal(5f, dots.dotStackList[1].timer);
        mod.enableRegenDamage = false;
        Assert.Equal(31f, Hit(enemy, acrid, Bite));
    }

    [Fact]
    public void LeapImpactRefundsPerHitRegensAndSlamsByMassUnlessOff()
    {
        var enemy = Enemy();
        new BlastAttack { attacker = acrid.gameObject, damageType = DamageType.Stun1s | DamageType.PoisonOnHit }.Fire();
        // The expected force follows the victim's mass: −13500 for mass 500, which is −27 per
        // unit.
        Assert.Equal(-13500f, enemy.lastHit.force.y);
        var leap = new ChainableLeap { characterBody = acrid };
        leap.DoImpactAuthority();
        // One enemy was hit, and the stub refunds 2 seconds per hit, so 10 − 2 = 8.
        Assert.Equal(8f, acrid.skillLocator.utility.cooldownRemaining);
        Assert.Equal(1, acrid.GetBuffCount(RoR2Content.Buffs.CrocoRegen));
        mod.enableSlam = false;
        leap.DoImpactAuthority();
        Assert.Equal(0f, enemy.lastHit.force.y);
    }

    [Fact]
    public void OnlyAKillingBiteRegensAndCutsCooldowns()
    {
        foreach (var type in new[] { DamageType.Generic, Bite })
        {
            var enemy = Enemy();
            enemy.health = 1f;
            Hit(enemy, acrid, type);
        }
        // Only the bite kill counts: the generic kill changes nothing, and the bite cuts secondary
        // from 10 to 9 and adds one regen stack.
        Assert.Equal(9f, acrid.skillLocator.secondary.cooldownRemaining);
        Assert.Equal(1, acrid.GetBuffCount(RoR2Content.Buffs.CrocoRegen));
    }
}
