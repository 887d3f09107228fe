// Stand-in for BepInEx's IL2CPP loader: the plug-in attribute, its base class, the config file and the log.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using BepInEx.Configuration;
using BepInEx.Logging;

namespace BepInEx
{
   public class BepInPlugin : Attribute
   {
      public string GUID, Name;
      /// <summary>
      /// Version is dropped here; BepInEx's attribute keeps it.
      /// </summary>
      public BepInPlugin(string GUID, string Name, string Version)
      {
         this.GUID = GUID;
         this.Name = Name;
      }
   }
}

namespace BepInEx.Unity.IL2CPP
{
   public abstract class BasePlugin
   {
      public ManualLogSource Log;
      public ConfigFile Config;
      protected BasePlugin()
      {
         var info = (BepInPlugin)Attribute.GetCustomAttribute(GetType(), typeof(BepInPlugin));
         Log = new ManualLogSource(info.Name);
         Config = new ConfigFile(Path.Combine("BepInEx", "config", info.GUID + ".cfg"));
      }
      public abstract void Load();
   }
}

namespace BepInEx.Logging
{
   public class ManualLogSource
   {
      public string SourceName;
      public ManualLogSource(string sourceName)
      {
         SourceName = sourceName;
      }
      public void LogInfo(object data) => Console.WriteLine("[Info   :" + SourceName + "] " + data);
      public void LogError(object data) => Console.WriteLine("[Error  :" + SourceName + "] " + data);
   }
}

namespace BepInEx.Configuration
{
   public class ConfigEntry<T>
   {
      public T Value;
   }

   public class ConfigFile
   {
      private Dictionary<(string, string), string> values = new Dictionary<(string, string), string>();
      public ConfigFile(string path)
      {
         // A missing file leaves every setting at its default and nothing is written, whereas
         // BepInEx creates the file and saves the bound defaults into it.
         if (!File.Exists(path))
         {
            return;
         }
         string section = "";
         foreach (string raw in File.ReadAllLines(path))
         {
            string line = raw.Trim();
            int equals = line.IndexOf('=');
            if (line.StartsWith("["))
            {
               section = line.Trim('[', ']');
            }
            else if (equals > 0 && !line.StartsWith("#"))
            {
               values[(section, line.Substring(0, equals).Trim())] = line.Substring(equals + 1).Trim();
            }
         }
      }
      public ConfigEntry<T> Bind<T>(string section, string key, T defaultValue, string description)
      {
         var entry = new ConfigEntry<T> { Value = defaultValue };
         if (values.TryGetValue((section, key), out string text))
         {
            entry.Value = typeof(T).IsEnum ? (T)Enum.Parse(typeof(T), text) : (T)Convert.ChangeType(text, typeof(T), CultureInfo.InvariantCulture);
         }
         return entry;
      }
   }
}
