using Xamarin.Forms;

namespace BelriNo.ViewMenu
{

     /// <summary>
     /// Menu entry for the master page; Icon is rebuilt from IconUnicode and FontFamily on each
     /// read, always black at size 35, and a font icon set on it gives them its glyph and font.
     /// </summary>
     public class AppMasterDetailPageMasterMenuItem
     {
          public AppMasterDetailPageMasterMenuItem()
          {
               // Defaults the target to this type so TargetType is never null before a caller sets
               // it.
               TargetType = typeof(AppMasterDetailPageMasterMenuItem);
          }

          public int Id { get; set; }
          public string Title { get; set; }
          public Color Texte_menu_Color { get; set; }


          public ImageSource Icon
          {
               get
               {
                    return new FontImageSource
                    {
                         Glyph = IconUnicode,
                         FontFamily = FontFamily,
                         Color = Color.Black,
                         Size = 35

                    };
               }
               set { if (value is FontImageSource font) { IconUnicode = font.Glyph; FontFamily = font.FontFamily; } }
          }


          public string IconUnicode { get; set; }

          public string FontFamily { get; set; }

          public System.Type TargetType { get; set; }

     }
}
