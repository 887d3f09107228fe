using UnityEngine;
using Mirror;
using Il2CppInterop.Runtime.InteropTypes.Arrays;


namespace modtolocatefriends
{
   public class overlaything : MonoBehaviour
   {
      private bool doitshow;
      private Texture2D textureofcircle;
      private GUIStyle designoflabel;
      /// <summary>
      /// Il2CppInterop needs this pointer constructor for injected MonoBehaviours.
      /// </summary>
      public overlaything(System.IntPtr ptr) : base(ptr) { }
      void Awake()
      {
         doitshow = false;
         maketexturesureitsthere();
      }
      void Update()
      {
         // Update runs once per frame while OnGUI can run several times, so the toggle lives here
         // to flip just once per key press.
         if (Input.GetKeyDown(Plugin.keythatturnson.Value))
         {
            doitshow = !doitshow;
            //what ever make sure now its flipped dude
         }
      }
      void OnGUI()
      {
         if (!doitshow)
         {
            return;
         }
         try
         {
            // The circle texture gets rebuilt if Unity has destroyed it since the last draw.
            maketexturesureitsthere();
            drawthesillycircles();
         }
         catch (System.Exception brokeit)
         {//something broke and we didnt know about it till now???
            Plugin.Log.LogError("player locate had an error:( " + brokeit.Message);
            // Turning the overlay off stops the same error being logged on every GUI event, and
            // pressing the key turns it back on.
            doitshow = false; //return back to normal man
         }
      }
      private void maketexturesureitsthere()
      {
         if (textureofcircle == null)
         {
            textureofcircle = makedacircle(64);
         }
      }
      private void drawthesillycircles()
      {
         var allplayerslist = PlayerCharacter.allPlayerCharacters;
         if (allplayerslist == null)
         {
            return;
         }
         // The local player is needed to skip yourself and to find a fallback camera, so without
         // one nothing is drawn.
         PlayerCharacter theactualplr = null;
         int i = 0;
         while (i < allplayerslist.Count)
         {
            if (allplayerslist[i] != null && allplayerslist[i].isLocalPlayer)
            {
               theactualplr = allplayerslist[i];
               break;//sorry you can leave now
            }
            i++;
         }
         if (theactualplr == null)
         {
            return; //no dude real is here dude player here bro
         }

         Camera camera = findcamera(theactualplr);
         if (camera == null)
         {
            return; //things arent lining uppppp one issue after an actual other happp
         }


         for (int a = 0; a < allplayerslist.Count; a = a + 1)
         {
            PlayerCharacter otherplr = allplayerslist[a];
            if (otherplr == null || otherplr == theactualplr)
            {
               continue; //doesnt really make sense to count him
            }



            showplr(otherplr, camera);
         }
      }
      private void showplr(PlayerCharacter target, Camera camera)
      {
         Transform targettransform;
         Vector3 Location;
         Vector3 viewportpoint;
         
         bool onthescreen;
         bool infrontofcamera;
         if (target.cameraTransform != null) 
         { 
            targettransform = target.cameraTransform;
         }
         else
         {
            targettransform = target.transform;
         }
         Location = targettransform.position;
         
         viewportpoint = camera.WorldToViewportPoint(Location);

         // Viewport z is the depth in front of the camera, so this is true only for points in
         // front of it. Points behind the camera can still land inside 0..1 on x and y.
         infrontofcamera = viewportpoint.z > 0f;
         onthescreen = (viewportpoint.x >= 0f) && (viewportpoint.x <= 1f) && (viewportpoint.y >= 0f) && (viewportpoint.y <= 1f);

         if (!infrontofcamera || !onthescreen)
         {
            return; //hes off the screen im chill it doesnt even matterrrr
         }

         Vector3 screenpoint = camera.WorldToScreenPoint(Location);
         float screenx = screenpoint.x;
         // Screen y counts up from the bottom but GUI y counts down from the top. With a height of
         // 1080, a screen y of 300 becomes 780.
         float guiy = Screen.height - screenpoint.y;
         //time to make the circles
         float diasize = Plugin.bignessofcircle.Value;
         if (Plugin.smallerwithdistance.Value)
         {
            float distancebetween = Vector3.Distance(camera.transform.position, Location);
            // Distances under 1 count as 1 so the division stays bounded. At 40 units 20/40 gives
            // 0.5, so a 100 px circle becomes 50 px. At 10 units it gives 2, which clamps to 1.5.
            float scale = Mathf.Clamp(20f / Mathf.Max(distancebetween, 1f), 0.5f, 1.5f);
            diasize *= scale; //make dude smaller or larger bro the audasity
         }
         // GUI.color tints everything drawn after it, so it gets put back before the label is
         // drawn.
         Color theoriginalcolor = GUI.color;
         
         Color howtheycolored;
         if (!ColorUtility.TryParseHtmlString(Plugin.colorforcircle.Value, out howtheycolored))//whattt they fixeds the proglem because it wasnt a valid color
         {  
            howtheycolored = Color.green;
         }
         GUI.color = howtheycolored; //color them colors man
         GUI.DrawTexture(new Rect(screenx - diasize / 2f, guiy - diasize / 2f, diasize, diasize), textureofcircle);
         GUI.color = theoriginalcolor;

         if (Plugin.shownames.Value)
         {
            makeitrightstyle();
            string name = getplayerdisplayname(target);
            // The label is 160 px wide, centred on the player, and sits 2 px under the circle.
            GUI.Label(new Rect(screenx - 80f, guiy + diasize / 2f + 2f, 160f, 20f), name, designoflabel);
         }
      }
      /// <summary>
      /// Names are tried in order as sanitized, then moderation, then username. Blank or
      /// whitespace-only names are skipped, and "Player" is used when none is left.
      /// </summary>
      private string getplayerdisplayname(PlayerCharacter target)
      {
         if (target.playerNetworking == null)
         {
            return "Player"; //i own nothing not even a name just cant use it
         }
         if (!string.IsNullOrWhiteSpace(target.playerNetworking.moderationNameSanitized))
         {
            return target.playerNetworking.moderationNameSanitized;// can take it back
         }
         if (!string.IsNullOrWhiteSpace(target.playerNetworking.moderationName))
         {
            return target.playerNetworking.moderationName; //maybe they can solve the "cant say bad words problem"
         }
         if (!string.IsNullOrWhiteSpace(target.playerNetworking.username))
         {
            return target.playerNetworking.username;//i own a name but is it chill to have it???
         }
         return "Player";
      }
      private Camera findcamera(PlayerCharacter theactualplr)
      {
         // Camera.main is null when no enabled camera is tagged MainCamera.
         if (Camera.main != null)
         {
            return Camera.main;
         }

         Il2CppArrayBase<Camera> cameras = theactualplr.GetComponentsInChildren<Camera>();
         for (int i = 0; i < cameras.Length; i = i + 1)
         {
            if (cameras[i] != null && cameras[i].enabled)
            {

               return cameras[i];
            }
         }
         return null;//nothing found kinda rough dude
      }
      private void makeitrightstyle()
      {
         // This is built once and lazily, because GUI.skin can only be read inside OnGUI.
         if (designoflabel == null)
         {
            designoflabel = new GUIStyle(GUI.skin.label); //the og style

            designoflabel.alignment = TextAnchor.UpperCenter; //keeping it center kinda sillly but it works
            designoflabel.fontStyle = FontStyle.Bold; //we stepped up dude u see the new label style now dude
            designoflabel.normal.textColor = UnityEngine.Color.white;
         }
      }
      private static Texture2D makedacircle(int howwide)
      {
         // The texture is white so GUI.color can tint it, and it gets stretched to the configured
         // diameter.
         Texture2D getacircle = new Texture2D(howwide, howwide, TextureFormat.RGBA32, false);
         getacircle.hideFlags = HideFlags.HideAndDontSave;

         float radiusthing = howwide / 2f;
         Vector2 originofit = new Vector2(radiusthing, radiusthing);

         int h = 0;
         while (h < howwide)
         {
            int k = 0;
            while (k < howwide)
            {
               Vector2 offset = new Vector2(k, h) - originofit;

               float leng = offset.magnitude;
               float howmuchwaydown = radiusthing - leng; //radius minues the distance were at so we can see the other stuff
               // Alpha fades over the last 2 px inside the edge. With a radius of 32, distance 31
               // gives 0.5, distance 30 or less gives 1, and 32 or more gives 0.
               float alph = Mathf.Clamp01(howmuchwaydown / 2f);


               getacircle.SetPixel(k, h, new Color(1f, 1f, 1f, alph)); //make it white doesnt matter we give it lots of colors later bro hollup
               k = k + 1; //keep going on
            }
            h = h + 1;
         }
         // Without Apply the SetPixel changes never reach the GPU.
         getacircle.Apply();
         return getacircle;
      }
   }
}
