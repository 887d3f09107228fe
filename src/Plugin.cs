/*
 * Sets up the mod's settings and starts a screen overlay that marks other players. Load binds five
 * config entries, registers the overlay component with the IL2CPP runtime, then attaches it to a
 * new object kept across scene loads.
 */
using BepInEx;
using BepInEx.Configuration;
using BepInEx.Logging;
using BepInEx.Unity.IL2CPP;
using HarmonyLib;
using Il2CppInterop.Runtime.Injection;
using UnityEngine;
using Mirror;

namespace modtolocatefriends;

[BepInPlugin(ourguid, "Player Locator", "1.0.0")]
public class Plugin : BasePlugin
{
   public const string ourguid = "lanretro.bigwalk.playerlocate";

   public static ManualLogSource Log;
   /// <summary>
   /// The overlay reads these static entries' Value while it runs, so they must be bound in Load
   /// before the component is added.
   /// </summary>
   public static ConfigEntry<KeyCode> keythatturnson;
   public static ConfigEntry<string> colorforcircle;
   public static ConfigEntry<float> bignessofcircle;
   public static ConfigEntry<bool> smallerwithdistance;
   public static ConfigEntry<bool> shownames;
   public override void Load()
   {
      Log = base.Log;
      keythatturnson = base.Config.Bind("General", "keytotoggle", KeyCode.K, "key to toggle the mod");
      // If ColorUtility can't parse this string, the overlay draws the circle in plain green
      // instead.
      colorforcircle = base.Config.Bind("Appearance", "color-of-circle", "#33FF33E6", "color of the circle that shows where the player is (hex, RRGGBB or RRGGBBAA)");
      bignessofcircle = base.Config.Bind("Appearance", "how-big-is-circle", 100f, "diameter of the circle/player indicator (its in pixels)");
      smallerwithdistance = base.Config.Bind("Appearance", "size-changes-with-distance", false, "shrink the circle if the player moves farther away");
      shownames = base.Config.Bind("Appearance", "showplayernames", true, "show names of the players");
      // Registration has to come before AddComponent, or the IL2CPP side has no type to create.
      ClassInjector.RegisterTypeInIl2Cpp<overlaything>();
      GameObject theobject = new GameObject("modtolocatefriends");
      Object.DontDestroyOnLoad(theobject);
      theobject.AddComponent<overlaything>();
      Log.LogInfo("player locate loaded");
   }
}
