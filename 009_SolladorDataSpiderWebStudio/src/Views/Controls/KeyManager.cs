/*
 * KeyManager declares only an empty public constructor and holds no state.
 */
namespace Sollador.DataSpider.WebStudio.Views.Controls
{
public class KeyManager
{

 

      public KeyManager()
      {
 }

 
  }
}
