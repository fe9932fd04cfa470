// The host: creates Savage Acrid as BepInEx does, calls Awake() and prints the settings and texts in force.
var mod = new UnityEngine.GameObject().AddComponent<Savage_Acrid.SavageAcrid>();
// Unity would call Awake itself; this host calls it by hand.
mod.Awake();
System.Console.WriteLine($"Enable Regenerative Damage Bonus = {mod.enableRegenDamage}\nEnable Utility Slam = {mod.enableSlam}\n{string.Join("\n", R2API.LanguageAPI.strings)}");
