/*
 * Keeps one live instance reachable through static Copy, which grabs a 312x390 area of a
 * RenderTexture into a reused texture and shows it on the arWatch image.
 */
using UnityEngine;
using UnityEngine.UI;
using ZalleRia;
using SimpleJSON;

public class WatchService : MonoBehaviour {
   static WatchService instance = null;
   public RawImage arWatch;
   Texture2D tex;
   Rect rc;

   private void Awake(){
      instance = this;
      tex = new Texture2D( 312, 390, TextureFormat.RGB24, false );
      rc = new Rect( 100, 61, 312, 390);
   }

   private void OnDestroy() {
      instance = null;
   }

   // Use this for initialization
   void Start () {
      listen();
   }

   // Update is called once per frame
   void Update () {

   }

   public static void Copy( RenderTexture t) {
      instance.copy(t);
   }

   private void copy(RenderTexture t) {
      // ReadPixels reads from the active render target, so t must be made active first; the area
      // starts at (100, 61) in t and lands at (0, 0) in tex.
      RenderTexture.active = t;
      tex.ReadPixels( rc, 0, 0);
      tex.Apply();
      if (arWatch != null) {
         arWatch.texture = tex;
      }
   }

   void listen() {
      // register for ServerResults
      ServerService.Receive( 11, string.Empty, delegate (ServerService.Callback c) {
      });
   }
}
