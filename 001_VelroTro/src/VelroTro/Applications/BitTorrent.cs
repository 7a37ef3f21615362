using ValsaTo.Core;

namespace VelroTro.Applications
{
    /// <summary>
    /// BitTorrent is the same client as uTorrent with its own data folder, so it is cleaned the same way.
    /// </summary>
    public class BitTorrent : Utorrent
    {
        public BitTorrent()
        {
            DataFolder = Helper.AppData + @"\BitTorrent\";
        }
    }
}
