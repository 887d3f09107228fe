using System;
using System.IO;
using System.Linq;
using Il2CppInterop.Runtime.Injection;
using modtolocatefriends;
using UnityEngine;
using Xunit;

// The stand-ins keep static state: one class, so xunit runs one test at a time.
public class PluginTests
{
   /// <summary>
   /// Load points Console.Out here so the plug-in's log lines can be asserted; xunit builds a new
   /// instance, and so a new writer, for each test.
   /// </summary>
   private StringWriter log = new StringWriter();

   // Resets the stand-ins, loads the plug-in in a new game folder and adds the local player with Camera.main.
   private PlayerCharacter Load(string config = "")
   {
      PlayerCharacter.allPlayerCharacters.Clear();
      PlayerLoop.live.Clear();
      ClassInjector.registered.Clear();
      UnityEngine.Object.kept.Clear();
      GUI.color = Color.white;
      // BasePlugin reads BepInEx/config/<GUID>.cfg relative to the current directory, so a new
      // folder keeps one test's config from reaching another.
      Directory.SetCurrentDirectory(Directory.CreateTempSubdirectory().FullName);
      Directory.CreateDirectory("BepInEx/config");
      File.WriteAllText("BepInEx/config/" + Plugin.ourguid + ".cfg", config);
      Console.SetOut(log);
      new Plugin().Load();
      PlayerCharacter me = Player(0f, 0f, 0f);
      me.isLocalPlayer = true;
      Camera.main = me.gameObject.AddComponent<Camera>();
      return me;
   }

   private static PlayerCharacter Player(float x, float y, float z, PlayerNetworking names = null)
   {
      var player = new GameObject("player");
      player.transform.position = new Vector3(x, y, z);
      PlayerCharacter character = player.AddComponent<PlayerCharacter>();
      character.playerNetworking = names;
      PlayerCharacter.allPlayerCharacters.Add(character);
      return character;
   }

   private static GUI.Draw[] Circles() => GUI.drawn.Where(d => d.texture != null).ToArray();

   [Fact]
   public void Load_BindsSettingsAndKeepsOverlay()
   {
      Load("[General]\nkeytotoggle = J\n[Appearance]\nhow-big-is-circle = 40.5\n");
      Assert.Equal(KeyCode.J, Plugin.keythatturnson.Value);
      Assert.Equal("#33FF33E6", Plugin.colorforcircle.Value);
      Assert.Equal(40.5f, Plugin.bignessofcircle.Value);
      Assert.False(Plugin.smallerwithdistance.Value);
      Assert.True(Plugin.shownames.Value);
      Assert.Contains(typeof(overlaything), ClassInjector.registered);
      var kept = Assert.IsType<GameObject>(Assert.Single(UnityEngine.Object.kept));
      Assert.Equal("modtolocatefriends", kept.name);
      Assert.Same(kept, PlayerLoop.live.OfType<overlaything>().Single().gameObject);
      Assert.Contains("[Info   :Player Locator] player locate loaded", log.ToString());
   }

   [Fact]
   public void Toggle_FlipsOncePerPress()
   {
      Load();
      Player(0f, 0f, 10f);
      // K is the default toggle key: this press turns markers on, J changes nothing, and the next
      // K turns them off, staying off in the key-less frame after.
      PlayerLoop.Frame(KeyCode.K);
      Assert.Single(Circles());
      PlayerLoop.Frame(KeyCode.J);
      Assert.Single(Circles());
      PlayerLoop.Frame(KeyCode.K);
      PlayerLoop.Frame();
      Assert.Empty(GUI.drawn);
   }

   [Fact]
   public void MarkPlayers_CircleOnScreenPositionOfCameraTransformElseTransform()
   {
      Load();
      Player(0f, 0f, 10f);
      Player(9f, 9f, 9f).cameraTransform = new Transform { position = new Vector3(-2f, 1f, 20f) };
      PlayerLoop.Frame(KeyCode.K);
      GUI.Draw[] circles = Circles();
      // Worked: (0, 0, 10) is straight ahead, screen point (960, 540); GUI y runs downward, so y =
      // 1080 − 540, and the default 100-wide circle is centred there at (910, 490).
      Assert.Equal(new Rect(910f, 490f, 100f, 100f), circles[0].rect);
      Vector3 head = Camera.main.WorldToScreenPoint(new Vector3(-2f, 1f, 20f));
      Assert.Equal(new Rect(head.x - 50f, 1080f - head.y - 50f, 100f, 100f), circles[1].rect);
   }

   [Fact]
   public void MarkPlayers_SkipsLocalNullBehindAndOffScreen_AndFallsBackToOwnCamera()
   {
      PlayerCharacter me = Load();
      Camera own = Camera.main;
      var behind = new GameObject("camera");
      behind.transform.position = new Vector3(0f, 0f, -10f);
      // A second camera at z = −10 becomes Camera.main: the player at (0, 0, −20) is then behind
      // it, and the one at x = 100, depth 20, maps to viewport x near 2.9, off screen.
      Camera.main = behind.AddComponent<Camera>();
      Player(0f, 0f, 10f);
      Player(0f, 0f, -20f);
      Player(100f, 0f, 10f);
      PlayerCharacter.allPlayerCharacters.Add(null);
      // Only the first added player is drawn; the local player, the null entry, the one behind and
      // the one off screen are all skipped.
      PlayerLoop.Frame(KeyCode.K);
      Assert.Single(Circles());
      // With no Camera.main, the local player's own camera at the origin is used instead, still
      // giving one circle.
      Camera.main = null;
      PlayerLoop.Frame();
      Assert.Single(Circles());
      // A disabled own camera is not used either, so nothing is drawn.
      own.enabled = false;
      PlayerLoop.Frame();
      Assert.Empty(GUI.drawn);
      own.enabled = true;
      me.isLocalPlayer = false;
      PlayerLoop.Frame();
      Assert.Empty(GUI.drawn);
   }

   [Fact]
   public void Appearance_TintAndSizeThenColourPutBack()
   {
      Load("[Appearance]\ncolor-of-circle = #FF000080\nhow-big-is-circle = 40\n");
      Player(0f, 0f, 10f);
      GUI.color = new Color(0f, 0f, 1f, 1f);
      PlayerLoop.Frame(KeyCode.K);
      GUI.Draw circle = GUI.drawn[0];
      Assert.Equal(new Color(1f, 0f, 0f, 128 / 255f), circle.color);
      // #FF000080 gives red with alpha 0x80 = 128/255, and a 40-wide circle centred on (960, 540)
      // starts at 940 and 520.
      Assert.Equal(new Rect(940f, 520f, 40f, 40f), circle.rect);
      Assert.Equal(new Color(0f, 0f, 1f, 1f), GUI.color);
      var texture = (Texture2D)circle.texture;
      // The texture is opaque white at the centre, half transparent at the edge pixel and clear in
      // the corner, so the tint alone sets its colour.
      Assert.Equal(Color.white, texture.GetPixel(32, 32));
      Assert.Equal(new Color(1f, 1f, 1f, 0.5f), texture.GetPixel(63, 32));
      Assert.Equal(0f, texture.GetPixel(0, 0).a);
   }

   [Fact]
   public void Appearance_ColourThatDoesNotParseIsGreen()
   {
      // Without the leading # TryParseHtmlString fails, and the circle falls back to green.
      Load("[Appearance]\ncolor-of-circle = 33FF33\n");
      Player(0f, 0f, 10f);
      PlayerLoop.Frame(KeyCode.K);
      Assert.Equal(Color.green, GUI.drawn[0].color);
   }

   /// <summary>
   /// Distance 30 expects a width of 66.667, while the far 80 and the near 5 expect 50 and 150, the
   /// bounds the size is held within.
   /// </summary>
   [Theory]
   [InlineData(30f, 66.667f)]
   [InlineData(80f, 50f)]
   [InlineData(5f, 150f)]
   public void Appearance_SizeScalesWithDistanceWithinClamps(float distance, float size)
   {
      Load("[Appearance]\nsize-changes-with-distance = true\n");
      Player(0f, 0f, distance);
      PlayerLoop.Frame(KeyCode.K);
      Assert.Equal(size, GUI.drawn[0].rect.width, 3);
   }

   [Fact]
   public void Names_BoldCentredWhiteLabelUnderCircle_NoneWhenOff()
   {
      Load();
      Player(0f, 0f, 10f, new PlayerNetworking { moderationNameSanitized = "Ann" });
      Player(0f, 0f, 20f);
      PlayerLoop.Frame(KeyCode.K);
      GUI.Draw label = GUI.drawn[1];
      // The label follows its circle: 160 wide, centred on x = 960 (880), starting at 592, 2 below
      // the circle's bottom edge at 590.
      Assert.Equal(new Rect(880f, 592f, 160f, 20f), label.rect);
      Assert.Equal(new[] { "Ann", "Player" }, GUI.drawn.Where(d => d.text != null).Select(d => d.text));
      Assert.Equal(TextAnchor.UpperCenter, label.style.alignment);
      Assert.Equal(FontStyle.Bold, label.style.fontStyle);
      Assert.Equal(Color.white, label.style.normal.textColor);
      Load("[Appearance]\nshowplayernames = false\n");
      Player(0f, 0f, 10f, new PlayerNetworking { username = "ann" });
      PlayerLoop.Frame(KeyCode.K);
      Assert.Single(GUI.drawn);
   }

   /// <summary>
   /// Blank and whitespace-only names are passed over: " " and "\t" count as missing, and when all
   /// three are blank or null the label is "Player".
   /// </summary>
   [Theory]
   [InlineData(" ", "mod", "user", "mod")]
   [InlineData(null, "\t", "user", "user")]
   [InlineData("", " ", null, "Player")]
   public void Names_FirstNonBlankOfSanitizedModerationUsername(string sanitized, string moderation, string username, string shown)
   {
      Load();
      Player(0f, 0f, 10f, new PlayerNetworking { moderationNameSanitized = sanitized, moderationName = moderation, username = username });
      PlayerLoop.Frame(KeyCode.K);
      Assert.Equal(shown, GUI.drawn[1].text);
   }

   [Fact]
   public void ErrorRecovery_LogsOnceTurnsOffAndKeyTurnsBackOn()
   {
      Load();
      Player(0f, 0f, 10f);
      // Built without AddComponent, this character has no gameObject, so reading its transform
      // throws NullReferenceException while the overlay runs.
      var broken = new PlayerCharacter(IntPtr.Zero);
      PlayerCharacter.allPlayerCharacters.Add(broken);
      PlayerLoop.Frame(KeyCode.K);
      PlayerLoop.Frame();
      Assert.Empty(GUI.drawn);
      string error = "[Error  :Player Locator] player locate had an error:( " + new NullReferenceException().Message;
      // Exactly one such line, so the key-less frame after the error neither draws nor logs it
      // again.
      Assert.Single(log.ToString().Split('\n'), line => line.TrimEnd() == error);
      PlayerCharacter.allPlayerCharacters.Remove(broken);
      PlayerLoop.Frame(KeyCode.K);
      Assert.Single(Circles());
   }
}
