// Stand-in for the game's own player classes, with only the members the plug-in reads.
using System;
using System.Collections.Generic;
using Mirror;
using UnityEngine;

public class PlayerCharacter : NetworkBehaviour
{
   public static List<PlayerCharacter> allPlayerCharacters = new List<PlayerCharacter>();
   public Transform cameraTransform;
   public PlayerNetworking playerNetworking;
   public PlayerCharacter(IntPtr ptr) : base(ptr) { }
}

public class PlayerNetworking
{
   public string moderationNameSanitized, moderationName, username;
}
