using System;

namespace TalreLin.AccountServices.AppCatalog
{
    public interface IAppCatalogSettings
    {
        string AppCatalog { get; }
    }

    /// <summary>
    /// Where the app can be updated.
    /// </summary>
    [Serializable]
    public class AppCatalogSettings : IAppCatalogSettings
    {
        public string appCatalog;

        public string AppCatalog => appCatalog;
    }
}
