/*
 * Fits a fixed 1024×768 GUI area into the screen at uniform scale and paints black bars over the
 * unused margins.
 */
using UnityEngine;

public class cGUIRatio 
{
    const int WIDTH = 1024;
    const int HEIGHT = 768;

    public cGUIRatio()
    {

    }

    public static int GetWidth() {  return WIDTH; }
   
   public static int GetHeight() { return HEIGHT; }

    public static void DrawBandesNoires()
   {
       Texture2D whiteTex = Resources.Load("Textures/white") as Texture2D;
       float currW = Screen.width;
       float currH = Screen.height;
       float w = WIDTH;
       float h = HEIGHT;
       float r = currW / currH;
       float scale;
       // Wider screens are limited by height, narrower ones by width. For example, 1920×1080 gives
       // r≈1.78 > 1.33, so scale is 1080/768 = 1.40625, newW is 1440, and the bars are 240 pixels
       // wide on each side.
       if (r > w / h)
                scale = currH / h;
       else 
                scale = currW / w;


       float newW = w * scale;
       float newH = h * scale;
       Vector3 orig = new Vector3((currW-newW) / 2, (currH-newH) / 2, 0);


       // Bars are drawn in raw screen pixels, so any earlier GUI.matrix is dropped first.
       GUI.matrix = Matrix4x4.identity;
       if (orig.x > 0)
       {

           GUI.color = Color.black;
           GUI.DrawTexture(new Rect(0, 0, orig.x, Screen.height), whiteTex);
           GUI.DrawTexture(new Rect(Screen.width - orig.x, 0, orig.x, Screen.height), whiteTex);
       }
       if (orig.y > 0)
       {
           GUI.color = Color.black;
           GUI.DrawTexture(new Rect(0, 0, Screen.width, orig.y), whiteTex);
           GUI.DrawTexture(new Rect(0, Screen.height - orig.y , Screen.width, orig.y), whiteTex);
       }
       GUI.color = Color.white;
       // Later GUI calls in the same pass draw in 1024×768 coordinates, offset and scaled into the
       // centered area.
       GUI.matrix = Matrix4x4.TRS(orig, Quaternion.identity, Vector3.one * scale);
       
    }
}
