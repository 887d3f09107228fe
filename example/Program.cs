// The host's part: builds the scene file's players, loads the plug-in as BepInEx does, runs a frame a key.
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using modtolocatefriends;
using UnityEngine;

// Each scene line is one player: x, y and z, a names field, then optional tokens local and main;
// blank lines and lines starting with # are skipped.
foreach (string line in File.ReadAllLines(args[0]))
{
   string[] parts = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
   if (parts.Length == 0 || parts[0].StartsWith("#"))
   {
      continue;
   }
   var player = new GameObject("player");
   // Parsed with the invariant culture, so 1.5 reads the same under any system locale.
   float[] xyz = parts.Take(3).Select(p => float.Parse(p, CultureInfo.InvariantCulture)).ToArray();
   player.transform.position = new Vector3(xyz[0], xyz[1], xyz[2]);
   var character = player.AddComponent<PlayerCharacter>();
   // A - leaves playerNetworking null; otherwise the field is sanitized/moderation/username, and
   // all three slash-separated parts must be present.
   if (parts[3] != "-")
   {
      string[] names = parts[3].Split('/');
      character.playerNetworking = new PlayerNetworking { moderationNameSanitized = names[0], moderationName = names[1], username = names[2] };
   }
   character.isLocalPlayer = parts.Contains("local");
   if (character.isLocalPlayer)
   {
      var camera = player.AddComponent<Camera>();
      if (parts.Contains("main"))
      {
         Camera.main = camera;
      }
   }
   PlayerCharacter.allPlayerCharacters.Add(character);
}

new Plugin().Load();
for (int frame = 1; frame < args.Length; frame++)
{
   // Each further argument is a KeyCode name, run as one frame with that key down, and GUI.drawn
   // then holds only that frame's draws.
   PlayerLoop.Frame(Enum.Parse<KeyCode>(args[frame]));
   Console.WriteLine("frame " + frame + ", key " + args[frame] + ":");
   foreach (GUI.Draw draw in GUI.drawn)
   {
      // Draws without text come from DrawTexture, so they are printed as circles.
      Console.WriteLine(draw.text == null ? "  circle " + draw.rect + " tint " + draw.color : "  label " + draw.text + " " + draw.rect);
   }
}
