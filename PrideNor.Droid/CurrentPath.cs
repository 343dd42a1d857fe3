using System;
using Xamarin.Forms;
using PrideNor.Droid;

[assembly: Dependency(typeof(CurrentPath))]
namespace PrideNor.Droid
{
    /// <summary>
    /// Clase CurrentPath utilizada para obtener la carpeta personal de la aplicación en Android
    /// </summary>
    public class CurrentPath : ICurrentPath
    {
        public string GetPath()
        {
            return Environment.GetFolderPath(Environment.SpecialFolder.Personal, Environment.SpecialFolderOption.Create);
        }
    }
}
