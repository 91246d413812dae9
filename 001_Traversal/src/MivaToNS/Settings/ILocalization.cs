namespace MivaToNS.Settings {
    public interface ILocalization {
        bool IsLocalizationEnabled {get;set;}
        void InitializeLocalization();
    }
}
