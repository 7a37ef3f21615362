using System.Runtime.InteropServices;

namespace VelroTro.Applications.Browsers
{
    public partial class InternetExplorer
    {
        /// <summary>
        /// The URL history object of Windows (CLSID_CUrlHistory), used through IUrlHistoryStg2.
        /// </summary>
        [ComImport, Guid("3C374A40-BAE4-11CF-BF7D-00AA006946EE")]
        public class UrlHistoryClass
        {
        }
    }
}
