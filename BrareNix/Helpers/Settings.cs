namespace BrareNix.Helpers
{
    /// <summary>
    /// Base addresses of the app's API hosts. Each HTTP call builds its URL from these.
    /// </summary>
    public static class Settings
    {
        public static string WeatherAppApi { get; set; } = "https://api.weatherapp.example/";
        public static string LakeAlertsApi { get; set; } = "https://api.lakealerts.example/";
        public static string MidarenApi { get; set; } = "https://api.midaren.example/";
    }
}
