using System;
using DordeVio;

// Eigen update-controle zonder netwerk: de code noemt geen update server, dus de
// gegevens komen uit de eigen versie en de update-instellingen van DordeVio.Settings.
namespace VagcAutoUpdater
{
    public class UpdateItem
    {
        public string LocalVersion { get; set; }
        public string RemoteVersion { get; set; }
        public bool CanUpdate { get; set; }
        public bool UpdateExist { get; set; }
    }

    public class AutoUpdater
    {
        public static UpdateItem Updateitem { get; set; } = new UpdateItem();

        /// <summary>
        /// Vult Updateitem: de laatst bekende versie (Settings.Latestversion) is nieuwer dan de eigen versie,
        /// en installeren mag als updates aan staan en het interval sinds de laatste update voorbij is
        /// </summary>
        /// <param name="localversion">versie van het programma</param>
        public static void Check(string localversion)
        {
            Updateitem = new UpdateItem()
            {
                LocalVersion = localversion,
                RemoteVersion = Settings.Latestversion,
                UpdateExist = new Version(Settings.Latestversion) > new Version(localversion),
                CanUpdate = Settings.Doupdate && DateTime.Now >= Settings.LastUpdate.AddDays(Settings.UpdateInterval)
            };
        }
    }
}
