// Stand-in for Mirror's networking: only whether a behaviour is the local player's, set by the host.
using System;
using UnityEngine;

namespace Mirror
{
   public class NetworkBehaviour : MonoBehaviour
   {
      public bool isLocalPlayer;
      public NetworkBehaviour(IntPtr ptr) : base(ptr) { }
   }
}
