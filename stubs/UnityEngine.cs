// Stand-in for the Unity engine, with a GUI that records its draws and one frame of the player loop for the host.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using Il2CppInterop.Runtime.Injection;
using Il2CppInterop.Runtime.InteropTypes.Arrays;

namespace UnityEngine
{
   public enum KeyCode { None, A, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z }
   public enum TextureFormat { RGBA32 }
   public enum HideFlags { None, HideAndDontSave }
   public enum TextAnchor { UpperLeft, UpperCenter }
   public enum FontStyle { Normal, Bold }

   public class Object
   {
      public static List<Object> kept = new List<Object>();
      public HideFlags hideFlags;
      /// <summary>
      /// Only records the object in kept; Unity moves it to a scene that survives scene loads.
      /// </summary>
      public static void DontDestroyOnLoad(Object target) => kept.Add(target);
   }

   public class GameObject : Object
   {
      public string name;
      public Transform transform = new Transform();
      public GameObject(string name)
      {
         this.name = name;
      }
      public T AddComponent<T>() where T : Component
      {
         if (typeof(T).Assembly != typeof(GameObject).Assembly && !ClassInjector.registered.Contains(typeof(T)))
         {
            throw new InvalidOperationException(typeof(T) + " is not registered in Il2Cpp");
         }
         var component = (T)Activator.CreateInstance(typeof(T), IntPtr.Zero);
         component.gameObject = this;
         PlayerLoop.live.Add(component);
         PlayerLoop.Send(component, "Awake");
         return component;
      }
   }

   public class Transform
   {
      public Vector3 position;
   }

   public class Component : Object
   {
      public GameObject gameObject;
      public Transform transform => gameObject.transform;
      /// <summary>
      /// Matches only components on this same GameObject, where Unity also searches its children.
      /// </summary>
      public Il2CppArrayBase<T> GetComponentsInChildren<T>() where T : Component => new Il2CppArrayBase<T> { items = PlayerLoop.live.OfType<T>().Where(c => c.gameObject == gameObject).ToArray() };
   }

   public class Behaviour : Component
   {
      public bool enabled = true;
   }

   public class MonoBehaviour : Behaviour
   {
      public MonoBehaviour(IntPtr ptr) { }
   }

   public class Camera : Behaviour
   {
      public static Camera main;
      /// <summary>
      /// A constant 60 for every camera, where Unity's fieldOfView is a per-camera property that
      /// can be set.
      /// </summary>
      public const float fieldOfView = 60f;
      public Camera(IntPtr ptr) { }
      /// <summary>
      /// Ignores the camera's rotation and treats it as facing +z; Unity uses the camera's full
      /// transform and projection.
      /// </summary>
      public Vector3 WorldToViewportPoint(Vector3 position)
      {
         Vector3 d = position - transform.position;
         float halfheight = MathF.Tan(fieldOfView * MathF.PI / 360f) * d.z;
         return new Vector3(0.5f + d.x / (halfheight * Screen.width / Screen.height) / 2f, 0.5f + d.y / halfheight / 2f, d.z);
      }
      public Vector3 WorldToScreenPoint(Vector3 position)
      {
         Vector3 v = WorldToViewportPoint(position);
         return new Vector3(v.x * Screen.width, v.y * Screen.height, v.z);
      }
   }

   public static class Screen
   {
      public static int width = 1920, height = 1080;
   }

   public static class Input
   {
      public static KeyCode[] pressed = new KeyCode[0];
      public static bool GetKeyDown(KeyCode key) => Array.IndexOf(pressed, key) >= 0;
   }

   public static class PlayerLoop
   {
      public static List<Component> live = new List<Component>();
      public static void Send(Component component, string message) => component.GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)?.Invoke(component, null);
      /// <summary>
      /// Sends Update and OnGUI to every live component even when disabled, and OnGUI only once,
      /// while Unity skips disabled behaviours and may call OnGUI several times a frame.
      /// </summary>
      public static void Frame(params KeyCode[] keys)
      {
         Input.pressed = keys;
         GUI.drawn.Clear();
         foreach (Component component in live.ToArray())
         {
            Send(component, "Update");
         }
         foreach (Component component in live.ToArray())
         {
            Send(component, "OnGUI");
         }
      }
   }

   public static class GUI
   {
      public record Draw(Rect rect, Color color, Texture texture, string text, GUIStyle style);
      public static List<Draw> drawn = new List<Draw>();
      public static Color color = Color.white;
      public static GUISkin skin = new GUISkin();
      public static void DrawTexture(Rect position, Texture image) => drawn.Add(new Draw(position, color, image, null, null));
      public static void Label(Rect position, string text, GUIStyle style) => drawn.Add(new Draw(position, color, null, text, style));
   }

   public class GUISkin
   {
      public GUIStyle label = new GUIStyle();
   }

   public class GUIStyleState
   {
      public Color textColor;
   }

   public class GUIStyle
   {
      public TextAnchor alignment;
      public FontStyle fontStyle;
      public GUIStyleState normal = new GUIStyleState();
      public GUIStyle() { }
      public GUIStyle(GUIStyle other)
      {
         alignment = other.alignment;
         fontStyle = other.fontStyle;
         normal.textColor = other.normal.textColor;
      }
   }

   public class Texture : Object { }

   public class Texture2D : Texture
   {
      private int width;
      private Color[] pixels;
      public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain)
      {
         this.width = width;
         pixels = new Color[width * height];
      }
      public void SetPixel(int x, int y, Color color) => pixels[y * width + x] = color;
      public Color GetPixel(int x, int y) => pixels[y * width + x];
      /// <summary>
      /// Does nothing; Unity uploads the pixels to the GPU here.
      /// </summary>
      public void Apply() { }
   }

   public record struct Color(float r, float g, float b, float a)
   {
      public static readonly Color green = new Color(0f, 1f, 0f, 1f), white = new Color(1f, 1f, 1f, 1f);
   }

   public static class ColorUtility
   {
      /// <summary>
      /// Accepts only #RRGGBB and #RRGGBBAA, where Unity also takes #RGB, #RGBA and colour names.
      /// </summary>
      public static bool TryParseHtmlString(string htmlString, out Color color)
      {
         color = default;
         if (htmlString?.Length is not (7 or 9) || htmlString[0] != '#' || !uint.TryParse(htmlString.Substring(1), NumberStyles.AllowHexSpecifier, null, out uint rgba))
         {
            return false;
         }
         if (htmlString.Length == 7)
         {
            rgba = rgba << 8 | 0xFF;
         }
         color = new Color((rgba >> 24) / 255f, (rgba >> 16 & 0xFF) / 255f, (rgba >> 8 & 0xFF) / 255f, (rgba & 0xFF) / 255f);
         return true;
      }
   }

   public record struct Vector2(float x, float y)
   {
      public float magnitude => MathF.Sqrt(x * x + y * y);
      public static Vector2 operator -(Vector2 a, Vector2 b) => new Vector2(a.x - b.x, a.y - b.y);
   }

   public record struct Vector3(float x, float y, float z)
   {
      public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
      public static float Distance(Vector3 a, Vector3 b)
      {
         Vector3 d = a - b;
         return MathF.Sqrt(d.x * d.x + d.y * d.y + d.z * d.z);
      }
   }

   public record struct Rect(float x, float y, float width, float height);

   public static class Mathf
   {
      public static float Clamp(float value, float min, float max) => Math.Clamp(value, min, max);
      public static float Clamp01(float value) => Math.Clamp(value, 0f, 1f);
      public static float Max(float a, float b) => Math.Max(a, b);
   }
}
