// Stand-in for MMHOOK's On. hooks: a new hook wraps the chain.
using Game = RoR2;
using Leap = EntityStates.Croco.ChainableLeap;

namespace On.RoR2
{
    public static class HealthComponent
    {
        public delegate void orig_TakeDamage(Game.HealthComponent self, Game.DamageInfo damageInfo);
        /// <summary>
        /// Removing a handler does nothing in this stub, unlike MMHOOK, where -= takes the hook off
        /// again.
        /// </summary>
        public static event Action<orig_TakeDamage, Game.HealthComponent, Game.DamageInfo> TakeDamage { add { var orig = Game.HealthComponent.run; Game.HealthComponent.run = (self, damageInfo) => value(orig, self, damageInfo); } remove { } }
    }

    public static class GlobalEventManager
    {
        public delegate void orig_OnCharacterDeath(Game.GlobalEventManager self, Game.DamageReport damageReport);
        public static event Action<orig_OnCharacterDeath, Game.GlobalEventManager, Game.DamageReport> OnCharacterDeath { add { var orig = Game.GlobalEventManager.run; Game.GlobalEventManager.run = (self, damageReport) => value(orig, self, damageReport); } remove { } }
    }
}

namespace On.EntityStates.Croco
{
    public static class ChainableLeap
    {
        public delegate void orig_DoImpactAuthority(Leap self);
        public delegate Game.DamageType orig_GetBlastDamageType(Leap self);
        public static event Action<orig_DoImpactAuthority, Leap> DoImpactAuthority { add { var orig = Leap.runDoImpactAuthority; Leap.runDoImpactAuthority = self => value(orig, self); } remove { } }
        public static event Func<orig_GetBlastDamageType, Leap, Game.DamageType> GetBlastDamageType { add { var orig = Leap.runGetBlastDamageType; Leap.runGetBlastDamageType = self => value(orig, self); } remove { } }
    }
}
