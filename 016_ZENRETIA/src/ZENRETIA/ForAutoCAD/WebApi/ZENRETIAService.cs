using System;
using System.Threading.Tasks;
using NLog;
using ZENRETIA.ForAutoCAD.WebApi.BIMServiceReference;
using ZENRETIA.ForAutoCAD.WebApi.Properties;

namespace ZENRETIA.ForAutoCAD.WebApi;

/// <summary>
/// The client of the ZENRETIA BIM web service, one instance shared by the add-in; it is made anew when the
/// service settings have changed since it was made.
/// </summary>
public class ZENRETIAService : IDisposable
{
    private static ZENRETIAService _instance;

    private readonly BIMServiceClient _client;
    private readonly ILogger _logger;
    private readonly (ZENRETIAServiceType, string, string, string) _settings;

    private ZENRETIAService(ILogger logger, (ZENRETIAServiceType Type, string Username, string Password, string Address) settings)
    {
        _logger = logger;
        _settings = settings;
        _client = new BIMServiceClient(new Uri(settings.Address));
        // The dbd API is used only after a successful sign-in; a refused sign-in ends here.
        if (settings.Type == ZENRETIAServiceType.Dbd)
            _client.LoginAsync(settings.Username, settings.Password.Decrypt()).GetAwaiter().GetResult();
    }

    /// <summary>
    /// Gets the shared service; <paramref name="isInitialized"/> tells whether it was made by this call.
    /// </summary>
    public static ZENRETIAService GetInstance(ILogger logger, out bool isInitialized)
    {
        var settings = Settings.Default;
        var current = (settings.ServiceType, settings.Username, settings.Password, settings.ServiceAddress);
        isInitialized = _instance == null || _instance._settings != current;
        if (isInitialized)
        {
            DisposeService();
            try
            {
                _instance = new ZENRETIAService(logger, current);
            }
            catch (Exception ex)
            {
                logger.Error(ex, "ZENRETIA-Dienst nicht verfügbar");
                throw;
            }
        }
        return _instance;
    }

    public static void DisposeService()
    {
        _instance?.Dispose();
        _instance = null;
    }

    internal Task<BIMElementInformation> GetBIMInformationAsync(string bimKey) => _client.GetBIMElementAsync(bimKey);

    public Task<DINSPECFeatureSet> GetDINSPECFeaturesAsync(string bimKey) => _client.GetDINSPECFeaturesAsync(bimKey);

    /// <summary>
    /// Sends the feature values to the service and returns the BIM key of the element with those values.
    /// </summary>
    public async Task<string> SetDINSPECFeaturesAsync(DINSPECFeatureSet dinspecFeatureSet, string bimKey = null)
    {
        var newBimKey = await _client.SetDINSPECFeaturesAsync(dinspecFeatureSet);
        _logger.Debug("DIN SPEC Merkmale gesetzt: {0} -> {1}", bimKey, newBimKey);
        return newBimKey;
    }

    public Task<string> PresetGuiBIMKeyAsync(string bimKey) => _client.PresetGuiAsync(bimKey, null);

    public Task<string> PresetGuiHomeAsync() => _client.PresetGuiAsync(null, null);

    public Task<string> PresetGuiSearchAsync(string searchText) => _client.PresetGuiAsync(null, searchText ?? string.Empty);

    public void Dispose() => _client.Dispose();
}
