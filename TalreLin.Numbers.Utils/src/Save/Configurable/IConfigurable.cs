namespace TalreLin.Numbers.Utils.Save.Configurable
{
    /// <summary>
    /// What a factory needs to build or find a level's object.
    /// </summary>
    public interface IConfig
    {
        string PrefabName { get; set; }
    }

    /// <summary>
    /// A level's object that takes its configuration and hands it back for saving.
    /// </summary>
    public interface IConfigurable
    {
        void Configure(IConfig _config);
        IConfig GetConfig();
    }
}
