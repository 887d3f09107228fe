// Stand-in for Il2CppInterop: the type registry that injected classes need, and the IL2CPP array wrapper.
using System;
using System.Collections.Generic;

namespace Il2CppInterop.Runtime.Injection
{
   public static class ClassInjector
   {
      public static HashSet<Type> registered = new HashSet<Type>();
      public static void RegisterTypeInIl2Cpp<T>() => registered.Add(typeof(T));
   }
}

namespace Il2CppInterop.Runtime.InteropTypes.Arrays
{
   public class Il2CppArrayBase<T>
   {
      public T[] items;
      public int Length => items.Length;
      public T this[int index] => items[index];
   }
}
